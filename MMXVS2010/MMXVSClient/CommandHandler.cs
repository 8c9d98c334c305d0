/*
 * Registers this add-in's actions as named Visual Studio commands and builds its menus, editor
 * context menu and toolbar from one action list. The constructor runs in a fixed order: it sets
 * the command-name prefix, fills the action list, reconciles it with the host's existing commands,
 * creates the command bars, and hooks events. Host requests arrive through Execute and
 * QueryStatus. Button clicks arrive through ButtonClick. These map a prefixed command name back to
 * an action and pass the action's integer code to OnCommand subscribers. The IsPascal flag follows
 * the file type of the active document window and shows or hides Pascal-only buttons; Disconnect
 * tears everything down.
 */
using System;
using System.IO;
using System.Collections;
using System.Collections.Specialized;
using System.Drawing;
using System.Windows.Forms;
using Microsoft.VisualStudio.CommandBars;
using CommandBarButton = Microsoft.VisualStudio.CommandBars.CommandBarButton;
using CommandBarPopup = Microsoft.VisualStudio.CommandBars.CommandBarPopup;
using EnvDTE;
using EnvDTE80;

using AlvoLin.Utils;

namespace MMXVSClient {
  internal partial class CommandHandler {
    /// <summary>
    /// Size of the per-group submenu and caption arrays in InsertCommandBars; group values outside
    /// 0..9 are clamped into this range.
    /// </summary>
    private const int MenuGroups = 10;
    /// <summary>
    /// Code that ExecuteCmd handles itself by showing the toolbar, instead of passing it to
    /// OnCommand subscribers.
    /// </summary>
    private const int PopupToolsCmd = 4096;

    /// <summary>
    /// Name, after the prefix, of the extra command that UpdateNamedCommands puts on the host Tools
    /// toolbar; Execute accepts it and does nothing, and QueryStatus reports no status for it.
    /// </summary>
    private const string LoadCmdName = "Load_WELRETEC";
  
    /// <summary>
    /// Indexer codes are negative so they stay apart from the explorer command codes;
    /// IsIndexerCommand tests the closed range -6..-2, so a new indexer code must stay inside it or
    /// the bounds below must move.
    /// </summary>
    internal const int IndexerCmdShow = -2;
    internal const int IndexerCmdSearch = -3;
    internal const int IndexerCmdModuleSearch = -4;
    internal const int IndexerCmdNextMatch = -5;
    internal const int IndexerCmdPreviousMatch = -6;
    private const int FirstIndexerCmd = IndexerCmdPreviousMatch;
    private const int LastIndexerCmd = IndexerCmdShow;
    
    /// <summary>
    /// Editor-tools codes form a one-value range, -20..-20.
    /// </summary>
    internal const int EditorToolsCmdShow = -20;
    private const int FirstEditorToolsCmd = EditorToolsCmdShow;
    private const int LastEditorToolsCmd = EditorToolsCmdShow;
    
    /// <summary>
    /// Every WELRETECAction in definition order; that order sets the order of menu and toolbar
    /// buttons.
    /// </summary>
    private ArrayList FActions;
    private AddIn FAddIn;
    private _DTE FApplication;
    private BrilaVia.IBrilaViaForm FExplorer;
    private StringCollection FLog;
    private SolutionEvents FSolutionEvents;
    private Timer FTimer;
    /// <summary>
    /// Host commands carrying the prefix that are queued for deletion by DeleteUnsupportedCmds.
    /// </summary>
    private ArrayList FUnsupported;
    private ArrayList FWiredButtons;
    /// <summary>
    /// Prefix that every command owned by this handler must start with; ConvertNamedCmd strips it
    /// before action lookup.
    /// </summary>
    private string NamedCmdPrefix;
    private bool isPascal = false;
    private CommandBarPopup welretecEditorPopup;
    private CommandBarPopup welretecMenu;
    private CommandBar welretecToolbar;
    private WindowEvents windowsEvents;
    

    /// <summary>
    /// InitCmdPrefix must run before UpdateNamedCommands, and DefineActions must run before
    /// UpdateNamedCommands and InsertCommandBars, because both match host commands and build
    /// buttons from the prefix and the action list.
    /// </summary>
    internal CommandHandler(BrilaVia.IBrilaViaForm explorer, _DTE application, AddIn instance, object Client) {
      FActions = new ArrayList();
      FUnsupported = new ArrayList();
      FWiredButtons = new ArrayList();
      FLog = new StringCollection();
      FExplorer = explorer;
      FApplication = application;
      FAddIn = instance;

      InitCmdPrefix();
      DefineActions();

      UpdateNamedCommands();
      InsertCommandBars();
      HookEvents();
    }

    /// <summary>
    /// Assigns an empty binding array to every prefixed command, which removes all of their
    /// keyboard shortcuts; other host commands are untouched.
    /// </summary>
    internal void ClearBindings(string Value) {
      Commands oCommands = FApplication.Commands;

      foreach (Command oCmd in oCommands) {
        string Name = oCmd.Name;
        if (ConvertNamedCmd(ref Name)) {
          oCmd.Bindings = new object[0];
        }
      }
    }

    /// <summary>
    /// The timer is freed first so a pending deletion tick cannot run after teardown. Images are
    /// disposed while FActions still holds the actions, and only then is the list cleared. The
    /// floating toolbar is not deleted; InsertCommandBars finds it again by name on the next start.
    /// </summary>
    internal void Disconnect() {
      FreeTimer();
      UnhookEvents();
      UnwireButtons();

      if (welretecMenu != null) {
        welretecMenu.Delete(false);
      }

      if (welretecEditorPopup != null) {
        welretecEditorPopup.Delete(false);
      }

      FExplorer = null;
      FApplication = null;
      FAddIn = null;

      if (FActions != null) {
        DisposeImages();
        FActions.Clear();
        FActions = null;
      }

      if (FLog != null) {
        FLog.Clear();
        FLog = null;
      }

      if (FUnsupported != null) {
        FUnsupported.Clear();
        FUnsupported = null;
      }
    }

