/*
 * Keeps the event sinks advised for one interface ID. Advise stores each sink under a new cookie,
 * Unadvise drops it, and GetSinks returns a copied array so a component can raise events while
 * other threads advise or unadvise. All three share one lock on the table.
 */
namespace ATLMailerLib
{
    using System;
    using System.Collections;
    using System.Runtime.InteropServices;

    /// <summary>
    /// The connection point a component hands out from FindConnectionPoint: it keeps the advised
    /// sinks by cookie, and the component calls its events on GetSinks(). FTP102Lib compiles
    /// this file too.
    /// </summary>
    internal sealed class CConnectionPoint : UCOMIConnectionPoint
    {
        private UCOMIConnectionPointContainer m_container;
        private Guid m_iid;
        /// <summary>
        /// Keys are the int cookies, stored boxed in the Hashtable.
        /// </summary>
        private Hashtable m_sinks = new Hashtable();
        private int m_lastCookie = 0;

        public CConnectionPoint(UCOMIConnectionPointContainer container, Guid iid)
        {
            m_container = container;
            m_iid = iid;
        }
        public void Advise(object pUnkSink, out int pdwCookie)
        {
            lock (m_sinks)
            {
                // Cookies start at 1 and grow by one for each Advise, so within int range a cookie
                // that was unadvised is not handed out again.
                pdwCookie = ++m_lastCookie;
                m_sinks[pdwCookie] = pUnkSink;
            }
        }
        public void Unadvise(int dwCookie)
        {
            lock (m_sinks)
                m_sinks.Remove(dwCookie);
        }
        public object[] GetSinks()
        {
            lock (m_sinks)
            {
                // The copy is made under the lock, so callers can loop over it without holding the
                // lock.
                object[] sinks = new object[m_sinks.Count];
                m_sinks.Values.CopyTo(sinks, 0);
                return sinks;
            }
        }
        public void GetConnectionInterface(out Guid pIID)
        {
            pIID = m_iid;
        }
        public void GetConnectionPointContainer(out UCOMIConnectionPointContainer ppCPC)
        {
            ppCPC = m_container;
        }
        public void EnumConnections(out UCOMIEnumConnections ppEnum)
        {
            throw new NotSupportedException();
        }
    }
}
