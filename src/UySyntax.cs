/*
 * The Uyghur script logic shared by the editor, its dialogs and the converter: character tests,
 * the Uyghur keyboard layout of a Latin keyboard, Uyghur Latin script (ULY) to Arabic script,
 * basic letters to presentation forms (PF) and back, and the Alkatip and DulDul font encodings.
 */
using System;
using System.Collections.Generic;
using System.Text;

public class Syntax
{
	public const char BQUOTE = '\u00AB';
	public const char EQUOTE = '\u00BB';
	public const char RCQUOTE = '\u2019';
	public const char RCODQUOTE = '\u201C';
	public const char RCCDQUOTE = '\u201D';
	public const string AllahsNameLong = "الله";
	public const string AllahsNameShort = "\uFDF2";
	/// <summary>
	/// The PF codes that Converter walks, from PF_START up to but not including PF_END.
	/// </summary>
	public const int PF_START = 0xFB50;
	public const int PF_END = 0xFF00;

	// The Uyghur letters and, parallel to them, their isolated PF; the final, initial and medial
	// forms follow it, except that ى takes the Uyghur initial and medial U+FBE8, U+FBE9. The
	// letters in rjoin join only to the letter before them.
	const string letters = "ئابپتجچخدرزژسشغفقكگڭلمنھوۇۆۈۋېەىي";
	const string isoForms = "\uFE89\uFE8D\uFE8F\uFB56\uFE95\uFE9D\uFB7A\uFEA5\uFEA9\uFEAD\uFEAF\uFB8A\uFEB1\uFEB5\uFECD\uFED1\uFED5\uFED9\uFB92\uFBD3\uFEDD\uFEE1\uFEE5\uFBAA\uFEED\uFBD7\uFBD9\uFBDB\uFBDE\uFBE4\uFEE9\uFEEF\uFEF1";
	const string rjoin = "اەدرزژوۇۆۈۋ";
	// keys[i] types kbLetters[i].
	const string keys = "abcdefghijklmnopqrstuvwxyzDFGHJK/";
	const string kbLetters = "ھبغدېاەىڭقكلمنوپچرستۇۈۋشيزژفگخجۆئ";
	// ULY letters and their Arabic letters, then the vowels.
	const string ulyLetters = "abdefghijklmnopqrstuvwxyzéöü";
	const string ulyArabic = "ابدەفگھىجكلمنوپقرستۇۋۋخيزېۆۈ";
	const string ulyVowels = "aeéioöuü";
	public char begdelim, enddelim;
	private Dictionary<char, string> fromPF = new Dictionary<char, string>();

	public Syntax()
	{
		pe1.Settings s = new pe1.Settings();
		begdelim = s.begdelim;
		enddelim = s.enddelim;
		for (int i = 0; i < letters.Length; i++)
			for (int k = 0; k < (rjoin.IndexOf(letters[i]) < 0 ? 4 : 2); k++)
				fromPF[pfForm(i, k)] = "" + letters[i];
		fromPF['\uFEFB'] = fromPF['\uFEFC'] = "لا";
		// The ligatures of ئ with a vowel, U+FBEA to U+FBFB.
		string lig = "ااەەووۇۇۆۆۈۈېېېىىى";
		for (int i = 0; i < lig.Length; i++)
			fromPF[(char)(0xFBEA + i)] = "ئ" + lig[i];
	}

	// k: 0 isolated, 1 final, 2 initial, 3 medial.
	private char pfForm(int i, int k)
	{
		if (letters[i] == 'ى' && k > 1)
			return (char)(0xFBE6 + k);
		return (char)(isoForms[i] + k);
	}

	public bool isalpha(char c)
	{
		return (c >= 'a' && c <= 'z') || (c >= 'A' && c <= 'Z');
	}

	public bool isInUyghurRange(char c)
	{
		return (c >= 0x600 && c <= 0x6FF) || (c >= PF_START && c <= 0xFDFF) || (c >= 0xFE70 && c <= 0xFEFF);
	}

	public bool isUyghurLetter(char c)
	{
		return letters.IndexOf(c) >= 0;
	}

	public int keyToCode(char c)
	{
		int i = keys.IndexOf(c);
		return i < 0 ? 0 : kbLetters[i];
	}

