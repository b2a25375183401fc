/*
 * Drives the service: it reads the install directory and project path from the registry and loads
 * the configuration document. It then syncs every profile once at start and again every Interval
 * minutes until Stop is called. Each pass connects the FTP client for a profile's server, resolves
 * local and remote listings, runs the chosen actions and closes the connection. The collected
 * report is mailed once after all profiles. The static stop flag and event link RunLoop with Stop,
 * which sets the flag and waits for RunLoop's finally block to signal.
 */
using System;
using CfgLib;
using FTP102Lib;
using ATLMailerLib;
using ResLib;
using System.IO;
using System.Threading;
using System.Runtime.InteropServices;
using System.Diagnostics;

namespace FTPSrv
{
    class CMain
    {
        /// <summary>
        /// RunLoop polls this once a second, so Stop is noticed between passes but not during one.
        /// </summary>
        static bool stop = false;
        static ManualResetEvent m_event = new ManualResetEvent(false);

        CoDocClass m_doc = null;
        CoFTP m_ftp = null;
        CoResolverClass m_resolver = null;
        CoMailerClass m_mail = null;
        /// <summary>
        /// Minutes between passes; InitObjects replaces it with the document's Interval.
        /// </summary>
        short m_interval = 10;
        CLog m_log = null;

        public short Interval
        {
            get
            {
                return m_interval;
            }
        }
        public CLog GetLog()
        {
            return m_log;
        }
        public ManualResetEvent Event
        {
            get
            {
                return m_event;
            }
        }

        /// <summary>
        /// Returns false when the registry has no project path, the project is disabled or any
        /// creation step throws; RunLoop then does nothing but clean up.
        /// </summary>
        public bool InitObjects()
        {
            // Configuration Document
            try
            {
                m_doc = new CoDocClass();

                string sPath = CUtils.ReadRegistry("Install_Dir");
                if (sPath.Length == 0) sPath = ".";
                System.Diagnostics.Debug.WriteLine("Configurator path: " + sPath);
                // The directory is changed before the log is created, because CLog opens its file
                // by a relative name; with no Install_Dir the process's current directory is kept.
                Directory.SetCurrentDirectory(sPath);
                string sDocPath = CUtils.ReadRegistry("DocPath");
                System.Diagnostics.Debug.WriteLine("Document path: " + sDocPath);
                if (sDocPath.Length == 0)
                {
                    Debug.WriteLine("Error: No project was selected for an execution");
                    return false;
                }
                m_doc.Load(sDocPath);
                // The log exists only from here on, which is why the catch below falls back to
                // Debug output when it is null.
                m_log = CLog.GetLog(m_doc);
                if (!m_doc.Enabled)
                {
                    m_log.WriteLine("Error: Project was not enabled for an execution");
                    return false;
                }
                m_interval = m_doc.Interval;
                // FTP 
                m_ftp = new CoFTPClass();

                // Resolver
                m_resolver = new CoResolverClass();

                // Mailer
                m_mail = new CoMailerClass();
            }
            catch (Exception e)
            {
                if (m_log != null)
                    m_log.WriteLine(e.Message, CMsgType.ReportErrors);
                else
                    Debug.WriteLine(e.Message);
                return false;
            }
            return true;
        }

