using System.IO;
using System.Text;
using System.Windows.Forms;
using Xunit;

public class ConverterTests
{
	/// <summary>
	/// xUnit builds a new instance of this class for each fact, so every fact gets its own folder
	/// and converter.
	/// </summary>
	readonly string dir = TestSupport.NewDir();
	readonly Converter conv;

	public ConverterTests()
	{
		conv = new Converter("ئايلاندۇرۇش", TestSupport.NewMainWindow(), true);
	}

	/// <summary>
	/// Lets a test write single-byte Latin-1 ULY text as well as UTF-8, and returns the full path.
	/// </summary>
	string write(string name, string text, Encoding enc)
	{
		string f = Path.Combine(dir, name);
		File.WriteAllText(f, text, enc);
		return f;
	}

	// Writes the file, converts it in place as the converter does without a destination, and
	// reads the result.
	string converted(string name, string text, Encoding enc, Converter.SrcEncoding se)
	{
		string f = write(name, text, enc);
		conv.convert(f, se);
		// File.ReadAllText detects a byte order mark and otherwise reads UTF-8, so the expected
		// strings below assume the converter writes one of those.
		return File.ReadAllText(f);
	}

	[Fact]
	public void TextFilesOfEachEncodingBecomeUnicode()
	{
		// ü is one byte in Latin-1. The expected text shows the apostrophe of mes'ul becoming ئ
		// and the comma becoming the Arabic comma.
		Assert.Equal("ئۈرۈمچى شەھىرى، مەسئۇل", converted("Uly.TXT", "Ürümchi shehiri, mes'ul", Encoding.GetEncoding("iso-8859-1"), Converter.SrcEncoding.ULY));
		// U+FE91, U+FE8E and U+FEFB are the initial beh, the final alef and the lam-alef ligature,
		// read back as the four letters of بالا.
		Assert.Equal("بالا", converted("pf.txt", "\uFE91\uFE8E\uFEFB", Encoding.UTF8, Converter.SrcEncoding.PF));
		// Both legacy inputs carry ة for ە and ظ for ئ. They differ only in the last letter of the
		// first word: Alkatip input has ص, while DulDul input already has پ.
		Assert.Equal("مەكتەپ ئالما", converted("ak.txt", "مةكتةص ظالما", Encoding.UTF8, Converter.SrcEncoding.ALKATIP));
		Assert.Equal("مەكتەپ ئالما", converted("dd.txt", "مةكتةپ ظالما", Encoding.UTF8, Converter.SrcEncoding.DULDUL));
	}

	[Fact]
	public void UlyTextBetweenTheDelimitersOfTheSettingsStaysAsWritten()
	{
		RTB main = TestSupport.NewMainWindow();
		// The delimiters go into the settings and applySettings runs before the converter is
		// built. The bracketed text then loses its brackets and stays Latin.
		main.mySettings.begdelim = '[';
		main.mySettings.enddelim = ']';
		TestSupport.Call(main, "applySettings");
		string f = write("delim.txt", "[abc] kitab", Encoding.GetEncoding("iso-8859-1"));
		new Converter("ئايلاندۇرۇش", main, true).convert(f, Converter.SrcEncoding.ULY);
		Assert.Equal("abc كىتاب", File.ReadAllText(f));
	}

	[Fact]
	public void HtmlKeepsItsMarkup()
	{
		Assert.Equal("<p class=\"a\">مەكتەپ</p>", converted("ak.html", "<p class=\"a\">مةكتةص</p>", Encoding.UTF8, Converter.SrcEncoding.ALKATIP));
		Assert.Equal("<p class=\"a\">بالا مېنىڭ</p>", converted("uly.htm", "<p class=\"a\">bala m&eacute;ning</p>", Encoding.UTF8, Converter.SrcEncoding.ULY));
	}

	[Fact]
	public void HtmlReferencesWithoutTheirSemicolonOrTooLargeStayAsWritten()
	{
		// Without the closing ';' neither reference is decoded, yet the Arabic word between them
		// is still converted.
		Assert.Equal("<p>&#1577 مەكتەپ &#x629</p>", converted("ref.html", "<p>&#1577 مةكتةص &#x629</p>", Encoding.UTF8, Converter.SrcEncoding.ALKATIP));
		// A decimal reference too large for a character stays as written instead of stopping the
		// conversion.
		Assert.Equal("<p>&#99999999999; مەكتەپ</p>", converted("big.html", "<p>&#99999999999; مةكتةص</p>", Encoding.UTF8, Converter.SrcEncoding.ALKATIP));
	}

