/*
 * Checks the editor calls that the explorer makes through the IMMXVSClient it was connected with,
 * against the stub editor's 1-based lines and offsets. The client counts lines and columns from 0.
 * Plain calls count characters, so a tab is one, and the Virtual calls count display columns,
 * where a tab spans four here. Each test opens or creates files through Host, moves or edits
 * through the client, and compares the stub document's selection, pane, bookmarks and text.
 * Failing calls must log an error to the output pane and answer with empty values.
 */
using System.IO;
using BrilaVia;
using Xunit;

namespace Tests
{
	/// <summary>The explorer's calls into the editor, 0-based, through the client it was connected with.</summary>
	public class EditorTests
	{
		const string Code = "class A\n{\n\tint x = 1;\n\tint y = 2;\n}";

		/// <summary>
		/// Returns the success flag as 1 or 0 followed by the 0-based line and column.
		/// </summary>
		static int[] Cursor(IMMXVSClient Client, bool Virtual = false)
		{
			int line, column;
			bool ok = Virtual ? Client.GetVirtualCursorPos(out line, out column) : Client.GetCursorPos(out line, out column);
			return new[] { ok ? 1 : 0, line, column };
		}

		static int[] Rect(IMMXVSClient Client, bool Virtual = false)
		{
			int startLine, startColumn, endLine, endColumn;
			if (Virtual)
				Client.GetVirtualSelRect(out startLine, out startColumn, out endLine, out endColumn);
			else
				Client.GetSelRect(out startLine, out startColumn, out endLine, out endColumn);
			return new[] { startLine, startColumn, endLine, endColumn };
		}

		[Fact]
		public void ReadTheEditor()
		{
			using (Host host = new Host())
			{
				string path = host.NewFile("a.cs", Code);
				Stubs.TextSelection selection = host.Open(path).TextDocument.Selection;
				IMMXVSClient client = host.Explorer.Client;
				selection.MoveToLineAndOffset(3, 2, false);
				selection.MoveToLineAndOffset(4, 5, true);

				Assert.Equal(path, client.GetTopModule());
				Assert.Equal(new[] { 1, 3, 4 }, Cursor(client));
				Assert.Equal(new[] { 2, 1, 3, 4 }, Rect(client));
				Assert.Equal("int x = 1;\n\tint", client.GetSelText());
				// GetCodeLines takes 0-based lines, both inclusive, joined without a final
				// newline.
				Assert.Equal("{\n\tint x = 1;", client.GetCodeLines(1, 2));
				string code;
				Assert.True(client.GetModuleCode(path, out code));
				Assert.Equal(Code, code);
				Assert.True(client.IsBufferedModule(path));
				Assert.False(client.IsBufferedModule(host.NewFile("b.cs", "")));
			}
		}

		[Fact]
		public void MoveInTheEditor()
		{
			using (Host host = new Host())
			{
				string path = host.NewFile("a.cs", Code), other = host.NewFile("b.cs", "class B {}");
				Stubs.TextDocument document = host.Open(path).TextDocument;
				IMMXVSClient client = host.Explorer.Client;

				client.SetCursorPos(3, 2);
				Assert.Equal(new[] { 4, 3 }, new[] { document.Selection.ActivePoint.Line, document.Selection.ActivePoint.LineCharOffset });
				client.SetScrollPos(2, 4, 0);
				Assert.Equal(3, document.Selection.TextPane.StartPoint.Line);
				Assert.Equal(new[] { 1, 4, 0 }, Cursor(client));
				Assert.True(client.SetSelRect(0, 6, 1, 1));
				Assert.Equal("A\n{", client.GetSelText());
				client.SelectLines(2, 3);
				Assert.Equal("\tint x = 1;\n\tint y = 2;", client.GetSelText());
				client.DropBookMark(4, 1);
				Assert.Contains(5, document.Bookmarks);

				Assert.True(client.OpenModule(other));
				Assert.Equal(other, client.GetTopModule());
				client.CloseCurModule();
				Assert.Equal(path, client.GetTopModule());
				Assert.False(client.IsBufferedModule(other));
				host.Window("MM Code Explorer").SetFocus();
				client.FocusEditor();
				Assert.Same(document.Parent.Window, host.Dte.ActiveWindow);
			}
		}

