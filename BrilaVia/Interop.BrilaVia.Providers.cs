using System;
using System.Runtime.InteropServices;

namespace BrilaVia {
    /// <summary>
    /// The other half of the provider: the event interface's two events, mapped onto the add and
    /// remove methods, and the Finalize that Dispose calls.
    /// </summary>
    internal sealed partial class IBrilaViaFormEvents_EventProvider
    {
        event IBrilaViaFormEvents_OnActivateEventHandler IBrilaViaFormEvents_Event.OnActivate
        {
            add { add_OnActivate(value); }
            remove { remove_OnActivate(value); }
        }
        event IBrilaViaFormEvents_OnDeactivateEventHandler IBrilaViaFormEvents_Event.OnDeactivate
        {
            add { add_OnDeactivate(value); }
            remove { remove_OnDeactivate(value); }
        }
        /// <summary>
        /// Unadvises every helper still listed and releases the connection point; a provider
        /// with no subscription left has nothing to release.
        /// </summary>
        public void Finalize()
        {
            System.Threading.Monitor.Enter(this);
            try
            {
                if (m_ConnectionPoint != null)
                {
                    foreach (IBrilaViaFormEvents_SinkHelper sinkHelper in m_aEventSinkHelpers)
                    {
                        m_ConnectionPoint.Unadvise(sinkHelper.m_dwCookie);
                    }
                    Marshal.ReleaseComObject(m_ConnectionPoint);
                    m_ConnectionPoint = null;
                    m_aEventSinkHelpers = null;
                }
            }
            catch (Exception)
            {
            }
            finally
            {
                System.Threading.Monitor.Exit(this);
            }
        }
    }
    /// <summary>
    /// The other half of the provider: the event interface's two events, mapped onto the add and
    /// remove methods, and the Finalize that Dispose calls.
    /// </summary>
    internal sealed partial class ITMMXVSToolWindowEvents_EventProvider
    {
        event ITMMXVSToolWindowEvents_OnActivateEventHandler ITMMXVSToolWindowEvents_Event.OnActivate
        {
            add { add_OnActivate(value); }
            remove { remove_OnActivate(value); }
        }
        event ITMMXVSToolWindowEvents_OnDeactivateEventHandler ITMMXVSToolWindowEvents_Event.OnDeactivate
        {
            add { add_OnDeactivate(value); }
            remove { remove_OnDeactivate(value); }
        }
        /// <summary>
        /// Unadvises every helper still listed and releases the connection point; a provider
        /// with no subscription left has nothing to release.
        /// </summary>
        public void Finalize()
        {
            System.Threading.Monitor.Enter(this);
            try
            {
                if (m_ConnectionPoint != null)
                {
                    foreach (ITMMXVSToolWindowEvents_SinkHelper sinkHelper in m_aEventSinkHelpers)
                    {
                        m_ConnectionPoint.Unadvise(sinkHelper.m_dwCookie);
                    }
                    Marshal.ReleaseComObject(m_ConnectionPoint);
                    m_ConnectionPoint = null;
                    m_aEventSinkHelpers = null;
                }
            }
            catch (Exception)
            {
            }
            finally
            {
                System.Threading.Monitor.Exit(this);
            }
        }
    }
    /// <summary>
    /// The other half of the provider: the event interface's two events, mapped onto the add and
    /// remove methods, and the Finalize that Dispose calls.
    /// </summary>
    internal sealed partial class IVSSourceIndexerFormEvents_EventProvider
    {
        event IVSSourceIndexerFormEvents_OnActivateEventHandler IVSSourceIndexerFormEvents_Event.OnActivate
        {
            add { add_OnActivate(value); }
            remove { remove_OnActivate(value); }
        }
        event IVSSourceIndexerFormEvents_OnDeactivateEventHandler IVSSourceIndexerFormEvents_Event.OnDeactivate
        {
            add { add_OnDeactivate(value); }
            remove { remove_OnDeactivate(value); }
        }
        /// <summary>
        /// Unadvises every helper still listed and releases the connection point; a provider
        /// with no subscription left has nothing to release.
        /// </summary>
        public void Finalize()
        {
            System.Threading.Monitor.Enter(this);
            try
            {
                if (m_ConnectionPoint != null)
                {
                    foreach (IVSSourceIndexerFormEvents_SinkHelper sinkHelper in m_aEventSinkHelpers)
                    {
                        m_ConnectionPoint.Unadvise(sinkHelper.m_dwCookie);
                    }
                    Marshal.ReleaseComObject(m_ConnectionPoint);
                    m_ConnectionPoint = null;
                    m_aEventSinkHelpers = null;
                }
            }
            catch (Exception)
            {
            }
            finally
            {
                System.Threading.Monitor.Exit(this);
            }
        }
    }
}
