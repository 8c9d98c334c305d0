/*
 * Maps the explorer's editor requests onto the active document through EnvDTE. Each call reads
 * application.ActiveDocument afresh, so requests made after OpenModule or BeginEdit act on the
 * file those methods activated. The private helpers convert 0-based positions to EnvDTE's 1-based
 * ones and back, and choose character or display columns; the public methods are thin wrappers
 * that pick a mode. The bool-returning cursor and selection methods always return true; only
 * IsBufferedModule, GetModuleCode, OpenModule and BeginEdit can return false.
 */
using System;
using System.IO;
using System.Text;
using EnvDTE;

namespace MMXVSClient
{
	/// <summary>
	/// Carries out the explorer's editor requests with EnvDTE. Lines and columns are 0-based here
	/// and 1-based in EnvDTE; the end line of a line range is inclusive. Plain columns are character
	/// offsets, the Virtual variants use display columns. Edits act on the top module, the active
	/// document.
	/// </summary>
	internal class VSEditorInterface
	{
		/// <summary>
		/// The only state; nothing about documents or positions is cached between calls.
		/// </summary>
		private _DTE application;

		internal VSEditorInterface(_DTE AApplication)
		{
			application = AApplication;
		}

		#region Helpers
		private TextDocument TopTextDocument()
		{
			// With no active document, ActiveDocument is null and this throws; only GetTopModule
			// checks for that case.
			return (TextDocument)application.ActiveDocument.Object("TextDocument");
		}

		private TextSelection Selection()
		{
			return TopTextDocument().Selection;
		}

		private EditPoint EditPointAt(int Line, int Column)
		{
			EditPoint point = TopTextDocument().CreateEditPoint(null);
			point.MoveToLineAndOffset(Line + 1, Column + 1);
			return point;
		}

		private static string GetText(TextDocument Document)
		{
			return Document.StartPoint.CreateEditPoint().GetText(Document.EndPoint);
		}

		private Document FindDocument(string FileName)
		{
			// The first open document whose full path matches, ignoring case, wins, so C:\A.pas
			// finds c:\a.pas; no match gives null.
			foreach (Document document in application.Documents)
			{
				if (String.Compare(document.FullName, FileName, true) == 0)
					return document;
			}
			return null;
		}

		private static int ColumnOf(VirtualPoint Point, bool Virtual)
		{
			// With a tab width of 4, a cursor just after a leading tab has LineCharOffset 2 and
			// display column 5, so this returns 1 or 4.
			return (Virtual ? Point.VirtualDisplayColumn : Point.LineCharOffset) - 1;
		}

		private static void MoveTo(TextSelection Selection, int Line, int Column, bool Virtual, bool Extend)
		{
			if (Virtual)
				Selection.MoveToDisplayColumn(Line + 1, Column + 1, Extend);
			else
				Selection.MoveToLineAndOffset(Line + 1, Column + 1, Extend);
		}

		private bool GetCursor(bool Virtual, out int Line, out int Column)
		{
			VirtualPoint point = Selection().ActivePoint;
			Line = point.Line - 1;
			Column = ColumnOf(point, Virtual);
			return true;
		}

		private void SetScroll(int TopLine, int FocusLine, int Column, bool Virtual)
		{
			TextSelection selection = Selection();
			// The cursor moves first because moving it can scroll the pane; TryToShow afterwards
			// leaves TopLine at the top.
			MoveTo(selection, FocusLine, Column, Virtual, false);
			selection.TextPane.TryToShow(EditPointAt(TopLine, 0), vsPaneShowHow.vsPaneShowTop, null);
		}

		private bool GetRect(bool Virtual, out int StartLine, out int StartColumn, out int EndLine, out int EndColumn)
		{
			TextSelection selection = Selection();
			// TopPoint and BottomPoint put the start first whichever way the selection was made.
			StartLine = selection.TopPoint.Line - 1;
			StartColumn = ColumnOf(selection.TopPoint, Virtual);
			EndLine = selection.BottomPoint.Line - 1;
			EndColumn = ColumnOf(selection.BottomPoint, Virtual);
			return true;
		}

		private bool SetRect(bool Virtual, int StartLine, int StartColumn, int EndLine, int EndColumn)
		{
			TextSelection selection = Selection();
			// The first move collapses the selection at the start; the second extends it, leaving
			// the active point at the end.
			MoveTo(selection, StartLine, StartColumn, Virtual, false);
			MoveTo(selection, EndLine, EndColumn, Virtual, true);
			return true;
		}
		#endregion

		#region Reading
		internal string GetTopModule()
		{
			Document document = application.ActiveDocument;
			return document == null ? "" : document.FullName;
		}

		internal bool GetCursorPos(out int Line, out int Column)
		{
			return GetCursor(false, out Line, out Column);
		}

		internal bool GetVirtualCursorPos(out int Line, out int Column)
		{
			return GetCursor(true, out Line, out Column);
		}

		internal bool GetSelRect(out int StartLine, out int StartColumn, out int EndLine, out int EndColumn)
		{
			return GetRect(false, out StartLine, out StartColumn, out EndLine, out EndColumn);
		}

		internal bool GetVirtualSelRect(out int StartLine, out int StartColumn, out int EndLine, out int EndColumn)
		{
			return GetRect(true, out StartLine, out StartColumn, out EndLine, out EndColumn);
		}

		internal string GetSelText()
		{
			return Selection().Text;
		}

		internal string GetCodeLines(int StartLine, int EndLine)
		{
			return TopTextDocument().CreateEditPoint(null).GetLines(StartLine + 1, EndLine + 2);
		}

