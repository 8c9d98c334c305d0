/*
 * Relays Visual Studio editor, document and window events to the explorer form. Once constructed
 * with the forms and output pane, HookEvents must be called with the IDE object to subscribe, and
 * UnhookEvents removes the same handlers. Open, close, save and activation events pass the
 * document's full path to the explorer. Line changes also record the last editing position, which
 * LastEditingPosition returns as text.
 */
using System;
using EnvDTE;
using BrilaVia;

namespace MMXVSClient
{
	internal class VSEventCollector
	{
		// OLE objects
		private IBrilaViaForm FExplorer;
		private VSSourceIndexerForm sourceIndexer;
		private OutputWindowPane outputWindowPane;

		// IDE event sources
		private WindowEvents windowsEvents;
		/// <summary>
		/// EnvDTE event objects are held in fields because the handlers stop firing if these
		/// objects are garbage collected.
		/// </summary>
		private TextEditorEvents textEditorEvents;
		private SelectionEvents selectionEvents;
		private DocumentEvents documentEvents;
		private SolutionEvents solutionEvents;
		private ProjectItemsEvents solutionItemsEvents;
		private ProjectItemsEvents miscFileEvents;

		internal VSEventCollector(IBrilaViaForm AExplorer, VSSourceIndexerForm AIndexer, OutputWindowPane AOutputWindowPane)
		{
			FExplorer = AExplorer;
			sourceIndexer = AIndexer;
			outputWindowPane = AOutputWindowPane;
		}

		#region Event hooks
		/// <summary>
		/// Subscribes the handlers below to the IDE's event sources, all but ApplicationActivate, for
		/// which the IDE has no event; the sources are kept so that UnhookEvents removes the same
		/// subscriptions.
		/// </summary>
		internal void HookEvents(_DTE application)
		{
			// Passing null to the get_ accessors subscribes to events from all windows and
			// documents, not just one.
			Events events = application.Events;
			windowsEvents = events.get_WindowEvents(null);
			windowsEvents.WindowActivated += new _dispWindowEvents_WindowActivatedEventHandler(WindowActivated);
			windowsEvents.WindowClosing += new _dispWindowEvents_WindowClosingEventHandler(WindowClosing);
			textEditorEvents = events.get_TextEditorEvents(null);
			textEditorEvents.LineChanged += new _dispTextEditorEvents_LineChangedEventHandler(TextEditorLineChanged);
			selectionEvents = events.SelectionEvents;
			selectionEvents.OnChange += new _dispSelectionEvents_OnChangeEventHandler(SelectionChange);
			documentEvents = events.get_DocumentEvents(null);
			documentEvents.DocumentClosing += new _dispDocumentEvents_DocumentClosingEventHandler(DocumentClosing);
			documentEvents.DocumentOpened += new _dispDocumentEvents_DocumentOpenedEventHandler(DocumentOpened);
			documentEvents.DocumentSaved += new _dispDocumentEvents_DocumentSavedEventHandler(DocumentSaved);
			solutionEvents = events.SolutionEvents;
			solutionEvents.Renamed += new _dispSolutionEvents_RenamedEventHandler(SolutionRenamed);
			solutionItemsEvents = events.SolutionItemsEvents;
			solutionItemsEvents.ItemRenamed += new _dispProjectItemsEvents_ItemRenamedEventHandler(SolutionItemsEventsItemRenamed);
			miscFileEvents = events.MiscFilesEvents;
			miscFileEvents.ItemRenamed += new _dispProjectItemsEvents_ItemRenamedEventHandler(MiscFileEventsItemRenamed);
			// Idle comes from Windows Forms, not from the IDE, and lets the explorer do work while
			// the message loop is idle.
			System.Windows.Forms.Application.Idle += new EventHandler(ApplicationIdle);
		}

