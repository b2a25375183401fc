/*
 * Names the two call modes, synchronous or asynchronous, with fixed COM values.
 */
namespace FTP102Lib {
    using System.Runtime.InteropServices;
    
    
    [GuidAttribute("099AB56C-B7D8-40D5-8F15-4AF554E50B73")]
    public enum ActionModeEnum {
        
        Synchronous = 0,
        
        Asynchronous = 1,
    }
}