    /// <summary>
    /// Returns true when the command was handled. Commands without the prefix, or with an unknown
    /// action name, return false so the host can process them itself.
    /// </summary>
    internal bool Execute(string Cmd) {
      if (ConvertNamedCmd(ref Cmd)) {
        int Idx = 0;
        if (Cmd.Equals(LoadCmdName)) {
          return true;
        } else if (FindAction(Cmd, ref Idx)) {
          return ExecuteCmd((FActions[Idx] as WELRETECAction).Cmd);
        }
      }

      return false;
    }

    /// <summary>
    /// Builds one line per action as "Caption=Binding=Tag", where Binding is the default shortcut
    /// and Tag is the comma-joined list of shortcuts the host currently holds. For example, "Add
    /// Field=Text Editor::Ctrl+Alt+F=Text Editor::Ctrl+Alt+F". Tags are reset first, so an action
    /// whose command now has no bindings ends with an empty third field.
    /// </summary>
    internal string GetActionsAsStr() {
      string result = "";

      ResetActionsTags();

      Commands oCommands = FApplication.Commands;
      int Idx = 0;

      foreach (Command aCmd in oCommands) {
        // Only commands that have a non-empty bindings array can supply a tag.
        Array bindings = aCmd.Bindings as Array;
        if (bindings != null && bindings.Length != 0) {
          string Name = aCmd.Name;
          if (ConvertNamedCmd(ref Name) && FindAction(Name, ref Idx)) {
            string bindList = "";
            foreach (string binding in bindings) {
              bindList += (bindList == "") ? binding : "," + binding;
            }
            (FActions[Idx] as WELRETECAction).Tag = bindList;
          }
        }
      }

      foreach (object o in FActions) {
        WELRETECAction action = o as WELRETECAction;
        result += action.Caption +
          "=" + action.Binding +
          "=" + action.Tag +
          "\n";
      }

      return result;
    }

    /// <summary>
    /// Example: -4 (module search) is inside -6..-2 and returns true; -20 is not.
    /// </summary>
    internal bool IsIndexerCommand(int Cmd) {
      return ((Cmd >= FirstIndexerCmd) && (Cmd <= LastIndexerCmd));
    }

    internal bool IsEditorToolsCommand(int Cmd) {
      return ((Cmd >= FirstEditorToolsCmd) && (Cmd <= LastEditorToolsCmd));
    }

    /// <summary>
    /// A result of 0 (no flags) means the command is not this handler's, or it is the load command.
    /// Every other prefixed command is supported and enabled, unless its action is Pascal-only and
    /// the active document is not Pascal, in which case it is hidden.
    /// </summary>
    internal vsCommandStatus QueryStatus(string Cmd) {
      vsCommandStatus result = 0;

      if (ConvertNamedCmd(ref Cmd) && !Cmd.Equals(LoadCmdName)) {
        result = vsCommandStatus.vsCommandStatusSupported | vsCommandStatus.vsCommandStatusEnabled;

        int Idx = 0;
        if (FindAction(Cmd, ref Idx)) {
          WELRETECAction action = FActions[Idx] as WELRETECAction;
          if (action.IsPascal && !IsPascal) {
            result = vsCommandStatus.vsCommandStatusInvisible;
          }
        }
      }

      return result;
    }

    #region Command Data
    /// <summary>
    /// Every prefixed command, including the load command and all action commands, is collected and
    /// then deleted at once. Calling the handler directly also stops any pending deletion timer.
    /// </summary>
    internal void SetCommandData(string Value) {
      FUnsupported.Clear();

      Commands oCommands = FApplication.Commands;

      foreach (Command oCmd in oCommands) {
        string Name = oCmd.Name;
        if (ConvertNamedCmd(ref Name)) {
          FUnsupported.Add(oCmd);
        }
      }

      DeleteUnsupportedCmds(this, null);
    }
    #endregion

    /// <summary>
    /// A window without a document leaves IsPascal unchanged. The extension test ignores case, so
    /// ".PAS" also counts. An ArgumentException thrown while reading the path is swallowed and
    /// leaves the flag as it was.
    /// </summary>
    internal void WindowActivated(Window gotFocus, Window lostFocus) {
      try {
        if ((gotFocus != null) && (gotFocus.Document != null)) {
          IsPascal = (String.Compare(Path.GetExtension(gotFocus.Document.FullName), ".pas", true) == 0);
        }
      } catch (ArgumentException) {}
    }

    #region Private methods
    /// <summary>
    /// Creates the command through Commands2 so it is marked supported and enabled and logged for
    /// the user. On any error it shows a message box and returns null, and the caller gets no
    /// command.
    /// </summary>
    private Command AddNamedCommand(string Name, string BtnText, string Hint) {
      try {
        object[] context = new object[0];
        Commands2 oCommands = (Commands2)FApplication.Commands;
        Command newCmd = oCommands.AddNamedCommand(FAddIn, Name, BtnText, Hint, true, 0, ref context, (int)(
          vsCommandStatus.vsCommandStatusSupported | vsCommandStatus.vsCommandStatusEnabled));
        FLog.Add("New WELRETEC Command available for keyboard shortcut: " + BtnText);
        return newCmd;
      } catch (Exception E) {
        MessageBox.Show("Error adding Named command:\n" + E.Message, VersionResource.ThisVersionResource.FileDescription, MessageBoxButtons.OK, MessageBoxIcon.Error);
        return null;
      }
    }

