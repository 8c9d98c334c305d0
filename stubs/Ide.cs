// Stand-in for Visual Studio (EnvDTE, EnvDTE80), the host program the add-in runs in: only the
// members the add-in calls, each given the interface's face by Face.cs. Windows, output panes,
// commands, documents and the events fired when this stand-in's own state changes.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Runtime.InteropServices;
using EnvDTE;
using EnvDTE80;
using Extensibility;

namespace Stubs
{
	public class Dte : StandIn
	{
		private System.Windows.Forms.Form mainForm;
		private readonly Dictionary<string, Properties> textEditorPages = new Dictionary<string, Properties>();
		internal readonly List<Document> documents = new List<Document>();
		private Document activeDocument;

		public Dte() : base(typeof(_DTE))
		{
			ComRuntime.Register();
			MainWindow = new Window(this, "Microsoft Visual Studio", null) { Height = 800 };
			OutputWindow = new Window(this, "Output", null) { Object = new OutputWindow() };
			Windows = new Windows(this);
			Commands = new Commands(this);
			CommandBars = new CommandBars();
			StatusBar = new StatusBar();
			Events = new IdeEvents();
			ItemOperations = new ItemOperations(this);
			foreach (string name in new[] { "Edit.Find", "Edit.FindinFiles", "Edit.FindAllReferences", "Refactor.Rename" })
				Commands.List.Add(new Command(Commands, name, null));
		}

		public Dte DTE { get { return this; } }
		public Window MainWindow { get; private set; }
		public Window OutputWindow { get; private set; }
		public Windows Windows { get; private set; }
		public Commands Commands { get; private set; }
		public object CommandBars { get; private set; }
		public StatusBar StatusBar { get; private set; }
		public IdeEvents Events { get; private set; }
		public ItemOperations ItemOperations { get; private set; }
		public Window ActiveWindow { get; private set; }
		public Document ActiveDocument { get { return activeDocument; } }
		public Documents Documents { get { return new Documents(documents); } }

		/// <summary>The IDE's own commands that ran, in order.</summary>
		public readonly List<string> Ran = new List<string>();
		/// <summary>A keyboard scheme that takes no new bindings, as the IDE's default one.</summary>
		public bool ReadOnlyBindings;
		public string Clipboard = "";

		internal IntPtr MainHandle
		{
			get { return (mainForm ?? (mainForm = new System.Windows.Forms.Form { Text = MainWindow.Caption })).Handle; }
		}

		/// <summary>Only the TextEditor pages are kept; each starts with the IDE's defaults.</summary>
		public Properties get_Properties(string Category, string Page)
		{
			// Any category other than TextEditor throws here, whereas Visual Studio also serves
			// other categories, such as Environment; each page holds only these three properties,
			// read as strings.
			if (Category != "TextEditor")
				throw new COMException("Invalid category " + Category);
			Properties page;
			if (!textEditorPages.TryGetValue(Page, out page))
				textEditorPages[Page] = page = new Properties("TabSize=4", "IndentSize=4", "InsertTabs=False");
			return page;
		}

		public void ExecuteCommand(string CommandName, string CommandArgs)
		{
			Command command = Commands.List.FirstOrDefault(c => String.Compare(c.Name, CommandName, true) == 0);
			if (command == null)
				throw new COMException("Command \"" + CommandName + "\" is not valid.");
			// CommandArgs is ignored in this stub; Visual Studio hands the arguments to the
			// command it runs.
			Commands.Run(command);
		}

		internal void Activate(Window Window)
		{
			if (Window == ActiveWindow)
				return;
			Window lost = ActiveWindow;
			ActiveWindow = Window;
			if (Window.Document != null)
				activeDocument = Window.Document;
			Events.WindowEvents.Fire(Window, lost);
			Events.SelectionEvents.Fire();
		}

		internal void Close(Document Document)
		{
			Events.DocumentEvents.Fire("DocumentClosing", Document);
			Events.WindowEvents.Closing(Document.Window);
			documents.Remove(Document);
			if (Document == activeDocument)
			{
				activeDocument = null;
				if (ActiveWindow == Document.Window)
					ActiveWindow = null;
				if (documents.Count > 0)
					Activate(documents[documents.Count - 1].Window);
			}
		}
	}

