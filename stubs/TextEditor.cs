// Stand-in for Visual Studio's text editor (EnvDTE's TextDocument, TextSelection, points and text
// pane), kept to the members the add-in calls. EnvDTE's rules: lines and character offsets count
// from 1, GetLines' end line is exclusive, display columns expand tabs to the language's TabSize,
// and the selection may stand in virtual space past a line's end. Edits raise LineChanged.
using System;
using System.Collections.Generic;
using System.Linq;
using EnvDTE;

namespace Stubs
{
	public class TextDocument : StandIn
	{
		private readonly Document document;
		private readonly string newline;
		internal readonly List<string> lines;
		public readonly SortedSet<int> Bookmarks = new SortedSet<int>();

		public TextDocument(Document Document, string Text) : base(typeof(EnvDTE.TextDocument))
		{
			document = Document;
			newline = Text.Contains("\r\n") ? "\r\n" : "\n";
			lines = Text.Replace("\r\n", "\n").Split('\n').ToList();
			Selection = new TextSelection(this);
			Pane = new TextPane(this);
		}

		public Document Parent { get { return document; } }
		public TextSelection Selection { get; private set; }
		public TextPane Pane { get; private set; }
		public string Text { get { return string.Join(newline, lines); } }
		public EditPoint StartPoint { get { return new EditPoint(this, 1, 1); } }
		public EditPoint EndPoint { get { return new EditPoint(this, lines.Count, lines[lines.Count - 1].Length + 1); } }

		public EditPoint CreateEditPoint(object TextPoint)
		{
			Point point = TextPoint as Point;
			return point == null ? StartPoint : point.CreateEditPoint();
		}

		private int TabSize
		{
			get
			{
				string language = document.FullName.EndsWith(".cs", StringComparison.OrdinalIgnoreCase) ? "CSharp" : "PlainText";
				return Convert.ToInt32(document.Dte.get_Properties("TextEditor", language).Item("TabSize").Value);
			}
		}

		internal int LineLength(int Line) { return lines[Line - 1].Length; }

		internal void Check(int Line, int Offset)
		{
			if (Line < 1 || Line > lines.Count || Offset < 1 || Offset > LineLength(Line) + 1)
				throw new ArgumentException("Value does not fall within the expected range.");
		}

		/// <summary>The display column (from 1) at which the character offset stands.</summary>
		internal int DisplayColumn(int Line, int Offset)
		{
			int column = 0, tab = TabSize;
			foreach (char c in lines[Line - 1].Substring(0, Offset - 1))
				column = c == '\t' ? (column / tab + 1) * tab : column + 1;
			return column + 1;
		}

		/// <summary>
		/// The offset for a display column: inside a tab it stands before the tab; past the line's
		/// end it stands at the end, with the rest as virtual space.
		/// </summary>
		internal int OffsetAt(int Line, int Column, out int Virtual)
		{
			string line = lines[Line - 1];
			int column = 0, tab = TabSize, i = 0;
			for (; i < line.Length; i++)
			{
				int next = line[i] == '\t' ? (column / tab + 1) * tab : column + 1;
				if (next > Column - 1)
					break;
				column = next;
			}
			Virtual = i == line.Length ? Column - 1 - column : 0;
			return i + 1;
		}

		internal string GetText(Point From, Point To)
		{
			Point start = From.CompareTo(To) <= 0 ? From : To, end = start == From ? To : From;
			if (start.Line == end.Line)
				return lines[start.Line - 1].Substring(start.LineCharOffset - 1, end.LineCharOffset - start.LineCharOffset);
			List<string> parts = lines.GetRange(start.Line - 1, end.Line - start.Line + 1);
			parts[0] = parts[0].Substring(start.LineCharOffset - 1);
			parts[parts.Count - 1] = parts[parts.Count - 1].Substring(0, end.LineCharOffset - 1);
			return string.Join(newline, parts);
		}

		internal string GetLines(int Start, int ExclusiveEnd)
		{
			if (Start < 1 || ExclusiveEnd <= Start || ExclusiveEnd > lines.Count + 1)
				throw new ArgumentException("Value does not fall within the expected range.");
			return string.Join(newline, lines.GetRange(Start - 1, ExclusiveEnd - Start));
		}