    /// <summary>
    /// Cancel is set to true when no action matches the button's Tag, or when ExecuteCmd reports
    /// the code as unhandled.
    /// </summary>
    private void ButtonClick(CommandBarButton Ctrl, ref bool Cancel) {
      int Idx = 0;
      Cancel = 
        !FindAction(Ctrl.Tag, ref Idx) || 
        !ExecuteCmd((FActions[Idx] as WELRETECAction).Cmd);
    }

    private bool ContainsAction(string AName) {
      int Idx = 0;
      return FindAction(AName, ref Idx);
    }

    /// <summary>
    /// On success the prefix is removed in place, for example "MMXVS2010.VSClient.AddField" becomes
    /// "AddField". Null, empty or unprefixed names return false and leave Cmd unchanged.
    /// </summary>
    private bool ConvertNamedCmd(ref string Cmd) {
      if ((Cmd != null) && (Cmd != "") && Cmd.StartsWith(NamedCmdPrefix)) {
        Cmd = Cmd.Remove(0, NamedCmdPrefix.Length);
        return true;
      } else {
        return false;
      }
    }

    /// <summary>
    /// Each entry gives the action name used in the command name and button tag, then caption,
    /// hint, image key, default binding in "scope::keys" form, a flag, an optional group, and the
    /// code passed to OnCommand. Entries without a group argument take whatever group the
    /// WELRETECAction constructor assigns. Reordering entries reorders the menus, and renaming one
    /// makes its old host command unsupported at the next start.
    /// </summary>
    private void DefineActions() {
      FActions.Add(new WELRETECAction("ShowExplorer", "Show Code Explorer", "Show MelviLio Code Explorer", "Explorer", "", false, ActionGroup.Explorer, (int)BrilaVia.ExplorerCommand.ShowCodeExplorer));
      FActions.Add(new WELRETECAction("LocateEntity", "Locate in Explorer", "", "Navigate", "", false, ActionGroup.Explorer, (int)BrilaVia.ExplorerCommand.LocateEntity));
      FActions.Add(new WELRETECAction("MemberSearchBar", "Focus Member Search Bar", "", "search", "Text Editor::Ctrl+Alt+1", true, ActionGroup.Explorer, (int)BrilaVia.ExplorerCommand.MemberSearchBar));
      FActions.Add(new WELRETECAction("ModuleSearch", "Module Search", "", "search", "Text Editor::Ctrl+Alt+2", false, ActionGroup.Explorer, (int)BrilaVia.ExplorerCommand.ModuleSearch));
      FActions.Add(new WELRETECAction("WELRETECTools", "Editor Tools", "", "Tools", "", false, ActionGroup.Explorer, CommandHandler.EditorToolsCmdShow));

      FActions.Add(new WELRETECAction("SourceIndexer", "Search current Identifier", "", "source_indexer", "Text Editor::Shift+Ctrl+Alt+S", false, ActionGroup.Indexer, CommandHandler.IndexerCmdSearch));
      FActions.Add(new WELRETECAction("ShowSourceIndexer", "Show Source Indexer", "", "source_indexer", "", false, ActionGroup.Indexer, CommandHandler.IndexerCmdShow));
      FActions.Add(new WELRETECAction("IndexerFindInModule", "Find in Module", "", "FindInFile", "Text Editor::Shift+Alt+F", false, ActionGroup.Indexer, CommandHandler.IndexerCmdModuleSearch));
      FActions.Add(new WELRETECAction("IndexerNextMatch", "Next Indexer Match", "", "", "Text Editor::Ctrl+Alt+F8", true, ActionGroup.Indexer, CommandHandler.IndexerCmdNextMatch));
      FActions.Add(new WELRETECAction("IndexerPreviousMatch", "Previous Indexer Match", "", "", "Text Editor::Ctrl+Alt+F7", false, ActionGroup.Indexer, CommandHandler.IndexerCmdPreviousMatch));

      FActions.Add(new WELRETECAction("AddClass", "Add Class", "", "add_class", "", true, ActionGroup.AddEntity, (int)BrilaVia.ExplorerCommand.AddClass));
      FActions.Add(new WELRETECAction("AddInterface", "Add Interface", "", "add_interface", "", false, ActionGroup.AddEntity, (int)BrilaVia.ExplorerCommand.AddInterface));
      FActions.Add(new WELRETECAction("AddStruct", "Add Struct", "", "add_record", "", false, ActionGroup.AddEntity, (int)BrilaVia.ExplorerCommand.AddStruct));
      FActions.Add(new WELRETECAction("AddDescendant", "Add Descendant", "", "add_descendant", "", false, ActionGroup.AddEntity, (int)BrilaVia.ExplorerCommand.AddDescendant));
      FActions.Add(new WELRETECAction("AddField", "Add Field", "Add Field to entity at Editor Position", "add_field", "Text Editor::Ctrl+Alt+F", true, ActionGroup.AddEntity, (int)BrilaVia.ExplorerCommand.AddField));
      FActions.Add(new WELRETECAction("AddMethod", "Add Method", "Add Method to entity at Editor Position", "add_method", "Text Editor::Ctrl+Alt+M", false, ActionGroup.AddEntity, (int)BrilaVia.ExplorerCommand.AddMethod));
      FActions.Add(new WELRETECAction("AddProperty", "Add Property", "Add Property to entity at Editor Position", "add_property", "Text Editor::Ctrl+Alt+P", false, ActionGroup.AddEntity, (int)BrilaVia.ExplorerCommand.AddProperty));
      FActions.Add(new WELRETECAction("AddIndexer", "Add Indexer", "Add Indexer to class at Editor Position", "add_indexer", "Text Editor::Ctrl+Alt+I", false, ActionGroup.AddEntity, (int)BrilaVia.ExplorerCommand.AddIndexer));
      FActions.Add(new WELRETECAction("AddEvent", "Add Event", "Add Event to entity at Editor Position", "add_event", "Text Editor::Ctrl+Alt+E", false, ActionGroup.AddEntity, (int)BrilaVia.ExplorerCommand.AddEvent));
      FActions.Add(new WELRETECAction("AddDelegate", "Add Delegate", "Add Delegate to entity at Editor Position", "add_delegate", "Text Editor::Ctrl+Alt+D", true, ActionGroup.AddEntity, (int)BrilaVia.ExplorerCommand.AddDelegate));
      FActions.Add(new WELRETECAction("DelegateFromMethod", "Add Delegate from Method", "Add Delegate from Method at Editor Position", "event_from_method", "", false, ActionGroup.AddEntity, (int)BrilaVia.ExplorerCommand.DelegateFromMethod));
      FActions.Add(new WELRETECAction("AddLocalVar", "Add Local Var", "", "add_var", "Text Editor::Ctrl+L", true, ActionGroup.AddEntity, (int)BrilaVia.ExplorerCommand.AddLocalVar));
      FActions.Add(new WELRETECAction("AddExplainingVar", "Add Explaining Var", "", "add_explaining_var", "Text Editor::Shift+Alt+L", false, ActionGroup.AddEntity, (int)BrilaVia.ExplorerCommand.AddExplainingVar));
      FActions.Add(new WELRETECAction("AddParameter", "Add Parameter", "", "add_param", "", true, ActionGroup.AddEntity, (int)BrilaVia.ExplorerCommand.AddParameter));

      FActions.Add(new WELRETECAction("CutEntity", "Cut Entity", "Cut entity at Editor Position", "cut", "Text Editor::Ctrl+Alt+X", true, ActionGroup.Clipboard, (int)BrilaVia.ExplorerCommand.CutEntity));
      FActions.Add(new WELRETECAction("CopyEntity", "Copy Entity", "Copy entity at Editor Position", "copy", "Text Editor::Ctrl+Alt+C", false, ActionGroup.Clipboard, (int)BrilaVia.ExplorerCommand.CopyEntity));
      FActions.Add(new WELRETECAction("PasteEntity", "Paste Entity", "Paste into entity at Editor Position", "paste", "Text Editor::Ctrl+Alt+V", false, ActionGroup.Clipboard, (int)BrilaVia.ExplorerCommand.PasteEntity));
      FActions.Add(new WELRETECAction("SelectCut", "Select Token and Cut", "Select token and Cut to clipboard", "", "Text Editor::Ctrl+X", true, ActionGroup.Clipboard, (int)BrilaVia.ExplorerCommand.SelectCut));
      FActions.Add(new WELRETECAction("SelectCopy", "Select Token and Copy", "Select token and Copy to clipboard", "", "Text Editor::Ctrl+C", false, ActionGroup.Clipboard, (int)BrilaVia.ExplorerCommand.SelectCopy));
      FActions.Add(new WELRETECAction("SelectPaste", "Select Token and Paste", "Select token and Paste from clipboard", "", "Text Editor::Shift+Ctrl+V", false, ActionGroup.Clipboard, (int)BrilaVia.ExplorerCommand.SelectPaste));

      FActions.Add(new WELRETECAction("EditEntity", "Edit Entity", "Edit Entity at Editor Position", "edit", "Text Editor::Ctrl+E, E", true, (int)BrilaVia.ExplorerCommand.EditEntity));
      FActions.Add(new WELRETECAction("DeleteEntity", "Delete Entity", "Delete Entity at Editor Position", "delete", "Text Editor::Ctrl+Shift+Del", false, (int)BrilaVia.ExplorerCommand.DeleteEntity));
      FActions.Add(new WELRETECAction("UndoWELRETECOperation", "Undo Last WELRETEC command", "Undo Last WELRETEC command", "undo", "", false, (int)BrilaVia.ExplorerCommand.UndoWELRETECOperation));
      FActions.Add(new WELRETECAction("PreviousEntity", "Previous Entity", "", "arrow_up_green", "Text Editor::Ctrl+Alt+Up Arrow", false, ActionGroup.Navigate, (int)BrilaVia.ExplorerCommand.PreviousEntity));
      FActions.Add(new WELRETECAction("NextEntity", "Next Entity", "", "arrow_down_green", "Text Editor::Ctrl+Alt+Down Arrow", false, ActionGroup.Navigate, (int)BrilaVia.ExplorerCommand.NextEntity));
      FActions.Add(new WELRETECAction("MoveEntityUp", "Move Entity Up", "", "arrow_up_blue", "Text Editor::Shift+Ctrl+Alt+Up Arrow", true, ActionGroup.Navigate, (int)BrilaVia.ExplorerCommand.MoveEntityUp));
      FActions.Add(new WELRETECAction("MoveEntityDown", "Move Entity Down", "", "arrow_down_blue", "Text Editor::Shift+Ctrl+Alt+Down Arrow", false, ActionGroup.Navigate, (int)BrilaVia.ExplorerCommand.MoveEntityDown));
      FActions.Add(new WELRETECAction("MoveSelectionUp", "Move Selection Up", "", "", "Text Editor::Shift+Alt+Up Arrow", true, ActionGroup.Navigate, (int)BrilaVia.ExplorerCommand.MoveSelectionUp));
      FActions.Add(new WELRETECAction("MoveSelectionDown", "Move Selection Down", "", "", "Text Editor::Shift+Alt+Down Arrow", false, ActionGroup.Navigate, (int)BrilaVia.ExplorerCommand.MoveSelectionDown));
      FActions.Add(new WELRETECAction("NextIdentifier", "Find next occurence", "", "arrow_right_blue", "Text Editor::Shift+Alt+Right Arrow", true, ActionGroup.Navigate, (int)BrilaVia.ExplorerCommand.NextIdentifier));
      FActions.Add(new WELRETECAction("PreviousIdentifier", "Find previous occurence", "", "arrow_left_blue", "Text Editor::Shift+Alt+Left Arrow", false, ActionGroup.Navigate, (int)BrilaVia.ExplorerCommand.PreviousIdentifier));
      FActions.Add(new WELRETECAction("CustomFindIdentifier", "Custom find identifier", "", "find-custom-ident", "Text Editor::Shift+Alt+Home", false, ActionGroup.Navigate, (int)BrilaVia.ExplorerCommand.CustomFindIdentifier));
      FActions.Add(new WELRETECAction("ToggleFavorite", "Toggle Favorite", "", "favs", "Text Editor::Shift+Ctrl+Alt+F", true, ActionGroup.Navigate, (int)BrilaVia.ExplorerCommand.ToggleFavorite));
      FActions.Add(new WELRETECAction("AddToHistory", "Add to History", "", "add_to_history", "Text Editor::Ctrl+Alt+H", false, ActionGroup.Navigate, (int)BrilaVia.ExplorerCommand.AddToHistory));
      FActions.Add(new WELRETECAction("GlobalHistory", "Global History", "", "history", "Text Editor::Ctrl+`", false, ActionGroup.Navigate, (int)BrilaVia.ExplorerCommand.GlobalHistory));
      FActions.Add(new WELRETECAction("GotoLastEditPos", "Back to Last Editing Position", "", "back_lastedit", "Text Editor::Ctrl+Alt+Left Arrow", false, ActionGroup.Navigate, (int)BrilaVia.ExplorerCommand.GotoLastEditPos));
      FActions.Add(new WELRETECAction("EmbraceTemplate", "Surround with Template", "", "surround_with", "Text Editor::Ctrl+K, Ctrl+A", false, ActionGroup.Surround, (int)BrilaVia.ExplorerCommand.EmbraceTemplate));
      FActions.Add(new WELRETECAction("TryFinallyWizard", "try finally Wizard", "", "try-finally-wizard", "Text Editor::Ctrl+K, Ctrl+J", false, ActionGroup.Surround, (int)BrilaVia.ExplorerCommand.TryFinallyWizard));
      FActions.Add(new WELRETECAction("DefaultBlockWizard", "Surround with Default Block", "", "block-wizard", "Text Editor::Ctrl+K, Ctrl+B", false, ActionGroup.Surround, (int)BrilaVia.ExplorerCommand.DefaultBlockWizard));
      FActions.Add(new WELRETECAction("ParenthesesWizard", "Surround with Parentheses", "", "Parentheses", "Text Editor::Ctrl+K, Ctrl+P", false, ActionGroup.Surround, (int)BrilaVia.ExplorerCommand.ParenthesesWizard));
      FActions.Add(new WELRETECAction("SyncDeclImpl", "Sync Declaration/Implementation", "", "Sync_Method", "", true, (int)BrilaVia.ExplorerCommand.SyncDeclImpl));
      FActions.Add(new WELRETECAction("ExtractMethod", "Extract Method", "", "ExtractMethod", "Text Editor::Ctrl+Shift+X", false, (int)BrilaVia.ExplorerCommand.ExtractMethod));
      FActions.Add(new WELRETECAction("ExtractProperty", "Extract Property", "", "ExtractProperty", "Text Editor::Shift+Alt+X", false, (int)BrilaVia.ExplorerCommand.ExtractProperty));
      FActions.Add(new WELRETECAction("RenameLocal", "Rename Local", "", "RenameLocal", "Text Editor::Ctrl+Shift+L", false, (int)BrilaVia.ExplorerCommand.RenameLocal));
      FActions.Add(new WELRETECAction("RenameParam", "Parameter Wizard", "", "Rename", "", false, (int)BrilaVia.ExplorerCommand.RenameParam));
      FActions.Add(new WELRETECAction("ConvertToProperty", "Convert to Property", "", "convert2property", "", true, ActionGroup.Conversion, (int)BrilaVia.ExplorerCommand.ConvertToProperty));
      FActions.Add(new WELRETECAction("ConvertToField", "Convert to Field", "", "convert2field", "", false, ActionGroup.Conversion, (int)BrilaVia.ExplorerCommand.ConvertToField));
      FActions.Add(new WELRETECAction("ConvertToMethod", "Convert to Method", "", "convert2method", "", false, ActionGroup.Conversion, (int)BrilaVia.ExplorerCommand.ConvertToMethod));
      FActions.Add(new WELRETECAction("ModuleResStrWizard", "Module String Conversion Wizard", "", "module_str_wizard", "", false, ActionGroup.Conversion, (int)BrilaVia.ExplorerCommand.ModuleResStrWizard));
      FActions.Add(new WELRETECAction("DefaultSortClass", "Default Sort Class", "", "sort_class", "", false, ActionGroup.Sorting, (int)BrilaVia.ExplorerCommand.DefaultSortClass));
      FActions.Add(new WELRETECAction("DefaultSortMembers", "Default Sort Selected Members", "", "sort_class", "", false, ActionGroup.Sorting, (int)BrilaVia.ExplorerCommand.DefaultSortMembers));
      FActions.Add(new WELRETECAction("ConvertToConst", "Convert to Const", "", "convert2constant", "Text Editor::Ctrl+Alt+N", true, ActionGroup.Conversion, (int)BrilaVia.ExplorerCommand.ConvertToConst));
      FActions.Add(new WELRETECAction("RearrangeMembers", "Rearrange Members", "", "sort_custom", "", false, ActionGroup.Sorting, (int)BrilaVia.ExplorerCommand.RearrangeMembers));
      FActions.Add(new WELRETECAction("SortText", "Sort Text", "", "sort-text", "", true, ActionGroup.Sorting, (int)BrilaVia.ExplorerCommand.SortText));
      FActions.Add(new WELRETECAction("CreationalWizard", "Creational Wizard", "", "creational-wizard", "", false, ActionGroup.Tools, (int)BrilaVia.ExplorerCommand.CreationalWizard));
      FActions.Add(new WELRETECAction("ShowEventHandlers", "Show Wired Event Handlers", "", "member_eventhandler", "", false, ActionGroup.Tools, (int)BrilaVia.ExplorerCommand.ShowEventHandlers));
      FActions.Add(new WELRETECAction("AddAttributeWizard", "Insert .NET attributes...", "", "AttributeWizard", "", false, ActionGroup.Tools, (int)BrilaVia.ExplorerCommand.AddAttributeWizard));
      FActions.Add(new WELRETECAction("ExtractAssemblyClasses", "Extract Class Definitions from Assembly", "", "ImportAssembly", "", false, ActionGroup.Tools, (int)BrilaVia.ExplorerCommand.ExtractAssemblyClasses));
      FActions.Add(new WELRETECAction("CommentEntity", "Comment Entity", "", "comment_entity", "Text Editor::Ctrl+Shift+Q", true, ActionGroup.Tools, (int)BrilaVia.ExplorerCommand.CommentEntity));
      FActions.Add(new WELRETECAction("ToggleCommentSelection", "Toggle Comment Selection", "", "comment_slash", "Text Editor::Ctrl+Alt+Q", false, ActionGroup.Tools, (int)BrilaVia.ExplorerCommand.ToggleCommentSelection));
      FActions.Add(new WELRETECAction("ReverseAssignment", "Reverse Assignment", "", "reverse_assignment", "Text Editor::Shift+Alt+R", false, ActionGroup.Tools, (int)BrilaVia.ExplorerCommand.ReverseAssignment));
      FActions.Add(new WELRETECAction("DuplicateSelection", "Duplicate selected Lines", "", "Duplicate-Lines", "Text Editor::Ctrl+Shift+Alt+D", false, ActionGroup.Tools, (int)BrilaVia.ExplorerCommand.DuplicateSelection));
      FActions.Add(new WELRETECAction("UseModule", "Use Module", "", "insert_file", "Text Editor::Ctrl+U", false, ActionGroup.Tools, (int)BrilaVia.ExplorerCommand.UseModule));
      FActions.Add(new WELRETECAction("WELRETECPopupTools", "WELRETEC Toolbar", "Show MelviLio Code Explorer Toolbar", "", "", true, PopupToolsCmd));
      FActions.Add(new WELRETECAction("WELRETECProperties", "Properties", "MelviLio Code Explorer Properties", "Options", "", false, (int)BrilaVia.ExplorerCommand.WELRETECProperties));
    }