	public class AddIn : StandIn
	{
		public AddIn(string ProgID, object Object) : base(typeof(EnvDTE.AddIn))
		{
			this.ProgID = ProgID;
			this.Object = Object;
		}

		public string ProgID { get; private set; }
		/// <summary>The add-in's own object, which runs its commands.</summary>
		public object Object { get; set; }
	}

	public class StatusBar : StandIn
	{
		private string text = "";

		public StatusBar() : base(typeof(EnvDTE.StatusBar)) { }

		public bool Highlighted;

		public string Text
		{
			get { return text; }
			set { text = value; Console.WriteLine("Status bar: " + value); }
		}

		public void Highlight(bool Highlight) { Highlighted = Highlight; }
	}

	#region Windows
	public class Windows : StandIn
	{
		private readonly Dte dte;

		public Windows(Dte Dte) : base(typeof(EnvDTE.Windows)) { dte = Dte; }

		/// <summary>The tool windows made, in order.</summary>
		public readonly List<Window> ToolWindows = new List<Window>();

		public Window Item(object index)
		{
			// Only the Output window kind is found; any other index throws, whereas Visual Studio
			// finds any of its windows by number, caption or kind.
			if (Constants.vsWindowKindOutput.Equals(index))
				return dte.OutputWindow;
			throw new ArgumentException("Value does not fall within the expected range.");
		}

		/// <summary>The control is made from its ProgId and becomes the window's Object.</summary>
		public Window CreateToolWindow(AddIn AddInInst, string ProgID, string Caption, string GuidPosition, ref object DocObj)
		{
			// The ProgID is looked up among this assembly's classes rather than in the COM
			// registry, and the GuidPosition argument is ignored.
			Type type = typeof(Windows).Assembly.GetTypes().FirstOrDefault(t => t.GetCustomAttributes(typeof(ProgIdAttribute), false)
				.Cast<ProgIdAttribute>().Any(p => p.Value == ProgID));
			if (type == null)
				throw new COMException("Class not registered: " + ProgID);
			DocObj = Activator.CreateInstance(type);
			Window window = new Window(dte, Caption, null) { Object = DocObj, IsFloating = true, Height = 300 };
			ToolWindows.Add(window);
			return window;
		}
	}

	public class Window : StandIn
	{
		private readonly Dte dte;

		public Window(Dte Dte, string Caption, Document Document) : base(typeof(EnvDTE.Window))
		{
			dte = Dte;
			this.Caption = Caption;
			this.Document = Document;
		}

		public string Caption { get; private set; }
		public Document Document { get; private set; }
		public object Object { get; set; }
		private bool visible;
		public bool Focused;

		public bool Visible
		{
			get { return visible; }
			set
			{
				if (value || visible)
					Console.WriteLine("Window " + Caption + (value ? " shown" : " hidden"));
				visible = value;
			}
		}

		public bool IsFloating { get; set; }
		public int Height { get; set; }
		public bool Closed;
		public IntPtr HWnd { get { return this == dte.MainWindow ? dte.MainHandle : IntPtr.Zero; } }

		public void Activate() { visible = true; dte.Activate(this); }
		public void SetFocus()
		{
			Console.WriteLine("Window " + Caption + " focused");
			Focused = true;
			Activate();
		}

		public void Close(vsSaveChanges SaveChanges)
		{
			if (Document != null)
			{
				Document.Close(SaveChanges);
				return;
			}
			Visible = false;
			Closed = true;
			dte.Events.WindowEvents.Closing(this);
		}
	}

	public class OutputWindow : StandIn
	{
		public OutputWindow() : base(typeof(EnvDTE.OutputWindow)) { OutputWindowPanes = new OutputWindowPanes(); }

		public OutputWindowPanes OutputWindowPanes { get; private set; }
	}

	public class OutputWindowPanes : StandIn
	{
		internal readonly List<OutputWindowPane> panes = new List<OutputWindowPane>();

		public OutputWindowPanes() : base(typeof(EnvDTE.OutputWindowPanes)) { }

		public int Count { get { return panes.Count; } }

		/// <summary>A number counts from 1; a string names the pane.</summary>
		public OutputWindowPane Item(object index)
		{
			OutputWindowPane pane = index is int ? panes.ElementAtOrDefault((int)index - 1) : panes.FirstOrDefault(p => p.Name.Equals(index));
			if (pane == null)
				throw new ArgumentException("Value does not fall within the expected range.");
			return pane;
		}

