/*
 * Hosts a Visual Studio add-in that connects the IDE to the BrilaVia explorer, tool and
 * source-indexer forms. When the IDE calls OnConnection, the class finds or creates an output
 * pane, opens three tool windows and connects their forms. It then hooks IDE events through a
 * VSEventCollector and routes menu commands through a CommandHandler. The forms call back through
 * the IMMXVSClient members, and most of those pass the call on to a VSEditorInterface.
 * OnDisconnection undoes all of this, and every later call copes with fields that are still null
 * because loading stopped early or has not run.
 */
using System;
using System.Runtime.InteropServices;
using Extensibility;
using EnvDTE;
using System.Windows.Forms;
using BrilaVia;
using MMXVSClient;

namespace MMXVS2010
{
	/// <summary>The object for implementing an Add-in.</summary>
	/// <seealso class='IDTExtensibility2' />
	[GuidAttribute("3D5D6420-BC66-4BD8-A1F7-6F6A55B048EB"), ProgId("WELRETEC.VS2010")]
	public class VSClient : IDTExtensibility2, IDTCommandTarget, IMMXVSClient
    {
        /// <summary>Implements the constructor for the Add-in object. Place your initialization code within this method.</summary>
        public VSClient()
        {
			// OnConnection replaces this with an editor interface bound to the IDE object; until
			// then it is built with null.
			FEditorInterface = new VSEditorInterface(null);
            AddOutputMessage("WELRETEC_VS2003.VSClient");
        }

        ~VSClient()
        {
        }

        #region Main specific methods

        /// <summary>
        /// These IDE objects and windows are set in OnConnection and cleared in OnDisconnection;
        /// any of them can be null if loading stopped partway.
        /// </summary>
        EnvDTE._DTE application;
        EnvDTE.AddIn addInInstance;
        private EnvDTE.Window explorerWindow;
        private EnvDTE.Window mmxvsToolWindow;
		private EnvDTE.Window sourceIndexerWindow;

        private VSEventCollector FEventCollector;
        private VSEditorInterface FEditorInterface;
		private OutputWindowPane outputWindowPane;
		private CommandHandler FCommandHandler;

		private BrilaVia.MMXVSEditorCommands FEditorCommands;
	
