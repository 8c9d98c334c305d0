/*
 * Drives the add-in end to end through Host, which by default connects a VSClient to the stub DTE,
 * and checks what it builds and how it reacts. Tests run commands through the DTE, QueryStatus and
 * Exec, click command-bar controls, exchange client data and raise editor events. They then assert
 * on the calls recorded by the explorer, indexer, tools window and EditorCommands objects, on the
 * output pane, and on the command bars. Host(false) leaves the add-in unconnected so a test can
 * change the DTE first (remove a bar, make bindings read-only, add an old command) and then call
 * Connect itself.
 */
using System;
using System.Linq;
using EnvDTE;
using Stubs;
using Xunit;

namespace Tests
{
	public class AddInTests
	{
		/// <summary>
		/// The status a visible, runnable command reports; the QueryStatus checks compare against
		/// this exact pair of flags.
		/// </summary>
		const vsCommandStatus Enabled = vsCommandStatus.vsCommandStatusSupported | vsCommandStatus.vsCommandStatusEnabled;

		/// <summary>
		/// status starts at 0, so a command the client does not handle comes back as 0, as
		/// Edit.Find does below.
		/// </summary>
		static vsCommandStatus Status(Host Host, string Name)
		{
			vsCommandStatus status = 0;
			object text = null;
			Host.Client.QueryStatus(Name, vsCommandStatusTextWanted.vsCommandStatusTextWantedNone, ref status, ref text);
			return status;
		}

		/// <summary>
		/// Returns the handled flag: true for the add-in's own commands, false for foreign names
		/// such as Edit.Find.
		/// </summary>
		static bool Exec(Host Host, string Name)
		{
			object varIn = null, varOut = null;
			bool handled = false;
			Host.Client.Exec(Name, vsCommandExecOption.vsCommandExecOptionDoDefault, ref varIn, ref varOut, ref handled);
			return handled;
		}

		/// <summary>
		/// First throws when no control carries the tag, so a missing control fails the test here.
		/// </summary>
		static Stubs.Control Find(Stubs.Controls Controls, string Tag)
		{
			return Controls.List.First(c => c.Tag == Tag);
		}

		/// <summary>
		/// Counts the recorded calls before the click, so exactly one new "ExecuteCommand 1" proves
		/// that controls sharing the AddInterface tag do not run the action twice.
		/// </summary>
		static void ClickOnce(Host Host, Stubs.Controls Controls)
		{
			int calls = Host.EditorCommands.Calls.Count;
			((Button)Find(Controls, "AddInterface")).Execute();
			Assert.Equal(new[] { "ExecuteCommand 1" }, Host.EditorCommands.Calls.Skip(calls));
		}

