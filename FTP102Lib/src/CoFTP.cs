/*
 * Implements the FTP component on top of FluentFTP. The public properties collect connection,
 * timeout and proxy settings, and CreateClient turns them into a configured FtpClient. The helpers
 * run listings, raw commands and transfers. Transfers report progress and completion to each sink
 * advised on the connection point that FindConnectionPoint creates; managed handlers reach the
 * events through a lazily made event provider. Failed commands and transfers throw COMException
 * carrying the server code or the innermost exception's message. The progress callback checks
 * m_abort after notifying sinks to cancel a running transfer.
 */
namespace FTP102Lib {
    using System;
    using System.Net;
    using System.Runtime.InteropServices;
    using System.Text.RegularExpressions;
    using ATLMailerLib;
    using FluentFTP;
    using FluentFTP.Proxy.SyncProxy;
    
    
    public interface CoFTP : IFTP, _IFTPEvents_Event {
        string Host { get; set; }
        string User { get; set; }
        string Password { get; set; }
        int Port { get; set; }
        /// <summary>
        /// Seconds, for connecting and reading; 0 keeps FluentFTP's own.
        /// </summary>
        int TimeOut { get; set; }
        TransferModeEnum TransferMode { get; set; }
        string ProxyHost { get; set; }
        int ProxyPort { get; set; }
        string ProxyUser { get; set; }
        string ProxyPassword { get; set; }
        ProxyTypeEnum ProxyType { get; set; }
        /// <summary>
        /// The same collection object is returned every time. ListItems clears and refills it, so
        /// items from an earlier listing are gone after the next one.
        /// </summary>
        CoFtpItems FtpItems { get; }
    }
    
    public interface _IFTPEvents_Event {
        event _IFTPEvents_OnTransferEventHandler OnTransfer;
        event _IFTPEvents_OnTransferEndEventHandler OnTransferEnd;
    }
    
    public interface CoFtpItems : IFtpItems {
        int Count { get; }
    }
    
    public interface CoFtpItem {
        string Name { get; set; }
        DateTime DateTime { get; set; }
        FileTypeEnum FileType { get; set; }
    }
    
    public class CoFtpItemClass : CoFtpItem {
        public string Name { get; set; }
        public DateTime DateTime { get; set; }
        public FileTypeEnum FileType { get; set; }
    }
    
    internal sealed partial class _IFTPEvents_EventProvider {
        /// <summary>
        /// These explicit interface events forward to the provider's add_ and remove_ methods, the
        /// same ones CoFTPClass's own events use.
        /// </summary>
        event _IFTPEvents_OnTransferEventHandler _IFTPEvents_Event.OnTransfer {
            add { add_OnTransfer(value); }
            remove { remove_OnTransfer(value); }
        }
        event _IFTPEvents_OnTransferEndEventHandler _IFTPEvents_Event.OnTransferEnd {
            add { add_OnTransferEnd(value); }
            remove { remove_OnTransferEnd(value); }
        }
    }
    
    /// <summary>
    /// The protocol is FluentFTP's: Connect sets its client up, Login connects and logs in.
    /// </summary>
    public partial class CoFTPClass {
        
        /// <summary>
        /// Replaced by each CreateClient call.
        /// </summary>
        private FtpClient m_client;
        private CoFtpItemsClass m_items = new CoFtpItemsClass();
        /// <summary>
        /// Volatile, so a write from another thread is seen by the progress callback without a
        /// lock.
        /// </summary>
        private volatile bool m_abort;
        /// <summary>
        /// Null until FindConnectionPoint is called; until then GetSinks yields an empty array and
        /// events reach no sink.
        /// </summary>
        private CConnectionPoint m_connectionPoint;
        private _IFTPEvents_EventProvider m_eventProvider;
        
        public string Host { get; set; }
        public string User { get; set; }
        public string Password { get; set; }
        public int Port { get; set; }
        public int TimeOut { get; set; }
        public TransferModeEnum TransferMode { get; set; }
        public string ProxyHost { get; set; }
        public int ProxyPort { get; set; }
        public string ProxyUser { get; set; }
        public string ProxyPassword { get; set; }
        public ProxyTypeEnum ProxyType { get; set; }
        public CoFtpItems FtpItems {
            get { return m_items; }
        }
        
        private void CreateClient() {
            if (ProxyType == ProxyTypeEnum.NONE) {
                m_client = new FtpClient(Host, User, Password, Port);
            }
            else {
                FtpProxyProfile profile = new FtpProxyProfile();
                profile.ProxyHost = ProxyHost;
                profile.ProxyPort = ProxyPort;
                // Proxy credentials are set only when a proxy user is given; with an empty user
                // the proxy gets no credentials.
                if (!string.IsNullOrEmpty(ProxyUser))
                    profile.ProxyCredentials = new NetworkCredential(ProxyUser, ProxyPassword);
                profile.FtpHost = Host;
                profile.FtpPort = Port;
                profile.FtpCredentials = new NetworkCredential(User, Password);
                // Any ProxyType other than NONE, HTTP, SOCKS4 and SOCKS4A falls through to SOCKS5.
                if (ProxyType == ProxyTypeEnum.HTTP)
                    m_client = new FtpClientHttp11Proxy(profile);
                else if (ProxyType == ProxyTypeEnum.SOCKS4)
                    m_client = new FtpClientSocks4Proxy(profile);
                else if (ProxyType == ProxyTypeEnum.SOCKS4A)
                    m_client = new FtpClientSocks4aProxy(profile);
                else
                    m_client = new FtpClientSocks5Proxy(profile);
            }
            m_client.Config.SanitizeTraversal = false;
            // Passive maps to PASV; every other TransferMode maps to active PORT.
            m_client.Config.DataConnectionType = TransferMode == TransferModeEnum.Passive ? FtpDataConnectionType.PASV : FtpDataConnectionType.PORT;
            // TimeOut is in seconds and FluentFTP takes milliseconds, so 10 becomes 10000 for both
            // the control and the data connection. A negative value also keeps FluentFTP's own
            // timeouts.
            if (TimeOut > 0) {
                m_client.Config.ConnectTimeout = m_client.Config.DataConnectionConnectTimeout = TimeOut * 1000;
                m_client.Config.ReadTimeout = m_client.Config.DataConnectionReadTimeout = TimeOut * 1000;
            }
        }
        
