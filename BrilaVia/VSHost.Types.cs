/*
 * Declares BrilaVia's COM interop types. Three coclass interfaces each join a default interface
 * with a .NET event interface, and MMXVSEditorCommands has only its default interface. The CoClass
 * attribute lets C# code write new on such an interface to create the class it names.
 * ComEventInterface ties each event interface to its event provider, whose add and remove methods
 * do the subscribing. ExplorerCommand holds the numeric command codes.
 */
using System;
using System.Runtime.InteropServices;

namespace BrilaVia
{
	// BrilaVia.BrilaViaForm: the coclass interface, carrying the default interface's GUID.
	[Guid("FAA6A867-58B1-4EB7-AE97-8BD55C002EF5")]
	[CoClass(typeof(BrilaViaFormClass))]
	[ComImport]
	public interface BrilaViaForm : IBrilaViaForm, IBrilaViaFormEvents_Event
	{
	}

	// BrilaVia.MMXVSToolWindow
	[Guid("A9EAED3E-0002-4EFA-978C-9885E851FC6D")]
	[CoClass(typeof(MMXVSToolWindowClass))]
	[ComImport]
	public interface MMXVSToolWindow : ITMMXVSToolWindow, ITMMXVSToolWindowEvents_Event
	{
	}

	// BrilaVia.VSSourceIndexerForm
	[Guid("B2036691-D635-4461-8BE7-76BD4352F3AA")]
	[CoClass(typeof(VSSourceIndexerFormClass))]
	[ComImport]
	public interface VSSourceIndexerForm : IVSSourceIndexerForm, IVSSourceIndexerFormEvents_Event
	{
	}

	// BrilaVia.MMXVSEditorCommands
	[Guid("7DAE47CB-219A-4877-9670-521D17D9749E")]
	[CoClass(typeof(MMXVSEditorCommandsClass))]
	[ComImport]
	public interface MMXVSEditorCommands : IMMXVSEditorCommands
	{
	}

	// BrilaVia.IBrilaViaFormEvents_Event
	[ComEventInterface(typeof(IBrilaViaFormEvents), typeof(IBrilaViaFormEvents_EventProvider))]
	[ComVisible(false)]
	public interface IBrilaViaFormEvents_Event
	{
		/// <summary>
		/// Subscribing to OnActivate through this interface runs the event provider's
		/// add_OnActivate, and unsubscribing runs remove_OnActivate; OnDeactivate pairs with its
		/// own add and remove in the same way.
		/// </summary>
		event IBrilaViaFormEvents_OnActivateEventHandler OnActivate;

		event IBrilaViaFormEvents_OnDeactivateEventHandler OnDeactivate;
	}

	// BrilaVia.ITMMXVSToolWindowEvents_Event
	[ComEventInterface(typeof(ITMMXVSToolWindowEvents), typeof(ITMMXVSToolWindowEvents_EventProvider))]
	[ComVisible(false)]
	public interface ITMMXVSToolWindowEvents_Event
	{
		event ITMMXVSToolWindowEvents_OnActivateEventHandler OnActivate;

		event ITMMXVSToolWindowEvents_OnDeactivateEventHandler OnDeactivate;
	}

	// BrilaVia.IVSSourceIndexerFormEvents_Event
	[ComEventInterface(typeof(IVSSourceIndexerFormEvents), typeof(IVSSourceIndexerFormEvents_EventProvider))]
	[ComVisible(false)]
	public interface IVSSourceIndexerFormEvents_Event
	{
		event IVSSourceIndexerFormEvents_OnActivateEventHandler OnActivate;

		event IVSSourceIndexerFormEvents_OnDeactivateEventHandler OnDeactivate;
	}

	/// <summary>
	/// Command codes understood by the explorer and its editor commands. The fixed values are
	/// the ones the add-in routes itself (-1, 62, 68, 73) and the Pascal-only range from 90.
	/// </summary>
	public enum ExplorerCommand
	{
		/// <summary>
		/// -1 lies below the implicit run, so AddClass, the next member, still gets 0.
		/// </summary>
		ShowCodeExplorer = -1,
		AddClass, AddInterface, AddStruct, AddDescendant, AddField, AddMethod, AddProperty, AddIndexer,
		AddEvent, AddDelegate, DelegateFromMethod, AddLocalVar, AddExplainingVar, AddParameter,
		CutEntity, CopyEntity, PasteEntity, SelectCut, SelectCopy, SelectPaste,
		EditEntity, DeleteEntity, UndoWELRETECOperation, PreviousEntity, NextEntity,
		MoveEntityUp, MoveEntityDown, MoveSelectionUp, MoveSelectionDown, NextIdentifier, PreviousIdentifier,
		CustomFindIdentifier, ToggleFavorite, AddToHistory, GlobalHistory, GotoLastEditPos,
		EmbraceTemplate, TryFinallyWizard, DefaultBlockWizard, ParenthesesWizard,
		ExtractMethod, ExtractProperty, RenameLocal, RenameParam,
		ConvertToProperty, ConvertToField, ConvertToMethod, ModuleResStrWizard,
		DefaultSortClass, DefaultSortMembers, ConvertToConst, RearrangeMembers, SortText,
		CreationalWizard, ShowEventHandlers, AddAttributeWizard, ExtractAssemblyClasses,
		CommentEntity, ToggleCommentSelection, ReverseAssignment, DuplicateSelection,
		/// <summary>
		/// Counting from AddClass = 0 gives WELRETECProperties 61, so LocateEntity = 62 follows
		/// with no gap.
		/// </summary>
		WELRETECProperties,
		LocateEntity = 62,
		/// <summary>
		/// Values 63 to 67 and 69 to 72 have no member.
		/// </summary>
		MemberSearchBar = 68,
		ModuleSearch = 73,
		/// <summary>
		/// Values 74 to 89 have no member.
		/// </summary>
		SyncDeclImpl = 90,
		UseModule = 91
	}
}
