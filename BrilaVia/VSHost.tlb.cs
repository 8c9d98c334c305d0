/*
 * Declares managed views of COM types from a type library so .NET code can create and drive three
 * controls and one further creatable class. Each coclass is marked ComImport with extern members,
 * so creating one with new asks COM for the object by its class Guid, and every call goes out to
 * the native implementation rather than to a managed body. The dual interfaces carry calls into a
 * control. The dispatch-only event interfaces describe what a control calls back, and the
 * coclasses expose those callbacks as .NET events backed by the delegates declared beside them.
 */
using System;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

namespace BrilaVia
{
	// BrilaVia.IBrilaViaForm
	[Guid("FAA6A867-58B1-4EB7-AE97-8BD55C002EF5")]
	[ComImport]
	[TypeLibType(TypeLibTypeFlags.FDual | TypeLibTypeFlags.FDispatchable)]
	public interface IBrilaViaForm
	{
		/// <summary>
		/// The client is marshalled as a COM interface pointer, so a null reference reaches the
		/// control as a null pointer.
		/// </summary>
		[DispId(202)]
		[MethodImpl(MethodImplOptions.InternalCall)]
		void Connect([In][MarshalAs(UnmanagedType.Interface)] IMMXVSClient Client);

		[DispId(203)]
		[MethodImpl(MethodImplOptions.InternalCall)]
		void Disconnect();

		/// <summary>
		/// BStr marshalling hands the name over as a COM BSTR, and the [In] direction means no
		/// change the control makes is copied back to the managed string.
		/// </summary>
		[DispId(204)]
		[MethodImpl(MethodImplOptions.InternalCall)]
		void TopModuleChange([In][MarshalAs(UnmanagedType.BStr)] string FileName);

		[DispId(205)]
		[MethodImpl(MethodImplOptions.InternalCall)]
		void ModuleModified([In][MarshalAs(UnmanagedType.BStr)] string FileName);

		[DispId(206)]
		[MethodImpl(MethodImplOptions.InternalCall)]
		void ModuleOpened([In][MarshalAs(UnmanagedType.BStr)] string FileName);

		[DispId(207)]
		[MethodImpl(MethodImplOptions.InternalCall)]
		void ModuleClosed([In][MarshalAs(UnmanagedType.BStr)] string FileName);

		/// <summary>
		/// Cmd travels as a raw 32-bit value with no enumeration behind it, so callers must pass
		/// codes the control understands.
		/// </summary>
		[DispId(208)]
		[MethodImpl(MethodImplOptions.InternalCall)]
		void EditorCommand([In] int Cmd);

		/// <summary>
		/// Dispatch numbers jump from 208 to 210 here. Late-bound callers reach members by number,
		/// so renumbering to close the gap would send their calls to a different member.
		/// </summary>
		[DispId(210)]
		[MethodImpl(MethodImplOptions.InternalCall)]
		void ApplicationIdle();

		[DispId(211)]
		[MethodImpl(MethodImplOptions.InternalCall)]
		void ApplicationActivate();

		/// <summary>
		/// Without PreserveSig the native HRESULT is hidden: a failing code is raised as an
		/// exception, and the bool comes from the out return value, which COM interop marshals as a
		/// VARIANT_BOOL by default.
		/// </summary>
		[DispId(212)]
		[MethodImpl(MethodImplOptions.InternalCall)]
		bool SpecialKeyDown([In] int WParam);
	}

	// BrilaVia.BrilaViaFormClass
	[Guid("6F575657-7EA1-42B5-BBC0-9944937E0CBA")]
	[ClassInterface(ClassInterfaceType.None)]
	[ComSourceInterfaces("BrilaVia.IBrilaViaFormEvents\0\0")]
	[ComImport]
	[TypeLibType(TypeLibTypeFlags.FControl | TypeLibTypeFlags.FCanCreate)]
	public class BrilaViaFormClass : IBrilaViaForm, BrilaViaForm, IBrilaViaFormEvents_Event
	{
		/// <summary>
		/// Each member of this coclass must carry the same DispId as the matching IBrilaViaForm
		/// member. Otherwise IDispatch calls made through the class reach a different method than
		/// calls made through the interface.
		/// </summary>
		[MethodImpl(MethodImplOptions.InternalCall)]
		[DispId(202)]
		public virtual extern void Connect([In][MarshalAs(UnmanagedType.Interface)] IMMXVSClient Client);

