/*
 * Implements the dual COM interface IFTP as a thin wrapper over a FluentFTP client held in
 * m_client. Most members map one-to-one onto a client call or a raw FTP command sent through
 * Command, whose reply is read back through ReplyText or its Message text. Download and Upload go
 * through Transfer with OnProgress as the progress callback. Connect only calls CreateClient,
 * while Login is what calls m_client.Connect and Close calls Disconnect. Each DispId here matches
 * the one declared on IFTP for the same member.
 */
namespace FTP102Lib {
    using System;
    using System.Globalization;
    using System.Runtime.CompilerServices;
    using System.Runtime.InteropServices;
    using FluentFTP;
    
    
    [GuidAttribute("862EB4AD-BACF-403D-8644-D0AA6CE7C97D")]
    [ComSourceInterfacesAttribute("FTP102Lib._IFTPEvents\0\0")]
    [ClassInterfaceAttribute(ClassInterfaceType.None)]
    [TypeLibTypeAttribute(TypeLibTypeFlags.FCanCreate)]
    public partial class CoFTPClass : IFTP, CoFTP, _IFTPEvents_Event, UCOMIConnectionPointContainer {
        
        [DispIdAttribute(6)]
        public virtual void Login() {
            // Opening the FluentFTP connection happens here, not in Connect.
            m_client.Connect();
        }
        
        [DispIdAttribute(7)]
        public virtual void Close() {
            m_client.Disconnect();
        }
        
        [DispIdAttribute(8)]
        public virtual void Connect() {
            // No network connection is opened here; that waits for Login.
            CreateClient();
        }
        
        [DispIdAttribute(10)]
        public virtual void Download([In, MarshalAs(UnmanagedType.BStr)] string FtpPath, [In, MarshalAs(UnmanagedType.BStr)] string FilePath) {
            // FluentFTP takes the local path first, so FilePath and FtpPath are swapped relative
            // to this method's parameter order. An existing local file is overwritten and no
            // verification is done.
            Transfer(() => m_client.DownloadFile(FilePath, FtpPath, FtpLocalExists.Overwrite, FtpVerify.None, OnProgress));
        }
        
        [DispIdAttribute(12)]
        public virtual void DoList([In, MarshalAs(UnmanagedType.BStr)] string mask) {
            // Same result as List, reached under a different DispId.
            List(mask);
        }
        
        [DispIdAttribute(15)]
        public virtual void Upload([In, MarshalAs(UnmanagedType.BStr)] string FtpPath, [In, MarshalAs(UnmanagedType.BStr)] string FilePath) {
            // The remote file is replaced if present, and the false argument means missing remote
            // folders are not created.
            Transfer(() => m_client.UploadFile(FilePath, FtpPath, FtpRemoteExists.Overwrite, false, FtpVerify.None, OnProgress));
        }
        
        [DispIdAttribute(16)]
        public virtual void ChDir([In, MarshalAs(UnmanagedType.BStr)] string FtpPath) {
            // ChDir, ChangeFolder and ChangeDirectory all make this same call.
            m_client.SetWorkingDirectory(FtpPath);
        }
        
        [DispIdAttribute(17)]
        [return: MarshalAs(UnmanagedType.BStr)]
        public virtual string GetFtpPath() {
            return m_client.GetWorkingDirectory();
        }
        
        [DispIdAttribute(18)]
        [return: MarshalAs(UnmanagedType.BStr)]
        public virtual string Syst() {
            // Sends the raw SYST command and returns its reply text.
            return ReplyText(Command("SYST"));
        }
        
        [DispIdAttribute(19)]
        [return: MarshalAs(UnmanagedType.BStr)]
        public virtual string Stat() {
            return ReplyText(Command("STAT"));
        }
        
        [DispIdAttribute(20)]
        public virtual void Noop() {
            // The reply is discarded.
            Command("NOOP");
        }
        
        [DispIdAttribute(21)]
        public virtual void Mkd([In, MarshalAs(UnmanagedType.BStr)] string FtpDir) {
            // The folder name is joined after one space with no quoting, so a name containing
            // spaces is sent as it stands.
            Command("MKD " + FtpDir);
        }
        
        [DispIdAttribute(22)]
        public virtual void Rmd([In, MarshalAs(UnmanagedType.BStr)] string FtpDir) {
            Command("RMD " + FtpDir);
        }
        
        [DispIdAttribute(23)]
        public virtual void DelFile([In, MarshalAs(UnmanagedType.BStr)] string FTPFILE) {
            Command("DELE " + FTPFILE);
        }
        
        [DispIdAttribute(24)]
        public virtual void Rename([In, MarshalAs(UnmanagedType.BStr)] string FtpFileFrom, [In, MarshalAs(UnmanagedType.BStr)] string FtpFileTo) {
            m_client.Rename(FtpFileFrom, FtpFileTo);
        }
        
        [DispIdAttribute(25)]
        public virtual ulong FileSize([In, MarshalAs(UnmanagedType.BStr)] string FTPFILE) {
            // The SIZE reply message is trimmed and parsed, so " 1024 " gives 1024. A non-numeric
            // reply throws FormatException.
            return ulong.Parse(Command("SIZE " + FTPFILE).Message.Trim());
        }
        
        [DispIdAttribute(26)]
        public virtual System.DateTime FileTime([In, MarshalAs(UnmanagedType.BStr)] string FTPFILE) {
            // Only the first 14 characters of the MDTM reply are parsed, so any fraction after
            // them is dropped. A shorter reply makes Substring throw.
            return ToLocal(DateTime.ParseExact(Command("MDTM " + FTPFILE).Message.Substring(0, 14), "yyyyMMddHHmmss", CultureInfo.InvariantCulture));
        }
        
        [DispIdAttribute(28)]
        public virtual void ClearLog() {
            // No member keeps or shows a log, so there is nothing to clear.
        }
        
        [DispIdAttribute(36)]
        public virtual void Abort() {
            // Only the m_abort flag is set; the connection is not touched here.
            m_abort = true;
        }
        
        [DispIdAttribute(43)]
        public virtual void ClearMemBuffer() {
            // No member keeps a memory buffer, so there is nothing to clear.
        }
        
        [DispIdAttribute(44)]
        public virtual void List([In, MarshalAs(UnmanagedType.BStr)] string mask) {
            // Hands the mask straight to ListItems.
            ListItems(mask);
        }
        
        [DispIdAttribute(47)]
        public virtual void ChangeFolder([MarshalAs(UnmanagedType.BStr)] string path) {
            // Unlike ChangeDirectory, the parameter has no In attribute, but the call is the same.
            m_client.SetWorkingDirectory(path);
        }
        
        [DispIdAttribute(48)]
        public virtual void ChangeDirectory([In, MarshalAs(UnmanagedType.BStr)] string path) {
            m_client.SetWorkingDirectory(path);
        }
    }
}