    /// <summary>
    /// Runs once, either as the timer tick scheduled by UpdateNamedCommands or directly from
    /// SetCommandData. FreeTimer comes first so the timer cannot fire again.
    /// </summary>
    private void DeleteUnsupportedCmds(object sender, EventArgs e) {
      FreeTimer();

      for (int i = 0; i < FUnsupported.Count; i++) {
        (FUnsupported[i] as Command).Delete();
      }

      FUnsupported.Clear();
    }

    private void DisposeImages() {
      foreach (WELRETECAction Action in FActions) {
        Action.DisposeImage();
      }
    }

    /// <summary>
    /// Returns false only when the code is not PopupToolsCmd and nothing is subscribed to
    /// OnCommand.
    /// </summary>
    private bool ExecuteCmd(int Cmd) {
      if (Cmd == PopupToolsCmd) {
        welretecToolbar.Visible = true;
        return true;
      } else if (OnCommand != null) {
        OnCommand(Cmd);
        return true;
      } else {
        return false;
      }
    }

    /// <summary>
    /// Linear, case-insensitive search by action name that returns the first match. On a miss,
    /// Index keeps the caller's value.
    /// </summary>
    private bool FindAction(string AName, ref int Index) {
      for (int i = 0; i < FActions.Count; i++) {
        if (String.Compare((FActions[i] as WELRETECAction).Name, AName, true) == 0) {
          Index = i;
          return true;
        }
      }

      return false;
    }