		[DispId(203)]
		[MethodImpl(MethodImplOptions.InternalCall)]
		public virtual extern void Disconnect();

		[DispId(204)]
		[MethodImpl(MethodImplOptions.InternalCall)]
		public virtual extern void TopModuleChange([In][MarshalAs(UnmanagedType.BStr)] string FileName);

		[DispId(205)]
		[MethodImpl(MethodImplOptions.InternalCall)]
		public virtual extern void ModuleModified([In][MarshalAs(UnmanagedType.BStr)] string FileName);

		[DispId(206)]
		[MethodImpl(MethodImplOptions.InternalCall)]
		public virtual extern void ModuleOpened([In][MarshalAs(UnmanagedType.BStr)] string FileName);

		[DispId(207)]
		[MethodImpl(MethodImplOptions.InternalCall)]
		public virtual extern void ModuleClosed([In][MarshalAs(UnmanagedType.BStr)] string FileName);

		[DispId(208)]
		[MethodImpl(MethodImplOptions.InternalCall)]
		public virtual extern void EditorCommand([In] int Cmd);

		[DispId(210)]
		[MethodImpl(MethodImplOptions.InternalCall)]
		public virtual extern void ApplicationIdle();

		[MethodImpl(MethodImplOptions.InternalCall)]
		[DispId(211)]
		public virtual extern void ApplicationActivate();

		/// <summary>
		/// The runtime routes this extern call through the IBrilaViaForm slot it implements, so a
		/// failing HRESULT surfaces as an exception here exactly as it does through the interface.
		/// </summary>
		[DispId(212)]
		[MethodImpl(MethodImplOptions.InternalCall)]
		public virtual extern bool SpecialKeyDown([In] int WParam);

		/// <summary>
		/// Adding a handler makes the runtime advise the source interface named in
		/// ComSourceInterfaces through COM connection points, and removing handlers unadvises it.
		/// </summary>
		public virtual extern event IBrilaViaFormEvents_OnActivateEventHandler OnActivate;

		public virtual extern event IBrilaViaFormEvents_OnDeactivateEventHandler OnDeactivate;
	}

	// BrilaVia.IBrilaViaFormEvents
	[Guid("50B1E613-6762-48F1-A861-E85BCFE165C8")]
	[ComImport]
	[InterfaceType(ComInterfaceType.InterfaceIsIDispatch)]
	[TypeLibType(TypeLibTypeFlags.FDispatchable)]
	public interface IBrilaViaFormEvents
	{
		/// <summary>
		/// These DispIds are the event source's own numbering and are separate from IBrilaViaForm's
		/// method ids, even where the numbers coincide. PreserveSig keeps the raw signature, so a
		/// handler failure is not turned into a managed exception on the COM side.
		/// </summary>
		[DispId(205)]
		[MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)]
		void OnActivate();

