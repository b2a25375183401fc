/*
 * Receives COM event calls and forwards each one to the matching delegate if one is set.
 */
namespace FTP102Lib {
    using System.Runtime.InteropServices;

    [ClassInterface(ClassInterfaceType.None)]
    public sealed class _IFTPEvents_SinkHelper : _IFTPEvents {
        
        /// <summary>
        /// The fields are public, so the owner of the sink can set or clear them directly.
        /// </summary>
        public _IFTPEvents_OnTransferEndEventHandler m_OnTransferEndDelegate;
        
        public _IFTPEvents_OnTransferEventHandler m_OnTransferDelegate;
        
        /// <summary>
        /// Starts at 0 in the constructor, and nothing in this class changes it.
        /// </summary>
        public int m_dwCookie;
        
        public void OnTransferEnd(string Error, bool success) {
            // With no delegate set, the event is dropped without error.
            if ((this.m_OnTransferEndDelegate != null)) {
                this.m_OnTransferEndDelegate(Error, success);
            }
        }
        
        public void OnTransfer(int percent) {
            if ((this.m_OnTransferDelegate != null)) {
                this.m_OnTransferDelegate(percent);
            }
        }
        
        /// <summary>
        /// The internal constructor means only code in this assembly creates sinks.
        /// </summary>
        internal _IFTPEvents_SinkHelper() {
            this.m_dwCookie = 0;
            this.m_OnTransferEndDelegate = null;
            this.m_OnTransferDelegate = null;
        }
    }
}