		/// <summary>Implements the OnConnection method of the IDTExtensibility2 interface. Receives notification that the Add-in is being loaded.</summary>
		/// <param term='application'>Root object of the host application.</param>
		/// <param term='connectMode'>Describes how the Add-in is being loaded.</param>
		/// <param term='addInInst'>Object representing this Add-in.</param>
		/// <seealso class='IDTExtensibility2' />
		public void OnConnection(object DTEapplication, ext_ConnectMode connectMode, object addInInst, ref Array custom)
		{
			// ErrCode is raised before each risky step, so the catch block can report the last
			// stage reached. For example, a failure in the first CreateToolWindow call is reported
			// as code 4.
			int ErrCode=0;
			try
			{
				ErrCode=1;
				application = (_DTE)DTEapplication;
				addInInstance = (AddIn)addInInst;
				// If no output pane can be found or made, the method returns before any window,
				// command handler or event hook exists. QueryStatus then reports every command as
				// invisible.
				ErrCode=2;
				// Get output pane
				if ((outputWindowPane=AssureWELRETECOutputPane())==null)
					return ;
				ErrCode=3;
				FEditorInterface=new VSEditorInterface(application);
                ErrCode=310;
		        FEditorCommands=new MMXVSEditorCommandsClass();
				ErrCode=4;
				Object controlObject = null;
                // The tool window hosts a BrilaViaForm control, and its Object property returns
                // that control, which is cast below.
                explorerWindow = application.Windows.CreateToolWindow(addInInstance, "BrilaVia.BrilaViaForm", "MM Code Explorer", "{6F575657-7EA1-42B5-BBC0-9944937E0CBA}", ref controlObject);

				ErrCode=5;
				explorerWindow.Visible = true;
				ErrCode=6;
                // VS2010 always return false for IsFloating, because main window is also a floating window... :( 
                // So no way to test if WELRETEC is docked...
                // Last chance to check if main window is almost full screen...
 				if (application.MainWindow != null)
				{
					try
					{
						// Resizing only applies to floating windows, and any error is swallowed so
						// that sizing cannot abort loading. Integer math: a main window 1000 high
						// gives 1000*4/5 = 800.
						if (explorerWindow.IsFloating)
							explorerWindow.Height = application.MainWindow.Height * 4 / 5;                        
					}
					catch
					{
					}
				}
				ErrCode=7;
                BrilaVia.BrilaViaForm explorer=explorerWindow.Object as BrilaVia.BrilaViaForm;
				ErrCode=8;
				// If the cast above yields null, this call throws and the error dialog shows code
				// 8.
				explorer.Connect(this);
				ErrCode=9;

				// Create WELRETECToolWindow
				controlObject = null;
				mmxvsToolWindow = application.Windows.CreateToolWindow(addInInstance, "BrilaVia.MMXVSToolWindow", "WELRETEC :: tools",
					"{74BD2A3F-BB2F-45E0-AFB5-3784DFDC5833}", ref controlObject);
				ErrCode=91;
				mmxvsToolWindow.Visible=true;
				ErrCode=92;
				try
				{
					// A floating tool window is shrunk to a 28-pixel strip; a failure here is
					// ignored.
					if (mmxvsToolWindow.IsFloating)
						mmxvsToolWindow.Height=28;
				}
				catch
				{
				}
				ErrCode=93;
				BrilaVia.MMXVSToolWindow WELRETECToolWindow=mmxvsToolWindow.Object as BrilaVia.MMXVSToolWindow;
				ErrCode=94;
				WELRETECToolWindow.Connect();
				ErrCode=95;

				// Create SourceIndexerWindow
				controlObject = null;
				sourceIndexerWindow = application.Windows.CreateToolWindow(addInInstance, "BrilaVia.VSSourceIndexerForm", "WELRETEC Source Indexer",
					"{3414FCE6-E031-4601-B4FF-50B79D4A511A}", ref controlObject);
				ErrCode=51;
				sourceIndexerWindow.Visible=true;
				ErrCode=61;
				if (application.MainWindow != null)
				{
					try
					{
						// A floating indexer takes a fifth of the main window, e.g. 1000/5 = 200.
						if (sourceIndexerWindow.IsFloating)
							sourceIndexerWindow.Height=application.MainWindow.Height/5;
					}
					catch
					{
					}
				}
				ErrCode=71;
				BrilaVia.VSSourceIndexerForm Indexer=sourceIndexerWindow.Object as BrilaVia.VSSourceIndexerForm;
				ErrCode=81;
				Indexer.Connect();
                ErrCode = 96;
			
				// This must come after all the windows exist, because the collector forwards IDE
				// events to the explorer form it receives here.
				FEventCollector = new VSEventCollector(explorer, Indexer, outputWindowPane);
				ErrCode=10;
				FEventCollector.HookEvents(application);
				ErrCode=11;

				// Create CommandHandler
				FCommandHandler=new CommandHandler(explorer, application, addInInstance, this);
				ErrCode=12;
				// Menu commands reach CommandHandler_OnCommand through this event once
				// CommandHandler has mapped them.
				FCommandHandler.OnCommand+=new MMXVSClient.CommandEvent(this.CommandHandler_OnCommand);

				// Log lines gathered while the command handler was set up are copied to the output
				// pane, one line each.
				foreach(String s in FCommandHandler.Log)
					outputWindowPane.OutputString(s+"\n");
				ErrCode=100;
			}
			catch(Exception e)
			{
                // The dialog shows the stage code and the exception text, so a failed load can be
                // traced to one step.
                MessageBox.Show("A fatal error occured loading MelviLio Code Explorer\n\nPlease retry loading MelviLio Code Explorer and contact\nMelviLio Tools: mailto:support@vendor.example \nreporting this message and code:\nCode: "
                    + ErrCode.ToString() + "\nMsg: \"" + e.Message + "\"",
                    "WELRETEC Fatal error", MessageBoxButtons.OK, MessageBoxIcon.Error);
			}
		}

