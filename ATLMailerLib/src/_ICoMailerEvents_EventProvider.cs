/*
 * Bridges COM connection-point events to .NET delegates for the OnSend event. The constructor
 * keeps the event source's connection point container. The first add_OnSend looks up the
 * connection point and creates the helper list, and each added handler gets its own sink helper
 * advised on that point. remove_OnSend unadvises the first helper holding an equal delegate, and
 * when the last one goes it drops the connection point so a later add starts over. All add and
 * remove work runs under a lock on this instance.
 */
namespace ATLMailerLib {
    using System.Runtime.InteropServices;
    using System;
    using System.Collections;
    using System.Reflection;

    [System.Runtime.InteropServices.TypeLibType(TypeLibTypeFlags.FCanCreate)]
    [System.Runtime.InteropServices.ComVisible(false)]
    internal sealed partial class _ICoMailerEvents_EventProvider : _ICoMailerEvents_Event, IDisposable { 
        /// <summary>
        /// Set once in the constructor; Init queries it each time the connection point has to be
        /// found again.
        /// </summary>
        private UCOMIConnectionPointContainer m_ConnectionPointContainer;
        /// <summary>
        /// Holds one sink helper per added handler, in the order they were added. It is null before
        /// the first add and after the last remove.
        /// </summary>
        private ArrayList m_aEventSinkHelpers;
        /// <summary>
        /// Null doubles as the "not initialised" flag that add_OnSend checks.
        /// </summary>
        private UCOMIConnectionPoint m_ConnectionPoint;

        private void Init() {
            // Interface id of the event interface, built from its sixteen raw bytes.
            Guid riid = new System.Guid(new byte[] {
                                                                        120,
                                                                        135,
                                                                        208,
                                                                        82,
                                                                        188,
                                                                        45,
                                                                        194,
                                                                        77,
                                                                        142,
                                                                        232,
                                                                        68,
                                                                        109,
                                                                        209,
                                                                        12,
                                                                        132,
                                                                        45});
            m_ConnectionPointContainer.FindConnectionPoint(ref riid, out m_ConnectionPoint);
            m_aEventSinkHelpers = new ArrayList();
        }
        
        public void add_OnSend(_ICoMailerEvents_OnSendEventHandler value) {
            lock(this) {
                if ((m_ConnectionPoint == null)) {
                    Init();
                }
                _ICoMailerEvents_SinkHelper _ICoMailerEvents_SinkHelper = new _ICoMailerEvents_SinkHelper();
                int cookie = 0;
                // Advise hooks the helper up to the COM source and returns a cookie, which is
                // stored so Unadvise can later detach exactly this helper.
                m_ConnectionPoint.Advise(_ICoMailerEvents_SinkHelper, out cookie);
                _ICoMailerEvents_SinkHelper.m_dwCookie = cookie;
                _ICoMailerEvents_SinkHelper.m_OnSendDelegate = value;
                m_aEventSinkHelpers.Add(_ICoMailerEvents_SinkHelper);
            }
        }
        
        public void remove_OnSend(_ICoMailerEvents_OnSendEventHandler value) {
            lock(this) {
                // A null list (nothing added yet, or everything removed) gives a count of 0, so
                // the call does nothing.
                int count = (m_aEventSinkHelpers == null) ? 0 : m_aEventSinkHelpers.Count;
                for (int index = 0; (index < count); index = (index + 1)) {
                    _ICoMailerEvents_SinkHelper _ICoMailerEvents_SinkHelper = ((_ICoMailerEvents_SinkHelper)(m_aEventSinkHelpers[index]));
                    if (((_ICoMailerEvents_SinkHelper.m_OnSendDelegate != null) 
                                && _ICoMailerEvents_SinkHelper.m_OnSendDelegate.Equals(value))) {
                        m_aEventSinkHelpers.RemoveAt(index);
                        m_ConnectionPoint.Unadvise(_ICoMailerEvents_SinkHelper.m_dwCookie);
                        // count was read before RemoveAt, so 1 here means the list has just become
                        // empty. The connection point is then set to null, so the next add_OnSend
                        // runs Init again.
                        if ((count == 1)) {
                            m_ConnectionPoint = null;
                            m_aEventSinkHelpers = null;
                        }
                        // Only the first matching helper is removed, so a handler that was added
                        // twice needs two removes.
                        break;
                    }
                }
            }
        }
        
        public _ICoMailerEvents_EventProvider(Object container) {
            // The cast throws InvalidCastException if the container doesn't implement the
            // connection point container interface.
            this.m_ConnectionPointContainer = ((UCOMIConnectionPointContainer)(container));
        }
        
        public void Dispose() {
            // Invokes Finalize through reflection. The call dispatches virtually, so any finalizer
            // of this instance runs now, and SuppressFinalize then keeps the collector from
            // running it a second time.
            typeof(object).GetMethod("Finalize", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(this, null);
            System.GC.SuppressFinalize(this);
        }
    }
}
