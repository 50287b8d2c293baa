/*
 * Tests Syntax's conversions between Uyghur scripts and legacy encodings, and its keyboard
 * mapping, as input and output pairs.
 */
using Xunit;

public class SyntaxTests
{
	private readonly Syntax syn = new Syntax();

	[Fact]
	public void UlyToArabic()
	{
		// A word-initial vowel gets ئ, two vowels meeting inside a word (sual) get one between
		// them, an apostrophe becomes one, Latin punctuation becomes Arabic, and Arabic input
		// passes through.
		Assert.Equal("يۇلغۇن", syn.getUyStrFromUKY("yulghun", true));
		Assert.Equal("ئالما", syn.getUyStrFromUKY("alma", true));
		Assert.Equal("سۇئال", syn.getUyStrFromUKY("sual", true));
		Assert.Equal("مەسئۇل ئىنگلىز", syn.getUyStrFromUKY("mes'ul in'gliz", true));
		Assert.Equal("ئۈرۈمچى، شەھەر؟", syn.getUyStrFromUKY("Ürümchi, sheher?", true));
		Assert.Equal("ئالما", syn.getUyStrFromUKY("ئالما", true));
	}

	[Fact]
	public void UlyKeepsDelimitedText()
	{
		// With true the backquoted part is kept and the backquotes dropped. With false the
		// backquotes and the letters between them are converted, though c stays Latin.
		Assert.Equal("abc بالا", syn.getUyStrFromUKY("`abc` bala", true));
		Assert.Equal("`ئابc` بالا", syn.getUyStrFromUKY("`abc` bala", false));
	}

	[Fact]
	public void PresentationFormsRoundTrip()
	{
		Assert.Equal("\uFE91\uFE8E\uFEFB", syn.getUyPFStr("بالا"));
		Assert.Equal("\uFEDB\uFBE9\uFE98\uFE8E\uFE8F", syn.getUyPFStr("كىتاب"));
		foreach (string w in new[] { "ئۇيغۇرچە", "سالام", "تىلى", "ژۇرنال" })
			Assert.Equal(w, syn.getUyStrFromPF(syn.getUyPFStr(w)));
		Assert.Equal("خاتالىق : ئاساسىي", syn.getUyStrFromPF("\uFEA7\uFE8E\uFE97\uFE8E\uFEDF\uFBE9\uFED6 : \uFE8B\uFE8E\uFEB3\uFE8E\uFEB3\uFBE9\uFEF2"));
	}

	[Fact]
	public void ReversedPresentationForms()
	{
		Assert.Equal("\uFEFB\uFE8E\uFE91", syn.getRevUyPFStr("بالا"));
	}

	[Fact]
	public void AlkatipToUnicode()
	{
		// Alkatip input uses الله, آ, ئ, ظ, ى and ع where Unicode has ﷲ, ژ, ې, ئ, ۈ and ى. The
		// braces become guillemets with their direction swapped: { gives » and } gives «.
		Assert.Equal("\uFDF2 ژ ې ئ ۈ ى »«", syn.getUyStrFromAK("الله آ ئ ظ ى ع {}"));
	}

	[Fact]
	public void DulDulToUnicode()
	{
		Assert.Equal("\uFDF2 ۆ ى ئ ھ", syn.getUyStrFromDulDul("الله أ ئ ظ ه"));
	}

	[Fact]
	public void KeyboardLayout()
	{
		Assert.Equal('ھ', (char)syn.keyToCode('a'));
		Assert.Equal('ش', (char)syn.keyToCode('x'));
		Assert.Equal('ژ', (char)syn.keyToCode('D'));
		Assert.Equal('ئ', (char)syn.keyToCode('/'));
		// A key with no Uyghur letter gives 0, and so does a letter with no key.
		Assert.Equal(0, syn.keyToCode('Q'));
		Assert.Equal('/', (char)syn.codeToKey('ئ'));
		Assert.Equal('K', (char)syn.codeToKey('ۆ'));
		Assert.Equal(0, syn.codeToKey('ح'));
	}
}