		/// <summary>Implements the OnDisconnection method of the IDTExtensibility2 interface. Receives notification that the Add-in is being unloaded.</summary>
		/// <param term='disconnectMode'>Describes how the Add-in is being unloaded.</param>
		/// <param term='custom'>Array of parameters that are host application specific.</param>
		/// <seealso class='IDTExtensibility2' />
		public void OnDisconnection(ext_DisconnectMode disconnectMode, ref Array custom)
		{
			// Remove our assigned events
			if (FEventCollector!=null)
			{
				// Events are unhooked first, so IDE notifications stop reaching the explorer form
				// before it is disconnected and closed.
				FEventCollector.UnhookEvents();
                FEventCollector = null;
			}

            // Remove MelviLio Explorer Window
			if (explorerWindow != null)
			{
				BrilaVia.BrilaViaForm explorer = explorerWindow.Object as BrilaVia.BrilaViaForm;
				if (explorer != null)
					explorer.Disconnect();
				explorer = null;
				// Each window's form is disconnected before its window closes, and closing
				// discards changes without asking.
				explorerWindow.Close(EnvDTE.vsSaveChanges.vsSaveChangesNo);
				explorerWindow = null;
			}
			// Remove MelviLio Tool Window
			if (mmxvsToolWindow != null)
			{
				BrilaVia.MMXVSToolWindow WELRETECToolWindow = mmxvsToolWindow.Object as BrilaVia.MMXVSToolWindow;
				if (WELRETECToolWindow != null)
					WELRETECToolWindow.Disconnect();
				WELRETECToolWindow = null;
				mmxvsToolWindow.Close(vsSaveChanges.vsSaveChangesNo);
				mmxvsToolWindow = null;
			}
			// Remove Source Indexer Window
			if (sourceIndexerWindow != null)
			{
				BrilaVia.VSSourceIndexerForm SourceIndexer = sourceIndexerWindow.Object as BrilaVia.VSSourceIndexerForm;
				if (SourceIndexer != null)
					SourceIndexer.Disconnect();
				SourceIndexer = null;
				sourceIndexerWindow.Close(vsSaveChanges.vsSaveChangesNo);
				sourceIndexerWindow = null;
			}
			if (FEditorCommands!=null)
			{
                FEditorCommands.Passivate();
                FEditorCommands = null;
			}
			if (FCommandHandler!=null)
			{
				FCommandHandler.Disconnect();
				// Removing with a new delegate works because delegates compare equal by target and
				// method.
				FCommandHandler.OnCommand-=new MMXVSClient.CommandEvent(this.CommandHandler_OnCommand);
				FCommandHandler=null;
			}
            FEditorInterface = null;
            addInInstance = null;
            application = null;
            GC.Collect();
		}
        #region Output Window Pane Helpers
        /// <summary>
        /// Returns the output pane named after the file description of the version resource. It
        /// reuses an existing pane of that name, so reconnecting does not add duplicates. It
        /// returns null if the Windows collection or the Output window is missing, or on any
        /// exception.
        /// </summary>
        private OutputWindowPane AssureWELRETECOutputPane()
		{
			// the pane is named after the add-in's file description
            try
            {
                if (application.Windows==null)
                    return null;
                EnvDTE.Window ow=application.Windows.Item(EnvDTE.Constants.vsWindowKindOutput);
                if (ow==null)
                    return null;
                EnvDTE.OutputWindow oow=(EnvDTE.OutputWindow)ow.Object;
                // let's register ourselves if we have not done it yet
                String paneName=AlvoLin.Utils.VersionResource.ThisVersionResource.FileDescription;
                // EnvDTE collections are indexed from 1, so the loop runs from 1 to Count
                // inclusive.
                for (int i=1;i<=oow.OutputWindowPanes.Count;i++)
                {
                    if (oow.OutputWindowPanes.Item(i).Name==paneName)
                        return oow.OutputWindowPanes.Item(i);
                }
                // No pane matched, so a new pane with that name is added and returned.
                return oow.OutputWindowPanes.Add(paneName);
            }
            catch
            {
                return null;
            }
		}
		#endregion

