/*
 * Tests the spell checker dialog on the main window's text. It selects each unknown word and lists
 * suggestions, and its buttons ignore a word, add it to the custom dictionary or replace it.
 * Handlers are called by name with null arguments. A new window, which reads the dictionary again,
 * checks what was saved.
 */
using System.Linq;
using System.IO;
using System.Windows.Forms;
using Xunit;

public class SpellcheckerTests
{
	readonly RTB main = TestSupport.NewMainWindow();

	Spellchecker check(string text)
	{
		main.rtb.Text = text;
		// The first unknown word is already selected when the constructor returns.
		return new Spellchecker(main, 0);
	}

	void click(Spellchecker sc, string button)
	{
		TestSupport.Call(sc, button, null, null);
	}

	[Fact]
	public void StopsAtEachErrorOffersNearWordsAndAddsToTheCustomDictionary()
	{
		Spellchecker sc = check("بالا كىتابب بالا كىتابب مەكتەپپ ئالماا");
		Assert.Equal("كىتابب", main.rtb.SelectedText);
		Assert.Contains("كىتاب", TestSupport.Get<ListBox>(sc, "lbSuggestions").Items.Cast<object>().Select(o => o.ToString()));
		click(sc, "bIgnore_Click");
		// Ignore skips only this occurrence, so the next stop is the second كىتابب at 17 (بالا 5
		// with its space, كىتابب 7, بالا 5).
		Assert.Equal(17, main.rtb.SelectionStart);
		// After the add, the remaining كىتابب is no longer an error, so the next stop is مەكتەپپ.
		click(sc, "bAdd_Click");
		Assert.Equal("مەكتەپپ", main.rtb.SelectedText);
		TestSupport.Get<RichTextBox>(sc, "rtbReplace").Text = "مەكتەپ";
		click(sc, "bReplace_Click");
		Assert.Equal("بالا كىتابب بالا كىتابب مەكتەپ ئالماا", main.rtb.Text);
		Assert.Contains("كىتابب", File.ReadAllLines(main.custDictFile));
		// A new window reads the custom dictionary file and knows the added word.
		Assert.True(TestSupport.NewMainWindow().dict.ContainsKey("كىتابب"));
	}

	[Fact]
	public void IgnoreAllSkipsEveryOccurrence()
	{
		Spellchecker sc = check("قەلەمم ئالماا قەلەمم ئالماا مەكتەپپ بالا");
		// Ignore All skips the second قەلەمم as well.
		click(sc, "bIgnoreAll_Click");
		Assert.Equal("ئالماا", main.rtb.SelectedText);
		TestSupport.Get<RichTextBox>(sc, "rtbReplace").Text = "ئالما";
		// Replace All changes both ئالماا and moves on to the next unknown word.
		click(sc, "bReplaceAll_Click");
		Assert.Equal("قەلەمم ئالما قەلەمم ئالما مەكتەپپ بالا", main.rtb.Text);
		Assert.Equal("مەكتەپپ", main.rtb.SelectedText);
	}

	[Fact]
	public void DoubleClickingTheListAppliesOnlyASuggestion()
	{
		Spellchecker sc = check("بالا قققق ئالماا بالا");
		TestSupport.CloseNextMessageBox();
		ListBox list = TestSupport.Get<ListBox>(sc, "lbSuggestions");
		// For قققق the list holds one item. Double-clicking it, and double-clicking with nothing
		// selected, both leave the text as it was.
		Assert.Single(list.Items);
		list.SelectedIndex = 0;
		click(sc, "lbSuggestions_DoubleClick");
		list.SelectedIndex = -1;
		click(sc, "lbSuggestions_DoubleClick");
		Assert.Equal("بالا قققق ئالماا بالا", main.rtb.Text);
		click(sc, "bIgnore_Click");
		string first = (string)list.Items[0];
		list.SelectedIndex = 0;
		click(sc, "lbSuggestions_DoubleClick");
		Assert.Equal("بالا قققق " + first + " بالا", main.rtb.Text);
	}

	[Fact]
	public void ACleanDocumentShowsTheNoErrorNote()
	{
		Spellchecker sc = check("بىز ياخشى بالا");
		// In a document without errors, the only thing the list shows is a note in presentation
		// forms.
		Assert.Equal("ﺧﺎﺗﺎﻟﯩﻖ ﺗﯧﭙﯩﻠﻤﯩﺪﻯ.", TestSupport.Get<ListBox>(sc, "lbSuggestions").Items[0]);
	}
}