		/// <summary>Replaces the text between two points and returns the end of the new text.</summary>
		internal EditPoint Replace(Point From, Point To, string Text)
		{
			Point start = From.CompareTo(To) <= 0 ? From : To, end = start == From ? To : From;
			string[] parts = Text.Replace("\r\n", "\n").Split('\n');
			List<string> replacement = parts.ToList();
			replacement[0] = lines[start.Line - 1].Substring(0, start.LineCharOffset - 1) + replacement[0];
			EditPoint after = new EditPoint(this, start.Line + parts.Length - 1, replacement[parts.Length - 1].Length + 1);
			replacement[parts.Length - 1] += lines[end.Line - 1].Substring(end.LineCharOffset - 1);
			lines.RemoveRange(start.Line - 1, end.Line - start.Line + 1);
			lines.InsertRange(start.Line - 1, replacement);
			document.Saved = false;
			Selection.Clamp();
			bool multiLine = parts.Length > 1 || end.Line > start.Line;
			document.Dte.Events.TextEditorEvents.Fire(new EditPoint(this, start.Line, start.LineCharOffset), after,
				multiLine ? (int)vsTextChanged.vsTextChangedMultiLine : 0);
			return after;
		}
	}

	/// <summary>A position: line and character offset from 1, and virtual space past the end.</summary>
	public class Point : StandIn
	{
		protected readonly TextDocument document;
		protected int line, offset, virtualSpace;

		public Point(TextDocument Document, int Line, int Offset, int Virtual, Type Face) : base(Face)
		{
			document = Document;
			line = Line;
			offset = Offset;
			virtualSpace = Virtual;
		}

		public TextDocument Parent { get { return document; } }
		public int Line { get { return line; } }
		public int LineCharOffset { get { return offset; } }
		public int VirtualDisplayColumn { get { return document.DisplayColumn(line, offset) + virtualSpace; } }

		public EditPoint CreateEditPoint() { return new EditPoint(document, line, offset); }

		internal int CompareTo(Point Other)
		{
			return line != Other.line ? line - Other.line : offset != Other.offset ? offset - Other.offset : virtualSpace - Other.virtualSpace;
		}
	}

	public class EditPoint : Point
	{
		public EditPoint(TextDocument Document, int Line, int Offset) : base(Document, Line, Offset, 0, typeof(EnvDTE.EditPoint)) { }

		public void MoveToLineAndOffset(int Line, int Offset)
		{
			document.Check(Line, Offset);
			MoveTo(Line, Offset);
		}

		private void MoveTo(int Line, int Offset)
		{
			line = Line;
			offset = Offset;
		}

		public string GetLines(int Start, int ExclusiveEnd) { return document.GetLines(Start, ExclusiveEnd); }

		public string GetText(object PointOrCount) { return document.GetText(this, Other(PointOrCount)); }

		/// <summary>The point moves to the end of what it inserted.</summary>
		public void Insert(string Text)
		{
			EditPoint after = document.Replace(this, this, Text);
			MoveTo(after.line, after.offset);
		}

		public void Delete(object PointOrCount)
		{
			EditPoint start = document.Replace(this, Other(PointOrCount), "");
			MoveTo(start.Line, start.LineCharOffset);
		}

		/// <summary>
		/// Flags is ignored here, so vsEPReplaceTextOptions such as tab or newline normalization
		/// have no effect, unlike EnvDTE's ReplaceText.
		/// </summary>
		public void ReplaceText(object PointOrCount, string Text, int Flags) { document.Replace(this, Other(PointOrCount), Text); }

		public void EndOfLine() { offset = document.LineLength(line) + 1; }

		/// <summary>A line break counts as one character.</summary>
		public void CharRight(int Count)
		{
			for (; Count > 0; Count--)
			{
				if (offset <= document.LineLength(line))
					offset++;
				else if (line < document.lines.Count)
					MoveTo(line + 1, 1);
			}
		}

