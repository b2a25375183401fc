/*
 * Names the long and short listing formats with fixed COM values.
 */
namespace FTP102Lib {
    using System.Runtime.InteropServices;
    
    
    [GuidAttribute("D279B479-2D7F-48B5-9F01-ED29F697337C")]
    public enum ListTypeEnum {
        
        LISTLONG = 0,
        
        LISTSHORT = 1,
    }
}