		[Fact]
		public void Load_MakesPaneWindowsCommandsMenusAndToolbar()
		{
			using (Host host = new Host())
			{
				// This log line appears only for a binding set at first registration;
				// DefaultBindingsOnlyAtFirstRegistration checks that a reconnect adds none.
				Assert.Contains("New WELRETEC Command available for keyboard shortcut: Show Code Explorer\n", host.Pane.Text);
				Assert.All(host.Dte.Windows.ToolWindows, w => Assert.True(w.Visible));
				Assert.Same(host.Client, host.Explorer.Client);
				Assert.Equal(new[] { "Connect" }, host.Indexer.Calls);
				Assert.Equal(new[] { "Connect" }, ((ToolsWindow)host.Window("WELRETEC :: tools").Object).Calls);
				// MemberSearchBar gets a default key binding, while ShowExplorer is registered
				// with none.
				Assert.Equal(new object[] { "Text Editor::Ctrl+Alt+1" }, (object[])host.Command("MemberSearchBar").Bindings);
				Assert.Empty((object[])host.Command("ShowExplorer").Bindings);
				Assert.Same(host.Command("Load_WELRETEC"), ((Button)host.Bar("Tools").Controls.List[0]).Command);

				var menus = host.Bar("MenuBar").Controls.List.Select(c => c.Caption).ToList();
				// The MM&X menu must sit directly after &Tools in the menu bar.
				Assert.Equal(menus.IndexOf("&Tools") + 1, menus.IndexOf("MM&X"));
				Popup top = (Popup)host.Bar("MenuBar").Controls.List.First(c => c.Caption == "MM&X");
				Popup context = (Popup)host.Bar("Code Window").Controls.List[0];
				Assert.Equal("MelviLio Code Explorer", context.Caption);
				// The "Code Window" context popup repeats the top menu's items caption for
				// caption.
				Assert.Equal(top.Controls.List.Select(c => c.Caption), context.Controls.List.Select(c => c.Caption));
				Popup add = (Popup)top.Controls.List.First(c => c.Caption == "Add");
				Assert.Equal("Add Class", add.Controls.List[0].Caption);
				// BeginGroup puts a separator before AddField and before "Navigate && Move", but
				// not before AddMethod.
				Assert.True(Find(add.Controls, "AddField").BeginGroup && top.Controls.List.First(c => c.Caption == "Navigate && Move").BeginGroup);
				Assert.False(Find(add.Controls, "AddMethod").BeginGroup);

				var toolbar = host.Bar("MelviLio Code Explorer").Controls.List.Cast<Button>().ToList();
				// Every one of the 67 toolbar buttons needs a picture, a mask and a tooltip.
				Assert.Equal(67, toolbar.Count);
				Assert.Equal(new[] { "ShowExplorer", "LocateEntity" }, toolbar.Take(2).Select(b => b.Tag));
				Assert.All(toolbar, b => Assert.True(b.Picture != null && b.Mask != null && b.TooltipText != ""));
			}
		}

		[Fact]
		public void Load_FailureShowsTheFatalErrorWithItsStep()
		{
			// Host(false) leaves the add-in unconnected, so the Tools bar can be removed before
			// Connect runs.
			using (Host host = new Host(false))
			{
				((Stubs.CommandBars)host.Dte.CommandBars).Bars.RemoveAll(b => b.Name == "Tools");
				// AnswerBoxes closes the modal box, so Connect returns; exactly one box, with
				// "Code: 11", must come from this failure.
				var boxes = Host.AnswerBoxes(host.Connect);
				Assert.Single(boxes);
				Assert.StartsWith("WELRETEC Fatal error: ", boxes[0]);
				Assert.Contains("Code: 11\n", boxes[0]);
			}
		}

		[Fact]
		public void Unload_UnhooksDisconnectsClosesPassivatesAndRemovesMenus()
		{
			using (Host host = new Host())
			{
				// The button is taken before Disconnect removes the bar, so it can be clicked
				// afterwards to show it no longer reaches the explorer or EditorCommands.
				Button toolbarButton = (Button)host.Bar("MelviLio Code Explorer").Controls.List[0];
				host.Disconnect();
				Assert.Equal("Disconnect", host.Explorer.Calls.Last());
				Assert.Equal("Disconnect", host.Indexer.Calls.Last());
				Assert.Equal("Disconnect", ((ToolsWindow)host.Window("WELRETEC :: tools").Object).Calls.Last());
				Assert.All(host.Dte.Windows.ToolWindows, w => Assert.True(w.Closed));
				Assert.Equal("Passivate", host.EditorCommands.Calls.Last());
				Assert.DoesNotContain(host.Bar("MenuBar").Controls.List, c => c.Caption == "MM&X");
				Assert.Empty(host.Bar("Code Window").Controls.List);

				int explorerCalls = host.Explorer.Calls.Count, editorCalls = host.EditorCommands.Calls.Count;
				toolbarButton.Execute();
				// Opening a document after unloading must not reach the explorer either.
				host.Open(host.NewFile("a.cs", "class A {}"));
				Assert.Equal(explorerCalls, host.Explorer.Calls.Count);
				Assert.Equal(editorCalls, host.EditorCommands.Calls.Count);
				// Client is cleared so Dispose does not disconnect a second time.
				host.Client = null;
			}
		}