		[Fact]
		public void EditCode()
		{
			using (Host host = new Host())
			{
				string path = host.NewFile("a.cs", Code);
				IMMXVSClient client = host.Explorer.Client;
				string code;
				Assert.True(client.BeginEdit(false, path, out code));
				Assert.Equal(Code, code);
				Stubs.TextDocument document = host.Dte.ActiveDocument.TextDocument;

				client.InsertLines(2, "\t// x\n");
				client.InsertText(0, 7, " : B");
				client.DeleteLines(4, 1);
				Assert.Equal("class A : B\n{\n\t// x\n\tint x = 1;\n}", document.Text);

				client.SelectLines(3, 3);
				client.CopySelection();
				// Copied lines carry no final newline, so pasting after "{" joins the line without
				// a break.
				client.SetCursorPos(1, 1);
				client.PasteSelection();
				Assert.Equal("class A : B\n{\tint x = 1;\n\t// x\n\tint x = 1;\n}", document.Text);
				client.SelectLines(2, 2);
				client.CutSelection();
				Assert.Equal("class A : B\n{\tint x = 1;\n\n\tint x = 1;\n}", document.Text);

				client.ReplaceCode("class C\n{\n}");
				Assert.Equal("class C\n{\n}", document.Text);
			}
		}

		[Fact]
		public void Columns_PlainCountsCharactersVirtualCountsDisplayColumns()
		{
			using (Host host = new Host())
			{
				host.Open(host.NewFile("a.cs", Code));
				IMMXVSClient client = host.Explorer.Client;

				client.SetCursorPos(2, 1);
				Assert.Equal(new[] { 1, 2, 4 }, Cursor(client, true));
				// Display column 2 falls inside the tab, so the character column goes back to 0,
				// before the tab.
				client.SetVirtualCursorPos(2, 2);
				Assert.Equal(new[] { 1, 2, 0 }, Cursor(client));
				// "class A" has 7 characters, so column 10 keeps 3 columns of virtual space.
				client.SetVirtualCursorPos(0, 10);
				Assert.Equal(new[] { 1, 0, 7 }, Cursor(client));
				Assert.Equal(new[] { 1, 0, 10 }, Cursor(client, true));

				Assert.True(client.SetVirtualSelRect(2, 4, 3, 8));
				Assert.Equal(new[] { 2, 4, 3, 8 }, Rect(client, true));
				// Display column 8 on "\tint y = 2;" is the sixth character (tab, i, n, t, space),
				// giving 5.
				Assert.Equal(new[] { 2, 1, 3, 5 }, Rect(client));
				client.SetVirtualScrollPos(1, 3, 12);
				Assert.Equal(new[] { 1, 3, 12 }, Cursor(client, true));
			}
		}

		[Fact]
		public void GetModuleCode_FromTheBufferFromDiskOrNone()
		{
			using (Host host = new Host())
			{
				string open = host.NewFile("a.cs", Code), closed = host.NewFile("b.cs", "class B {}");
				host.Open(open);
				IMMXVSClient client = host.Explorer.Client;
				// The unsaved insert must show in the code read from the buffer.
				client.InsertText(0, 0, "public ");
				string code;

				Assert.True(client.GetModuleCode(open, out code));
				Assert.StartsWith("public class A", code);
				Assert.True(client.GetModuleCode(closed, out code));
				Assert.Equal("class B {}", code);
				Assert.False(client.GetModuleCode(closed + ".missing", out code));
				Assert.Equal("", code);
			}
		}

		[Fact]
		public void BeginEdit_RefusesReadOnlyFilesUnlessAllowed()
		{
			using (Host host = new Host())
			{
				string path = host.NewFile("a.cs", Code);
				File.SetAttributes(path, FileAttributes.ReadOnly);
				IMMXVSClient client = host.Explorer.Client;
				string code;

				Assert.False(client.BeginEdit(false, path, out code));
				Assert.Equal("", code);
				Assert.True(client.BeginEdit(true, path, out code));
				Assert.Equal(Code, code);
				// The attribute is reset because Directory.Delete in Dispose cannot remove a
				// read-only file.
				File.SetAttributes(path, FileAttributes.Normal);
			}
		}

		[Fact]
		public void Errors_AreLoggedAndAnsweredEmpty()
		{
			using (Host host = new Host())
			{
				IMMXVSClient client = host.Explorer.Client;
				// With no document open the call fails: it returns zeros, logs the error and
				// activates the pane.
				Assert.Equal(new[] { 0, 0, 0 }, Cursor(client));
				Assert.Contains("Error in GetCursorPos:", host.Pane.Text);
				Assert.True(host.Pane.Active);

				host.Open(host.NewFile("a.cs", Code));
				Assert.Equal("", client.GetCodeLines(4, 9));
				Assert.Contains("Error in GetCodeLines:", host.Pane.Text);
				Assert.False(client.SetSelRect(0, 0, 9, 0));
				Assert.Contains("Error in SetSelRect:", host.Pane.Text);
			}
		}

		[Fact]
		public void LastEditingPosition_FollowsTheEdit()
		{
			using (Host host = new Host())
			{
				string path = host.NewFile("a.cs", Code);
				host.Open(path);
				IMMXVSClient client = host.Explorer.Client;
				client.SetScrollPos(1, 1, 0);
				client.InsertLines(3, "\n\n");
				Assert.Equal("1.5." + path, client.GetClientData(4));
			}
		}
	}
}