    private void FreeTimer() {
      if (FTimer != null) {
        FTimer.Enabled = false;
        FTimer.Dispose();
        FTimer = null;
      }
    }

    private void InitCmdPrefix() {
      NamedCmdPrefix = "MMXVS2010.VSClient.";
    }

    /// <summary>
    /// Builds two parallel menu trees, one under the main menu bar and one under the code window
    /// context menu, plus a toolbar, all fed from FActions.
    /// </summary>
    private void InsertCommandBars() {
      // Menus
      CommandBarPopup[] ContextSubMenus = new CommandBarPopup[MenuGroups];
      CommandBarPopup[] ToplevelSubMenus = new CommandBarPopup[MenuGroups];

      CommandBars oCommandBars = FApplication.CommandBars as CommandBars;
      // Finds the position of the Tools popup on the main menu by matching its InstanceId with the
      // Tools command bar. If the Tools popup is the third control, Idx reaches 3 and the new menu
      // goes to position 4, just after it. If no control matches, the menu is appended after the
      // last control.
      CommandBar menuBar = oCommandBars["MenuBar"];
      CommandBar toolsToolbar = oCommandBars["Tools"];
      int ToolsMenuPos = menuBar.Controls.Count + 1;

      int Idx = 0;
      int ToolsInstId = toolsToolbar.InstanceId;
      foreach (CommandBarControl Control in menuBar.Controls) {
        Idx++;
        CommandBarPopup ToolsMenu = Control as CommandBarPopup;
        if (ToolsMenu != null) {
          int MenuInstId = ToolsMenu.InstanceId;
          if (ToolsInstId == MenuInstId) {
            ToolsMenuPos = Idx + 1;
            break;
          }
        }
      }

      // Create Top-Level Menu
      welretecMenu = OfficeHelper.CreateCommandBarPopup(menuBar, MMXVSOptions.Instance().MainMenuCaption, null, ToolsMenuPos, false);
      // Slot 0 of each array is the root popup itself, so actions whose group clamps to 0 are
      // placed directly on the root rather than in a submenu.
      ToplevelSubMenus[0] = welretecMenu;

      // Create EditorPopup Menu
      welretecEditorPopup = OfficeHelper.CreateCommandBarPopup(oCommandBars["Code Window"], "MelviLio Code Explorer", null, 1, false);
      ContextSubMenus[0] = welretecEditorPopup;
     
      welretecToolbar = null;
      // The indexer throws when no bar has this name; the catch leaves the field null so a new
      // toolbar is created. An existing toolbar from an earlier session is reused.
      try {
        welretecToolbar = oCommandBars["MelviLio Code Explorer"];
      } catch { }
      if (welretecToolbar == null) {
        welretecToolbar = oCommandBars.Add("MelviLio Code Explorer", MsoBarPosition.msoBarFloating, false, false);
        welretecToolbar.Position = MsoBarPosition.msoBarTop;
        welretecToolbar.RowIndex = 21;
      }

      // Create Popup Menu
      CommandBarPopup ctlPopUp = null;
      CommandBarButton ctlButton = null;

      // Predefined Group Captions
      string[] GroupCaptions = new string[MenuGroups];
      GroupCaptions[(int)ActionGroup.ActionGroupDummy] = "";
      GroupCaptions[(int)ActionGroup.Explorer] = "CodeExplorer";
      GroupCaptions[(int)ActionGroup.Indexer] = "Source Indexer";
      GroupCaptions[(int)ActionGroup.AddEntity] = "Add";
      GroupCaptions[(int)ActionGroup.Clipboard] = "Clipboard";
      GroupCaptions[(int)ActionGroup.Navigate] = "Navigate && Move";
      GroupCaptions[(int)ActionGroup.Surround] = "Surround with";
      GroupCaptions[(int)ActionGroup.Conversion] = "Conversion";
      GroupCaptions[(int)ActionGroup.Sorting] = "Sorting";
      GroupCaptions[(int)ActionGroup.Tools] = "Tools";

      // Create Popup Menus & Buttons
      for (int i = 0; i < FActions.Count; i++) {
        WELRETECAction action = FActions[i] as WELRETECAction;

        // Clamps the group value to a valid array slot, for example 12 becomes 9.
        int MenuIndex = LimitToRange((int)action.Group, 0, MenuGroups - 1);

        // Group submenus are created lazily, when the first action of each group is reached, so
        // group order follows the first appearance in DefineActions. The Navigate and Conversion
        // submenus are preceded by a separator.
        if (ToplevelSubMenus[MenuIndex] == null) {
          bool aSeparator = (action.Group == ActionGroup.Navigate) || (action.Group == ActionGroup.Conversion);
          ToplevelSubMenus[MenuIndex] = OfficeHelper.CreateCommandBarPopup(welretecMenu, GroupCaptions[MenuIndex], null, welretecMenu.Controls.Count + 1, aSeparator);
          ContextSubMenus[MenuIndex] = OfficeHelper.CreateCommandBarPopup(welretecEditorPopup, GroupCaptions[MenuIndex], null, welretecEditorPopup.Controls.Count + 1, aSeparator);
        }

        // Toplevel Menu
        ctlPopUp = ToplevelSubMenus[MenuIndex];
        ctlButton = OfficeHelper.CreateCommandButtonIconAndCaption(ctlPopUp, action.Caption, action.Image, ctlPopUp.Controls.Count + 1, action.Separator, action.MaskColor);
        InitialWireButton(ctlButton, action);

        // Editor Context Menu
        ctlPopUp = ContextSubMenus[MenuIndex];
        ctlButton = OfficeHelper.CreateCommandButtonIconAndCaption(ctlPopUp, action.Caption, action.Image, ctlPopUp.Controls.Count + 1, action.Separator, action.MaskColor);
        InitialWireButton(ctlButton, action);

        // Toolbar
        if (action.Image != null) {
          ctlButton = OfficeHelper.CreateCommandButtonIconAndCaption(welretecToolbar, "", action.Image, welretecToolbar.Controls.Count + 1, action.Separator, action.MaskColor);
          InitialWireButton(ctlButton, action);
        }
      }

      // isPascal starts as false, and the IsPascal setter reacts only to changes. Pascal-only
      // buttons are therefore hidden here explicitly.
      if (!IsPascal) {
        UpdatePascalCommands(false);
      }
    }

