/*
 * Declares the dispatch-only event interface fired during transfers, and one delegate per event
 * for .NET subscribers.
 */
namespace FTP102Lib {
    using System.Runtime.CompilerServices;
    using System.Runtime.InteropServices;

    [ComImport()]
    [GuidAttribute("E37ED0A0-E0EA-4C7F-828A-0449929AAD00")]
    [TypeLibTypeAttribute(TypeLibTypeFlags.FDispatchable)]
    [InterfaceTypeAttribute(ComInterfaceType.InterfaceIsIDispatch)]
    public interface _IFTPEvents {
        
        /// <summary>
        /// Reports transfer progress as a percent value.
        /// </summary>
        [DispIdAttribute(1)]
        [MethodImplAttribute(MethodImplOptions.InternalCall)]
        void OnTransfer(int percent);
        
        /// <summary>
        /// Reports the end of a transfer, giving error text and a success flag.
        /// </summary>
        [DispIdAttribute(2)]
        [MethodImplAttribute(MethodImplOptions.InternalCall)]
        void OnTransferEnd([In, MarshalAs(UnmanagedType.BStr)] string Error, [In] bool success);
    }

    /// <summary>
    /// These delegates are hidden from COM and used only on the .NET side of the event sink.
    /// </summary>
    [ComVisible(false)]
    public delegate void _IFTPEvents_OnTransferEndEventHandler([In, MarshalAs(UnmanagedType.BStr)] string Error, [In] bool success);

    [ComVisible(false)]
    public delegate void _IFTPEvents_OnTransferEventHandler(int percent);
}