		private void CommandHandler_OnCommand(int Cmd)
		{
			// Commands fall into three groups, checked in this order: indexer commands,
			// editor-tools commands, then explorer commands. Each group first makes sure its
			// window exists.
			if (FCommandHandler.IsIndexerCommand(Cmd))
			{
				if (sourceIndexerWindow!=null)
				{
					sourceIndexerWindow.Visible=true;
					BrilaVia.VSSourceIndexerForm Indexer=sourceIndexerWindow.Object as BrilaVia.VSSourceIndexerForm;
					// Maps each indexer command to the number that VSSourceIndexerForm.Command
					// takes: show 0, search 1, module search 2, next match 10, previous match 11.
					// Any other indexer command only makes the window visible.
					switch(Cmd)
					{
						case CommandHandler.IndexerCmdShow:
                            Indexer.Command(0);
							break;
						case CommandHandler.IndexerCmdSearch:
							Indexer.Command(1);
							break;
						case CommandHandler.IndexerCmdModuleSearch:
							Indexer.Command(2);
							break;
                        case CommandHandler.IndexerCmdNextMatch:
                            Indexer.Command(10);
							break;
						case CommandHandler.IndexerCmdPreviousMatch:
							Indexer.Command(11);
							break;
					}
				}
			}
			else
				if (FCommandHandler.IsEditorToolsCommand(Cmd))
				{
					// Editor-tools commands only bring the tool window into view; the toolbar
					// handles the rest itself.
					if (mmxvsToolWindow!=null)
						mmxvsToolWindow.Visible=true;
				}
				else
				{
					// Explorer commands are handled only while both the explorer window and the
					// editor-commands object exist; otherwise they are dropped.
					if ((explorerWindow!=null) && (FEditorCommands!=null))
					{
						// ShowCodeExplorer only shows the window and returns, so it is never
						// forwarded to FEditorCommands.
						if (Cmd==(int)ExplorerCommand.ShowCodeExplorer)
						{
							explorerWindow.Visible=true;
							return;
						}
						else
						{
							switch (Cmd)
							{
								// These three commands need the explorer visible before they run.
								// Only the two search commands also take focus, and all three are
								// then forwarded to ExecuteCommand along with any other command.
								case (int)ExplorerCommand.LocateEntity:
								case (int)ExplorerCommand.MemberSearchBar:
								case (int)ExplorerCommand.ModuleSearch:
									explorerWindow.Visible=true;
									break;
							}
							if ((Cmd==(int)ExplorerCommand.MemberSearchBar) || (Cmd==(int)ExplorerCommand.ModuleSearch))
								explorerWindow.SetFocus();
							if (FEditorCommands!=null)
                                FEditorCommands.ExecuteCommand(Cmd);
						}
					}
				}
		}

		/// <summary>Implements the OnAddInsUpdate method of the IDTExtensibility2 interface. Receives notification when the collection of Add-ins has changed.</summary>
		/// <param term='custom'>Array of parameters that are host application specific.</param>
		/// <seealso class='IDTExtensibility2' />
		public void OnAddInsUpdate(ref Array custom)
		{
		}

		/// <summary>Implements the OnStartupComplete method of the IDTExtensibility2 interface. Receives notification that the host application has completed loading.</summary>
		/// <param term='custom'>Array of parameters that are host application specific.</param>
		/// <seealso class='IDTExtensibility2' />
		public void OnStartupComplete(ref Array custom)
		{
		}

		/// <summary>Implements the OnBeginShutdown method of the IDTExtensibility2 interface. Receives notification that the host application is being unloaded.</summary>
		/// <param term='custom'>Array of parameters that are host application specific.</param>
		/// <seealso class='IDTExtensibility2' />
		public void OnBeginShutdown(ref Array custom)
		{
		}

