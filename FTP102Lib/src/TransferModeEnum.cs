/*
 * Names the active and passive transfer modes with fixed COM values.
 */
namespace FTP102Lib {
    using System.Runtime.InteropServices;
    
    
    [GuidAttribute("8A0F9404-C1C7-4131-A13C-372819224857")]
    public enum TransferModeEnum {
        
        Active = 0,
        
        Passive = 1,
    }
}
