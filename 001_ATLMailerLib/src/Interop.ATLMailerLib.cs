namespace ATLMailerLib
{
    using System.Runtime.CompilerServices;
    using System.Runtime.InteropServices;

    /// <summary>
    /// The ComSourceInterfaces string is a double-NUL-terminated list of event interface names; the
    /// runtime uses it to wire the OnSend event to _ICoMailerEvents.
    /// </summary>
    [ComImport, Guid("C0E40B81-14C0-4632-8691-E3A3C173F9F1"), ClassInterface(ClassInterfaceType.None), TypeLibType(TypeLibTypeFlags.FCanCreate), ComSourceInterfaces("ATLMailerLib._ICoMailerEvents\0\0")]
    public class CoMailerClass : ICoMailer, CoMailer, _ICoMailerEvents_Event
    {
        /// <summary>
        /// DispIds must match the type library; calls through IDispatch are routed by these
        /// numbers, not by method name.
        /// </summary>
        [DispId(8), MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        public virtual extern void Send();
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime), DispId(12)]
        public virtual extern void Free();
        [DispId(13), MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        public virtual extern void AddRecipient([In, MarshalAs(UnmanagedType.BStr)] string Val);
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime), DispId(14)]
        public virtual extern void RemoveAllRecipients();
    }

    /// <summary>
    /// Dual interface: member order and DispIds must stay in step with the native vtable, so do not
    /// reorder or insert members.
    /// </summary>
    [ComImport, TypeLibType(TypeLibTypeFlags.FDispatchable | TypeLibTypeFlags.FDual | TypeLibTypeFlags.FNonExtensible), Guid("96AFD0DF-F850-4FB3-873B-B097C88B4EC9")]
    public interface ICoMailer
    {
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime), DispId(8)]
        void Send();
        [DispId(12), MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        void Free();
        [DispId(13), MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        void AddRecipient([In, MarshalAs(UnmanagedType.BStr)] string Val);
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime), DispId(14)]
        void RemoveAllRecipients();
    }

    [ComImport, TypeLibType(TypeLibTypeFlags.FDispatchable), Guid("52D08778-2DBC-4DC2-8EE8-446DD10C842D"), InterfaceType(ComInterfaceType.InterfaceIsIDispatch)]
    public interface _ICoMailerEvents
    {
        [DispId(1), MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        void OnSend();
    }

    [ComVisible(false)]
    public delegate void _ICoMailerEvents_OnSendEventHandler();

    [ClassInterface(ClassInterfaceType.None)]
    public sealed class _ICoMailerEvents_SinkHelper : _ICoMailerEvents
    {
        /// <summary>
        /// Null until a handler is attached; OnSend then does nothing.
        /// </summary>
        public _ICoMailerEvents_OnSendEventHandler m_OnSendDelegate;
        /// <summary>
        /// Connection cookie returned when the sink is advised; zero means not yet connected.
        /// </summary>
        public int m_dwCookie;

        internal _ICoMailerEvents_SinkHelper()
        {
            this.m_dwCookie = 0;
            this.m_OnSendDelegate = null;
        }

        /// <summary>
        /// Called by the component after each message is sent.
        /// </summary>
        public void OnSend()
        {
            if (this.m_OnSendDelegate != null)
            {
                this.m_OnSendDelegate();
            }
        }
    }
}
