/*
 * Declares the dual COM interface for the FTP object, imported rather than implemented here. Its
 * methods are InternalCall declarations, so their bodies come from the implementing class,
 * CoFTPClass. The DispIds fix how late-bound callers reach each member and must match the
 * implementation. They skip some numbers, for example 9, 11 and 13.
 */
namespace FTP102Lib {
    using System;
    using System.Runtime.CompilerServices;
    using System.Runtime.InteropServices;
    
    
    [ComImport()]
    [GuidAttribute("BCABB9EA-D03E-4507-83F7-D6D11A042F47")]
    [InterfaceTypeAttribute(ComInterfaceType.InterfaceIsDual)]
    [TypeLibTypeAttribute((TypeLibTypeFlags.FDual | TypeLibTypeFlags.FNonExtensible | TypeLibTypeFlags.FDispatchable))]
    public interface IFTP {
        
        /// <summary>
        /// In CoFTPClass this is the call that opens the connection.
        /// </summary>
        [DispIdAttribute(6)]
        [MethodImplAttribute(MethodImplOptions.InternalCall)]
        void Login();
        
        [DispIdAttribute(7)]
        [MethodImplAttribute(MethodImplOptions.InternalCall)]
        void Close();
        
        /// <summary>
        /// In CoFTPClass this only creates the client and does not connect.
        /// </summary>
        [DispIdAttribute(8)]
        [MethodImplAttribute(MethodImplOptions.InternalCall)]
        void Connect();
        
        /// <summary>
        /// FtpPath is the remote path and FilePath the local one, in that order.
        /// </summary>
        [DispIdAttribute(10)]
        [MethodImplAttribute(MethodImplOptions.InternalCall)]
        void Download([In, MarshalAs(UnmanagedType.BStr)] string FtpPath, [In, MarshalAs(UnmanagedType.BStr)] string FilePath);
        
        /// <summary>
        /// DoList and List take the same mask and in CoFTPClass give the same result.
        /// </summary>
        [DispIdAttribute(12)]
        [MethodImplAttribute(MethodImplOptions.InternalCall)]
        void DoList([In, MarshalAs(UnmanagedType.BStr)] string mask);
        
        [DispIdAttribute(15)]
        [MethodImplAttribute(MethodImplOptions.InternalCall)]
        void Upload([In, MarshalAs(UnmanagedType.BStr)] string FtpPath, [In, MarshalAs(UnmanagedType.BStr)] string FilePath);
        
        [DispIdAttribute(16)]
        [MethodImplAttribute(MethodImplOptions.InternalCall)]
        void ChDir([In, MarshalAs(UnmanagedType.BStr)] string FtpPath);
        
        [DispIdAttribute(17)]
        [MethodImplAttribute(MethodImplOptions.InternalCall)]
        [return: MarshalAs(UnmanagedType.BStr)]
        string GetFtpPath();
        
        /// <summary>
        /// Returns the server's reply text to the SYST command.
        /// </summary>
        [DispIdAttribute(18)]
        [MethodImplAttribute(MethodImplOptions.InternalCall)]
        [return: MarshalAs(UnmanagedType.BStr)]
        string Syst();
        
        [DispIdAttribute(19)]
        [MethodImplAttribute(MethodImplOptions.InternalCall)]
        [return: MarshalAs(UnmanagedType.BStr)]
        string Stat();
        
        [DispIdAttribute(20)]
        [MethodImplAttribute(MethodImplOptions.InternalCall)]
        void Noop();
        
        [DispIdAttribute(21)]
        [MethodImplAttribute(MethodImplOptions.InternalCall)]
        void Mkd([In, MarshalAs(UnmanagedType.BStr)] string FtpDir);
        
        [DispIdAttribute(22)]
        [MethodImplAttribute(MethodImplOptions.InternalCall)]
        void Rmd([In, MarshalAs(UnmanagedType.BStr)] string FtpDir);
        
        [DispIdAttribute(23)]
        [MethodImplAttribute(MethodImplOptions.InternalCall)]
        void DelFile([In, MarshalAs(UnmanagedType.BStr)] string FTPFILE);
        
        [DispIdAttribute(24)]
        [MethodImplAttribute(MethodImplOptions.InternalCall)]
        void Rename([In, MarshalAs(UnmanagedType.BStr)] string FtpFileFrom, [In, MarshalAs(UnmanagedType.BStr)] string FtpFileTo);
        
        /// <summary>
        /// Returns the size as an unsigned 64-bit value parsed from the server's SIZE reply.
        /// </summary>
        [DispIdAttribute(25)]
        [MethodImplAttribute(MethodImplOptions.InternalCall)]
        ulong FileSize([In, MarshalAs(UnmanagedType.BStr)] string FTPFILE);
        
        /// <summary>
        /// Returns the time parsed from the first 14 characters of the MDTM reply.
        /// </summary>
        [DispIdAttribute(26)]
        [MethodImplAttribute(MethodImplOptions.InternalCall)]
        System.DateTime FileTime([In, MarshalAs(UnmanagedType.BStr)] string FTPFILE);
        
        /// <summary>
        /// CoFTPClass implements this as an empty method.
        /// </summary>
        [DispIdAttribute(28)]
        [MethodImplAttribute(MethodImplOptions.InternalCall)]
        void ClearLog();
        
        /// <summary>
        /// In CoFTPClass this only sets a flag.
        /// </summary>
        [DispIdAttribute(36)]
        [MethodImplAttribute(MethodImplOptions.InternalCall)]
        void Abort();
        
        /// <summary>
        /// CoFTPClass implements this as an empty method.
        /// </summary>
        [DispIdAttribute(43)]
        [MethodImplAttribute(MethodImplOptions.InternalCall)]
        void ClearMemBuffer();
        
        [DispIdAttribute(44)]
        [MethodImplAttribute(MethodImplOptions.InternalCall)]
        void List([In, MarshalAs(UnmanagedType.BStr)] string mask);

        /// <summary>
        /// This parameter has no In attribute, unlike the path parameter of ChangeDirectory.
        /// </summary>
        [DispIdAttribute(47)]
        [MethodImplAttribute(MethodImplOptions.InternalCall)]
        void ChangeFolder([MarshalAs(UnmanagedType.BStr)] string path);
        
        /// <summary>
        /// ChDir, ChangeFolder and ChangeDirectory all set the working folder in CoFTPClass.
        /// </summary>
        [DispIdAttribute(48)]
        [MethodImplAttribute(MethodImplOptions.InternalCall)]
        void ChangeDirectory([In, MarshalAs(UnmanagedType.BStr)] string path);
    }
}