		public OutputWindowPane Add(string Name)
		{
			OutputWindowPane pane = new OutputWindowPane(Name);
			panes.Add(pane);
			return pane;
		}
	}

	public class OutputWindowPane : StandIn
	{
		private readonly System.Text.StringBuilder text = new System.Text.StringBuilder();

		public OutputWindowPane(string Name) : base(typeof(EnvDTE.OutputWindowPane)) { this.Name = Name; }

		public string Name { get; private set; }
		public string Text { get { return text.ToString(); } }
		public bool Active;

		public void OutputString(string Text)
		{
			text.Append(Text);
			foreach (string line in Text.TrimEnd('\n').Split('\n'))
				Console.WriteLine("Output " + Name + "> " + line);
		}

		public void Activate() { Active = true; }
	}
	#endregion

	#region Commands
	public class Commands : StandIn
	{
		private readonly Dte dte;
		public readonly List<Command> List = new List<Command>();

		public Commands(Dte Dte) : base(typeof(Commands2)) { dte = Dte; }

		public IEnumerator GetEnumerator() { return List.Select(c => c.Face).ToList().GetEnumerator(); }

		/// <summary>The command is named after the add-in: ProgID.Name.</summary>
		public Command AddNamedCommand(AddIn AddInInstance, string Name, string ButtonText, string Tooltip, bool MSOButton, int Bitmap, ref object[] ContextUIGUIDs, int vsCommandDisabledFlagsValue)
		{
			string name = AddInInstance.ProgID + "." + Name;
			if (List.Any(c => c.Name == name))
				throw new ArgumentException("Command \"" + name + "\" already exists.");
			// Tooltip, MSOButton, Bitmap and ContextUIGUIDs are ignored in this stub, unlike
			// Visual Studio, which applies them to the command and its buttons.
			Command command = new Command(this, name, AddInInstance) { ButtonText = ButtonText, DefaultStatus = (vsCommandStatus)vsCommandDisabledFlagsValue };
			List.Add(command);
			return command;
		}

		public void Raise(string Guid, int ID, ref object CustomIn, ref object CustomOut)
		{
			Run(List.First(c => c.Guid == Guid && c.ID == ID));
		}

		/// <summary>
		/// An add-in's command runs through the add-in's QueryStatus and Exec; an IDE command is
		/// recorded as run. An unanswered status (0) falls back to the one the command was added with.
		/// </summary>
		internal bool Run(Command Command)
		{
			if (Command.AddIn == null)
			{
				dte.Ran.Add(Command.Name);
				Console.WriteLine("IDE ran " + Command.Name);
				return true;
			}
			IDTCommandTarget target = (IDTCommandTarget)Command.AddIn.Object;
			vsCommandStatus status = 0;
			object text = null;
			target.QueryStatus(Command.Name, vsCommandStatusTextWanted.vsCommandStatusTextWantedNone, ref status, ref text);
			if (status == 0)
				status = Command.DefaultStatus;
			if ((status & vsCommandStatus.vsCommandStatusEnabled) == 0)
				throw new COMException("Command \"" + Command.Name + "\" is not available.");
			object varIn = null, varOut = null;
			bool handled = false;
			target.Exec(Command.Name, vsCommandExecOption.vsCommandExecOptionDoDefault, ref varIn, ref varOut, ref handled);
			return handled;
		}

		internal Dte Dte { get { return dte; } }
	}

	public class Command : StandIn
	{
		private static int lastId;
		private readonly Commands owner;
		private object[] bindings = new object[0];

		public Command(Commands Owner, string Name, AddIn AddIn) : base(typeof(EnvDTE.Command))
		{
			owner = Owner;
			this.Name = Name;
			this.AddIn = AddIn;
			ID = ++lastId;
		}

		public string Name { get; private set; }
		/// <summary>
		/// Every command here, including the IDE's own ones such as Edit.Find, reports this same
		/// Guid; in Visual Studio those commands have their own.
		/// </summary>
		public string Guid { get { return "{1E58696E-C90F-11D2-AAB2-00C04F688DDE}"; } }
		public int ID { get; private set; }
		public AddIn AddIn { get; private set; }
		public string ButtonText;
		public vsCommandStatus DefaultStatus;