		/// <summary>
		/// Takes no arguments, matching the parameterless delegate that the coclass event uses.
		/// </summary>
		[DispId(207)]
		[MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)]
		void OnDeactivate();
	}

	// BrilaVia.IBrilaViaFormEvents_OnActivateEventHandler
	[ComVisible(false)]
	public delegate void IBrilaViaFormEvents_OnActivateEventHandler();

	// BrilaVia.IBrilaViaFormEvents_OnDeactivateEventHandler
	[ComVisible(false)]
	public delegate void IBrilaViaFormEvents_OnDeactivateEventHandler();

	// BrilaVia.ITMMXVSToolWindow
	[Guid("A9EAED3E-0002-4EFA-978C-9885E851FC6D")]
	[ComImport]
	[TypeLibType(TypeLibTypeFlags.FDispatchable | TypeLibTypeFlags.FDual)]
	public interface ITMMXVSToolWindow
	{
		/// <summary>
		/// Connect takes no client here, unlike IBrilaViaForm.Connect.
		/// </summary>
		[DispId(202)]
		[MethodImpl(MethodImplOptions.InternalCall)]
		void Connect();

		[DispId(203)]
		[MethodImpl(MethodImplOptions.InternalCall)]
		void Disconnect();

		/// <summary>
		/// Id 204 names Command here, while on IBrilaViaForm the same id names TopModuleChange.
		/// Each interface resolves ids on its own, so code bound to one interface cannot be pointed
		/// at the other by id alone.
		/// </summary>
		[MethodImpl(MethodImplOptions.InternalCall)]
		[DispId(204)]
		void Command([In] int Cmd);
	}

	// BrilaVia.ITMMXVSToolWindowEvents
	[Guid("B5C88CCC-D616-49B6-B52A-05A95E795D33")]
	[ComImport]
	[InterfaceType(ComInterfaceType.InterfaceIsIDispatch)]
	[TypeLibType(TypeLibTypeFlags.FDispatchable)]
	public interface ITMMXVSToolWindowEvents
	{
		/// <summary>
		/// IBrilaViaFormEvents uses 205 and 207, but this source uses 201 for activation and 206
		/// for deactivation, so a dispatch sink written for one does not fit the other.
		/// </summary>
		[DispId(201)]
		[MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)]
		void OnActivate();

		[DispId(206)]
		[MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)]
		void OnDeactivate();
	}

	// BrilaVia.ITMMXVSToolWindowEvents_OnActivateEventHandler
	[ComVisible(false)]
	public delegate void ITMMXVSToolWindowEvents_OnActivateEventHandler();

	// BrilaVia.ITMMXVSToolWindowEvents_OnDeactivateEventHandler
	[ComVisible(false)]
	public delegate void ITMMXVSToolWindowEvents_OnDeactivateEventHandler();

	// BrilaVia.MMXVSToolWindowClass
	[ClassInterface(ClassInterfaceType.None)]
	[GuidAttribute("74BD2A3F-BB2F-45E0-AFB5-3784DFDC5833")]
	[ComImport]
	[TypeLibType(TypeLibTypeFlags.FCanCreate | TypeLibTypeFlags.FControl)]
	[ComSourceInterfaces("BrilaVia.ITMMXVSToolWindowEvents\0\0")]
	public class MMXVSToolWindowClass : ITMMXVSToolWindow, MMXVSToolWindow, ITMMXVSToolWindowEvents_Event
	{
		/// <summary>
		/// These ids match ITMMXVSToolWindow's 202 to 204, so IDispatch callers on the class and on
		/// the interface reach the same member.
		/// </summary>
		[MethodImpl(MethodImplOptions.InternalCall)]
		[DispId(202)]
		public virtual extern void Connect();

		[MethodImpl(MethodImplOptions.InternalCall)]
		[DispId(203)]
		public virtual extern void Disconnect();

		[DispId(204)]
		[MethodImpl(MethodImplOptions.InternalCall)]
		public virtual extern void Command([In] int Cmd);

		/// <summary>
		/// Handlers are invoked with no arguments because the delegate mirrors the parameterless
		/// OnActivate on ITMMXVSToolWindowEvents.
		/// </summary>
		public virtual extern event ITMMXVSToolWindowEvents_OnActivateEventHandler OnActivate;

		public virtual extern event ITMMXVSToolWindowEvents_OnDeactivateEventHandler OnDeactivate;
	}

	// BrilaVia.IVSSourceIndexerForm
	[Guid("B2036691-D635-4461-8BE7-76BD4352F3AA")]
	[ComImport]
	[TypeLibType(TypeLibTypeFlags.FDispatchable | TypeLibTypeFlags.FDual)]
	public interface IVSSourceIndexerForm
	{
		/// <summary>
		/// This interface shares its member shape and ids with ITMMXVSToolWindow but has its own
		/// Guid. A cast to one is therefore a separate QueryInterface from a cast to the other, and
		/// neither type can stand in for the other.
		/// </summary>
		[DispId(202)]
		[MethodImpl(MethodImplOptions.InternalCall)]
		void Connect();

		[DispId(203)]
		[MethodImpl(MethodImplOptions.InternalCall)]
		void Disconnect();

		[DispId(204)]
		[MethodImpl(MethodImplOptions.InternalCall)]
		void Command([In] int Cmd);
	}

	// BrilaVia.IVSSourceIndexerFormEvents
	[Guid("BAB34D0C-C3A4-4F22-9BCC-04E7FE8483A3")]
	[ComImport]
	[InterfaceType(ComInterfaceType.InterfaceIsIDispatch)]
	[TypeLibType(TypeLibTypeFlags.FDispatchable)]
	public interface IVSSourceIndexerFormEvents
	{
		/// <summary>
		/// The ids 201 and 206 are the same as in ITMMXVSToolWindowEvents. The runtime picks the
		/// sink by this interface's Guid, so the two event sources still stay separate.
		/// </summary>
		[MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)]
		[DispId(201)]
		void OnActivate();

		[DispId(206)]
		[MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)]
		void OnDeactivate();
	}

	// BrilaVia.IVSSourceIndexerFormEvents_OnActivateEventHandler
	[ComVisible(false)]
	public delegate void IVSSourceIndexerFormEvents_OnActivateEventHandler();

	// BrilaVia.IVSSourceIndexerFormEvents_OnDeactivateEventHandler
	[ComVisible(false)]
	public delegate void IVSSourceIndexerFormEvents_OnDeactivateEventHandler();

	// BrilaVia.VSSourceIndexerFormClass
	[ClassInterface(ClassInterfaceType.None)]
	[ComSourceInterfaces("BrilaVia.IVSSourceIndexerFormEvents\0\0")]
	[ComImport]
	[TypeLibType(TypeLibTypeFlags.FControl | TypeLibTypeFlags.FCanCreate)]
	[Guid("3414FCE6-E031-4601-B4FF-50B79D4A511A")]
	public class VSSourceIndexerFormClass : IVSSourceIndexerForm, VSSourceIndexerForm, IVSSourceIndexerFormEvents_Event
	{
		/// <summary>
		/// Using new on this class starts COM creation with the class Guid above, and creation
		/// fails with a COM exception if that class is not registered.
		/// </summary>
		[DispId(202)]
		[MethodImpl(MethodImplOptions.InternalCall)]
		public virtual extern void Connect();

		[MethodImpl(MethodImplOptions.InternalCall)]
		[DispId(203)]
		public virtual extern void Disconnect();

		[MethodImpl(MethodImplOptions.InternalCall)]
		[DispId(204)]
		public virtual extern void Command([In] int Cmd);

		public virtual extern event IVSSourceIndexerFormEvents_OnActivateEventHandler OnActivate;

		public virtual extern event IVSSourceIndexerFormEvents_OnDeactivateEventHandler OnDeactivate;
	}

	// BrilaVia.MMXVSEditorCommandsClass
	[Guid("35714796-2928-433D-BEF3-54DEE1EBB316")]
	[ComImport]
	[TypeLibType(TypeLibTypeFlags.FCanCreate)]
	[ClassInterface(ClassInterfaceType.None)]
	public class MMXVSEditorCommandsClass : IMMXVSEditorCommands, MMXVSEditorCommands
	{
		/// <summary>
		/// Neither member declares a DispId, and the class names no event source, so it raises no
		/// events back to managed code.
		/// </summary>
		[MethodImpl(MethodImplOptions.InternalCall)]
		public virtual extern void ExecuteCommand([In] int Command);

		/// <summary>
		/// Takes no arguments and returns nothing. The method is not PreserveSig, so any failure
		/// HRESULT from the native side surfaces as an exception.
		/// </summary>
		[MethodImpl(MethodImplOptions.InternalCall)]
		public virtual extern void Passivate();
	}
}
