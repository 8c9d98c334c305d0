/*
 * Connects managed delegates to COM connection points for three event interfaces, each with an
 * Activate and a Deactivate event, and declares two imported COM interfaces. Each event provider
 * keeps the connection point container given to its constructor and looks up the connection point
 * on the first add call. Every add wraps the delegate in a new sink helper, advises that helper
 * and stores it with its cookie in a list shared by both events. The host then calls OnActivate or
 * OnDeactivate on the helper, which forwards the call to the stored delegate. A remove call
 * unadvises the first matching helper, and removing the last helper releases the connection point,
 * so the next add looks it up again.
 */
using System;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
namespace BrilaVia { 
    /// <summary>
    /// With ClassInterfaceType.None no class interface is exposed, so COM callers reach the helper
    /// only through the event interface it implements, which is the interface the connection point
    /// calls.
    /// </summary>
    [ClassInterface(ClassInterfaceType.None)]
    public sealed class IVSSourceIndexerFormEvents_SinkHelper : IVSSourceIndexerFormEvents
    {
        /// <summary>
        /// Set only by add_OnDeactivate. It stays null in helpers made for OnActivate, so those
        /// helpers ignore deactivate callbacks through the null check below.
        /// </summary>
        public IVSSourceIndexerFormEvents_OnDeactivateEventHandler m_OnDeactivateDelegate;
        public IVSSourceIndexerFormEvents_OnActivateEventHandler m_OnActivateDelegate;
        /// <summary>
        /// Cookie returned by Advise. Remove passes it to Unadvise to detach exactly this helper.
        /// It stays 0 until Advise succeeds.
        /// </summary>
        public int m_dwCookie;
        /// <summary>
        /// The host calls this on every advised helper. Each add creates its own helper, so a
        /// delegate added twice runs twice per event.
        /// </summary>
        public void OnDeactivate()
        {
            if ((this.m_OnDeactivateDelegate != null))
            {
                this.m_OnDeactivateDelegate();
            }
        }
        /// <summary>
        /// Same as OnDeactivate, for the activate delegate. Helpers made by add_OnDeactivate leave
        /// it null and do nothing here.
        /// </summary>
        public void OnActivate()
        {
            if ((this.m_OnActivateDelegate != null))
            {
                this.m_OnActivateDelegate();
            }
        }
        /// <summary>
        /// Internal, so only code in this assembly creates helpers. The add method fills in the
        /// cookie and one delegate after Advise returns.
        /// </summary>
        internal IVSSourceIndexerFormEvents_SinkHelper()
        {
            this.m_dwCookie = 0;
            this.m_OnDeactivateDelegate = null;
            this.m_OnActivateDelegate = null;
        }
    }
    internal sealed partial class IVSSourceIndexerFormEvents_EventProvider : IVSSourceIndexerFormEvents_Event, System.IDisposable
    {
        /// <summary>
        /// Set once by the constructor. Init asks it for the connection point whenever the point is
        /// null.
        /// </summary>
        private System.Runtime.InteropServices.UCOMIConnectionPointContainer m_ConnectionPointContainer;
        /// <summary>
        /// One entry per successful add, in subscription order, holding helpers for both events. It
        /// is null before the first add and after the last remove.
        /// </summary>
        private System.Collections.ArrayList m_aEventSinkHelpers;
        /// <summary>
        /// A null value means no helper is advised, and it makes the next add call Init.
        /// </summary>
        private System.Runtime.InteropServices.UCOMIConnectionPoint m_ConnectionPoint;
        /// <summary>
        /// Looks up the connection point for the event interface by its IID. A new, empty helper
        /// list is created with every lookup, so calling this again discards any helpers still
        /// listed.
        /// </summary>
        private void Init()
        {
            // The GUID is copied to a local because FindConnectionPoint takes it by ref.
            System.Guid eventInterfaceId = typeof(IVSSourceIndexerFormEvents).GUID;
            // The connection point is located by interface ID, so it must be the ID of the event
            // interface the host fires. Otherwise the lookup fails and no events arrive.
            m_ConnectionPointContainer.FindConnectionPoint(ref eventInterfaceId, out m_ConnectionPoint);
            m_aEventSinkHelpers = new System.Collections.ArrayList();
        }
        /// <summary>
        /// Each call advises a separate helper, even for a delegate that is already added. Adding
        /// the same delegate twice makes two subscriptions that need two removes.
        /// </summary>
        public void add_OnDeactivate(IVSSourceIndexerFormEvents_OnDeactivateEventHandler obj)
        {
            // Locks on the provider instance. All four add and remove methods take this same lock
            // because they share the list and the connection point.
            System.Threading.Monitor.Enter(this);
            try
            {
                // The point is null on first use and after the last helper was removed, so the
                // lookup happens only when needed.
                if ((m_ConnectionPoint == null))
                {
                    Init();
                }
                IVSSourceIndexerFormEvents_SinkHelper sinkHelper = new IVSSourceIndexerFormEvents_SinkHelper();
                int cookie;
                // Advise hands the helper to the host as a sink. If Advise throws, the helper is
                // never listed, and finally still releases the lock.
                m_ConnectionPoint.Advise(sinkHelper, out cookie);
                sinkHelper.m_dwCookie = cookie;
                // The delegate is set only after Advise returns, so a callback that arrives during
                // Advise finds it null and does nothing.
                sinkHelper.m_OnDeactivateDelegate = obj;
                // A helper is listed only after a successful Advise, so every listed helper
                // carries a cookie that Unadvise accepts.
                m_aEventSinkHelpers.Add(sinkHelper);
            }
            finally
            {
                System.Threading.Monitor.Exit(this);
            }
        }
        /// <summary>
        /// Removes the first helper whose deactivate delegate equals obj. Delegate equality
        /// compares target and method, so a new delegate built from the same method and object
        /// still matches. A delegate that was never added, or a call made before any add, changes
        /// nothing.
        /// </summary>
        public void remove_OnDeactivate(IVSSourceIndexerFormEvents_OnDeactivateEventHandler obj)
        {
            System.Threading.Monitor.Enter(this);
            try
            {
                // The count is taken once, before the scan, and is 0 while no list exists. Every
                // path that changes the list also leaves the loop at once, so the stale count is
                // never used after a removal.
                int count = (m_aEventSinkHelpers == null) ? 0 : m_aEventSinkHelpers.Count;
                int pos = 0;
                if ((0 < count))
                {
                    do
                    {
                        IVSSourceIndexerFormEvents_SinkHelper sinkHelper = ((IVSSourceIndexerFormEvents_SinkHelper)(m_aEventSinkHelpers[pos]));
                        // Helpers made for OnActivate have a null deactivate delegate and are
                        // skipped here.
                        if (((sinkHelper.m_OnDeactivateDelegate != null) && sinkHelper.m_OnDeactivateDelegate.Equals(obj)))
                        {
                            // Example: with helpers [A, D1, D2] and obj equal to D1's delegate,
                            // pos 0 is skipped and pos 1 matches. RemoveAt(1) leaves [A, D2], and
                            // because count is 3 the loop breaks and the connection point is kept.
                            m_aEventSinkHelpers.RemoveAt(pos);
                            m_ConnectionPoint.Unadvise(sinkHelper.m_dwCookie);
                            // count is the size before removal, so count > 1 means helpers of
                            // either event remain. With one activate helper and one deactivate
                            // helper, removing the deactivate one sees count 2 and keeps the
                            // point. Removing the activate one afterwards sees count 1 and
                            // releases the point.
                            if ((count > 1))
                            {
                                break;
                            }
                            // Reached only when the removed helper was the last one. Nulling both
                            // fields makes the next add call Init for a fresh lookup and a new
                            // list.
                            System.Runtime.InteropServices.Marshal.ReleaseComObject(m_ConnectionPoint);
                            m_ConnectionPoint = null;
                            m_aEventSinkHelpers = null;
                            break;
                        }
                        pos = (pos + 1);
                    }
                    while ((pos < count));
                }
            }
            finally
            {
                System.Threading.Monitor.Exit(this);
            }
        }
        /// <summary>
        /// Mirrors add_OnDeactivate but fills only the activate delegate. Both events share one
        /// helper list and one connection point.
        /// </summary>
        public void add_OnActivate(IVSSourceIndexerFormEvents_OnActivateEventHandler obj)
        {
            System.Threading.Monitor.Enter(this);
            try
            {
                if ((m_ConnectionPoint == null))
                {
                    Init();
                }
                IVSSourceIndexerFormEvents_SinkHelper sinkHelper = new IVSSourceIndexerFormEvents_SinkHelper();
                int cookie;
                m_ConnectionPoint.Advise(sinkHelper, out cookie);
                sinkHelper.m_dwCookie = cookie;
                sinkHelper.m_OnActivateDelegate = obj;
                m_aEventSinkHelpers.Add(sinkHelper);
            }
            finally
            {
                System.Threading.Monitor.Exit(this);
            }
        }
        /// <summary>
        /// Mirrors remove_OnDeactivate but matches on the activate delegate. Removing the last
        /// helper of either event releases the shared connection point.
        /// </summary>
        public void remove_OnActivate(IVSSourceIndexerFormEvents_OnActivateEventHandler obj)
        {
            System.Threading.Monitor.Enter(this);
            try
            {
                int count = (m_aEventSinkHelpers == null) ? 0 : m_aEventSinkHelpers.Count;
                int pos = 0;
                if ((0 < count))
                {
                    do
                    {
                        IVSSourceIndexerFormEvents_SinkHelper sinkHelper = ((IVSSourceIndexerFormEvents_SinkHelper)(m_aEventSinkHelpers[pos]));
                        // Helpers made by add_OnDeactivate have a null activate delegate and never
                        // match here.
                        if (((sinkHelper.m_OnActivateDelegate != null) && sinkHelper.m_OnActivateDelegate.Equals(obj)))
                        {
                            m_aEventSinkHelpers.RemoveAt(pos);
                            m_ConnectionPoint.Unadvise(sinkHelper.m_dwCookie);
                            if ((count > 1))
                            {
                                break;
                            }
                            System.Runtime.InteropServices.Marshal.ReleaseComObject(m_ConnectionPoint);
                            m_ConnectionPoint = null;
                            m_aEventSinkHelpers = null;
                            break;
                        }
                        pos = (pos + 1);
                    }
                    while ((pos < count));
                }
            }
            finally
            {
                System.Threading.Monitor.Exit(this);
            }
        }
        /// <summary>
        /// The cast throws InvalidCastException if pconcont does not expose the container
        /// interface. No connection point is looked up here, only on the first add.
        /// </summary>
        public IVSSourceIndexerFormEvents_EventProvider(object pconcont)
        {
            m_ConnectionPointContainer = ((System.Runtime.InteropServices.UCOMIConnectionPointContainer)(pconcont));
        }
        /// <summary>
        /// Calls Finalize directly, then suppresses the finalizer so the garbage collector does not
        /// run it a second time.
        /// </summary>
        public void Dispose()
        {
            Finalize();
            System.GC.SuppressFinalize(this);
        }
    }
    /// <summary>
    /// Same pattern as the form event helper above, for IBrilaViaFormEvents. One helper per
    /// subscription, and only the delegate for its own event is set.
    /// </summary>
    [ClassInterface(ClassInterfaceType.None)]
    public sealed class IBrilaViaFormEvents_SinkHelper : IBrilaViaFormEvents
    {
        /// <summary>
        /// Filled only by add_OnDeactivate of the IBrilaViaFormEvents provider.
        /// </summary>
        public IBrilaViaFormEvents_OnDeactivateEventHandler m_OnDeactivateDelegate;
        public IBrilaViaFormEvents_OnActivateEventHandler m_OnActivateDelegate;
        /// <summary>
        /// Cookie from Advise, which Unadvise later uses to detach this helper.
        /// </summary>
        public int m_dwCookie;
        public void OnDeactivate()
        {
            if ((this.m_OnDeactivateDelegate != null))
            {
                this.m_OnDeactivateDelegate();
            }
        }
        public void OnActivate()
        {
            if ((this.m_OnActivateDelegate != null))
            {
                this.m_OnActivateDelegate();
            }
        }
        internal IBrilaViaFormEvents_SinkHelper()
        {
            this.m_dwCookie = 0;
            this.m_OnDeactivateDelegate = null;
            this.m_OnActivateDelegate = null;
        }
    }
    internal sealed partial class IBrilaViaFormEvents_EventProvider : IBrilaViaFormEvents_Event, System.IDisposable
    {
        /// <summary>
        /// Same roles as in the form events provider: a container from the constructor, a list
        /// shared by both events, and a point that is null when no helper is advised.
        /// </summary>
        private System.Runtime.InteropServices.UCOMIConnectionPointContainer m_ConnectionPointContainer;
        private System.Collections.ArrayList m_aEventSinkHelpers;
        private System.Runtime.InteropServices.UCOMIConnectionPoint m_ConnectionPoint;
        private void Init()
        {
            // The lookup key is the GUID of IBrilaViaFormEvents, so only sinks of that interface
            // are advised through this provider.
            System.Guid eventInterfaceId = typeof(IBrilaViaFormEvents).GUID;
            m_ConnectionPointContainer.FindConnectionPoint(ref eventInterfaceId, out m_ConnectionPoint);
            m_aEventSinkHelpers = new System.Collections.ArrayList();
        }
        /// <summary>
        /// Wraps obj in a new helper under the provider lock, looking up the connection point first
        /// if it is null.
        /// </summary>
        public void add_OnDeactivate(IBrilaViaFormEvents_OnDeactivateEventHandler obj)
        {
            System.Threading.Monitor.Enter(this);
            try
            {
                if ((m_ConnectionPoint == null))
                {
                    Init();
                }
                IBrilaViaFormEvents_SinkHelper sinkHelper = new IBrilaViaFormEvents_SinkHelper();
                int cookie;
                m_ConnectionPoint.Advise(sinkHelper, out cookie);
                sinkHelper.m_dwCookie = cookie;
                sinkHelper.m_OnDeactivateDelegate = obj;
                m_aEventSinkHelpers.Add(sinkHelper);
            }
            finally
            {
                System.Threading.Monitor.Exit(this);
            }
        }
        /// <summary>
        /// Unadvises the first helper whose deactivate delegate equals obj. When no helper exists
        /// or none matches, nothing changes.
        /// </summary>
        public void remove_OnDeactivate(IBrilaViaFormEvents_OnDeactivateEventHandler obj)
        {
            System.Threading.Monitor.Enter(this);
            try
            {
                int count = (m_aEventSinkHelpers == null) ? 0 : m_aEventSinkHelpers.Count;
                int pos = 0;
                if ((0 < count))
                {
                    do
                    {
                        IBrilaViaFormEvents_SinkHelper sinkHelper = ((IBrilaViaFormEvents_SinkHelper)(m_aEventSinkHelpers[pos]));
                        if (((sinkHelper.m_OnDeactivateDelegate != null) && sinkHelper.m_OnDeactivateDelegate.Equals(obj)))
                        {
                            m_aEventSinkHelpers.RemoveAt(pos);
                            m_ConnectionPoint.Unadvise(sinkHelper.m_dwCookie);
                            // count is the list size taken before RemoveAt, so 1 here means the
                            // list is now empty and the point can be released.
                            if ((count > 1))
                            {
                                break;
                            }
                            System.Runtime.InteropServices.Marshal.ReleaseComObject(m_ConnectionPoint);
                            m_ConnectionPoint = null;
                            m_aEventSinkHelpers = null;
                            break;
                        }
                        pos = (pos + 1);
                    }
                    while ((pos < count));
                }
            }
            finally
            {
                System.Threading.Monitor.Exit(this);
            }
        }
        /// <summary>
        /// Same as add_OnDeactivate, storing obj only in the activate delegate of its own helper.
        /// </summary>
        public void add_OnActivate(IBrilaViaFormEvents_OnActivateEventHandler obj)
        {
            System.Threading.Monitor.Enter(this);
            try
            {
                if ((m_ConnectionPoint == null))
                {
                    Init();
                }
                IBrilaViaFormEvents_SinkHelper sinkHelper = new IBrilaViaFormEvents_SinkHelper();
                int cookie;
                m_ConnectionPoint.Advise(sinkHelper, out cookie);
                sinkHelper.m_dwCookie = cookie;
                sinkHelper.m_OnActivateDelegate = obj;
                m_aEventSinkHelpers.Add(sinkHelper);
            }
            finally
            {
                System.Threading.Monitor.Exit(this);
            }
        }
        /// <summary>
        /// Same scan as remove_OnDeactivate but on the activate delegate. Helpers for the other
        /// event stay advised.
        /// </summary>
        public void remove_OnActivate(IBrilaViaFormEvents_OnActivateEventHandler obj)
        {
            System.Threading.Monitor.Enter(this);
            try
            {
                int count = (m_aEventSinkHelpers == null) ? 0 : m_aEventSinkHelpers.Count;
                int pos = 0;
                if ((0 < count))
                {
                    do
                    {
                        IBrilaViaFormEvents_SinkHelper sinkHelper = ((IBrilaViaFormEvents_SinkHelper)(m_aEventSinkHelpers[pos]));
                        if (((sinkHelper.m_OnActivateDelegate != null) && sinkHelper.m_OnActivateDelegate.Equals(obj)))
                        {
                            m_aEventSinkHelpers.RemoveAt(pos);
                            m_ConnectionPoint.Unadvise(sinkHelper.m_dwCookie);
                            if ((count > 1))
                            {
                                break;
                            }
                            System.Runtime.InteropServices.Marshal.ReleaseComObject(m_ConnectionPoint);
                            m_ConnectionPoint = null;
                            m_aEventSinkHelpers = null;
                            break;
                        }
                        pos = (pos + 1);
                    }
                    while ((pos < count));
                }
            }
            finally
            {
                System.Threading.Monitor.Exit(this);
            }
        }
        /// <summary>
        /// Only stores the container. The cast fails at once if the object lacks the container
        /// interface.
        /// </summary>
        public IBrilaViaFormEvents_EventProvider(object pconcont)
        {
            m_ConnectionPointContainer = ((System.Runtime.InteropServices.UCOMIConnectionPointContainer)(pconcont));
        }
        /// <summary>
        /// Runs Finalize itself and then suppresses it, so cleanup happens at most once through the
        /// garbage collector.
        /// </summary>
        public void Dispose()
        {
            Finalize();
            System.GC.SuppressFinalize(this);
        }
    }
    /// <summary>
    /// Third sink with the same shape, for ITMMXVSToolWindowEvents. The host calls both methods on
    /// every advised helper, and each one forwards only when its own delegate was set.
    /// </summary>
    [ClassInterface(ClassInterfaceType.None)]
    public sealed class ITMMXVSToolWindowEvents_SinkHelper : ITMMXVSToolWindowEvents
    {
        public ITMMXVSToolWindowEvents_OnDeactivateEventHandler m_OnDeactivateDelegate;
        public ITMMXVSToolWindowEvents_OnActivateEventHandler m_OnActivateDelegate;
        public int m_dwCookie;
        public void OnDeactivate()
        {
            if ((this.m_OnDeactivateDelegate != null))
            {
                this.m_OnDeactivateDelegate();
            }
        }
        public void OnActivate()
        {
            if ((this.m_OnActivateDelegate != null))
            {
                this.m_OnActivateDelegate();
            }
        }
        internal ITMMXVSToolWindowEvents_SinkHelper()
        {
            this.m_dwCookie = 0;
            this.m_OnDeactivateDelegate = null;
            this.m_OnActivateDelegate = null;
        }
    }
    internal sealed partial class ITMMXVSToolWindowEvents_EventProvider : ITMMXVSToolWindowEvents_Event, System.IDisposable
    {
        /// <summary>
        /// Same three fields as the other providers. The point and the list are created together by
        /// Init and cleared together on the last remove.
        /// </summary>
        private System.Runtime.InteropServices.UCOMIConnectionPointContainer m_ConnectionPointContainer;
        private System.Collections.ArrayList m_aEventSinkHelpers;
        private System.Runtime.InteropServices.UCOMIConnectionPoint m_ConnectionPoint;
        private void Init()
        {
            // Keyed on the ITMMXVSToolWindowEvents GUID, which must match the events the tool
            // window host fires.
            System.Guid eventInterfaceId = typeof(ITMMXVSToolWindowEvents).GUID;
            m_ConnectionPointContainer.FindConnectionPoint(ref eventInterfaceId, out m_ConnectionPoint);
            m_aEventSinkHelpers = new System.Collections.ArrayList();
        }
        /// <summary>
        /// Creates and advises one helper per call under the provider lock. Init runs first
        /// whenever no connection point is held.
        /// </summary>
        public void add_OnDeactivate(ITMMXVSToolWindowEvents_OnDeactivateEventHandler obj)
        {
            System.Threading.Monitor.Enter(this);
            try
            {
                if ((m_ConnectionPoint == null))
                {
                    Init();
                }
                ITMMXVSToolWindowEvents_SinkHelper sinkHelper = new ITMMXVSToolWindowEvents_SinkHelper();
                int cookie;
                m_ConnectionPoint.Advise(sinkHelper, out cookie);
                sinkHelper.m_dwCookie = cookie;
                sinkHelper.m_OnDeactivateDelegate = obj;
                m_aEventSinkHelpers.Add(sinkHelper);
            }
            finally
            {
                System.Threading.Monitor.Exit(this);
            }
        }
        /// <summary>
        /// Linear scan over the shared list that stops at the first match, so one call removes one
        /// subscription.
        /// </summary>
        public void remove_OnDeactivate(ITMMXVSToolWindowEvents_OnDeactivateEventHandler obj)
        {
            System.Threading.Monitor.Enter(this);
            try
            {
                int count = (m_aEventSinkHelpers == null) ? 0 : m_aEventSinkHelpers.Count;
                int pos = 0;
                if ((0 < count))
                {
                    do
                    {
                        ITMMXVSToolWindowEvents_SinkHelper sinkHelper = ((ITMMXVSToolWindowEvents_SinkHelper)(m_aEventSinkHelpers[pos]));
                        if (((sinkHelper.m_OnDeactivateDelegate != null) && sinkHelper.m_OnDeactivateDelegate.Equals(obj)))
                        {
                            m_aEventSinkHelpers.RemoveAt(pos);
                            m_ConnectionPoint.Unadvise(sinkHelper.m_dwCookie);
                            // Other helpers, of either event, still need the point, so only the
                            // list entry and its advise are dropped.
                            if ((count > 1))
                            {
                                break;
                            }
                            // The last helper is gone, so the COM reference to the point is
                            // released and the next add starts over with Init.
                            System.Runtime.InteropServices.Marshal.ReleaseComObject(m_ConnectionPoint);
                            m_ConnectionPoint = null;
                            m_aEventSinkHelpers = null;
                            break;
                        }
                        pos = (pos + 1);
                    }
                    while ((pos < count));
                }
            }
            finally
            {
                System.Threading.Monitor.Exit(this);
            }
        }
        /// <summary>
        /// Activate counterpart of add_OnDeactivate, sharing the same list and connection point.
        /// </summary>
        public void add_OnActivate(ITMMXVSToolWindowEvents_OnActivateEventHandler obj)
        {
            System.Threading.Monitor.Enter(this);
            try
            {
                if ((m_ConnectionPoint == null))
                {
                    Init();
                }
                ITMMXVSToolWindowEvents_SinkHelper sinkHelper = new ITMMXVSToolWindowEvents_SinkHelper();
                int cookie;
                m_ConnectionPoint.Advise(sinkHelper, out cookie);
                sinkHelper.m_dwCookie = cookie;
                sinkHelper.m_OnActivateDelegate = obj;
                m_aEventSinkHelpers.Add(sinkHelper);
            }
            finally
            {
                System.Threading.Monitor.Exit(this);
            }
        }
        /// <summary>
        /// Activate counterpart of remove_OnDeactivate. A helper made for OnDeactivate never
        /// matches here.
        /// </summary>
        public void remove_OnActivate(ITMMXVSToolWindowEvents_OnActivateEventHandler obj)
        {
            System.Threading.Monitor.Enter(this);
            try
            {
                int count = (m_aEventSinkHelpers == null) ? 0 : m_aEventSinkHelpers.Count;
                int pos = 0;
                if ((0 < count))
                {
                    do
                    {
                        ITMMXVSToolWindowEvents_SinkHelper sinkHelper = ((ITMMXVSToolWindowEvents_SinkHelper)(m_aEventSinkHelpers[pos]));
                        if (((sinkHelper.m_OnActivateDelegate != null) && sinkHelper.m_OnActivateDelegate.Equals(obj)))
                        {
                            m_aEventSinkHelpers.RemoveAt(pos);
                            m_ConnectionPoint.Unadvise(sinkHelper.m_dwCookie);
                            if ((count > 1))
                            {
                                break;
                            }
                            System.Runtime.InteropServices.Marshal.ReleaseComObject(m_ConnectionPoint);
                            m_ConnectionPoint = null;
                            m_aEventSinkHelpers = null;
                            break;
                        }
                        pos = (pos + 1);
                    }
                    while ((pos < count));
                }
            }
            finally
            {
                System.Threading.Monitor.Exit(this);
            }
        }
        /// <summary>
        /// Casting happens here, but the connection point is not looked up until the first add.
        /// </summary>
        public ITMMXVSToolWindowEvents_EventProvider(object pconcont)
        {
            m_ConnectionPointContainer = ((System.Runtime.InteropServices.UCOMIConnectionPointContainer)(pconcont));
        }
        /// <summary>
        /// Invokes Finalize and then suppresses it, so disposing twice calls Finalize twice but the
        /// garbage collector never calls it.
        /// </summary>
        public void Dispose()
        {
            Finalize();
            System.GC.SuppressFinalize(this);
        }
    }
    /// <summary>
    /// Host-side editor interface called by the add-in. Its TypeLibType combines the dispatchable
    /// and dual flags, so calls can bind either through the vtable or by DispId. Keep the
    /// declaration order and the DispIds unchanged: the vtable slots follow the order, and
    /// late-bound callers use the IDs.
    /// </summary>
    [ComImport()]
    [Guid("829BCF54-4412-43F1-8A87-9795A6476959")]
    [TypeLibType(TypeLibTypeFlags.FDual | TypeLibTypeFlags.FDispatchable)]
    public interface IMMXVSClient
    {
        /// <summary>
        /// Declared first, so it takes the first vtable slot after the IDispatch methods, even
        /// though its DispId 201 is higher than the 101 to 108 group that follows. Vtable order and
        /// DispId order differ, so neither may be sorted to match the other.
        /// </summary>
        [DispId(201)]
        [MethodImpl(MethodImplOptions.InternalCall)]
        [return: MarshalAs(UnmanagedType.BStr)]
        string GetTopModule();
        /// <summary>
        /// InternalCall with ComImport means the runtime routes the call to the COM object, and
        /// there is no managed body.
        /// </summary>
        [DispId(101)]
        [MethodImpl(MethodImplOptions.InternalCall)]
        void CloseCurModule();
        /// <summary>
        /// Without PreserveSig, a failing HRESULT becomes an exception, and the bool is the retval.
        /// By default a bool in a COM interface marshals as VARIANT_BOOL.
        /// </summary>
        [DispId(108)]
        [MethodImpl(MethodImplOptions.InternalCall)]
        bool OpenModule([In(), MarshalAs(UnmanagedType.BStr)] string FileName);
        [DispId(102)]
        [MethodImpl(MethodImplOptions.InternalCall)]
        void FocusEditor();
        /// <summary>
        /// The returned BSTR is converted to a managed string by the marshaler.
        /// </summary>
        [DispId(103)]
        [MethodImpl(MethodImplOptions.InternalCall)]
        [return: MarshalAs(UnmanagedType.BStr)]
        string GetCodeLines([In()] int StartLine, [In()] int EndLine);
        /// <summary>
        /// Both out values are marshaled back from the host together with the bool result.
        /// </summary>
        [DispId(104)]
        [MethodImpl(MethodImplOptions.InternalCall)]
        bool GetCursorPos(out int LineNr, out int Column);
        [DispId(105)]
        [MethodImpl(MethodImplOptions.InternalCall)]
        bool GetSelRect(out int StartLine, out int StartColumn, out int EndLine, out int EndColumn);
        [DispId(106)]
        [MethodImpl(MethodImplOptions.InternalCall)]
        bool SetSelRect([In()] int StartLine, [In()] int StartColumn, [In()] int EndLine, [In()] int EndColumn);
        [DispId(107)]
        [MethodImpl(MethodImplOptions.InternalCall)]
        [return: MarshalAs(UnmanagedType.BStr)]
        string GetSelText();
        /// <summary>
        /// The 201 to 229 group continues in declaration order. A new method belongs at the end
        /// with an unused DispId, so that existing slots and IDs stay in place.
        /// </summary>
        [DispId(202)]
        [MethodImpl(MethodImplOptions.InternalCall)]
        void SelectLines([In()] int StartLine, [In()] int EndLine);
        [DispId(203)]
        [MethodImpl(MethodImplOptions.InternalCall)]
        void SetCursorPos([In()] int Line, [In()] int Column);
        [DispId(204)]
        [MethodImpl(MethodImplOptions.InternalCall)]
        void SetScrollPos([In()] int TopLine, [In()] int CursorLine, [In()] int CursorColumn);
        [DispId(205)]
        [MethodImpl(MethodImplOptions.InternalCall)]
        void DropBookMark([In()] int LineNr, [In()] int BookmarkID);
        [DispId(206)]
        [MethodImpl(MethodImplOptions.InternalCall)]
        void CopySelection();
        [DispId(207)]
        [MethodImpl(MethodImplOptions.InternalCall)]
        void CutSelection();
        [DispId(208)]
        [MethodImpl(MethodImplOptions.InternalCall)]
        void PasteSelection();
        [DispId(209)]
        [MethodImpl(MethodImplOptions.InternalCall)]
        void ShowError([MarshalAs(UnmanagedType.BStr), In()] string Msg);
        [DispId(210)]
        [MethodImpl(MethodImplOptions.InternalCall)]
        bool IsBufferedModule([MarshalAs(UnmanagedType.BStr), In()] string FileName);
        /// <summary>
        /// Code is an out BSTR converted to a managed string on return, alongside the bool result.
        /// </summary>
        [DispId(211)]
        [MethodImpl(MethodImplOptions.InternalCall)]
        bool GetModuleCode([MarshalAs(UnmanagedType.BStr), In()] string FileName, [MarshalAs(UnmanagedType.BStr)] out string Code);
        [DispId(212)]
        [MethodImpl(MethodImplOptions.InternalCall)]
        void DeleteLines([In()] int StartLine, [In()] int Count);
        [DispId(213)]
        [MethodImpl(MethodImplOptions.InternalCall)]
        void InsertLines([In()] int InsPos, [MarshalAs(UnmanagedType.BStr), In()] string Code);
        [DispId(214)]
        [MethodImpl(MethodImplOptions.InternalCall)]
        void InsertText([In()] int Line, [In()] int Column, [MarshalAs(UnmanagedType.BStr), In()] string Text);
        [DispId(215)]
        [MethodImpl(MethodImplOptions.InternalCall)]
        void ReplaceCode([MarshalAs(UnmanagedType.BStr), In()] string Code);
        /// <summary>
        /// Two inputs and one out BSTR. The marshaler passes AllowReadOnly as VARIANT_BOOL like the
        /// other bool values here.
        /// </summary>
        [DispId(216)]
        [MethodImpl(MethodImplOptions.InternalCall)]
        bool BeginEdit([In()] bool AllowReadOnly, [MarshalAs(UnmanagedType.BStr), In()] string FileName, [MarshalAs(UnmanagedType.BStr)] out string Code);
        [DispId(217)]
        [MethodImpl(MethodImplOptions.InternalCall)]
        void AddOutputMessage([MarshalAs(UnmanagedType.BStr), In()] string Msg);
        [DispId(218)]
        [MethodImpl(MethodImplOptions.InternalCall)]
        void ShowOutputMessages();
        [DispId(219)]
        [MethodImpl(MethodImplOptions.InternalCall)]
        [return: MarshalAs(UnmanagedType.BStr)]
        string GetProjectFiles();
        [DispId(220)]
        [MethodImpl(MethodImplOptions.InternalCall)]
        [return: MarshalAs(UnmanagedType.BStr)]
        string GetClientData([In()] int Index);
        [DispId(221)]
        [MethodImpl(MethodImplOptions.InternalCall)]
        void SetClientData([In()] int Index, [MarshalAs(UnmanagedType.BStr), In()] string Value);
        /// <summary>
        /// The Virtual methods from 222 to 226 repeat the parameter shapes of GetCursorPos,
        /// SetCursorPos, SetScrollPos, GetSelRect and SetSelRect under their own DispIds and vtable
        /// slots.
        /// </summary>
        [DispId(222)]
        [MethodImpl(MethodImplOptions.InternalCall)]
        bool GetVirtualCursorPos(out int Line, out int Column);
        [DispId(223)]
        [MethodImpl(MethodImplOptions.InternalCall)]
        void SetVirtualCursorPos([In()] int Line, [In()] int Column);
        [DispId(224)]
        [MethodImpl(MethodImplOptions.InternalCall)]
        void SetVirtualScrollPos([In()] int TopLine, [In()] int CursorLine, [In()] int CursorColumn);
        [DispId(225)]
        [MethodImpl(MethodImplOptions.InternalCall)]
        bool GetVirtualSelRect(out int StartLine, out int StartColumn, out int EndLine, out int EndColumn);
        [DispId(226)]
        [MethodImpl(MethodImplOptions.InternalCall)]
        bool SetVirtualSelRect([In()] int StartLine, [In()] int StartColumn, [In()] int EndLine, [In()] int EndColumn);
        [DispId(227)]
        [MethodImpl(MethodImplOptions.InternalCall)]
        void ForceSynchronization();
        /// <summary>
        /// Returns a plain 32-bit int from the host, with no special marshaling.
        /// </summary>
        [DispId(228)]
        [MethodImpl(MethodImplOptions.InternalCall)]
        int GetParentWnd();
        /// <summary>
        /// Last declared method, so it holds the final vtable slot of this interface.
        /// </summary>
        [DispId(229)]
        [MethodImpl(MethodImplOptions.InternalCall)]
        void ForceVisible([In()] int ToolID);
    }
    /// <summary>
    /// IUnknown-only interface, so calls go purely through the vtable. Method
    /// order defines the slots, and any reordering breaks calls into the host. FOleAutomation
    /// marks it as OLE Automation compatible.
    /// </summary>
    [ComImport()]
    [Guid("7DAE47CB-219A-4877-9670-521D17D9749E")]
    [TypeLibType(TypeLibTypeFlags.FOleAutomation)]
    [InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
    public interface IMMXVSEditorCommands
    {
        /// <summary>
        /// First vtable slot after the three IUnknown methods. Command is passed as a 32-bit int.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall)]
        void ExecuteCommand([In()] int Command);
        /// <summary>
        /// Second and last slot. The runtime turns a failing HRESULT from this call into an
        /// exception.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall)]
        void Passivate();
    }
}