	public int codeToKey(char c)
	{
		int i = kbLetters.IndexOf(c);
		return i < 0 ? 0 : keys[i];
	}

	/// <summary>
	/// ULY to Arabic script. A vowel after no consonant (word start, a vowel or a splitting
	/// apostrophe) gets ئ; an apostrophe between letters is dropped. With useDelim, text between
	/// the delimiters is copied as written, without them.
	/// </summary>
	public string getUyStrFromUKY(string str, bool useDelim)
	{
		StringBuilder sb = new StringBuilder();
		bool afterCons = false;
		for (int i = 0; i < str.Length; i++)
		{
			char c = str[i];
			char l = char.ToLowerInvariant(c);
			char n = i + 1 < str.Length ? char.ToLowerInvariant(str[i + 1]) : '\0';
			int j = ulyLetters.IndexOf(l);
			if (useDelim && c == begdelim)
			{
				int e = str.IndexOf(enddelim, i + 1);
				if (e < 0)
					e = str.Length;
				sb.Append(str, i + 1, e - i - 1);
				i = e;
				afterCons = false;
			}
			else if ((n == 'h' && "cgsz".IndexOf(l) >= 0) || (l == 'n' && n == 'g'))
			{
				sb.Append("چغشژڭ"["cgszn".IndexOf(l)]);
				i++;
				afterCons = true;
			}
			else if (j >= 0)
			{
				bool vowel = ulyVowels.IndexOf(l) >= 0;
				if (vowel && !afterCons)
					sb.Append('ئ');
				sb.Append(ulyArabic[j]);
				afterCons = !vowel;
			}
			else if ((c == '\'' || c == RCQUOTE) && i > 0 && ulyLetters.IndexOf(char.ToLowerInvariant(str[i - 1])) >= 0 && ulyLetters.IndexOf(n) >= 0)
				afterCons = false;
			else
			{
				int p = ",?;".IndexOf(c);
				sb.Append(p < 0 ? c : "،؟؛"[p]);
				afterCons = false;
			}
		}
		return sb.ToString();
	}

	public string getUyPFStr(string str)
	{
		StringBuilder sb = new StringBuilder();
		for (int i = 0; i < str.Length; i++)
		{
			int j = letters.IndexOf(str[i]);
			if (j < 0)
			{
				sb.Append(str[i]);
				continue;
			}
			char p = i > 0 ? str[i - 1] : '\0';
			bool prev = letters.IndexOf(p) >= 0 && rjoin.IndexOf(p) < 0;
			if (str[i] == 'ل' && i + 1 < str.Length && str[i + 1] == 'ا')
			{
				sb.Append(prev ? '\uFEFC' : '\uFEFB');
				i++;
				continue;
			}
			bool next = rjoin.IndexOf(str[i]) < 0 && i + 1 < str.Length && letters.IndexOf(str[i + 1]) >= 0;
			sb.Append(pfForm(j, (prev ? 1 : 0) + (next ? 2 : 0)));
		}
		return sb.ToString();
	}

	public string getUyStrFromPF(string str)
	{
		StringBuilder sb = new StringBuilder();
		foreach (char c in str)
		{
			string s;
			if (fromPF.TryGetValue(c, out s))
				sb.Append(s);
			else
				sb.Append(c);
		}
		return sb.ToString();
	}

	public string getRevStr(string str)
	{
		char[] a = str.ToCharArray();
		Array.Reverse(a);
		return new string(a);
	}

	public string getRevUyPFStr(string str)
	{
		return getRevStr(getUyPFStr(str));
	}

	public string getUyStrFromAK(string str)
	{
		return replaceAll(str, Converter.akdiff, Converter.ak2uni);
	}

	public string getUyStrFromDulDul(string str)
	{
		return replaceAll(str, Converter.dddiff, Converter.dd2uni);
	}

	// As Converter's Word path does: the long name first, then each table pair in order.
	private string replaceAll(string str, char[] from, char[] to)
	{
		str = str.Replace(AllahsNameLong, AllahsNameShort);
		for (int i = 0; i < from.Length; i++)
			str = str.Replace(from[i], to[i]);
		return str;
	}

	// Nothing defines the Ilikyurt and UyNote encodings: these return the text unchanged.
	public string getUyStrFromIlik(string str)
	{
		return str;
	}

	public string getUyStrFromUnote(string str)
	{
		return str;
	}
}