		/// <summary>Implements the QueryStatus method of the IDTCommandTarget interface. This is called when the command's availability is updated</summary>
		/// <param term='commandName'>The name of the command to determine state for.</param>
		/// <param term='neededText'>Text that is needed for the command.</param>
		/// <param term='status'>The state of the command in the user interface.</param>
		/// <param term='commandText'>Text requested by the neededText parameter.</param>
		/// <seealso class='Exec' />
		public void QueryStatus(string commandName, vsCommandStatusTextWanted neededText, ref vsCommandStatus status, ref object commandText)
		{
			// Status is set only when no command text is requested; for other requests the status
			// the IDE passed in is left unchanged.
			if(neededText == vsCommandStatusTextWanted.vsCommandStatusTextWantedNone)
			{
				if (FCommandHandler!=null)
					status=FCommandHandler.QueryStatus(commandName);
				else
					status = vsCommandStatus.vsCommandStatusInvisible;
			}
		}

		/// <summary>Implements the Exec method of the IDTCommandTarget interface. This is called when the command is invoked.</summary>
		/// <param term='commandName'>The name of the command to execute.</param>
		/// <param term='executeOption'>Describes how the command should be run.</param>
		/// <param term='varIn'>Parameters passed from the caller to the command handler.</param>
		/// <param term='varOut'>Parameters passed from the command handler to the caller.</param>
		/// <param term='handled'>Informs the caller if the command was handled or not.</param>
		/// <seealso class='Exec' />
		public void Exec(string commandName, vsCommandExecOption executeOption, ref object varIn, ref object varOut, ref bool handled)
		{
			// The IDE treats the command as unhandled unless the option is DoDefault and the
			// command handler accepts it.
			handled = false;
			if(executeOption == vsCommandExecOption.vsCommandExecOptionDoDefault)
			{
				if (FCommandHandler!=null)
					handled=FCommandHandler.Execute(commandName);
			}
		}
		#endregion

		#region MelviLio <-> VS interface functions

		public void ShowError(String Msg)
		{
			// The message goes to the highlighted status bar and to a modal dialog titled with the
			// file description.
			application.StatusBar.Text=Msg;
			application.StatusBar.Highlight(true);
			MessageBox.Show(Msg, AlvoLin.Utils.VersionResource.ThisVersionResource.FileDescription,
				MessageBoxButtons.OK, MessageBoxIcon.Error);
		}

		public void ShowOutputMessages()
		{
			if (outputWindowPane!=null)
				outputWindowPane.Activate();
		}

		public void AddOutputMessage(String Msg)
		{
			if (outputWindowPane!=null)
				outputWindowPane.OutputString(Msg+"\n");
		}

		public String GetProjectFiles()
		{
            return "";
        }

        private void ExecuteIDECmd(String cmdName)
        {
            // Scans every IDE command, matching names case-insensitively, and raises the first
            // match with empty in and out arguments. If no name matches, nothing happens.
            Commands cmds=application.Commands;
            foreach(Command cmd in cmds)
            {
                if (String.Compare(cmd.Name,cmdName,true)==0)
                {
                    Object args="";
                    Object outv="";
                    cmds.Raise(cmd.Guid,cmd.ID,ref args, ref outv);
                    break;
                }
            }
        }