		internal bool IsBufferedModule(string FileName)
		{
			return FindDocument(FileName) != null;
		}

		/// <summary>
		/// An open file gives the IDE's buffer, a closed one the file on disk.
		/// </summary>
		internal bool GetModuleCode(string FileName, out string Code)
		{
			Document document = FindDocument(FileName);
			if (document != null)
			{
				Code = GetText((TextDocument)document.Object("TextDocument"));
				return true;
			}
			if (File.Exists(FileName))
			{
				Code = File.ReadAllText(FileName);
				return true;
			}
			// If the file is neither open nor on disk, Code is empty and the result is false.
			Code = "";
			return false;
		}

		/// <summary>
		/// The IDE's TextEditor properties of the language, one Name=Value line each.
		/// </summary>
		internal string GetEditorOptions(string Language)
		{
			StringBuilder result = new StringBuilder();
			foreach (Property property in application.get_Properties("TextEditor", Language))
			{
				// Value is an object appended through its ToString, giving lines such as
				// TabSize=4.
				result.Append(property.Name).Append('=').Append(property.Value).Append('\n');
			}
			return result.ToString();
		}
		#endregion

		#region Moving
		internal void SetCursorPos(int Line, int Column)
		{
			MoveTo(Selection(), Line, Column, false, false);
		}

		internal void SetVirtualCursorPos(int Line, int Column)
		{
			MoveTo(Selection(), Line, Column, true, false);
		}

		internal void SetScrollPos(int TopLine, int FocusLine, int Column)
		{
			SetScroll(TopLine, FocusLine, Column, false);
		}

		internal void SetVirtualScrollPos(int TopLine, int FocusLine, int Column)
		{
			SetScroll(TopLine, FocusLine, Column, true);
		}

		internal bool SetSelRect(int StartLine, int StartColumn, int EndLine, int EndColumn)
		{
			return SetRect(false, StartLine, StartColumn, EndLine, EndColumn);
		}

		internal bool SetVirtualSelRect(int StartLine, int StartColumn, int EndLine, int EndColumn)
		{
			return SetRect(true, StartLine, StartColumn, EndLine, EndColumn);
		}

		internal void SelectLines(int StartLine, int EndLine)
		{
			TextSelection selection = Selection();
			// Starting at column 1 and extending to the end of EndLine selects whole lines,
			// without the last line break.
			selection.MoveToLineAndOffset(StartLine + 1, 1, false);
			selection.MoveToLineAndOffset(EndLine + 1, 1, true);
			selection.EndOfLine(true);
		}

		/// <summary>
		/// Opens the file in a text view and makes it the top module.
		/// </summary>
		internal bool OpenModule(string FileName)
		{
			Window window = application.ItemOperations.OpenFile(FileName, Constants.vsViewKindTextView);
			// The window is activated so it becomes the ActiveDocument the other methods use.
			if (window == null)
				return false;
			window.Activate();
			return true;
		}

		internal void CloseCurModule()
		{
			application.ActiveDocument.Close(vsSaveChanges.vsSaveChangesPrompt);
		}

		internal void FocusEditor()
		{
			application.ActiveDocument.Activate();
		}

		/// <summary>
		/// EnvDTE's bookmarks carry no number, so BookmarkID is not kept.
		/// </summary>
		internal void DropBookMark(int LineNr, int BookmarkID)
		{
			EditPointAt(LineNr, 0).SetBookmark();
		}

		/// <summary>
		/// Nothing to do: EnvDTE reads and writes the IDE's buffer itself.
		/// </summary>
		internal void ForceSynchronization()
		{
		}
		#endregion

		#region Editing
		/// <summary>
		/// Makes the file the top module and returns its text; a read-only file is refused unless
		/// AllowReadOnly.
		/// </summary>
		internal bool BeginEdit(bool AllowReadOnly, string FileName, out string Code)
		{
			// Code is assigned first so every early return still sets the out parameter.
			Code = "";
			if (!OpenModule(FileName))
				return false;
			// This runs after OpenModule, so ActiveDocument is the file just opened.
			if (application.ActiveDocument.ReadOnly && !AllowReadOnly)
				return false;
			Code = GetText(TopTextDocument());
			return true;
		}

		internal void InsertLines(int InsPos, string Code)
		{
			// The text goes at the start of line InsPos, before that line's text, so Code needs
			// its own trailing line break to stay a separate line.
			EditPointAt(InsPos, 0).Insert(Code);
		}

		internal void DeleteLines(int StartLine, int Count)
		{
			EditPoint start = EditPointAt(StartLine, 0);
			EditPoint end = EditPointAt(StartLine + Count - 1, 0);
			end.EndOfLine();
			end.CharRight(1);
			start.Delete(end);
		}

		internal void InsertText(int Line, int Column, string Text)
		{
			EditPointAt(Line, Column).Insert(Text);
		}

		internal void ReplaceCode(string Code)
		{
			TextDocument document = TopTextDocument();
			// Replaces the whole text in one call; vsEPReplaceTextKeepMarkers asks EnvDTE to keep
			// text markers, such as the bookmarks DropBookMark sets.
			document.StartPoint.CreateEditPoint().ReplaceText(document.EndPoint, Code, (int)vsEPReplaceTextOptions.vsEPReplaceTextKeepMarkers);
		}

		internal void CopySelection()
		{
			// Copy, Cut and Paste act on the active document's current selection and the system
			// clipboard.
			Selection().Copy();
		}

		internal void CutSelection()
		{
			Selection().Cut();
		}

		internal void PasteSelection()
		{
			Selection().Paste();
		}
		#endregion
	}
}
