/*
 * Names the binary and ASCII data types with fixed COM values.
 */
namespace FTP102Lib {
    using System.Runtime.InteropServices;
    
    
    [GuidAttribute("BF24116D-1B87-46CA-896E-0669BC41AF8F")]
    public enum DataTypeEnum {
        
        Binary = 0,
        
        ASCII = 1,
    }
}
