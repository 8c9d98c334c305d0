// Stand-in for Visual Studio's Office command bars (Microsoft.VisualStudio.CommandBars): the menu
// bar with its Tools popup, the Tools and Code Window bars, new bars, and their popups and buttons.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Microsoft.VisualStudio.CommandBars;

namespace Stubs
{
	public class CommandBars : StandIn
	{
		public readonly List<CommandBar> Bars = new List<CommandBar>();

		public CommandBars() : base(typeof(Microsoft.VisualStudio.CommandBars.CommandBars))
		{
			CommandBar menuBar = new CommandBar("MenuBar", this);
			CommandBar tools = new CommandBar("Tools", this);
			Bars.AddRange(new[] { menuBar, tools, new CommandBar("Code Window", this) });
			foreach (string caption in new[] { "&File", "&Edit", "&View", "&Tools", "&Help" })
			{
				// The Tools menu shows the Tools bar, so the two share an InstanceId.
				Popup popup = menuBar.controls.AddPopup(0, caption == "&Tools" ? tools : new CommandBar(caption, this));
				popup.Caption = caption;
			}
		}

		public CommandBar get_Item(object Index)
		{
			CommandBar bar = Bars.FirstOrDefault(b => b.Name.Equals(Index));
			if (bar == null)
				throw new ArgumentException("Value does not fall within the expected range.");
			return bar;
		}

		public CommandBar Add(object Name, object Position, object MenuBar, object Temporary)
		{
			CommandBar bar = new CommandBar((string)Name, this) { Position = (MsoBarPosition)Position };
			Bars.Add(bar);
			return bar;
		}
	}

	public class CommandBar : StandIn
	{
		private static int lastInstanceId;
		internal readonly Controls controls;

		public CommandBar(string Name, CommandBars Root) : base(typeof(Microsoft.VisualStudio.CommandBars.CommandBar))
		{
			this.Name = Name;
			InstanceId = ++lastInstanceId;
			controls = new Controls(Root);
		}

		public string Name { get; private set; }
		public int InstanceId { get; private set; }
		public Controls Controls { get { return controls; } }
		public MsoBarPosition Position { get; set; }
		public int RowIndex { get; set; }
		public bool Visible { get; set; }
	}

	public class Controls : StandIn
	{
		public readonly List<Control> List = new List<Control>();
		internal readonly CommandBars Root;

		public Controls(CommandBars Root) : base(typeof(CommandBarControls)) { this.Root = Root; }

		public int Count { get { return List.Count; } }

		public IEnumerator GetEnumerator() { return List.Select(c => c.Face).ToList().GetEnumerator(); }

		/// <summary>Before is the 1-based position; outside 1..Count+1 the control goes last.</summary>
		public Control Add(object Type, object Id, object Parameter, object Before, object Temporary)
		{
			int position = Before is int ? (int)Before : 0;
			if (Convert.ToInt32(Type) == (int)MsoControlType.msoControlPopup)
				return AddPopup(position, new CommandBar("", Root));
			return AddButton(position);
		}

		internal Popup AddPopup(int Before, CommandBar Bar) { return Insert(new Popup(Bar), Before); }

		internal Button AddButton(int Before) { return Insert(new Button(), Before); }

		/// <summary>The buttons here and in the popups below.</summary>
		internal IEnumerable<Button> Buttons()
		{
			return List.OfType<Button>().Concat(List.OfType<Popup>().SelectMany(p => p.Controls.Buttons()));
		}

		private T Insert<T>(T Control, int Before) where T : Control
		{
			List.Insert(Before >= 1 && Before <= List.Count + 1 ? Before - 1 : List.Count, Control);
			Control.Parent = this;
			return Control;
		}
	}

	public abstract class Control : StandIn
	{
		protected Control(Type Face) : base(Face) { }

		internal Controls Parent;
		public string Caption { get; set; }
		public string Tag { get; set; }
		public string TooltipText { get; set; }
		public bool BeginGroup { get; set; }
		public bool Enabled { get; set; } = true;
		public bool Visible { get; set; } = true;

		public void Delete(object Temporary) { Parent.List.Remove(this); }
	}

	public class Popup : Control
	{
		public Popup(CommandBar Bar) : base(typeof(CommandBarPopup)) { CommandBar = Bar; }

		public CommandBar CommandBar { get; private set; }
		public Controls Controls { get { return CommandBar.controls; } }
		public int InstanceId { get { return CommandBar.InstanceId; } }
	}

	public class Button : Control
	{
		public Button() : base(typeof(CommandBarButton)) { }

		public MsoButtonStyle Style { get; set; }
		public stdole.StdPicture Picture { get; set; }
		public stdole.StdPicture Mask { get; set; }
		/// <summary>Set for a button a command placed (Command.AddControl).</summary>
		public Command Command;

		public event _CommandBarButtonEvents_ClickEventHandler Click;

		/// <summary>
		/// A command's button runs it; any other raises Click on each button of these command bars
		/// that carries its Tag, as the IDE does.
		/// </summary>
		public void Execute()
		{
			if (Command != null)
			{
				Command.Run();
				return;
			}
			bool cancel = false;
			var twins = Tag == null ? new[] { this } : Parent.Root.Bars.SelectMany(b => b.controls.Buttons()).Distinct().Where(b => b.Tag == Tag);
			foreach (Button button in twins)
				if (button.Click != null)
					button.Click((CommandBarButton)Face, ref cancel);
		}
	}
}
