/*
 * Plays the IDE for the tests: it owns a stub Dte and the VSClient add-in, connects the add-in
 * unless told not to, and on Dispose disconnects it and deletes its temporary folder. Files come
 * from NewFile in that folder and open through the stub's ItemOperations. Accessors find tool
 * windows by caption, bars and commands by name, and the output pane. Pump and AnswerBoxes run
 * code that needs a message loop or shows modal boxes.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using Extensibility;
using MMXVS2010;
using Stubs;

[assembly: Xunit.CollectionBehavior(DisableTestParallelization = true)]

namespace Tests
{
	/// <summary>Plays the IDE's part as the example does: a Visual Studio stand-in and the add-in.</summary>
	sealed class Host : IDisposable
	{
		public const string Prefix = "MMXVS2010.VSClient.";
		public readonly Dte Dte = new Dte();
		public VSClient Client;
		/// <summary>
		/// A fresh folder for each Host keeps one test's files apart from another's.
		/// </summary>
		private readonly string folder = Path.Combine(Path.GetTempPath(), "mmxvs-" + Guid.NewGuid().ToString("N"));

		public Host(bool Connect = true)
		{
			Directory.CreateDirectory(folder);
			if (Connect)
				this.Connect();
		}

		public void Connect()
		{
			// Each Connect builds a new VSClient, so a reconnect starts from fresh add-in state
			// while the Dte keeps its commands and bindings.
			Client = new VSClient();
			Array custom = new object[0];
			Client.OnConnection(Dte.Face, ext_ConnectMode.ext_cm_Startup, new Stubs.AddIn("MMXVS2010.VSClient", Client).Face, ref custom);
		}

		public void Disconnect()
		{
			Array custom = new object[0];
			Client.OnDisconnection(ext_DisconnectMode.ext_dm_HostShutdown, ref custom);
		}

		public void Dispose()
		{
			// Client may have been set to null to skip disconnecting.
			if (Client != null)
				Disconnect();
			Directory.Delete(folder, true);
		}

		public Stubs.Window Window(string Caption) { return Dte.Windows.ToolWindows.First(w => w.Caption == Caption); }
		public ExplorerForm Explorer { get { return (ExplorerForm)Window("MM Code Explorer").Object; } }
		public SourceIndexer Indexer { get { return (SourceIndexer)Window("WELRETEC Source Indexer").Object; } }
		/// <summary>
		/// Takes the EditorCommands object created last.
		/// </summary>
		public EditorCommands EditorCommands { get { return ComRuntime.Objects.OfType<EditorCommands>().Last(); } }
		public OutputWindowPane Pane { get { return ((OutputWindow)Dte.OutputWindow.Object).OutputWindowPanes.Item("WELRETEC"); } }
		public Stubs.CommandBar Bar(string Name) { return ((Stubs.CommandBars)Dte.CommandBars).get_Item(Name); }
		public Stubs.Command Command(string Name) { return Dte.Commands.List.FirstOrDefault(c => c.Name == Prefix + Name); }

		public string NewFile(string Name, string Text)
		{
			string path = Path.Combine(folder, Name);
			File.WriteAllText(path, Text);
			return path;
		}

		public Stubs.Document Open(string Path)
		{
			return Dte.ItemOperations.OpenFile(Path, EnvDTE.Constants.vsViewKindTextView).Document;
		}

		/// <summary>Runs a Windows Forms message loop (timers, idle) for a moment.</summary>
		public static void Pump(int Milliseconds = 400)
		{
			Timer timer = new Timer { Interval = Milliseconds };
			// Application.Run blocks until the tick disposes the timer and exits the loop.
			timer.Tick += delegate { timer.Dispose(); Application.ExitThread(); };
			timer.Start();
			Application.Run();
		}

		/// <summary>Runs the action, closing each message box it shows; returns their title and text.</summary>
		public static List<string> AnswerBoxes(Action Action)
		{
			List<string> boxes = new List<string>();
			Timer timer = new Timer { Interval = 50 };
			timer.Tick += delegate
			{
				// Only modal forms are message boxes here; the text comes from a private field and
				// is empty when that field is absent.
				foreach (Form form in Application.OpenForms.Cast<Form>().Where(f => f.Modal).ToList())
				{
					FieldInfo text = form.GetType().GetField("msgbox_text", BindingFlags.NonPublic | BindingFlags.Instance);
					boxes.Add(form.Text + ": " + (text == null ? "" : text.GetValue(form)));
					form.Close();
				}
			};
			timer.Start();
			// The timer is disposed even when the action throws.
			try { Action(); }
			finally { timer.Dispose(); }
			return boxes;
		}
	}
}
