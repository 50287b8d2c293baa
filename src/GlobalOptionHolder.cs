/// <summary>
/// Carries the same options and defaults as Settings, without the window geometry and recent files.
/// It adds a changed flag, initially false, for recording whether a value was edited. Colours are
/// ARGB integers, and both delimiters default to a backtick.
/// </summary>
public class GlobalOptionHolder
{
    public char begdelim;
    public char enddelim;
    public float startupFontSize;
    public string startupFontName;
    public int startupBgColorRgb;
    public int startupFgColorRgb;
    public float miFontSize;
    public string miFontName;
    public bool reverseInWin2k;
    public int autoSaveInterval;
    public bool startSpellFromCursor;
    public float spellFontSize;
    public string spellFontName;
    public bool suggestSameLettered;
    public bool changed = false;

    public GlobalOptionHolder()
    {
        begdelim = '`';
        enddelim = '`';

        startupFontName = "UKIJ Tuz Tom";
        startupFontSize = 14;
        startupBgColorRgb = System.Drawing.Color.White.ToArgb();
        startupFgColorRgb = System.Drawing.Color.Black.ToArgb();

        miFontSize = 10;
        miFontName = "UKIJ Tuz Tom";

        reverseInWin2k = false;

        autoSaveInterval = 0;

        startSpellFromCursor = false;

        spellFontSize = 14;
        spellFontName = "UKIJ Tuz Tom";
        suggestSameLettered = true;
    }
}
