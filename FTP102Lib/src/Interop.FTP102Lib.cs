/*
 * Connects two COM transfer events to .NET delegates. Each add call looks up the connection point
 * on the container given to the constructor if it has not been found yet, advises a new sink
 * helper, stores the returned cookie and the delegate on it, and lists it. Each remove call drops
 * the first helper holding an equal delegate and unadvises it by its cookie. All add and remove
 * work holds a lock on this instance, which guards the shared connection point and helper list.
 */
using System;
using System.Collections;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Threading;

namespace FTP102Lib
{
	internal sealed partial class _IFTPEvents_EventProvider : _IFTPEvents_Event, IDisposable
	{
		private UCOMIConnectionPointContainer m_ConnectionPointContainer;

		private UCOMIConnectionPoint m_ConnectionPoint;

		/// <summary>
		/// One sink helper per added handler; null before the first add and again after the last
		/// removal.
		/// </summary>
		private ArrayList m_aEventSinkHelpers;

		/// <summary>
		/// Runs only while m_ConnectionPoint is null, and it replaces the helper list with an empty
		/// one.
		/// </summary>
		private void Init()
		{
			Guid riid = new Guid( new byte[16]
			{
				160, 208, 126, 227, 234, 224, 127, 76, 130, 138, 4, 73, 146, 154, 173, 0
			});
			m_ConnectionPointContainer.FindConnectionPoint(ref riid, out m_ConnectionPoint);
			m_aEventSinkHelpers = new ArrayList();
		}

		public void add_OnTransferEnd(_IFTPEvents_OnTransferEndEventHandler eventHandler)
		{
			Monitor.Enter(this);
			try
			{
				if (m_ConnectionPoint == null)
				{
					Init();
				}
				_IFTPEvents_SinkHelper sinkHelper = new _IFTPEvents_SinkHelper();
				int pdwCookie = 0;
				// If Advise throws, no helper is listed and the finally block still releases the
				// lock.
				m_ConnectionPoint.Advise(sinkHelper, out pdwCookie);
				sinkHelper.m_dwCookie = pdwCookie;
				sinkHelper.m_OnTransferEndDelegate = eventHandler;
				m_aEventSinkHelpers.Add(sinkHelper);
			}
			finally
			{
				Monitor.Exit(this);
			}
		}

		public void remove_OnTransferEnd(_IFTPEvents_OnTransferEndEventHandler eventHandler)
		{
			Monitor.Enter(this);
			try
			{
				int count = m_aEventSinkHelpers == null ? 0 : m_aEventSinkHelpers.Count;
				for (int i = 0; i < count; i++)
				{
					_IFTPEvents_SinkHelper sinkHelper = (_IFTPEvents_SinkHelper)m_aEventSinkHelpers[i];
					// Matching uses delegate equality, so a handler added twice needs two
					// removals, and the earliest helper goes first.
					if (sinkHelper.m_OnTransferEndDelegate != null && sinkHelper.m_OnTransferEndDelegate.Equals(eventHandler))
					{
						m_aEventSinkHelpers.RemoveAt(i);
						m_ConnectionPoint.Unadvise(sinkHelper.m_dwCookie);
						// count was read before RemoveAt, so 1 means the helper just removed was
						// the last; the connection point is then nulled so the next add runs Init
						// again.
						if (count <= 1)
						{
							m_ConnectionPoint = null;
							m_aEventSinkHelpers = null;
						}
						break;
					}
				}
			}
			finally
			{
				Monitor.Exit(this);
			}
		}

		public void add_OnTransfer(_IFTPEvents_OnTransferEventHandler eventHandler)
		{
			Monitor.Enter(this);
			try
			{
				if (m_ConnectionPoint == null)
				{
					Init();
				}
				_IFTPEvents_SinkHelper sinkHelper = new _IFTPEvents_SinkHelper();
				int pdwCookie = 0;
				m_ConnectionPoint.Advise(sinkHelper, out pdwCookie);
				sinkHelper.m_dwCookie = pdwCookie;
				sinkHelper.m_OnTransferDelegate = eventHandler;
				m_aEventSinkHelpers.Add(sinkHelper);
			}
			finally
			{
				Monitor.Exit(this);
			}
		}

		public void remove_OnTransfer(_IFTPEvents_OnTransferEventHandler eventHandler)
		{
			Monitor.Enter(this);
			try
			{
				int count = m_aEventSinkHelpers == null ? 0 : m_aEventSinkHelpers.Count;
				for (int i = 0; i < count; i++)
				{
					_IFTPEvents_SinkHelper sinkHelper = (_IFTPEvents_SinkHelper)m_aEventSinkHelpers[i];
					if (sinkHelper.m_OnTransferDelegate != null && sinkHelper.m_OnTransferDelegate.Equals(eventHandler))
					{
						m_aEventSinkHelpers.RemoveAt(i);
						m_ConnectionPoint.Unadvise(sinkHelper.m_dwCookie);
						if (count <= 1)
						{
							m_ConnectionPoint = null;
							m_aEventSinkHelpers = null;
						}
						break;
					}
				}
			}
			finally
			{
				Monitor.Exit(this);
			}
		}

		public _IFTPEvents_EventProvider(object container)
		{
			// The cast throws if the container lacks the connection-point container interface; the
			// lookup waits for the first add.
			m_ConnectionPointContainer = (UCOMIConnectionPointContainer)container;
		}

		public void Dispose()
		{
			// Calls Finalize through reflection, then stops the finalizer from running again.
			typeof(object).GetMethod("Finalize", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(this, null);
			GC.SuppressFinalize(this);
		}
	}
}