		[Fact]
		public void Commands_RouteByIdRange()
		{
			using (Host host = new Host())
			{
				// All tool windows start hidden, so each later Visible check shows that the
				// command itself made the window visible.
				foreach (Stubs.Window window in host.Dte.Windows.ToolWindows)
					window.Visible = false;
				foreach (string name in new[] { "ShowSourceIndexer", "SourceIndexer", "IndexerFindInModule", "IndexerNextMatch", "IndexerPreviousMatch" })
					host.Dte.ExecuteCommand(Host.Prefix + name, "");
				// The five indexer commands arrive as Command 0, 1, 2, 10 and 11; the ids skip
				// from 2 to 10.
				Assert.Equal(new[] { "Connect", "Command 0", "Command 1", "Command 2", "Command 10", "Command 11" }, host.Indexer.Calls);

				host.Dte.ExecuteCommand(Host.Prefix + "WELRETECTools", "");
				Assert.True(host.Window("WELRETEC :: tools").Visible);
				host.Dte.ExecuteCommand(Host.Prefix + "AddClass", "");
				// AddClass does not show the explorer window, but ShowExplorer does.
				Assert.False(host.Window("MM Code Explorer").Visible);
				host.Dte.ExecuteCommand(Host.Prefix + "ShowExplorer", "");
				Assert.True(host.Window("MM Code Explorer").Visible);
				host.Window("MM Code Explorer").Visible = false;
				host.Dte.ExecuteCommand(Host.Prefix + "LocateEntity", "");
				Assert.True(host.Window("MM Code Explorer").Visible);
				// LocateEntity shows the explorer without focusing it; ModuleSearch focuses it.
				Assert.False(host.Window("MM Code Explorer").Focused);
				host.Dte.ExecuteCommand(Host.Prefix + "ModuleSearch", "");
				Assert.True(host.Window("MM Code Explorer").Focused);

				// Of the five commands after the indexer ones, exactly three reach EditorCommands,
				// with these ids.
				Assert.Equal(new[] { "ExecuteCommand 0", "ExecuteCommand 62", "ExecuteCommand 73" }, host.EditorCommands.Calls);

				// The top menu's, the "Code Window" popup's and the toolbar's button share a Tag: each click runs the action once.
				Popup top = (Popup)host.Bar("MenuBar").Controls.List.First(c => c.Caption == "MM&X");
				Popup context = (Popup)host.Bar("Code Window").Controls.List[0];
				foreach (Popup menu in new[] { top, context })
					ClickOnce(host, ((Popup)menu.Controls.List.First(c => c.Caption == "Add")).Controls);
				ClickOnce(host, host.Bar("MelviLio Code Explorer").Controls);
			}
		}

		[Fact]
		public void Commands_ToolbarLoadAndForeign()
		{
			using (Host host = new Host())
			{
				// Hiding the toolbar first lets the next check show that WELRETECPopupTools makes
				// it visible again.
				host.Bar("MelviLio Code Explorer").Visible = false;
				Assert.True(Exec(host, Host.Prefix + "WELRETECPopupTools"));
				Assert.True(host.Bar("MelviLio Code Explorer").Visible);
				// Load_WELRETEC is handled without a second Connect on the explorer and without
				// any editor command.
				Assert.True(Exec(host, Host.Prefix + "Load_WELRETEC"));
				Assert.Equal(new[] { "Connect" }, host.Explorer.Calls);
				Assert.Empty(host.EditorCommands.Calls);

				// A foreign command is neither handled nor given a status, and nothing runs
				// through the DTE.
				Assert.False(Exec(host, "Edit.Find"));
				Assert.Equal((vsCommandStatus)0, Status(host, "Edit.Find"));
				Assert.Empty(host.Dte.Ran);
			}
		}