	[Fact]
	public void TagReplacementsKeepTheTagAroundThem()
	{
		ConverterOptionHolder oh = new ConverterOptionHolder();
		// reps maps a string to its replacement. The holder is put into the private field oh, so
		// the converter uses it for this conversion.
		oh.reps["10pt"] = "14pt";
		TestSupport.Set(conv, "oh", oh);
		Assert.Equal("<span style=\"font-size:14pt\">مەكتەپ</span>", converted("tag.html", "<span style=\"font-size:10pt\">مةكتةص</span>", Encoding.UTF8, Converter.SrcEncoding.ALKATIP));
	}

	[Fact]
	public void RtfFilesAreWrittenAsRtfThatReadsBack()
	{
		string f = write("ak.rtf", @"{\rtf1\ansi{\fonttbl{\f0 Arial;}}\f0 \u1605?\u1577?\u1603?\u1578?\u1577?\u1589?2 \u1592?\u1575?\u1604?\u1605?\u1575?}", Encoding.ASCII);
		conv.convert(f, Converter.SrcEncoding.ALKATIP);
		RichTextBox box = new RichTextBox();
		box.LoadFile(f, RichTextBoxStreamType.RichText);
		Assert.Equal("مەكتەپ2 ئالما", box.Text.TrimEnd());
	}

	[Fact]
	public void WordDocumentsGoThroughWord()
	{
		Assert.Equal("مەكتەپ \uFDF2", converted("ak.doc", "مةكتةص الله", Encoding.UTF8, Converter.SrcEncoding.ALKATIP));
		Assert.Equal("يۇلغۇن", converted("uly.doc", "yulghun", Encoding.UTF8, Converter.SrcEncoding.ULY).Trim());
	}

	/// <summary>
	/// Fills the source and destination boxes, selects Alkatip or leaves it unchecked, runs the
	/// button handler directly and returns the info box text, where refusals appear.
	/// </summary>
	static string convertClicked(Converter conv, string source, string dest, bool withEncoding)
	{
		TestSupport.Get<RichTextBox>(conv, "tbSource").Text = source;
		TestSupport.Get<RichTextBox>(conv, "tbDest").Text = dest;
		TestSupport.Get<RadioButton>(conv, "rbAlkatip").Checked = withEncoding;
		TestSupport.Call(conv, "bConvert_Click", null, null);
		return TestSupport.Get<RichTextBox>(conv, "rtbInfo").Text;
	}

	[Fact]
	public void ConvertRefusesWithoutEncodingOrWithAnotherType()
	{
		string src = write("a.txt", "مةكتةص", Encoding.UTF8);
		// With no encoding chosen the handler only asks for one. A .html destination for a .txt
		// source is refused, and neither file is changed.
		Assert.Equal("مەنبە كود شەكلىنى تاللاڭ!", convertClicked(conv, src, "", false));
		Assert.StartsWith("ھۆججەتلەرنىڭ تىپى ئوخشاش بولۇشى كېرەك.", convertClicked(conv, src, Path.Combine(dir, "b.html"), true));
		Assert.Equal("مةكتةص", File.ReadAllText(src));
		Assert.False(File.Exists(Path.Combine(dir, "b.html")));
	}

	[Fact]
	public void AnEmptyPathInTheSourceListIsSkipped()
	{
		string src = write("a.txt", "مةكتةص", Encoding.UTF8);
		TestSupport.CloseNextMessageBox();
		// The two ';' add two empty paths after the real one. The message box closed beforehand
		// appears during this call and would otherwise block it.
		convertClicked(conv, src + ";;", "", true);
		Assert.Equal("مەكتەپ", File.ReadAllText(src));
	}

	[Fact]
	public void FolderOfOneFileIsConvertedInPlace()
	{
		// This converter is built with false, but with one source file and no destination the
		// result still lands in the source file.
		Converter folder = new Converter("ئايلاندۇرۇش", TestSupport.NewMainWindow(), false);
		string src = write("a.txt", "مةكتةص", Encoding.UTF8);
		TestSupport.CloseNextMessageBox();
		convertClicked(folder, src, "", true);
		Assert.Equal("مەكتەپ", File.ReadAllText(src));
	}
}