		/// <summary>Each binding reads "Scope::Keys"; one string or an array of them.</summary>
		public object Bindings
		{
			get { return bindings.Clone(); }
			set
			{
				object[] values = value as object[] ?? new object[] { value };
				if (values.Length > 0 && owner.Dte.ReadOnlyBindings)
					throw new COMException("The keyboard mapping scheme is read-only.");
				if (values.Any(v => !(v is string) || !((string)v).Contains("::")))
					throw new ArgumentException("Value does not fall within the expected range.");
				bindings = values;
			}
		}

		public void Delete() { owner.List.Remove(this); }

		/// <summary>A button on the bar that runs this command.</summary>
		public object AddControl(object Owner, int Position)
		{
			Button button = ((CommandBar)Owner).controls.AddButton(Position);
			button.Caption = ButtonText;
			button.Command = this;
			return button;
		}

		internal void Run() { owner.Run(this); }
	}
	#endregion

	#region Events
	public class IdeEvents : StandIn
	{
		public IdeEvents() : base(typeof(EnvDTE.Events)) { }

		public readonly WindowEvents WindowEvents = new WindowEvents();
		public readonly TextEditorEvents TextEditorEvents = new TextEditorEvents();
		public readonly DocumentEvents DocumentEvents = new DocumentEvents();
		public SelectionEvents SelectionEvents { get; } = new SelectionEvents();
		public SolutionEvents SolutionEvents { get; } = new SolutionEvents();
		public ProjectItemsEvents SolutionItemsEvents { get; } = new ProjectItemsEvents();
		public ProjectItemsEvents MiscFilesEvents { get; } = new ProjectItemsEvents();

		// The add-in asks for the events of every window and document: no filter is kept.
		public WindowEvents get_WindowEvents(object WindowFilter) { return WindowEvents; }
		public TextEditorEvents get_TextEditorEvents(object TextDocumentFilter) { return TextEditorEvents; }
		public DocumentEvents get_DocumentEvents(object Document) { return DocumentEvents; }

		internal static T FaceOf<T>(StandIn Value) { return Value == null ? default(T) : (T)Value.Face; }
	}

	public class WindowEvents : StandIn
	{
		public WindowEvents() : base(typeof(EnvDTE.WindowEvents)) { }

		public event _dispWindowEvents_WindowActivatedEventHandler WindowActivated;
		public event _dispWindowEvents_WindowClosingEventHandler WindowClosing;

		internal void Fire(Window GotFocus, Window LostFocus)
		{
			if (WindowActivated != null)
				WindowActivated(IdeEvents.FaceOf<EnvDTE.Window>(GotFocus), IdeEvents.FaceOf<EnvDTE.Window>(LostFocus));
		}

		internal void Closing(Window Window)
		{
			if (WindowClosing != null)
				WindowClosing(IdeEvents.FaceOf<EnvDTE.Window>(Window));
		}
	}

	public class TextEditorEvents : StandIn
	{
		public TextEditorEvents() : base(typeof(EnvDTE.TextEditorEvents)) { }

		public event _dispTextEditorEvents_LineChangedEventHandler LineChanged;

		internal void Fire(Point StartPoint, Point EndPoint, int Hint)
		{
			if (LineChanged != null)
				LineChanged(IdeEvents.FaceOf<TextPoint>(StartPoint), IdeEvents.FaceOf<TextPoint>(EndPoint), Hint);
		}
	}

	public class SelectionEvents : StandIn
	{
		public SelectionEvents() : base(typeof(EnvDTE.SelectionEvents)) { }

		public event _dispSelectionEvents_OnChangeEventHandler OnChange;

		internal void Fire()
		{
			if (OnChange != null)
				OnChange();
		}
	}

	public class DocumentEvents : StandIn
	{
		public DocumentEvents() : base(typeof(EnvDTE.DocumentEvents)) { }

		public event _dispDocumentEvents_DocumentOpenedEventHandler DocumentOpened;
		public event _dispDocumentEvents_DocumentClosingEventHandler DocumentClosing;
		public event _dispDocumentEvents_DocumentSavedEventHandler DocumentSaved;

		internal void Fire(string Name, Document Document)
		{
			Delegate handler = Name == "DocumentOpened" ? DocumentOpened : Name == "DocumentClosing" ? (Delegate)DocumentClosing : DocumentSaved;
			if (handler != null)
				handler.DynamicInvoke(Document.Face);
		}
	}