		public void SetBookmark() { document.Bookmarks.Add(line); }

		private Point Other(object PointOrCount)
		{
			Point point = PointOrCount as Point;
			if (point != null)
				return point;
			EditPoint end = CreateEditPoint();
			end.CharRight(Convert.ToInt32(PointOrCount));
			return end;
		}
	}

	/// <summary>The caret (active point) and the anchor; either may stand in virtual space.</summary>
	public class TextSelection : StandIn
	{
		private readonly TextDocument document;
		private int line = 1, offset = 1, virtualSpace, anchorLine = 1, anchorOffset = 1, anchorVirtual;

		public TextSelection(TextDocument Document) : base(typeof(EnvDTE.TextSelection)) { document = Document; }

		public Point ActivePoint { get { return new Point(document, line, offset, virtualSpace, typeof(VirtualPoint)); } }
		public Point AnchorPoint { get { return new Point(document, anchorLine, anchorOffset, anchorVirtual, typeof(VirtualPoint)); } }
		public Point TopPoint { get { return ActivePoint.CompareTo(AnchorPoint) <= 0 ? ActivePoint : AnchorPoint; } }
		public Point BottomPoint { get { return ActivePoint.CompareTo(AnchorPoint) <= 0 ? AnchorPoint : ActivePoint; } }
		public TextPane TextPane { get { return document.Pane; } }
		/// <summary>Virtual space adds nothing to the text.</summary>
		public string Text { get { return document.GetText(TopPoint, BottomPoint); } }

		public void MoveToLineAndOffset(int Line, int Offset, bool Extend)
		{
			document.Check(Line, Offset);
			Set(Line, Offset, 0, Extend);
		}

		public void MoveToDisplayColumn(int Line, int Column, bool Extend)
		{
			document.Check(Line, 1);
			int virtualColumns;
			int lineOffset = document.OffsetAt(Line, Column, out virtualColumns);
			Set(Line, lineOffset, virtualColumns, Extend);
		}

		public void EndOfLine(bool Extend) { Set(line, document.LineLength(line) + 1, 0, Extend); }

		public void Copy() { document.Parent.Dte.Clipboard = Text; }

		public void Cut()
		{
			Copy();
			ReplaceSelection("");
		}

		public void Paste() { ReplaceSelection(document.Parent.Dte.Clipboard); }

		private void ReplaceSelection(string Text)
		{
			EditPoint after = document.Replace(TopPoint, BottomPoint, Text);
			Set(after.Line, after.LineCharOffset, 0, false);
		}

		private void Set(int Line, int Offset, int Virtual, bool Extend)
		{
			line = Line;
			offset = Offset;
			virtualSpace = Virtual;
			if (!Extend)
			{
				anchorLine = Line;
				anchorOffset = Offset;
				anchorVirtual = Virtual;
			}
		}

		/// <summary>After an edit both ends are kept inside the text.</summary>
		internal void Clamp()
		{
			line = Math.Min(line, document.lines.Count);
			anchorLine = Math.Min(anchorLine, document.lines.Count);
			offset = Math.Min(offset, document.LineLength(line) + 1);
			anchorOffset = Math.Min(anchorOffset, document.LineLength(anchorLine) + 1);
		}
	}

	public class TextPane : StandIn
	{
		private readonly TextDocument document;
		private int top = 1;

		public TextPane(TextDocument Document) : base(typeof(EnvDTE.TextPane)) { document = Document; }

		/// <summary>The first line shown.</summary>
		public Point StartPoint { get { return new Point(document, top, 1, 0, typeof(TextPoint)); } }

		/// <summary>
		/// Here the pane's first line moves only for vsPaneShowTop or for a point above it, the
		/// third argument is ignored, and the result is always true; EnvDTE's TryToShow also
		/// scrolls down to a point below the visible lines.
		/// </summary>
		public bool TryToShow(Point Point, vsPaneShowHow How, object PointOrCount)
		{
			if (How == vsPaneShowHow.vsPaneShowTop || Point.Line < top)
				top = Point.Line;
			return true;
		}
	}
}
