/*
 * A COM-visible mail sender: a client sets From, SMTPServer, the optional login, Subject and
 * MessageText, adds recipients, then calls Send, which builds a MailMessage and hands it to
 * SmtpClient. Once sending returns, each sink registered on the connection point receives OnSend.
 * Recipients persist across sends until Free or RemoveAllRecipients clears them. Managed
 * subscribers attach through the OnSend event, which is routed to a lazily created event provider,
 * while COM clients reach the connection point through FindConnectionPoint.
 */
namespace ATLMailerLib
{
    using System;
    using System.Collections;
    using System.Net;
    using System.Net.Mail;
    using System.Runtime.CompilerServices;
    using System.Runtime.InteropServices;

    [Guid("C0E40B81-14C0-4632-8691-E3A3C173F9F1"), ClassInterface(ClassInterfaceType.None), TypeLibType(TypeLibTypeFlags.FCanCreate), ComSourceInterfaces("ATLMailerLib._ICoMailerEvents\0\0")]
    public class CoMailerClass : ICoMailer, CoMailer, _ICoMailerEvents_Event, UCOMIConnectionPointContainer
    {
        /// <summary>
        /// Holds the strings passed to AddRecipient; they stay across Send calls and are emptied
        /// only by Free or RemoveAllRecipients.
        /// </summary>
        private ArrayList m_recipients = new ArrayList();
        /// <summary>
        /// Created on the first FindConnectionPoint call and reused afterwards; while it is null,
        /// Send notifies nobody.
        /// </summary>
        private CConnectionPoint m_connectionPoint;
        private _ICoMailerEvents_EventProvider m_eventProvider;

        public string From { get; set; }
        /// <summary>
        /// "host" or "host:port"; port 25 when none is given.
        /// </summary>
        public string SMTPServer { get; set; }
        public string UserLogin { get; set; }
        public string UserPassword { get; set; }
        public string Subject { get; set; }
        public string MessageText { get; set; }

        [DispId(8)]
        public virtual void Send()
        {
            // Splits on ':' so "host:587" gives port 587 and "host" falls back to 25; a
            // non-numeric port makes int.Parse throw before any connection is made.
            string[] hostPort = SMTPServer.Split(':');
            using (SmtpClient client = new SmtpClient(hostPort[0], hostPort.Length > 1 ? int.Parse(hostPort[1]) : 25))
            using (MailMessage msg = new MailMessage())
            {
                // Credentials are assigned only when a login is given, so an empty UserLogin sends
                // without them even if a password is set.
                if (!string.IsNullOrEmpty(UserLogin))
                    client.Credentials = new NetworkCredential(UserLogin, UserPassword);
                msg.From = new MailAddress(From);
                foreach (string recipient in m_recipients)
                    msg.To.Add(recipient);
                msg.Subject = Subject;
                msg.Body = MessageText;
                client.Send(msg);
            }
            // Sinks are notified only after client.Send returns, so a failed send propagates its
            // exception and raises no OnSend.
            if (m_connectionPoint != null)
                foreach (_ICoMailerEvents sink in m_connectionPoint.GetSinks())
                    sink.OnSend();
        }
        [DispId(12)]
        public virtual void Free()
        {
            // Clears only the recipients and body; From, server, login, password and Subject stay
            // set for the next message.
            m_recipients.Clear();
            MessageText = null;
        }
        [DispId(13)]
        public virtual void AddRecipient([In, MarshalAs(UnmanagedType.BStr)] string Val)
        {
            m_recipients.Add(Val);
        }
        [DispId(14)]
        public virtual void RemoveAllRecipients()
        {
            m_recipients.Clear();
        }

        public event _ICoMailerEvents_OnSendEventHandler OnSend
        {
            add { GetEventProvider().add_OnSend(value); }
            remove { GetEventProvider().remove_OnSend(value); }
        }
        private _ICoMailerEvents_EventProvider GetEventProvider()
        {
            // The lock ensures concurrent add/remove calls share a single provider instead of each
            // creating one.
            lock (this)
            {
                if (m_eventProvider == null)
                    m_eventProvider = new _ICoMailerEvents_EventProvider(this);
                return m_eventProvider;
            }
        }
        public void FindConnectionPoint(ref Guid riid, out UCOMIConnectionPoint ppCP)
        {
            // The riid is used only when the connection point is first created; later calls return
            // the same object whatever interface they ask for.
            if (m_connectionPoint == null)
                m_connectionPoint = new CConnectionPoint(this, riid);
            ppCP = m_connectionPoint;
        }
        public void EnumConnectionPoints(out UCOMIEnumConnectionPoints ppEnum)
        {
            // Enumeration is not available, so COM clients must request the connection point
            // directly by interface id.
            throw new NotSupportedException();
        }
    }

    public interface CoMailer : ICoMailer, _ICoMailerEvents_Event
    {
    }

    public interface _ICoMailerEvents_Event
    {
        event _ICoMailerEvents_OnSendEventHandler OnSend;
    }

    internal sealed partial class _ICoMailerEvents_EventProvider
    {
        /// <summary>
        /// Explicit implementation of the event interface, forwarding subscriptions to the
        /// provider's add_OnSend and remove_OnSend methods.
        /// </summary>
        event _ICoMailerEvents_OnSendEventHandler _ICoMailerEvents_Event.OnSend
        {
            add { add_OnSend(value); }
            remove { remove_OnSend(value); }
        }
    }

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
        public _ICoMailerEvents_OnSendEventHandler m_OnSendDelegate;
        public int m_dwCookie;

        internal _ICoMailerEvents_SinkHelper()
        {
            this.m_dwCookie = 0;
            this.m_OnSendDelegate = null;
        }

        public void OnSend()
        {
            // A helper whose delegate was never set ignores the callback instead of throwing.
            if (this.m_OnSendDelegate != null)
            {
                this.m_OnSendDelegate();
            }
        }
    }
}
