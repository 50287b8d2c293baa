// A stand-in for Microsoft Word (Microsoft.Office.Interop.Word), which is not on these machines.
// It has only the members Converter.convertDoc and wordReplace call and treats a document as its
// text, read and written as UTF-8.
using System.IO;
using System.Text;

namespace Microsoft.Office.Interop.Word
{
	public enum WdSaveFormat { wdFormatRTF = 6 }
	public enum WdReplace { wdReplaceAll = 2 }

	public class ApplicationClass
	{
		public bool Visible;
		public Documents Documents;
		public Selection Selection = new Selection();
		public ApplicationClass() { Documents = new Documents(this); }
		/// <summary>
		/// Does nothing in this stub, unlike Word, whose Quit ends the Word application.
		/// </summary>
		public void Quit(ref object SaveChanges, ref object OriginalFormat, ref object RouteDocument) { }
	}

	public class Documents
	{
		ApplicationClass app;
		internal Documents(ApplicationClass app) { this.app = app; }
		public Document Open(ref object FileName, ref object ConfirmConversions, ref object ReadOnly,
			ref object AddToRecentFiles, ref object PasswordDocument, ref object PasswordTemplate,
			ref object Revert, ref object WritePasswordDocument, ref object WritePasswordTemplate,
			ref object Format, ref object Encoding, ref object Visible, ref object OpenAndRepair,
			ref object DocumentDirection, ref object NoEncodingDialog, ref object XMLTransform)
		{
			// As in Word, each paragraph ends with '\r' inside the document.
			string text = File.ReadAllText((string)FileName, System.Text.Encoding.UTF8);
			// The file is read as UTF-8 text whatever its format, unlike Word, which opens a .doc
			// by its own format.
			Document d = new Document(app, text.Replace("\r\n", "\r").Replace('\n', '\r'));
			d.Activate();
			return d;
		}
	}

	public class Document
	{
		internal ApplicationClass app;
		internal string text;
		internal Document(ApplicationClass app, string text) { this.app = app; this.text = text; }
		// The selection starts as an insertion point at the top of the document.
		public void Activate() { app.Selection.Set(this, 0, 0); }
		public Range Content { get { return new Range(this, 0, text.Length); } }
		public Range Range(ref object Start, ref object End) { return new Range(this, (int)Start, (int)End); }
		public void SaveAs(ref object FileName, ref object FileFormat, ref object LockComments,
			ref object Password, ref object AddToRecentFiles, ref object WritePassword,
			ref object ReadOnlyRecommended, ref object EmbedTrueTypeFonts, ref object SaveNativePictureFormat,
			ref object SaveFormsData, ref object SaveAsAOCELetter, ref object Encoding,
			ref object InsertLineBreaks, ref object AllowSubstitutions, ref object LineEnding,
			ref object AddBiDiMarks)
		{
			// FileFormat and all other options are ignored: plain UTF-8 text is written with the
			// platform's line ends, while Word with wdFormatRTF writes an RTF file.
			File.WriteAllText((string)FileName, text.Replace("\r", System.Environment.NewLine), new UTF8Encoding(false));
		}
		public void Close(ref object SaveChanges, ref object OriginalFormat, ref object RouteDocument) { }
	}

	public class Range
	{
		Document doc;
		public int Start, End;
		internal Range(Document doc, int start, int end) { this.doc = doc; Start = start; End = end; }
		public void Select() { doc.app.Selection.Set(doc, Start, End); }
	}

	public class Selection
	{
		Document doc;
		int start, end;
		public Find Find;
		public Selection() { Find = new Find(this); }
		internal void Set(Document d, int s, int e) { doc = d; start = s; end = e; }
		internal Document Doc { get { return doc; } }
		public string Text { get { return doc.text.Substring(start, end - start); } }
		// Puts the clipboard's text in place of the selection and leaves the caret after it.
		public void Paste()
		{
			string clip = System.Windows.Forms.Clipboard.GetText();
			doc.text = doc.text.Substring(0, start) + clip + doc.text.Substring(end);
			start = end = start + clip.Length;
		}
	}

	public class Replacement
	{
		public string Text;
		public void ClearFormatting() { }
	}

	public class Find
	{
		Selection sel;
		public string Text;
		public Replacement Replacement = new Replacement();
		internal Find(Selection sel) { this.sel = sel; }
		public void ClearFormatting() { }
		// Only wdReplaceAll does anything: every occurrence in the document is replaced.
		public bool Execute(ref object FindText, ref object MatchCase, ref object MatchWholeWord,
			ref object MatchWildcards, ref object MatchSoundsLike, ref object MatchAllWordForms,
			ref object Forward, ref object Wrap, ref object Format, ref object ReplaceWith,
			ref object Replace, ref object MatchKashida, ref object MatchDiacritics,
			ref object MatchAlefHamza, ref object MatchControl)
		{
			Document d = sel.Doc;
			// FindText and the match options are ignored. The search uses the Text field, ordinal
			// and case-sensitive, whereas Word searches for FindText when it is given.
			bool found = d.text.IndexOf(Text, System.StringComparison.Ordinal) >= 0;
			if (found && Replace is WdReplace && (WdReplace)Replace == WdReplace.wdReplaceAll)
				d.text = d.text.Replace(Text, Replacement.Text);
			return found;
		}
	}
}