		public void SetClientData(int Index, String Value)
		{
			// Index selects what Value applies to, as the case comments name. Cases 3 to 7 ignore
			// Value. An unknown index is ignored.
			switch (Index)
			{
				case 0:		// cciCommandMappings
					if (FCommandHandler!=null)
						FCommandHandler.SetCommandData(Value);					
					break;
				case 1:		// cciClearKeyBindings
					if (FCommandHandler!=null)
						FCommandHandler.ClearBindings(Value);
					break;
				case 2:		// cciEditorOptions
					// Editor options go to the shared MMXVSOptions instance, so they apply even
					// when no command handler exists.
					MMXVSOptions.Instance().SetData(Value);
					break;
				case 3:		// cciDoFind
                    ExecuteIDECmd("Edit.Find");
					break;
				case 4:		// cciDoFindInFiles
                    ExecuteIDECmd("Edit.FindinFiles");
					break;
				case 5:		// cciDoFindAllReferences
                    // WELRETEC find all references is now always set to ide-specific (vs2005)..
                    ExecuteIDECmd("Edit.FindAllReferences");
					break;
				case 6:		// cciDoReplaceInFiles
					ExecuteIDECmd("Refactor.Rename");
					break;
				case 7:		// cciCodeExplorerWindow
					if (explorerWindow!=null)
					{
						explorerWindow.Visible=true;
						explorerWindow.SetFocus();
					}
					break;
			}
		}

		public String GetClientData(int Index)
		{
			// Every exception is swallowed, so an unknown index or a failing source returns "".
			// For example, index 4 before the event collector exists throws a
			// NullReferenceException, and the method returns "".
			String Result="";
			try
			{
				switch(Index)
				{
					case 0:		// cciVersion
						Result=AlvoLin.Utils.VersionResource.ThisVersionResource.FileVersion;
						break;
					case 1:		// cciCommandMappings
						Result=FCommandHandler==null ? "" : FCommandHandler.GetActionsAsStr();
						break;
					case 2:		// cciCSharpOptions
						Result=FEditorInterface.GetEditorOptions("CSharp");
						break;
					case 3:		// cciPlainTextOptions
						Result=FEditorInterface.GetEditorOptions("PlainText");
						break;
					case 4:		// cciLastEditingPosition
						// The text comes back as "top.line.file"; see
						// VSEventCollector.LastEditingPosition.
						Result=FEventCollector.LastEditingPosition();
						break;
				}
			}
			catch {}
			return Result;
		}
		#endregion

		#region IMMXVSClient Members

		/// <summary>
		/// Used by every wrapper below: it writes the error and then activates the pane, so the
		/// user sees it.
		/// </summary>
		private void  _AddOutputMessage(string Msg)
		{
			AddOutputMessage(Msg);
			ShowOutputMessages();
		}

		/// <summary>
		/// Each member from here passes the call to FEditorInterface. If that throws, it logs the
		/// error and returns a neutral value: "" for text, false for success flags, 0 for out
		/// numbers.
		/// </summary>
		public string GetTopModule()
		{
			try
			{
				return FEditorInterface.GetTopModule();
			}
			catch(Exception E)
			{
				_AddOutputMessage("Error in GetTopModule: " + E.Message);
				return "";
			}
		}

		public void CloseCurModule()
		{
			try
			{
				FEditorInterface.CloseCurModule();
			}
			catch(Exception E)
			{
				_AddOutputMessage("Error in : CloseCurModule" + E.Message);
			}
		}

		public void CopySelection()
		{
			try
			{
				FEditorInterface.CopySelection();
			}
			catch(Exception E)
			{
				_AddOutputMessage("Error in CopySelection:" + E.Message);			
			}
		}

		public void CutSelection()
		{
			try
			{
				FEditorInterface.CutSelection();
			}
			catch(Exception E)
			{
				_AddOutputMessage("Error in CutSelection:" + E.Message);			
			}
		}

		public void PasteSelection()
		{
			try
			{
				FEditorInterface.PasteSelection();
			}
			catch(Exception E)
			{
				_AddOutputMessage("Error in PasteSelection:" + E.Message);			
			}
		}

		public void DropBookMark(int LineNr, int BookmarkID)
		{
			try
			{
				FEditorInterface.DropBookMark(LineNr, BookmarkID);
			}
			catch(Exception E)
			{
				_AddOutputMessage("Error in DropBookMark:" + E.Message);			
			}
		}

		public void FocusEditor()
		{
			try
			{
				FEditorInterface.FocusEditor();
			}
			catch(Exception E)
			{
				_AddOutputMessage("Error in FocusEditor:" + E.Message);			
			}
		}