        private void ListItems(string mask) {
            // Turns the mask into an anchored regex. "*.t?t" escapes to \*\.t\?t, and then \*
            // becomes .* and \? becomes ., giving ^.*\.t.t$. Matching is case-sensitive.
            Regex match = new Regex("^" + Regex.Escape(mask).Replace("\\*", ".*").Replace("\\?", ".") + "$");
            m_items.Clear();
            // GetListing without a path lists the current working directory.
            foreach (FtpListItem entry in m_client.GetListing()) {
                if (entry.Name == "." || entry.Name == ".." || !match.IsMatch(entry.Name))
                    continue;
                CoFtpItem item = m_items.NewItem();
                item.Name = entry.Name;
                item.DateTime = ToLocal(entry.Modified);
                // Entries of any other type keep FileType's default value.
                if (entry.Type == FtpObjectType.Directory)
                    item.FileType = FileTypeEnum.FTPFOLDER;
                else if (entry.Type == FtpObjectType.File)
                    item.FileType = FileTypeEnum.FTPFILE;
                else if (entry.Type == FtpObjectType.Link)
                    item.FileType = FileTypeEnum.FTPLINK;
            }
        }
        
        /// <summary>
        /// The listed time is taken as UTC and converted to local time, so it compares directly
        /// with File.GetLastWriteTime.
        /// </summary>
        private static DateTime ToLocal(DateTime utc) {
            return DateTime.SpecifyKind(utc, DateTimeKind.Utc).ToLocalTime();
        }
        
        private FtpReply Command(string command) {
            // Any reply without success becomes a COMException whose text is the code, a space and
            // the server's message.
            FtpReply reply = m_client.Execute(command);
            if (!reply.Success)
                throw new COMException(reply.Code + " " + reply.Message);
            return reply;
        }
        
        private static string ReplyText(FtpReply reply) {
            // Info lines, when present, come first, joined to the final message by a newline.
            return string.IsNullOrEmpty(reply.InfoMessages) ? reply.Message : reply.InfoMessages + "\n" + reply.Message;
        }
        
        /// <summary>
        /// Fires OnTransferEnd with "" and true, or with the error text and false and then throws.
        /// </summary>
        private void Transfer(Func<FtpStatus> transfer) {
            // Cleared first, so an abort of an earlier transfer does not cancel this one.
            m_abort = false;
            string error = "";
            try {
                // A status other than Success, such as Skipped, becomes a fixed error text.
                if (transfer() != FtpStatus.Success)
                    error = "The transfer failed";
            }
            catch (Exception e) {
                // Unwraps to the innermost exception, so an abort reports the
                // OperationCanceledException message thrown by OnProgress rather than a wrapper's.
                while (e.InnerException != null)
                    e = e.InnerException;
                error = e.Message;
            }
            // Sinks are told before the exception is thrown, so they see a failure even when the
            // caller catches it.
            foreach (_IFTPEvents sink in GetSinks())
                sink.OnTransferEnd(error, error.Length == 0);
            if (error.Length != 0)
                throw new COMException(error);
        }
        
        private void OnProgress(FtpProgress progress) {
            foreach (_IFTPEvents sink in GetSinks())
                sink.OnTransfer((int)progress.Progress);
            // The exception leaves FluentFTP's progress callback and ends the transfer; Transfer
            // catches it and reports its message.
            if (m_abort)
                throw new OperationCanceledException("The transfer was aborted");
        }
        
        private object[] GetSinks() {
            // With no connection point yet there are no sinks, so nothing is raised.
            return m_connectionPoint == null ? new object[0] : m_connectionPoint.GetSinks();
        }
        
        public event _IFTPEvents_OnTransferEventHandler OnTransfer {
            add { GetEventProvider().add_OnTransfer(value); }
            remove { GetEventProvider().remove_OnTransfer(value); }
        }
        public event _IFTPEvents_OnTransferEndEventHandler OnTransferEnd {
            add { GetEventProvider().add_OnTransferEnd(value); }
            remove { GetEventProvider().remove_OnTransferEnd(value); }
        }
        private _IFTPEvents_EventProvider GetEventProvider() {
            // The lock lets concurrent subscribers share one provider instead of each creating its
            // own.
            lock (this) {
                if (m_eventProvider == null)
                    m_eventProvider = new _IFTPEvents_EventProvider(this);
                return m_eventProvider;
            }
        }
        public void FindConnectionPoint(ref Guid riid, out UCOMIConnectionPoint ppCP) {
            // The first call creates the point with that riid; later calls return the same point
            // whatever riid they pass.
            if (m_connectionPoint == null)
                m_connectionPoint = new CConnectionPoint(this, riid);
            ppCP = m_connectionPoint;
        }
        public void EnumConnectionPoints(out UCOMIEnumConnectionPoints ppEnum) {
            throw new NotSupportedException();
        }
    }
}