        public void DoProcessing()
        {
            // Profiles are processed one after another on the single FTP client; a profile whose
            // connection fails is skipped and the others still run.
            for (short i = 0; i < m_doc.CountProfiles; i++)
            {
                CoProfile pro = m_doc.GetProfile(i);

                if (OpenFTP(pro))
                {
                    Resolve(pro);
                    CloseFTP();
                }
            }
            // Messages from all profiles go out in one mail at the end of the pass.
            m_log.SendMail(m_mail);
        }
        /// <summary>
        /// Returns the server whose Host equals the name, or null when none does; OpenFTP then fails
        /// and logs the error.
        /// </summary>
        private CoServer GetServerByName(string name)
        {
            CoServer theServer = null;

            for (short i = 0; i < m_doc.CountServers; i++)
            {
                theServer = m_doc.GetServer(i);
                string hostName = theServer.Host;
                if (hostName == name)
                {
                    break;
                }
                theServer = null;
            }
            return theServer;
        }
        public bool OpenFTP(CoProfile profile, CoFTP ftp)
        {
            bool connected = false;
            try
            {

                CoServer server = GetServerByName(profile.HostName);

                ftp.Host = server.Host;
                ftp.User = server.User;
                ftp.Password = server.Password;
                ftp.Port = server.Port;
                ftp.TimeOut = 25;
                if (server.Passive)
                    ftp.TransferMode = TransferModeEnum.Passive;
                else
                    ftp.TransferMode = TransferModeEnum.Active;
                // The proxy type is reset to none first, so a server without a proxy, or a proxy
                // type other than the three below, connects directly; proxy settings come from the
                // one document-wide proxy.
                ftp.ProxyType = ProxyTypeEnum.NONE;
                if (server.UseProxy)
                {
                    CoProxy proxy = m_doc.GetProxy();

                    ftp.ProxyHost = proxy.Server;
                    ftp.ProxyPort = proxy.Port;
                    ftp.ProxyUser = proxy.User;
                    ftp.ProxyPassword = proxy.Password;
                    if (proxy.ProxyType == PROXY_TYPE.pxHttp)
                        ftp.ProxyType = ProxyTypeEnum.HTTP;
                    if (proxy.ProxyType == PROXY_TYPE.pxSocks5)
                        ftp.ProxyType = ProxyTypeEnum.SOCKS5;
                    if (proxy.ProxyType == PROXY_TYPE.pxSocks4)
                        ftp.ProxyType = ProxyTypeEnum.SOCKS4;
                    proxy = null;
                }
                server = null;
                ftp.Connect();
                connected = true;

                ftp.Login();
            }
            catch (Exception e)
            {
                m_log.WriteLine(e.Message, CMsgType.ReportErrors);
                // DoProcessing closes only a profile that opened, so a failed login is closed here.
                if (connected)
                    ftp.Close();
                return false;
            }
            return true;
        }
        public bool OpenFTP(CoProfile profile)
        {
            return OpenFTP(profile, m_ftp);
        }
        public void Resolve(CoProfile clPro)
        {
            try
            {
                // The resolver is reused across profiles, so the items and masks left from the
                // previous profile are cleared before this profile's settings are applied.
                m_resolver.RemoveAll();
                m_resolver.RemoveAllMasks();
                m_resolver.DbFilePath = clPro.DbFilePath;
                // A conflict action other than the three below leaves the resolver's previous
                // setting in place.
                if (clPro.ConflictAction == CONFLICT_ACTION.caNewest)
                    m_resolver.ConflictResolving = ResLib.CONFLICT_RESOLVING.crNewest;
                if (clPro.ConflictAction == CONFLICT_ACTION.caLeave)
                    m_resolver.ConflictResolving = ResLib.CONFLICT_RESOLVING.crLeave;
                if (clPro.ConflictAction == CONFLICT_ACTION.caIgnore)
                    m_resolver.ConflictResolving = ResLib.CONFLICT_RESOLVING.crIgnore;
                m_resolver.Download = clPro.Download;
                m_resolver.Upload = clPro.Upload;
                m_resolver.Recurrent = clPro.Recurrent;
                m_resolver.FindObsoleteLocal = clPro.DeleteObsoleteFiles;
                m_resolver.FolderPath = clPro.path;
                m_resolver.FtpFolderPath = clPro.FtpPath;
                m_resolver.ExcludeMasks = clPro.UseMasks;
                if (m_resolver.ExcludeMasks)
                {
                    for (short i = 0; i < clPro.CountExcludeMasks; i++)
                    {
                        CoMaskItem m = clPro.GetExcludeMask(i);
                        m_resolver.AddMask(m);
                    }
                }
                // Order matters: the settings and DbFilePath are set before Load, the listings are
                // added after it, and Resolve runs only once both sides are in.
                m_resolver.Load();
                CNewCollections clNCols = new CNewCollections(m_ftp, clPro.Recurrent);
                clNCols.FtpPath = clPro.FtpPath;
                clNCols.Path = clPro.path;
                clNCols.Load(m_resolver);
                m_resolver.Resolve();
                CActions act = new CActions(m_ftp, m_log);
                act.DelObsolete = clPro.DeleteObsoleteFiles;
                act.Upload = clPro.Upload;
                act.Download = clPro.Download;
                act.Run(m_resolver);
                // The listings are taken again after the actions, so the items handed to the
                // resolver before Save show both sides as they are after the transfers and
                // deletions.
                clNCols.RemoveAll();
                clNCols.Load(m_resolver);
                m_resolver.Save();
            }
            catch (Exception e)
            {
                // A failure anywhere, including a listing error, ends this profile's sync with an
                // error report; the caller still closes the connection.
                m_log.WriteLine(e.Message, CMsgType.ReportErrors);
            }
        }

        public void CloseFTP()
        {
            m_ftp.Close();
        }
        /// <summary>
        /// Drops the object references and disposes the log, which closes its file.
        /// </summary>
        public void FreeObjects()
        {
            try
            {
                if (m_doc != null)
                {
                    m_doc = null;
                }
                if (m_ftp != null)
                {
                    m_ftp = null;
                }
                if (m_mail != null)
                {
                    m_ftp = null;
                }
                if (m_resolver != null)
                {
                    m_resolver = null;
                }
                if (m_log != null)
                    m_log.Dispose();
            }
            catch (Exception e)
            {
                Debug.WriteLine(e.Message);
            }
        }
        public static void RunLoop()
        {
            CMain theMain = new CMain();
            try
            {
                int sec = 0;
                stop = false;

                if (theMain.InitObjects())
                {
                    Debug.WriteLine("Interval: " + theMain.Interval);
                    theMain.DoProcessing();
                    while (!stop)
                    {
                        Thread.Sleep(1000);
                        // With Interval 10 the check is first true on the 601st one-second sleep
                        // after the starting pass, since sec is still 0 after the first sleep.
                        // After each pass sec restarts at 1, so later passes come every 600 sleeps
                        // plus the time the pass took.
                        if ((theMain.Interval * 60) == sec)
                        {
                            theMain.DoProcessing();
                            sec = 0;
                        }
                        sec++;
                    }
                }
            }
            catch (Exception e)
            {
                Debug.WriteLine(e.Message);
            }
            finally
            {
                // Cleanup and the signal happen even when initialisation or a pass failed, so Stop
                // is not left waiting.
                theMain.FreeObjects();
                theMain.Event.Set();
            }
        }

        /// <summary>
        /// Returns true if RunLoop signalled within 20 seconds; the event is reset afterwards, so a
        /// later RunLoop and Stop pair waits afresh.
        /// </summary>
        public static bool Stop()
        {
            bool res = false;
            try
            {
                stop = true;
                res = m_event.WaitOne(20000, false);
                m_event.Reset();
            }
            catch (Exception e)
            {
                Debug.WriteLine(e.Message);
            }
            return res;
        }

    }
}