		[Fact]
		public void QueryStatus_ShowsPascalOnlyCommandsForPascalDocuments()
		{
			using (Host host = new Host())
			{
				Popup top = (Popup)host.Bar("MenuBar").Controls.List.First(c => c.Caption == "MM&X");
				Stubs.Control menuButton = Find(top.Controls, "SyncDeclImpl");
				Stubs.Control toolbarButton = Find(host.Bar("MelviLio Code Explorer").Controls, "UseModule");
				Assert.Equal(Enabled, Status(host, Host.Prefix + "AddClass"));
				// With no Pascal document open, SyncDeclImpl is invisible and so are its menu and
				// toolbar controls.
				Assert.Equal(vsCommandStatus.vsCommandStatusInvisible, Status(host, Host.Prefix + "SyncDeclImpl"));
				Assert.False(menuButton.Visible || toolbarButton.Visible);

				host.Open(host.NewFile("unit1.pas", "unit unit1;"));
				Assert.Equal(Enabled, Status(host, Host.Prefix + "UseModule"));
				Assert.True(menuButton.Visible && menuButton.Enabled && toolbarButton.Visible);

				// The status follows the active document: opening a .cs file after the .pas file
				// hides the Pascal-only controls again.
				host.Open(host.NewFile("a.cs", "class A {}"));
				Assert.Equal(vsCommandStatus.vsCommandStatusInvisible, Status(host, Host.Prefix + "UseModule"));
				Assert.False(menuButton.Visible || toolbarButton.Visible);
			}
		}

		[Fact]
		public void IdeEvents_ReachTheExplorer()
		{
			using (Host host = new Host())
			{
				string path = host.NewFile("a.cs", string.Join("\n", Enumerable.Range(1, 12).Select(i => "line " + i)));
				Stubs.Document document = host.Open(path);
				Stubs.EditPoint point = document.TextDocument.CreateEditPoint(null);
				point.MoveToLineAndOffset(10, 1);
				point.Insert("// ");
				document.Save();
				document.Close(vsSaveChanges.vsSaveChangesNo);
				// ApplicationIdle reaches the explorer only once Pump runs the message loop.
				Host.Pump();
				Assert.Equal(new[] { "Connect", "ModuleOpened " + path, "TopModuleChange " + path, "ModuleModified " + path,
					"TopModuleChange " + path, "ModuleClosed " + path, "ApplicationIdle" }, host.Explorer.Calls);
				// Client data 4 carries the last editing position, ending with the edited file's
				// path.
				Assert.Equal("0.9." + path, host.Client.GetClientData(4));
			}
		}

		[Fact]
		public void ClientData_ExchangesVersionMappingsOptionsAndCommandData()
		{
			using (Host host = new Host())
			{
				Assert.Equal("1.0.0 build 0", host.Client.GetClientData(0));
				// Index 1 lists each command as caption, then two binding fields; here both fields
				// hold the same keys.
				Assert.Contains("\nFocus Member Search Bar=Text Editor::Ctrl+Alt+1=Text Editor::Ctrl+Alt+1\n", host.Client.GetClientData(1));
				// Index 2 follows the CSharp TabSize change at once, while index 3 still starts
				// with TabSize=4.
				host.Dte.get_Properties("TextEditor", "CSharp").Item("TabSize").Value = 2;
				Assert.Equal("TabSize=2\nIndentSize=4\nInsertTabs=False\n", host.Client.GetClientData(2));
				Assert.StartsWith("TabSize=4\n", host.Client.GetClientData(3));
				// An index with no data gives an empty string.
				Assert.Equal("", host.Client.GetClientData(9));

				host.Client.SetClientData(1, "");
				// Setting index 1 to empty empties only the third field of each entry.
				Assert.Contains("\nFocus Member Search Bar=Text Editor::Ctrl+Alt+1=\n", host.Client.GetClientData(1));

				Popup top = (Popup)host.Bar("MenuBar").Controls.List.First(c => c.Caption == "MM&X");
				// Setting index 2 with a MainMenuCaption entry renames the top menu in place.
				host.Client.SetClientData(2, "MainMenuCaption=&WEL");
				Assert.Equal("&WEL", top.Caption);
				host.Client.SetClientData(2, "MainMenuCaption=MM&X");

				// Setting index 0 removes every command whose name carries the add-in's prefix.
				host.Client.SetClientData(0, "");
				Assert.DoesNotContain(host.Dte.Commands.List, c => c.Name.StartsWith(Host.Prefix));
			}
		}