		internal void UnhookEvents()
		{
			// Removing a handler that was never added is a no-op, so this line needs no guard. The
			// null checks below allow calling after a partial HookEvents or more than once.
			System.Windows.Forms.Application.Idle -= new EventHandler(ApplicationIdle);
			if (windowsEvents != null)
			{
				windowsEvents.WindowActivated -= new _dispWindowEvents_WindowActivatedEventHandler(WindowActivated);
				windowsEvents.WindowClosing -= new _dispWindowEvents_WindowClosingEventHandler(WindowClosing);
				windowsEvents = null;
			}
			if (textEditorEvents != null)
			{
				textEditorEvents.LineChanged -= new _dispTextEditorEvents_LineChangedEventHandler(TextEditorLineChanged);
				textEditorEvents = null;
			}
			if (selectionEvents != null)
			{
				selectionEvents.OnChange -= new _dispSelectionEvents_OnChangeEventHandler(SelectionChange);
				selectionEvents = null;
			}
			if (documentEvents != null)
			{
				documentEvents.DocumentClosing -= new _dispDocumentEvents_DocumentClosingEventHandler(DocumentClosing);
				documentEvents.DocumentOpened -= new _dispDocumentEvents_DocumentOpenedEventHandler(DocumentOpened);
				documentEvents.DocumentSaved -= new _dispDocumentEvents_DocumentSavedEventHandler(DocumentSaved);
				documentEvents = null;
			}
			if (solutionEvents != null)
			{
				solutionEvents.Renamed -= new _dispSolutionEvents_RenamedEventHandler(SolutionRenamed);
				solutionEvents = null;
			}
			if (solutionItemsEvents != null)
			{
				solutionItemsEvents.ItemRenamed -= new _dispProjectItemsEvents_ItemRenamedEventHandler(SolutionItemsEventsItemRenamed);
				solutionItemsEvents = null;
			}
			if (miscFileEvents != null)
			{
				miscFileEvents.ItemRenamed -= new _dispProjectItemsEvents_ItemRenamedEventHandler(MiscFileEventsItemRenamed);
				miscFileEvents = null;
			}
		}
		#endregion

		#region Main event handlers
		private void ApplicationIdle(object sender, EventArgs e)
		{
			if (FExplorer != null)
				FExplorer.ApplicationIdle();
		}

		internal void ApplicationActivate(object sender, EventArgs e)
		{
			if (FExplorer != null)
				FExplorer.ApplicationActivate();
		}

		internal void WindowClosing(Window closingWindow)
		{
		}

		internal void WindowActivated(Window gotFocus, Window lostFocus)
		{
            try
            {
                // Only windows that show a document count; tool windows have a null Document and
                // are skipped.
                if (FExplorer != null
                 && gotFocus != null
                 && gotFocus.Document != null)
                {
                    FExplorer.TopModuleChange(gotFocus.Document.FullName);
                }
            }
            catch (ArgumentException)
            {
                // Ignore cases where no active module is given, e.g. when last editor closed VS exception is raised...
                // exception is called at TopModuleChange call....                
            }
		}

		private string lastEditingPosFileName;
		private int lastEditingPosLine, lastEditingPosTopLine;
		internal void TextEditorLineChanged(TextPoint startPoint, TextPoint endPoint, int hint)
		{
			if (FExplorer != null)
			{
				// startPoint.Parent is the text document, and its Parent is the Document whose
				// full path is recorded and passed to the explorer.
				lastEditingPosFileName = startPoint.Parent.Parent.FullName;
				FExplorer.ModuleModified(lastEditingPosFileName);
				lastEditingPosLine = endPoint.Line - 1;
				try
				{
					// The top visible line comes from the selection's text pane; if that cannot be
					// read, -1 is stored.
					lastEditingPosTopLine = endPoint.Parent.Selection.TextPane.StartPoint.Line - 1;
				}
				catch
				{
					lastEditingPosTopLine = -1;
				}
			}
		}

		internal void SelectionChange()
		{	
		}

		internal void DocumentClosing(Document document)
		{
			if (FExplorer != null)
				FExplorer.ModuleClosed(document.FullName);
		}

		internal void DocumentOpened(Document document)
		{
			if (FExplorer != null)
				FExplorer.ModuleOpened(document.FullName);
		}

		internal void DocumentSaved(Document document)
		{
			if (FExplorer != null)
                FExplorer.TopModuleChange(document.FullName);
		}

		internal void SolutionItemsEventsItemRenamed(ProjectItem projectItem, String OldName)
		{
		}

		internal void SolutionRenamed(String oldName)
		{
		}

		internal void MiscFileEventsItemRenamed(ProjectItem projectItem, String OldName)
		{
		}
		#endregion

		#region Project specific events
		internal String LastEditingPosition()
		{
			// Formats "top.line.file", e.g. "39.51.a.cs". Before any edit it is "0.0." because the
			// ints default to 0 and a null name appends nothing. File names may contain dots, so a
			// reader should split only at the first two.
			System.Text.StringBuilder Sb=new System.Text.StringBuilder();
			Sb.Append(lastEditingPosTopLine);
			Sb.Append('.');
			Sb.Append(lastEditingPosLine);
			Sb.Append('.');
			Sb.Append(lastEditingPosFileName);
			return Sb.ToString();
		}

		#endregion
	}
}
