/*
 * Holds the editor's preferences as public fields of a serializable class, so every field listed
 * here is part of its serialized form. The constructor gives a fresh instance its default fonts,
 * colours, delimiters and spelling options.
 */
using System;

namespace pe1
{
	[Serializable]
	public class Settings
	{
        public int windowWidth;
        public int windowHeight;
        public int windowTop;
        public int windowLeft;
        public float startupFontSize;
        public string startupFontName;
        public int startupBgColorRgb;
        public int startupFgColorRgb;
        public char begdelim;
        public char enddelim;
        public float miFontSize;
        public string miFontName;
        public bool reverseInWin2k;
        public int autoSaveInterval;
        public bool startSpellFromCursor;
        public float spellFontSize;
        public string spellFontName;
        public bool suggestSameLettered;
        public string[] recentFiles;
        public string smtpServer;

		public Settings()
		{
                begdelim = '`';
                enddelim = '`';

                startupFontName = "UKIJ Tuz Tom";
                startupFontSize = 14;
                // Colours are stored as ARGB integers rather than Color values, and Color.FromArgb
                // turns them back into colours.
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

                // Seven slots, and every slot starts as null until a path is stored in it.
                recentFiles = new string[7];

                // SendAsEmail's mail server: this machine.
                smtpServer = "localhost";
		}
	}
}