		[Fact]
		public void ExplorerRequests_RunIdeCommandsAndShowWindows()
		{
			using (Host host = new Host())
			{
				// Indexes 3 to 7 are requests: four of them run these IDE commands in this order,
				// and one focuses the explorer.
				for (int index = 3; index <= 7; index++)
					host.Client.SetClientData(index, "");
				Assert.Equal(new[] { "Edit.Find", "Edit.FindinFiles", "Edit.FindAllReferences", "Refactor.Rename" }, host.Dte.Ran);
				Assert.True(host.Window("MM Code Explorer").Focused);

				host.Window("WELRETEC Source Indexer").Visible = false;
				// ForceVisible 1 shows and focuses the indexer window; 2 focuses the tools window.
				host.Client.ForceVisible(1);
				Assert.True(host.Window("WELRETEC Source Indexer").Visible && host.Window("WELRETEC Source Indexer").Focused);
				host.Client.ForceVisible(2);
				Assert.True(host.Window("WELRETEC :: tools").Focused);
			}
		}

		[Fact]
		public void TellTheUser_ErrorBoxStatusBarOutputAndParentWindow()
		{
			using (Host host = new Host())
			{
				// ShowError shows a box titled WELRETEC and also puts the message in the
				// highlighted status bar.
				Assert.Equal(new[] { "WELRETEC: Index out of date" }, Host.AnswerBoxes(() => host.Client.ShowError("Index out of date")));
				Assert.Equal("Index out of date", host.Dte.StatusBar.Text);
				Assert.True(host.Dte.StatusBar.Highlighted);

				host.Client.AddOutputMessage("Parsed 3 files");
				// Messages added to the output pane are appended; ShowOutputMessages also makes
				// the pane active.
				host.Client.ShowOutputMessages();
				Assert.EndsWith("Parsed 3 files\n", host.Pane.Text);
				Assert.True(host.Pane.Active);

				Assert.NotEqual(0, host.Client.GetParentWnd());
				// The parent window handle is the main window's, and it is not 0.
				Assert.Equal((int)host.Dte.MainWindow.HWnd, host.Client.GetParentWnd());
			}
		}

		[Fact]
		public void StaleCommandsAreDeletedOnTheTimer()
		{
			using (Host host = new Host(false))
			{
				object[] context = new object[0];
				Stubs.AddIn addIn = new Stubs.AddIn("MMXVS2010.VSClient", null);
				// A command registered under the add-in's name before Connect survives the
				// connection.
				host.Dte.Commands.AddNamedCommand(addIn, "Retired", "Retired", "", true, 0, ref context, 3);
				host.Connect();
				Assert.NotNull(host.Command("Retired"));
				// The timer that removes it fires only while Pump runs the message loop; current
				// commands such as ShowExplorer stay.
				Host.Pump();
				Assert.Null(host.Command("Retired"));
				Assert.NotNull(host.Command("ShowExplorer"));
			}
		}

		[Fact]
		public void DefaultBindingsOnlyAtFirstRegistration()
		{
			using (Host host = new Host())
			{
				// The user's own binding must survive the reconnect, and no "New WELRETEC Command"
				// line may be logged for it.
				host.Command("MemberSearchBar").Bindings = "Global::Ctrl+9";
				host.Disconnect();
				int logged = host.Pane.Text.Length;
				host.Connect();
				Assert.Equal(new object[] { "Global::Ctrl+9" }, (object[])host.Command("MemberSearchBar").Bindings);
				Assert.DoesNotContain("New WELRETEC Command", host.Pane.Text.Substring(logged));
			}
		}

		[Fact]
		public void FailedDefaultBindingIsLoggedOnce()
		{
			using (Host host = new Host(false))
			{
				// With bindings read-only every default binding fails, yet the error is logged
				// exactly once and the commands are still registered.
				host.Dte.ReadOnlyBindings = true;
				host.Connect();
				Assert.Single(host.Pane.Text.Split(new[] { "Error assigning default keybinding(s)." }, StringSplitOptions.None).Skip(1));
				Assert.NotNull(host.Command("SortText"));
			}
		}
	}
}
