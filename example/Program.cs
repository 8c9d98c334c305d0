// Plays the IDE's part: loads the add-in through MMXVS2010.AddIn, connects it to the Visual Studio
// stand-in, opens each file named on the command line, executes each command named after them
// (action names without the prefix; a refused one is printed and skipped), and shuts the add-in
// down.
using System;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using System.Xml.Linq;
using EnvDTE;
using Extensibility;
using Stubs;

static class Program
{
	static void Main(string[] args)
	{
		string folder = AppDomain.CurrentDomain.BaseDirectory;
		XElement addIn = XDocument.Load(Path.Combine(folder, "MMXVS2010.AddIn")).Root;
		string assembly = addIn.Descendants(addIn.Name.Namespace + "Assembly").First().Value;
		string className = addIn.Descendants(addIn.Name.Namespace + "FullClassName").First().Value;
		IDTExtensibility2 client = (IDTExtensibility2)Assembly.LoadFrom(Path.Combine(folder, assembly)).CreateInstance(className);

		Dte dte = new Dte();
		Array custom = new object[0];
		client.OnConnection(dte.Face, ext_ConnectMode.ext_cm_Startup, new Stubs.AddIn(className, client).Face, ref custom);
		Pump();
		foreach (string file in args.Where(File.Exists))
		{
			dte.ItemOperations.OpenFile(file, Constants.vsViewKindTextView);
			Pump();
		}
		foreach (string command in args.Where(a => !File.Exists(a)))
		{
			Console.WriteLine("Execute " + command);
			try
			{
				dte.ExecuteCommand(className + "." + command, "");
			}
			catch (COMException e)
			{
				Console.WriteLine("Refused: " + e.Message);
			}
			Pump();
		}
		client.OnDisconnection(ext_DisconnectMode.ext_dm_HostShutdown, ref custom);
	}

	/// <summary>Runs a Windows Forms message loop (timers, idle) for a moment.</summary>
	static void Pump()
	{
		Timer timer = new Timer { Interval = 400 };
		timer.Tick += delegate { timer.Dispose(); Application.ExitThread(); };
		timer.Start();
		Application.Run();
	}
}