    /// <summary>
    /// Returns Value clamped to LowBound..HighBound, for example (-1, 0, 9) gives 0.
    /// </summary>
    private int LimitToRange(int Value, int LowBound, int HighBound) {
      if (Value < LowBound) {
        return LowBound;
      } else if (Value > HighBound) {
        return HighBound;
      } else {
        return Value;
      }
    }

    private void MarkActionsAsNew() {
      foreach (WELRETECAction action in FActions) {
        action.IsNew = true;
      }
    }

    private void OptionsChange(object Sender, EventArgs e) {
      if (welretecMenu != null) {
        welretecMenu.Caption = MMXVSOptions.Instance().MainMenuCaption;
      }
    }

    private void ResetActionsTags() {
      foreach (WELRETECAction action in FActions) {
        action.Tag = "";
      }
    }

    private void RethinkCommandBars() {}

    private void SolutionEvents_AfterClosing() {
      RethinkCommandBars();
    }

    private void SolutionEvents_Opened() {
      RethinkCommandBars();
    }

    /// <summary>
    /// Reconciles host commands with FActions. Matching prefixed commands clear the action's IsNew
    /// flag. The load command suppresses its own re-creation. Any other prefixed command is queued
    /// as unsupported. Every action left marked new is then added as a named command.
    /// </summary>
    private void UpdateNamedCommands() {
      Commands oCommands = FApplication.Commands;
      int Idx = 0;

      MarkActionsAsNew();
      bool bCreateLoadCmd = true;

      FUnsupported.Clear();

      foreach (Command aCmd in oCommands) {
        string Name = aCmd.Name;
        if (ConvertNamedCmd(ref Name)) {
          if (FindAction(Name, ref Idx)) {
            (FActions[Idx] as WELRETECAction).IsNew = false;
          } else if (Name.Equals(LoadCmdName)) {
            bCreateLoadCmd = false;
          } else {
            FUnsupported.Add(aCmd);
          }
        }
      }

      // Deletion is not done inside the enumeration of Commands; it runs on the first timer tick,
      // 250 ms later.
      if (FUnsupported.Count > 0) {
        FTimer = new Timer();
        FTimer.Interval = 250;
        FTimer.Tick += new EventHandler(DeleteUnsupportedCmds);
        FTimer.Enabled = true;
      }
      
      WELRETECAction action = null;
      Command addedCmd = null;
      bool initialBindings = true;
      bool addedAny = false;
      // After the first failure to set a binding, no further default bindings are tried for the
      // rest of the loop. A failure includes addedCmd being null when AddNamedCommand failed,
      // because assigning Bindings then throws inside the try block.
      for(int i=0; i<FActions.Count; i++) {
        action = FActions[i] as WELRETECAction;
        if (action.IsNew) {
          addedCmd = AddNamedCommand(action.Name, action.Caption, action.Hint);
          addedAny = true;
          try {
            if (initialBindings && (action.Binding != "")) {
              addedCmd.Bindings = action.Binding;
            }
          } catch {
            initialBindings = false;
          }
        }
      }

      if (!initialBindings) {
        FLog.Add("\nError assigning default keybinding(s)." + 
          "\nCould you be using the default keyboard scheme?" +
          "\nTo assign short cuts manually, go to Tools|Options|Environment|Keyboard.\n");
      }

      if (addedAny) {
        FLog.Add("To (re)define default WELRETEC keyboard short cuts manually, go to Tools|Options|Environment|Keyboard.\n");
      }

      // The load command is created only when the host does not already have it, and its control
      // is inserted at position 1 of the Tools toolbar.
      if (bCreateLoadCmd) {
        addedCmd = AddNamedCommand(LoadCmdName, "Load MelviLio Code Explorer", "Load MelviLio Code Explorer");
        CommandBars oCommandBars = FApplication.CommandBars as CommandBars;
        CommandBar toolsToolbar = oCommandBars["Tools"];
        addedCmd.AddControl(toolsToolbar, 1);
      }
    }

