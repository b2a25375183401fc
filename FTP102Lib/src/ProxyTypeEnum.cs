/*
 * Names the proxy kinds: none, SOCKS4, SOCKS4A, SOCKS5 or HTTP, with fixed COM values.
 */
namespace FTP102Lib {
    using System.Runtime.InteropServices;
    
    
    [GuidAttribute("002DA7AF-97A0-4BFB-A323-F8D408DB9605")]
    public enum ProxyTypeEnum {
        
        NONE = 0,
        
        SOCKS4 = 1,
        
        SOCKS4A = 2,
        
        SOCKS5 = 3,
        
        HTTP = 4,
    }
}
