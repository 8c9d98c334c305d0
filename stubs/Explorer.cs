// Stand-ins for the native code explorer (BrilaVia): its explorer form, tools window, source
// indexer and editor commands. Each records every call it receives, in order, and prints it.
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using BrilaVia;

namespace Stubs
{
	public abstract class Recorder
	{
		public readonly List<string> Calls = new List<string>();

		protected void Record(string Call)
		{
			Calls.Add(Call);
			Console.WriteLine(GetType().Name + ": " + Call);
		}
	}

	[ProgId("BrilaVia.BrilaViaForm"), Guid("6F575657-7EA1-42B5-BBC0-9944937E0CBA")]
	public class ExplorerForm : Recorder, BrilaViaForm
	{
		/// <summary>The client the explorer is connected with, for calling it back.</summary>
		public IMMXVSClient Client;

		public event IBrilaViaFormEvents_OnActivateEventHandler OnActivate;
		public event IBrilaViaFormEvents_OnDeactivateEventHandler OnDeactivate;

		public void Connect(IMMXVSClient Client) { this.Client = Client; Record("Connect"); }
		public void Disconnect() { Client = null; Record("Disconnect"); }
		public void TopModuleChange(string FileName) { Record("TopModuleChange " + FileName); }
		public void ModuleModified(string FileName) { Record("ModuleModified " + FileName); }
		public void ModuleOpened(string FileName) { Record("ModuleOpened " + FileName); }
		public void ModuleClosed(string FileName) { Record("ModuleClosed " + FileName); }
		public void EditorCommand(int Cmd) { Record("EditorCommand " + Cmd); }
		/// <summary>The idle loop's calls in a row are kept once.</summary>
		public void ApplicationIdle()
		{
			if (Calls.Count == 0 || Calls[Calls.Count - 1] != "ApplicationIdle")
				Record("ApplicationIdle");
		}
		public void ApplicationActivate() { Record("ApplicationActivate"); }
		public bool SpecialKeyDown(int WParam) { Record("SpecialKeyDown " + WParam); return false; }
	}

	/// <summary>The tools window and the source indexer share one shape.</summary>
	public abstract class CommandWindow : Recorder
	{
		public void Connect() { Record("Connect"); }
		public void Disconnect() { Record("Disconnect"); }
		public void Command(int Cmd) { Record("Command " + Cmd); }
	}

	[ProgId("BrilaVia.MMXVSToolWindow"), Guid("74BD2A3F-BB2F-45E0-AFB5-3784DFDC5833")]
	public class ToolsWindow : CommandWindow, MMXVSToolWindow
	{
		public event ITMMXVSToolWindowEvents_OnActivateEventHandler OnActivate;
		public event ITMMXVSToolWindowEvents_OnDeactivateEventHandler OnDeactivate;
	}

	[ProgId("BrilaVia.VSSourceIndexerForm"), Guid("3414FCE6-E031-4601-B4FF-50B79D4A511A")]
	public class SourceIndexer : CommandWindow, VSSourceIndexerForm
	{
		public event IVSSourceIndexerFormEvents_OnActivateEventHandler OnActivate;
		public event IVSSourceIndexerFormEvents_OnDeactivateEventHandler OnDeactivate;
	}

	[ComVisible(true), Guid("35714796-2928-433D-BEF3-54DEE1EBB316")]
	public class EditorCommands : Recorder, IMMXVSEditorCommands
	{
		public void ExecuteCommand(int Command) { Record("ExecuteCommand " + Command); }
		public void Passivate() { Record("Passivate"); }
	}
}