    /// <summary>
    /// Applies the Pascal visibility rule to all three bars; a bar that was never created is
    /// skipped by the null checks.
    /// </summary>
    private void UpdatePascalCommands(bool asPascal) {
      UpdateToolbarLanguage(welretecMenu, asPascal);
      UpdateToolbarLanguage(welretecEditorPopup, asPascal);
      UpdateToolbarLanguage(welretecToolbar, asPascal);
    }

    /// <summary>
    /// Finds each control's action by Tag. Pascal-only actions are enabled and shown exactly when
    /// asPascal is true. Controls whose tag matches no action, such as group submenus, are left
    /// alone.
    /// </summary>
    private void UpdateToolbarLanguage(CommandBar Toolbar, bool asPascal) {
      if (Toolbar == null) {
        return;
      }

      foreach (CommandBarControl Button in Toolbar.Controls) {
        int ActionIdx = 0;
        if (FindAction(Button.Tag, ref ActionIdx) && 
          (FActions[ActionIdx] as WELRETECAction).IsPascal) {

          Button.Enabled = asPascal;
          Button.Visible = asPascal;
        }
      }
    }

    /// <summary>
    /// Same rule as the CommandBar overload, applied to a popup's controls. It reaches only the
    /// direct children of the popup, so buttons inside group submenus are not visited.
    /// </summary>
    private void UpdateToolbarLanguage(CommandBarPopup Toolbar, bool asPascal) {
      if (Toolbar == null) {
        return;
      }

      foreach (CommandBarControl Button in Toolbar.Controls) {
        int ActionIdx = 0;
        if (FindAction(Button.Tag, ref ActionIdx) && 
          (FActions[ActionIdx] as WELRETECAction).IsPascal) {

          Button.Enabled = asPascal;
          Button.Visible = asPascal;
        }
      }
    }
    #endregion

    #region Properties
    /// <summary>
    /// Setting the same value again does nothing; only a change refreshes button visibility through
    /// UpdatePascalCommands.
    /// </summary>
    public bool IsPascal {
      get {
        return isPascal;
      }
      set {
        if (isPascal != value) {
          isPascal = value;
          UpdatePascalCommands(isPascal);
        }
      }
    }

    /// <summary>
    /// Messages gathered while commands were registered, such as new command names and binding
    /// failures.
    /// </summary>
    internal StringCollection Log {
      get { return FLog; }
    }
    #endregion

    #region Events
    /// <summary>
    /// Receives every action code that ExecuteCmd does not handle itself; without subscribers,
    /// Execute and button clicks report failure.
    /// </summary>
    internal event CommandEvent OnCommand;
    #endregion
  }
}
