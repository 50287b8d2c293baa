using System.IO;
using System.Text;
using System.Windows.Forms;
using Xunit;

public class ConverterTests
{
	readonly string dir = TestSupport.NewDir().ToLower();
	readonly Converter conv;

	public ConverterTests()
	{
		conv = new Converter("ئايلاندۇرۇش", TestSupport.NewMainWindow(), true);
	}

	string write(string name, string text, Encoding enc)
	{
		string f = Path.Combine(dir, name);
		File.WriteAllText(f, text, enc);
		return f;
	}

	[Fact]
	public void TextFilesOfEachEncodingBecomeUnicode()
	{
		string uly = write("uly.txt", "Ürümchi shehiri, mes'ul", Encoding.GetEncoding("iso-8859-1"));
		string pf = write("pf.txt", "\uFE91\uFE8E\uFEFB", Encoding.UTF8);
		string ak = write("ak.txt", "مةكتةص ظالما", Encoding.UTF8);
		string dd = write("dd.txt", "مةكتةپ ظالما", Encoding.UTF8);
		conv.convert(uly, Converter.SrcEncoding.ULY);
		conv.convert(pf, Converter.SrcEncoding.PF);
		conv.convert(ak, Converter.SrcEncoding.ALKATIP);
		conv.convert(dd, Converter.SrcEncoding.DULDUL);
		Assert.Equal("ئۈرۈمچى شەھىرى، مەسئۇل", File.ReadAllText(uly));
		Assert.Equal("بالا", File.ReadAllText(pf));
		Assert.Equal("مەكتەپ ئالما", File.ReadAllText(ak));
		Assert.Equal("مەكتەپ ئالما", File.ReadAllText(dd));
	}

	[Fact]
	public void HtmlKeepsItsMarkup()
	{
		string ak = write("ak.html", "<p class=\"a\">مةكتةص</p>", Encoding.UTF8);
		string uly = write("uly.htm", "<p class=\"a\">bala</p>", Encoding.UTF8);
		conv.convert(ak, Converter.SrcEncoding.ALKATIP);
		conv.convert(uly, Converter.SrcEncoding.ULY);
		Assert.Equal("<p class=\"a\">مەكتەپ</p>", File.ReadAllText(ak));
		Assert.Equal("<p class=\"a\">بالا</p>", File.ReadAllText(uly));
	}

	[Fact]
	public void WordDocumentsGoThroughWord()
	{
		string ak = write("ak.doc", "مةكتةص الله", Encoding.UTF8);
		string uly = write("uly.doc", "yulghun", Encoding.UTF8);
		conv.convert(ak, Converter.SrcEncoding.ALKATIP);
		conv.convert(uly, Converter.SrcEncoding.ULY);
		Assert.Equal("مەكتەپ \uFDF2", File.ReadAllText(ak));
		Assert.Equal("يۇلغۇن", File.ReadAllText(uly).Trim());
	}

	string convertClicked(string source, string dest, bool withEncoding)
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
		Assert.Equal("مەنبە كود شەكلىنى تاللاڭ!", convertClicked(src, "", false));
		Assert.StartsWith("ھۆججەتلەرنىڭ تىپى ئوخشاش بولۇشى كېرەك.", convertClicked(src, Path.Combine(dir, "b.html"), true));
		Assert.Equal("مةكتةص", File.ReadAllText(src));
		Assert.False(File.Exists(Path.Combine(dir, "b.html")));
	}
}