		public string GetCodeLines(int StartLine, int EndLine)
		{
			try
			{
				return FEditorInterface.GetCodeLines(StartLine, EndLine);
			}
			catch(Exception E)
			{
				_AddOutputMessage("Error in GetCodeLines:" + E.Message);			
				return "";
			}
		}

		public bool GetCursorPos(out int LineNr, out int Column)
		{
			try
			{
				// C# requires out parameters to be assigned before returning, so the catch sets
				// them to 0 itself.
				return FEditorInterface.GetCursorPos(out LineNr,out Column);
			}
			catch(Exception E)
			{
				_AddOutputMessage("Error in GetCursorPos:" + E.Message);			
				LineNr=0;
				Column=0;
				return false;
			}
		}

		public void SetCursorPos(int LineNr, int Column)
		{
			try
			{
				FEditorInterface.SetCursorPos(LineNr, Column);
			}
			catch(Exception E)
			{
				_AddOutputMessage("Error in SetCursorPos:" + E.Message);			
			}
		}

		public void SetScrollPos(int TopLine, int FocusLine, int Column)
		{
			try
			{
				FEditorInterface.SetScrollPos(TopLine, FocusLine, Column);
			}
			catch(Exception E)
			{
				_AddOutputMessage("Error in SetScrollPos:" + E.Message);			
			}
		}

		public bool GetSelRect(out int StartLine, out int StartColumn, out int EndLine, out int EndColumn)
		{
			try
			{
				return FEditorInterface.GetSelRect(out StartLine, out StartColumn, out EndLine, out EndColumn);
			}
			catch(Exception E)
			{
				_AddOutputMessage("Error in GetSelRect:" + E.Message);			
				StartLine=0;
				StartColumn=0;
				EndLine=0;
				EndColumn=0;
				return false;
			}
		}

		public bool SetSelRect(int StartLine, int StartColumn, int EndLine, int EndColumn)
		{
			try
			{
				return FEditorInterface.SetSelRect(StartLine, StartColumn, EndLine, EndColumn);
			}
			catch(Exception E)
			{
				_AddOutputMessage("Error in SetSelRect:" + E.Message);			
				return false;
			}
		}
		
		public bool GetVirtualCursorPos(out int LineNr, out int Column)
		{
			try
			{
				return FEditorInterface.GetVirtualCursorPos(out LineNr,out Column);
			}
			catch(Exception E)
			{
				_AddOutputMessage("Error in GetVirtualCursorPos:" + E.Message);			
				LineNr=0;
				Column=0;
				return false;
			}
		}

		public void SetVirtualCursorPos(int LineNr, int Column)
		{
			try
			{
				FEditorInterface.SetVirtualCursorPos(LineNr, Column);
			}
			catch(Exception E)
			{
				_AddOutputMessage("Error in SetVirtualCursorPos:" + E.Message);			
			}
		}

		public void SetVirtualScrollPos(int TopLine, int FocusLine, int Column)
		{
			try
			{
				FEditorInterface.SetVirtualScrollPos(TopLine, FocusLine, Column);
			}
			catch(Exception E)
			{
				_AddOutputMessage("Error in SetVirtualScrollPos:" + E.Message);			
			}
		}

		public bool GetVirtualSelRect(out int StartLine, out int StartColumn, out int EndLine, out int EndColumn)
		{
			try
			{
				return FEditorInterface.GetVirtualSelRect(out StartLine, out StartColumn, out EndLine, out EndColumn);
			}
			catch(Exception E)
			{
				_AddOutputMessage("Error in GetVirtualSelRect:" + E.Message);			
				StartLine=0;
				StartColumn=0;
				EndLine=0;
				EndColumn=0;
				return false;
			}
		}

		public bool SetVirtualSelRect(int StartLine, int StartColumn, int EndLine, int EndColumn)
		{
			try
			{
				return FEditorInterface.SetVirtualSelRect(StartLine, StartColumn, EndLine, EndColumn);
			}
			catch(Exception E)
			{
				_AddOutputMessage("Error in SetVirtualSelRect:" + E.Message);			
				return false;
			}
		}