	/// <summary>This stand-in opens no solution, so these are never raised.</summary>
	public class SolutionEvents : StandIn
	{
		public SolutionEvents() : base(typeof(EnvDTE.SolutionEvents)) { }

		public event _dispSolutionEvents_OpenedEventHandler Opened;
		public event _dispSolutionEvents_AfterClosingEventHandler AfterClosing;
		public event _dispSolutionEvents_RenamedEventHandler Renamed;
	}

	public class ProjectItemsEvents : StandIn
	{
		public ProjectItemsEvents() : base(typeof(EnvDTE.ProjectItemsEvents)) { }

		public event _dispProjectItemsEvents_ItemRenamedEventHandler ItemRenamed;
	}
	#endregion

	#region Documents
	public class ItemOperations : StandIn
	{
		private readonly Dte dte;

		public ItemOperations(Dte Dte) : base(typeof(EnvDTE.ItemOperations)) { dte = Dte; }

		/// <summary>Opens the file from disk, or finds it open, and shows it as the active window.</summary>
		public Window OpenFile(string FileName, string ViewKind)
		{
			// ViewKind is ignored, so every file opens in this one text view; Visual Studio uses
			// it to choose the view.
			string path = Path.GetFullPath(FileName);
			Document document = dte.documents.FirstOrDefault(d => String.Compare(d.FullName, path, true) == 0);
			if (document == null)
			{
				if (!File.Exists(path))
					throw new FileNotFoundException("File not found: " + path, path);
				document = new Document(dte, path);
				dte.documents.Add(document);
				dte.Events.DocumentEvents.Fire("DocumentOpened", document);
			}
			document.Window.Activate();
			return document.Window;
		}
	}

	public class Documents : StandIn
	{
		private readonly List<Document> list;

		public Documents(List<Document> List) : base(typeof(EnvDTE.Documents)) { list = List; }

		public IEnumerator GetEnumerator() { return list.Select(d => d.Face).ToList().GetEnumerator(); }
	}

	public class Document : StandIn
	{
		private readonly Dte dte;

		public Document(Dte Dte, string Path) : base(typeof(EnvDTE.Document))
		{
			dte = Dte;
			FullName = Path;
			ReadOnly = (File.GetAttributes(Path) & FileAttributes.ReadOnly) != 0;
			TextDocument = new TextDocument(this, File.ReadAllText(Path));
			Window = new Window(Dte, System.IO.Path.GetFileName(Path), this);
		}

		public string FullName { get; private set; }
		public bool ReadOnly { get; private set; }
		public bool Saved { get; internal set; } = true;
		public Window Window { get; private set; }
		public TextDocument TextDocument { get; private set; }
		internal Dte Dte { get { return dte; } }

		public object Object(string ModelKind) { return ModelKind == "TextDocument" ? TextDocument : null; }

		public void Activate() { Window.Activate(); }

		public void Save()
		{
			File.WriteAllText(FullName, TextDocument.Text);
			Saved = true;
			dte.Events.DocumentEvents.Fire("DocumentSaved", this);
		}

		/// <summary>Saved only on Yes: with no one to ask, a prompt keeps the file as it is.</summary>
		public void Close(vsSaveChanges Save)
		{
			if (Save == vsSaveChanges.vsSaveChangesYes)
				this.Save();
			Window.Closed = true;
			dte.Close(this);
		}
	}

	public class Properties : StandIn
	{
		private readonly List<Property> list;

		public Properties(params string[] NameValues) : base(typeof(EnvDTE.Properties))
		{
			list = NameValues.Select(nv => new Property(nv.Split('=')[0], nv.Split('=')[1])).ToList();
		}

		public IEnumerator GetEnumerator() { return list.Select(p => p.Face).ToList().GetEnumerator(); }

		/// <summary>
		/// A property is found only by its name; a number, which Visual Studio accepts as a
		/// position, matches none here, and First then throws InvalidOperationException.
		/// </summary>
		public Property Item(object index) { return list.First(p => p.Name.Equals(index)); }
	}

	public class Property : StandIn
	{
		public Property(string Name, object Value) : base(typeof(EnvDTE.Property))
		{
			this.Name = Name;
			this.Value = Value;
		}

		public string Name { get; private set; }
		public object Value { get; set; }
	}
	#endregion
}
