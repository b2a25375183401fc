/*
 * Names the file kinds an FTP entry can have: unknown, link, folder or file.
 */
namespace FTP102Lib {
    using System.Runtime.InteropServices;
    
    
    [GuidAttribute("273ED6B2-698E-4F6B-8DFD-B2A89E75F59A")]
    public enum FileTypeEnum {
        
        FTPUNKNOWN = 0,
        
        FTPLINK = 1,
        
        FTPFOLDER = 2,
        
        FTPFILE = 3,
    }
}