		public string GetSelText()
		{
			try
			{
				return FEditorInterface.GetSelText();
			}
			catch(Exception E)
			{
				_AddOutputMessage("Error in GetSelText:" + E.Message);			
				return "";
			}
		}

		public bool OpenModule(string FileName)
		{
			try
			{
				return FEditorInterface.OpenModule(FileName);
			}
			catch(Exception E)
			{
				_AddOutputMessage("Error in OpenModule:" + E.Message);			
				return false;
			}
		}

		public void SelectLines(int StartLine, int EndLine)
		{
			try
			{
				FEditorInterface.SelectLines(StartLine, EndLine);
			}
			catch(Exception E)
			{
				_AddOutputMessage("Error in SelectLines:" + E.Message);			
			}
		}

		public bool BeginEdit(bool AllowReadOnly, string FileName, out string Code)
		{
			try
			{
				return FEditorInterface.BeginEdit(AllowReadOnly, FileName, out Code);
			}
			catch(Exception E)
			{
				_AddOutputMessage("Error in BeginEdit:" + E.Message);			
				Code="";
				return false;
			}
		}

		public void DeleteLines(int StartLine, int Count)
		{
			try
			{
				FEditorInterface.DeleteLines(StartLine, Count);
			}
			catch(Exception E)
			{
				_AddOutputMessage("Error in DeleteLines:" + E.Message);			
			}
		}

		public void ForceSynchronization()
		{
			try
			{
				FEditorInterface.ForceSynchronization();
			}
			catch(Exception E)
			{
				_AddOutputMessage("Error in ForceSynchronization:" + E.Message);			
			}
		}

		public bool GetModuleCode(string FileName, out string Code)
		{
			try
			{
				return FEditorInterface.GetModuleCode(FileName, out Code);
			}
			catch(Exception E)
			{
				_AddOutputMessage("Error in GetModuleCode:" + E.Message);			
				Code="";
				return false;
			}
		}

		public void InsertLines(int InsPos, string Code)
		{
			try
			{
				FEditorInterface.InsertLines(InsPos, Code);
			}
			catch(Exception E)
			{
				_AddOutputMessage("Error in InsertLines:" + E.Message);			
			}
		}

		public void InsertText(int Line, int Column, string Code)
		{
			try
			{
				FEditorInterface.InsertText(Line, Column, Code);
			}
			catch(Exception E)
			{
				_AddOutputMessage("Error in InsertText:" + E.Message);			
			}
		}

		public bool IsBufferedModule(string FileName)
		{
			try
			{
				return FEditorInterface.IsBufferedModule(FileName);
			}
			catch(Exception E)
			{
				_AddOutputMessage("Error in IsBufferedModule:" + E.Message);			
				return false;
			}
		}

		public void ReplaceCode(string Code)
		{
			try
			{
				FEditorInterface.ReplaceCode(Code);
			}
			catch(Exception E)
			{
				_AddOutputMessage("Error in ReplaceCode:" + E.Message);			
			}
		}

		public void ForceVisible(int ToolID)
		{
			EnvDTE.Window Window=null;
			// ToolID 0 is the explorer, 1 the source indexer, 2 the tool window. Any other ID, or
			// a window that was never created, does nothing.
			switch(ToolID)
			{
				case 0:
					Window=explorerWindow;
					break;
				case 1:
					Window=sourceIndexerWindow;
					break;
				case 2:
					Window=mmxvsToolWindow;
					break;
			}
			if (Window!=null)
			{
				Window.Visible=true;
				Window.SetFocus();
			}
		}

		public int GetParentWnd()
		{
			// Returns the IDE main window handle as an int, or 0 when the add-in is not connected.
			if (application!=null)
				return (int)application.DTE.MainWindow.HWnd;
			return 0;
		}

		#endregion
	}
}
