namespace FTP102Lib {
    using System;
    using System.Runtime.CompilerServices;
    using System.Runtime.InteropServices;
    
    
    [ComImport()]
    [GuidAttribute("862EB4AD-BACF-403D-8644-D0AA6CE7C97D")]
    [ComSourceInterfacesAttribute("FTP102Lib._IFTPEvents\0\0")]
    [ClassInterfaceAttribute(ClassInterfaceType.None)]
    [TypeLibTypeAttribute(TypeLibTypeFlags.FCanCreate)]
    public partial class CoFTPClass : IFTP, CoFTP, _IFTPEvents_Event {
        
        /// <summary>
        /// DispIds and member order must match the IFTP vtable and type library; renumbering breaks
        /// late-bound and early-bound calls alike.
        /// </summary>
        [DispIdAttribute(6)]
        [MethodImplAttribute(MethodImplOptions.InternalCall)]
        public virtual extern void Login();
        
        [DispIdAttribute(7)]
        [MethodImplAttribute(MethodImplOptions.InternalCall)]
        public virtual extern void Close();
        
        [DispIdAttribute(8)]
        [MethodImplAttribute(MethodImplOptions.InternalCall)]
        public virtual extern void Connect();
        
        /// <summary>
        /// Both paths are marshalled as BSTRs; FtpPath is remote and FilePath is local.
        /// </summary>
        [DispIdAttribute(10)]
        [MethodImplAttribute(MethodImplOptions.InternalCall)]
        public virtual extern void Download([In, MarshalAs(UnmanagedType.BStr)] string FtpPath, [In, MarshalAs(UnmanagedType.BStr)] string FilePath);
        
        /// <summary>
        /// DoList and List both take a mask; each has its own DispId and is a distinct native entry
        /// point.
        /// </summary>
        [DispIdAttribute(12)]
        [MethodImplAttribute(MethodImplOptions.InternalCall)]
        public virtual extern void DoList([In, MarshalAs(UnmanagedType.BStr)] string mask);
        
        [DispIdAttribute(15)]
        [MethodImplAttribute(MethodImplOptions.InternalCall)]
        public virtual extern void Upload([In, MarshalAs(UnmanagedType.BStr)] string FtpPath, [In, MarshalAs(UnmanagedType.BStr)] string FilePath);
        
        [DispIdAttribute(16)]
        [MethodImplAttribute(MethodImplOptions.InternalCall)]
        public virtual extern void ChDir([In, MarshalAs(UnmanagedType.BStr)] string FtpPath);
        
        [DispIdAttribute(17)]
        [MethodImplAttribute(MethodImplOptions.InternalCall)]
        [return: MarshalAs(UnmanagedType.BStr)]
        public virtual extern string GetFtpPath();
        
        [DispIdAttribute(18)]
        [MethodImplAttribute(MethodImplOptions.InternalCall)]
        [return: MarshalAs(UnmanagedType.BStr)]
        public virtual extern string Syst();
        
        [DispIdAttribute(19)]
        [MethodImplAttribute(MethodImplOptions.InternalCall)]
        [return: MarshalAs(UnmanagedType.BStr)]
        public virtual extern string Stat();
        
        [DispIdAttribute(20)]
        [MethodImplAttribute(MethodImplOptions.InternalCall)]
        public virtual extern void Noop();
        
        [DispIdAttribute(21)]
        [MethodImplAttribute(MethodImplOptions.InternalCall)]
        public virtual extern void Mkd([In, MarshalAs(UnmanagedType.BStr)] string FtpDir);
        
        [DispIdAttribute(22)]
        [MethodImplAttribute(MethodImplOptions.InternalCall)]
        public virtual extern void Rmd([In, MarshalAs(UnmanagedType.BStr)] string FtpDir);
        
        [DispIdAttribute(23)]
        [MethodImplAttribute(MethodImplOptions.InternalCall)]
        public virtual extern void DelFile([In, MarshalAs(UnmanagedType.BStr)] string FTPFILE);
        
        [DispIdAttribute(24)]
        [MethodImplAttribute(MethodImplOptions.InternalCall)]
        public virtual extern void Rename([In, MarshalAs(UnmanagedType.BStr)] string FtpFileFrom, [In, MarshalAs(UnmanagedType.BStr)] string FtpFileTo);
        
        /// <summary>
        /// Returned as an unsigned 64-bit value, so sizes above 4 GB fit.
        /// </summary>
        [DispIdAttribute(25)]
        [MethodImplAttribute(MethodImplOptions.InternalCall)]
        public virtual extern ulong FileSize([In, MarshalAs(UnmanagedType.BStr)] string FTPFILE);
        
        /// <summary>
        /// The COM DATE is converted to DateTime by the interop layer.
        /// </summary>
        [DispIdAttribute(26)]
        [MethodImplAttribute(MethodImplOptions.InternalCall)]
        public virtual extern System.DateTime FileTime([In, MarshalAs(UnmanagedType.BStr)] string FTPFILE);
        
        [DispIdAttribute(28)]
        [MethodImplAttribute(MethodImplOptions.InternalCall)]
        public virtual extern void ClearLog();
        
        /// <summary>
        /// May be called while a transfer is running, for example from an OnTransfer handler.
        /// </summary>
        [DispIdAttribute(36)]
        [MethodImplAttribute(MethodImplOptions.InternalCall)]
        public virtual extern void Abort();
        
        [DispIdAttribute(43)]
        [MethodImplAttribute(MethodImplOptions.InternalCall)]
        public virtual extern void ClearMemBuffer();
        
        [DispIdAttribute(44)]
        [MethodImplAttribute(MethodImplOptions.InternalCall)]
        public virtual extern void List([In, MarshalAs(UnmanagedType.BStr)] string mask);
        
        /// <summary>
        /// Unlike ChangeDirectory, path carries no In attribute, so the default BSTR marshalling
        /// direction applies.
        /// </summary>
        [DispIdAttribute(47)]
        [MethodImplAttribute(MethodImplOptions.InternalCall)]
        public virtual extern void ChangeFolder([MarshalAs(UnmanagedType.BStr)] string path);
        
        [DispIdAttribute(48)]
        [MethodImplAttribute(MethodImplOptions.InternalCall)]
        public virtual extern void ChangeDirectory([In, MarshalAs(UnmanagedType.BStr)] string path);
    }
}
