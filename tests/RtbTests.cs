/*
 * Tests the editor window RTB and its text box: saving and reopening text, HTML and PDF export,
 * find, and key input. Each test gets a new window and its own folder. Private members are driven
 * by name through TestSupport.
 */
using System.Diagnostics;
using System.IO;
using System.Windows.Forms;
using Xunit;

public class RtbTests
{
	readonly string dir = TestSupport.NewDir();
	readonly RTB main = TestSupport.NewMainWindow();

	[Fact]
	public void SavedTextReopensInANewTabAndIsRecentAfterRestart()
	{
		string f = Path.Combine(dir, "a.txt");
		main.rtb.Text = "بىز ياخشى";
		Assert.True(main.rtb.SaveAsText(f));
		// With 1 as the second argument the file opens beside the current tab, as the tab count of
		// 2 shows.
		TestSupport.Call(main, "openFile", f, 1);
		Assert.Equal("بىز ياخشى", main.rtb.Text.TrimEnd());
		Assert.Equal(2, TestSupport.Get<TabControl>(main, "tabs").TabCount);
		// The window is shown and then closed, after which a new window reads the saved file as
		// its first recent entry.
		main.Show();
		main.Close();
		Assert.Equal(f, TestSupport.NewMainWindow().mySettings.recentFiles[0]);
	}

	[Fact]
	public void HtmlIsSavedInTheChosenMode()
	{
		// With the extension .page, plain text saves without the question about HTML tags that the
		// .html name raises in the next test.
		string f = Path.Combine(dir, "a.page");
		main.rtb.Text = "بالا A";
		// NCRBasic writes Arabic letters as decimal references and leaves the Latin A alone. PF
		// below writes the same word in presentation forms.
		main.rtb.smode = CustomRichTextBox.SaveMode.NCRBasic;
		Assert.True(main.rtb.SaveAsHtml(f));
		Assert.Equal("&#1576;&#1575;&#1604;&#1575; A", File.ReadAllText(f).TrimEnd());
		main.rtb.smode = CustomRichTextBox.SaveMode.PF;
		Assert.True(main.rtb.SaveAsHtml(f));
		Assert.Equal("\uFE91\uFE8E\uFEFB A", File.ReadAllText(f).TrimEnd());
	}

	[Fact]
	public void APageWithoutItsTagsAsksWhetherToAddThem()
	{
		main.rtb.Text = "بالا";
		TestSupport.CloseNextMessageBox();
		// Closing the question unanswered makes SaveAsHtml return false.
		Assert.False(main.rtb.SaveAsHtml(Path.Combine(dir, "a.html")));
		Assert.Equal("HTML بەلگىلىرى تېپىلمىدى، قوشۇپ قويايمۇ؟", TestSupport.LastMessage);
	}

	[Fact]
	public void ExportedPageHoldsTheTextWithItsMarkupEscaped()
	{
		main.rtb.Text = "بالا & <b>";
		string page = main.rtb.getHtml();
		Assert.Contains("بالا &amp; &lt;b&gt;", page);
		// The blank line must not drop the word after it from the page.
		main.rtb.Text = "بالا\n\nئالما";
		Assert.Contains("ئالما", main.rtb.getHtml());
	}

	[Fact]
	public void ExportedPageKeepsTheColourOfAUyghurWord()
	{
		main.rtb.Text = "بىز بالا";
		// Start 4, length 4 is the second word: بىز is 3 characters plus a space.
		main.rtb.Select(4, 4);
		main.rtb.SelectionColor = System.Drawing.Color.Red;
		Assert.Contains("<font color=\"#FF0000\">بالا", main.rtb.getHtml());
	}

	[Fact]
	public void PdfIsSavedAndAFailedOneIsNotReportedAsSaved()
	{
		// The font where the README's start puts it, under both of its names.
		Directory.CreateDirectory("C:/windows/fonts");
		File.Copy("/usr/share/fonts/truetype/fonts-ukij-uyghur/UKIJEkran.ttf", "C:/windows/fonts/AlpEkran.ttf", true);
		// On Linux '\' is an ordinary file name character, so the link makes the font reachable
		// under the backslash name as well as the slash path.
		Process.Start(new ProcessStartInfo("ln", @"-sf C:/windows/fonts/AlpEkran.ttf C:\\windows\\fonts\\AlpEkran.ttf") { UseShellExecute = false }).WaitForExit();
		Assert.True(File.Exists(@"C:\windows\fonts\AlpEkran.ttf"));
		main.rtb.Text = "بالا";
		Assert.True(main.rtb.SaveAsPDF(Path.Combine(dir, "a.pdf"), new ToolStripProgressBar()));
		Assert.StartsWith("%PDF", File.ReadAllText(Path.Combine(dir, "a.pdf")));
		// Two paragraphs with an empty line between them must also export.
		main.rtb.Text = "بالا\n\nبالا";
		Assert.True(main.rtb.SaveAsPDF(Path.Combine(dir, "b.pdf"), new ToolStripProgressBar()));
		// A folder's name cannot be opened as a file.
		TestSupport.CloseNextMessageBox();
		Assert.False(main.rtb.SaveAsPDF(dir, new ToolStripProgressBar()));
	}

	/// <summary>
	/// Sets the search text and direction in the window's private fields, then runs its findNext
	/// directly.
	/// </summary>
	void findNext(string s, bool reverse)
	{
		TestSupport.Set(main, "lastSearched", s);
		TestSupport.Set(main, "findReverse", reverse);
		TestSupport.Call(main, "findNext");
	}

	[Fact]
	public void FindSelectsEachMatchAndReportsAMissingOne()
	{
		main.rtb.Text = "بالا ۋە بالا";
		findNext("بالا", false);
		// Forward from the start gives 0, then 8 (بالا 4, space, ۋە 2, space). Backward returns to
		// 0. A missing word leaves the selection and reports in the status label.
		Assert.Equal(0, main.rtb.SelectionStart);
		findNext("بالا", false);
		Assert.Equal(8, main.rtb.SelectionStart);
		findNext("بالا", true);
		Assert.Equal(0, main.rtb.SelectionStart);
		findNext("كىتاب", false);
		Assert.Equal(0, main.rtb.SelectionStart);
		Assert.Equal("«كىتاب» تېپىلمىدى.", TestSupport.Get<ToolStripStatusLabel>(main, "lStatus").Text);
	}

	void type(string keys)
	{
		// Each character goes through OnKeyPress as if typed, so the current input mode's mapping
		// applies.
		foreach (char c in keys)
			TestSupport.Call(main.rtb, "OnKeyPress", new KeyPressEventArgs(c));
	}

	[Fact]
	public void KeysTypeUyghurLettersAndLatinOnesInEnglishMode()
	{
		// k, h, t, f and b give the five letters of كىتاب, and '_' gives a right-to-left mark
		// (U+200F) followed by '-'.
		type("khtfb_");
		Assert.Equal("كىتاب\u200F-", main.rtb.Text);
		TestSupport.Set(main, "imode", InputMode.English);
		// In English mode the key whose letter is ب types b.
		type("ب");
		Assert.Equal("كىتاب\u200F-b", main.rtb.Text);
	}
}
