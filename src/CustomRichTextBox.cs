/*
 * A RichTextBox subclass whose own text and formatting feed several outputs. The Win32
 * format-range message prints a character range onto a page, a per-line pass recolors keywords
 * around the caret, and file routines read and write the plain text. The HTML and PDF exporters
 * both copy the RTF into a second instance of the class and walk it one character at a time,
 * reading each character's font and color through the selection and emitting markup or positioned
 * text when that style changes. The Syntax object taken from the parent RTB supplies the character
 * tests and text conversions these routines use, so the parent's syn must be set before a box is
 * constructed. Painting can be switched off through shouldPaint while selections are moved.
 */
using System;
using System.Data;
using System.Data.OleDb;
using System.Drawing;
using System.Runtime.InteropServices;
using System.Text;
using System.Collections;
using System.Windows.Forms;

public enum InputMode {
	Uyghur, English
};
public class CustomRichTextBox : RichTextBox
{
    /// <summary>
    /// When false, WM_PAINT messages are swallowed in WndProc, so the control is not redrawn until
    /// this is set back to true.
    /// </summary>
    public bool shouldPaint = true;
    /// <summary>
    /// Controls how the HTML branch of SaveAsText encodes the body: the PF modes first pass the
    /// text through syn.getUyPFStr, and the NCR modes write each character at or above 128 as a
    /// numeric reference. getHtml treats any mode other than Basic as NCR.
    /// </summary>
    public enum SaveMode { Basic, PF, NCRBasic, NCRPF }
    public SaveMode smode = SaveMode.Basic;

    /// <summary>
    /// Shares the parent's Syntax object, so parent must not be null and its syn must already be
    /// assigned, because the tags table below calls into it.
    /// </summary>
    public CustomRichTextBox(RTB parent) : base()
    {
        MyParent = parent;
        this.syn = parent.syn;

        // HighlightCurrentLine searches for each key as a literal substring of the current line
        // and colors each match with the key's value.
        tags = new Hashtable();
        tags.Add(@"\section", Color.Blue);
        tags.Add(@"\usepackage", Color.Purple);
        tags.Add(this.syn.getUyStrFromUKY("yulghun",true), Color.Red);
    }

    private RTB MyParent;
    private Syntax syn;
    private Hashtable tags;

    [DllImport("USER32.dll", EntryPoint = "SendMessage")] static extern IntPtr SendMessage(IntPtr hWnd, int msg, IntPtr wp, IntPtr lp);
    private const short WM_PAINT = 15;
    /// <summary>
    /// MarginBounds and PageBounds are in hundredths of an inch, while EM_FORMATRANGE expects twips
    /// (1440 per inch), so multiplying by 14.4 converts them: a 100-unit margin becomes 1440 twips.
    /// </summary>
    const double anInch = 14.4; // Represents the number of twips in a screen inch.
    private const int WM_USER = 0x0400;
    private const int EM_FORMATRANGE = WM_USER + 57;
    /// <summary>
    /// Field order must match the Win32 structures, because Print marshals FORMATRANGE into
    /// unmanaged memory using the default sequential layout.
    /// </summary>
    private struct RECT {
        public int Left;
        public int Top;
        public int Right;
        public int Bottom;
    }
    private struct CHARRANGE {
        public int cpMin; // First character of range (0 for start of doc)
        public int cpMax; // Last character of range (-1 for end of doc)
    }
    private struct FORMATRANGE{
        public IntPtr hdc;      //HDC that will be used for both measuring and rendering
        public IntPtr hdcTarget; //HDC that indicates the actual target device
        public RECT rc;
        public RECT rcPage;
        public CHARRANGE chrg; //Range of text to be rendered
    }
    private enum HorzAlignment{RIGHT=0, CENTER=1, LEFT=2}
    enum ProcMode {Uyghur, WhiteSpace, NonUyghur };

    /// <summary>
    /// Renders characters charFrom through charTo onto the printer page in e and returns the index
    /// just past the last character that fit. A print handler can pass that value back as charFrom
    /// for the next page until the end of the text is reached.
    /// </summary>
    public int Print(int charFrom, int charTo, System.Drawing.Printing.PrintPageEventArgs e){
        // Margins
        RECT rc;
        rc.Top = (int)(e.MarginBounds.Top * anInch);
        rc.Bottom = (int)(e.MarginBounds.Bottom * anInch);
        rc.Left = (int)(e.MarginBounds.Left * anInch);
        rc.Right = (int)(e.MarginBounds.Right * anInch);

        // Page content dimensions
        RECT rcPage;
        rcPage.Top = (int) (e.PageBounds.Top * anInch);
        rcPage.Bottom = (int) (e.PageBounds.Bottom * anInch);
        rcPage.Left = (int) (e.PageBounds.Left * anInch);
        rcPage.Right = (int) (e.PageBounds.Right * anInch);

        // The device context stays borrowed from e.Graphics until the ReleaseHdc call at the end,
        // and the Graphics object cannot be used for drawing in between.
        IntPtr hdc = e.Graphics.GetHdc();

        FORMATRANGE fmtRange;
        fmtRange.chrg.cpMax = charTo; //Indicate character from to character to
        fmtRange.chrg.cpMin = charFrom;
        fmtRange.hdc = hdc; //Use the same DC for measuring and rendering
        fmtRange.hdcTarget = hdc; //Point at printer hDC
        fmtRange.rc = rc; //Indicate the area on page to print
        fmtRange.rcPage = rcPage;

        // A nonzero wParam tells EM_FORMATRANGE to render the text; zero would only measure it.
        IntPtr wparam = new IntPtr(1);

        // The structure is copied into CoTaskMem because SendMessage takes a raw pointer, and the
        // block is freed right after the synchronous call returns.
        IntPtr lparam = System.Runtime.InteropServices.Marshal.AllocCoTaskMem(System.Runtime.InteropServices.Marshal.SizeOf(fmtRange));
        System.Runtime.InteropServices.Marshal.StructureToPtr(fmtRange, lparam, false);

        IntPtr res = CustomRichTextBox.SendMessage(this.Handle, EM_FORMATRANGE, wparam, lparam);

        System.Runtime.InteropServices.Marshal.FreeCoTaskMem(lparam);

        e.Graphics.ReleaseHdc(hdc);
        return res.ToInt32();
    }


    protected override void WndProc(ref System.Windows.Forms.Message m)
    {
        // Only paint messages are filtered; every other message reaches the base control
        // unchanged.
        if (m.Msg == WM_PAINT)
        {
            if (shouldPaint)
                base.WndProc(ref m);
            else
                m.Result = System.IntPtr.Zero;
        }
        // Let the parent process it.
        else
            base.WndProc(ref m);
    }

    /// <summary>
    /// Recolors only the line that holds the caret. It resets the whole line to black, colors each
    /// occurrence of every tags key, then restores the selection. Each Select call moves the
    /// visible selection, so a caller can clear shouldPaint around this method.
    /// </summary>
    public void HighlightCurrentLine()
    {
        int curPos = this.SelectionStart;
        int curSel = this.SelectionLength;
        int lineStart = curPos;

        // Scans back to the character after the previous newline and forward to the next newline
        // or the end of the text. For the text "ab\ncd" with the caret at 4, lineStart becomes 3
        // and lineEnd 5, giving the line "cd".
        while (lineStart > 0 && this.Text[lineStart - 1] != '\n')
            lineStart--;
        int lineEnd = curPos;
        while (lineEnd < this.Text.Length && this.Text[lineEnd] != '\n')
            lineEnd++;
        string line = this.Text.Substring(lineStart, lineEnd - lineStart);

        this.Select(lineStart, lineEnd - lineStart);
        this.SelectionColor = Color.Black;

        foreach (string str in tags.Keys)
        {
            int p = line.IndexOf(str,0);
            Color c = (Color)tags[str];
            while (p != -1)
            {
                // A match counts only when it ends on a boundary: its last character is a letter
                // (or in the syn range) and the following character, or '\0' at the end of the
                // line, is not. In "\section{", the '{' after 'n' qualifies; in "\sections", the
                // final 's' does not. The character before the match is not checked.
                char last = str[str.Length-1];
                char next = '\0';
                if (p + str.Length < line.Length)
                    next = line[p+str.Length];

                if ((this.syn.isalpha(last) && !this.syn.isalpha(next)) ||
                    (this.syn.isInUyghurRange(last) && !this.syn.isInUyghurRange(next)))
                {
                    this.Select(lineStart + p, str.Length);
                    this.SelectionColor = c;
                }
                // The search resumes after the match, so overlapping occurrences are not found.
                p = line.IndexOf(str, p + str.Length);
            }
        }
        // Restores the caret position and selection length saved on entry.
        if (curPos >= 0)
            this.Select(curPos, curSel); 
    }

    public bool SaveAsHtml(string fname)
    {
        return SaveAsText(fname, true);
    }
    public bool SaveAsText(string fname)
    {
        return SaveAsText(fname, false);
    }
    /// <summary>
    /// Writes the control's text to fname. Returns false if the wrapper prompt is cancelled or any
    /// write fails. Plain mode writes the text unchanged; HTML mode encodes it according to smode
    /// and may wrap it in a page skeleton.
    /// </summary>
    public bool SaveAsText(string fname, bool isHTML)
    {
        string bodyText = "";
        String str = "";
        str = this.Text;
        if (isHTML==false)
        {
            bodyText = str;
        }
        else
        {
            if (smode ==SaveMode.Basic)
                bodyText = str;
            else if (smode ==SaveMode.PF)
                bodyText = syn.getUyPFStr(str);
            else if (smode == SaveMode.NCRBasic)
            {
                // Characters below 128 are copied as they are, and the rest become decimal
                // references: 'A' stays 'A', and U+00E9 becomes "&#233;".
                for (int i = 0; i < str.Length; i++)
                {
                    char ch = str[i];
                    if (ch < 128)
                        bodyText += ch;
                    else
                        bodyText += "&#" + (int)ch + ";";
                }
            }
            else if (smode == SaveMode.NCRPF)
            {
                // Same encoding as NCRBasic, applied to the string that getUyPFStr returns.
                str = syn.getUyPFStr(str);
                for (int i = 0; i < str.Length; i++)
                {
                    char ch = str[i];
                    if (ch < 128)
                        bodyText += ch;
                    else
                        bodyText += "&#" + (int)ch + ";";
                }
            }

            // Only names ending in .htm or .html are checked. The first 200 characters,
            // lowercased, are searched for "<html" and "<body", and if neither appears a
            // Yes/No/Cancel prompt is shown.
            if (fname.EndsWith(".htm") || fname.EndsWith(".html"))
            {
                string shead = "";
                if (bodyText.Length < 200)
                    shead = bodyText;
                else
                    shead = bodyText.Substring(0, 200);
                shead = shead.ToLower();
                if (shead.IndexOf("<html") < 0 && shead.IndexOf("<body") < 0)
                {
                    string question = "HTML" + this.syn.getUyStrFromUKY(" belgiliri tépilmidi, qoshup qoyaymu?", false);
                    DialogResult dr = UyMessageBox.Show(question, MessageBoxButtons.YesNoCancel);
                    // Yes wraps the body in a right-to-left UTF-8 page and also puts the wrapped
                    // text back into the control. No writes the body without a wrapper. Cancel
                    // returns false before anything is written.
                    if (dr == DialogResult.Yes)
                    {
                        string shtml = "<html dir=\"rtl\">\r\n<head>\r\n<title>namsiz</title>\r\n<meta http-equiv=Content-Type content=\"text/html; charset=utf-8\">\r\n</head>\r\n<body style=\"font-family: Alp Ekran, Alp Tuz Tom, Alp Basma, Alp Tuz, Alp Ruqi; font-size: 20px;\">\r\n";
                        string ehtml = "\r\n</body>\r\n</html>";
                        bodyText = shtml + bodyText + ehtml;
                        this.Text = bodyText;
                    }
                    else if (dr == DialogResult.No)
                    {
                    }
                    else if (dr == DialogResult.Cancel)
                    {
                        return false;
                    }
                }
            }
        }
        // Do the actual write
        try
        {
            // File.CreateText overwrites any existing file and writes UTF-8, and WriteLine adds a
            // line break after the body.
            using (System.IO.StreamWriter f = System.IO.File.CreateText(fname))
                f.WriteLine(bodyText);
        }
        catch (Exception)
        {
            return false;
        }
        return true;
    }

    public bool LoadHtml(string fname)
    {
        return LoadText(fname, true);
    }

    public bool LoadText(string fname)
    {
        return LoadText(fname, false);
    }


    /// <summary>
    /// Replaces the control's text with the whole file, decoded by StreamReader's default encoding
    /// detection. HTML loads also switch the control to left-to-right with left alignment. Any
    /// exception is shown in a message box and the method returns false.
    /// </summary>
    public bool LoadText(string fname, bool isHTML)
    {
        string bodyText = "";
        try
        {
            using (System.IO.FileStream f = new System.IO.FileStream(fname, System.IO.FileMode.Open, System.IO.FileAccess.Read))
            using (System.IO.StreamReader sr = new System.IO.StreamReader(f))
                bodyText = sr.ReadToEnd();

            // The file is read in full before Text is cleared, so a failure to open or read it
            // leaves the current text in place.
            this.Text = "";
            if (isHTML)
            {
                this.RightToLeft = RightToLeft.No;
                this.SelectionAlignment = HorizontalAlignment.Left;
            }
            // The first 50 characters are appended to Text one at a time and the remainder in a
            // single step. For a 120-character file, that means 50 single appends followed by one
            // 70-character append.
            int headLength = 50;
            string head = "";
            string rest="";
            if (bodyText.Length > headLength)
            {
                head = bodyText.Substring(0, headLength);
                rest = bodyText.Substring(headLength);
            }
            else
                head = bodyText;
            for (int i = 0; i < head.Length; i++)
                this.Text += head[i];
            if (rest.Length > 0)
                this.Text += rest;
            // Puts the caret at the start of the loaded text.
            this.SelectionStart = 0;
            this.SelectionLength = 0;
        }
        catch (Exception e)
        {
            MessageBox.Show(e.ToString());
            return false;
        }
        return true;
    }



    public bool SendAsEmail(string from, string to, string cc, string bcc, string subject)
    {
        string html;
        bool ret = false;
        // Both addresses must be at least five characters long and contain '@', or the method
        // returns false before building anything.
        if (to == null || to.Length < 5 || to.IndexOf('@') == -1)
            return false;
        if (from == null || from.Length < 5 || from.IndexOf('@') == -1)
            return false;
        // create mail
        System.Web.Mail.MailMessage mailMessage = new System.Web.Mail.MailMessage();
        // Passing true forces numeric references, so each non-ASCII character in the body is sent
        // as an &#n; entity.
        html = this.getHtml(true);
        mailMessage.From = from;

        mailMessage.To = to;
        mailMessage.Subject = subject;
        mailMessage.Body = html;
        mailMessage.BodyFormat = System.Web.Mail.MailFormat.Html;

        // add people to cc
        string[] strs = cc.Split(new char[]{';',','});
        foreach (string address in strs)
        {
            mailMessage.Cc += address.Trim() + ";";
        }
        mailMessage.Bcc = bcc;
        System.Web.Mail.SmtpMail.SmtpServer = MyParent.mySettings.smtpServer;
        try { System.Web.Mail.SmtpMail.Send(mailMessage); ret = true; }
        catch (Exception) { }
        return ret;
    }

    /// <summary>
    /// A copy of this box, text and formatting. Mono writes characters above U+00FF into Rtf as
    /// \'XXX, which reads back as other letters: then the copy takes the plain text, and each
    /// character's font and colour from this box, whose selection is put back afterwards.
    /// </summary>
    private CustomRichTextBox formattedCopy()
    {
        CustomRichTextBox copy = new CustomRichTextBox(MyParent);
        copy.Rtf = this.Rtf;
        if (copy.Text.TrimEnd('\n') != this.Text.TrimEnd('\n'))
        {
            string text = copy.Text = this.Text;
            int start = SelectionStart, length = SelectionLength;
            shouldPaint = false;
            for (int i = 0; i < TextLength; i++)
            {
                // Mono fails on the line break of an empty line: line breaks keep the copy's own.
                if (text[i] == '\n')
                    continue;
                Select(i, 1);
                copy.Select(i, 1);
                copy.SelectionFont = SelectionFont;
                copy.SelectionColor = SelectionColor;
            }
            Select(start, length);
            shouldPaint = true;
        }
        return copy;
    }

    public string getHtml()
    {
        return getHtml(false);
    }

    /// <summary>
    /// Converts the formatted content into an HTML page. Each newline ends a paragraph, and each
    /// paragraph opens with its first character's alignment, font and color. Within a paragraph,
    /// bold, underline, strikeout and italic tags open and close as character styles change; a
    /// color change reopens the font tag, and a font name or size change reopens the span.
    /// </summary>
    public string getHtml(bool useNCR)
    {
        char ch;
        string t = "";
        Color backcolor = this.BackColor;
        string startHTML = "<html dir=\"rtl\">\r\n<head>\r\n<meta http-equiv=\"Content-Type\" content=\"text/html; charset=utf-8\">\r\n<meta name=\"Generator\" content=\"The Yulghun Editor\">\r\n<title>Namsiz</title>\r\n</head>\r\n<body bgcolor=\"#" + this.getHtmlColor(backcolor) + "\" style=\"font-family:Alp Ekran, Alp Tuz Tom, Alp Basma, Alp Tuz, Alp Ruqi; font-size: 18px;\">\r\n\r\n";
        string endHTML = "\r\n\r\n</body>\r\n</html>";

        // Working on a copy leaves this control's selection and caret untouched while every
        // character is selected in turn. The copy needs MyParent because the constructor reads its
        // syn.
        CustomRichTextBox copy = formattedCopy();

        string origText = copy.Text;
        // Empty text yields only the page skeleton, with no paragraph.
        if (origText.Length == 0)
            return (startHTML + origText + endHTML);

        char nextch;
        // The isStart flags record which style tags are open. hasSpace records whether the
        // previous character was written as a plain space. needStartPara is true at the start and
        // after each newline.
        bool isStartB=false, isStartI=false, isStartU=false, isStartS=false, hasSpace=false, needStartPara=true;
        Color fontcolor = Color.Black;
        string name = "Alp Ekran";
        float size = 18;
        
        for (int i = 0; i < origText.Length; i++)
        {
            copy.SelectionStart = i;
            copy.SelectionLength=1;

            if (i < origText.Length - 1)
                nextch = origText[i + 1];
            else
                nextch = '\0';
                
            if (needStartPara){
                needStartPara=false;
                //start paragraph!
                fontcolor = copy.SelectionColor;
                // Left alignment maps to left and Center to center; anything else, including
                // Right, is written as right.
                if (copy.SelectionAlignment == HorizontalAlignment.Left)
                    t += "<p style=\"text-align:left; margin:0in;\" dir=\"rtl\">";
                else if (copy.SelectionAlignment == HorizontalAlignment.Center)
                   t += "<p style=\"text-align: center; margin:0in;\" dir=\"rtl\">";
                else
                   t += "<p style=\"text-align: right; margin:0in;\" dir=\"rtl\">";
               
               name = copy.SelectionFont.Name;
               size = copy.SelectionFont.Size;
               t+="<span style=\"font-family: " + name + "; font-size: " + size + "pt; direction: rtl\">";
               t+="<font color=\"#" +this.getHtmlColor(fontcolor) + "\">";
            }
            
            // Within one character, tags open in the order b, u, s, i and close in the order i, s,
            // u, b. Only the italic check opens and closes in a single if/else; the other three
            // close in the blocks further down.
            if (!isStartB)
            {
                if ((copy.SelectionFont.Style & FontStyle.Bold) != 0)
                {
                    t += "<b>";
                    isStartB = true;
                }
            }
            if (!isStartU)
            {
                if ((copy.SelectionFont.Style & FontStyle.Underline) != 0)
                {
                    t += "<u>";
                    isStartU = true;
                }
            }
            if (!isStartS)
            {
                if ((copy.SelectionFont.Style & FontStyle.Strikeout) != 0)
                {
                    t += "<s>";
                    isStartS = true;
                }
            }
            if (!isStartI)
            {
                if ((copy.SelectionFont.Style & FontStyle.Italic) != 0)
                {
                    t += "<i>";
                    isStartI = true;
                }
            }
            else
            {
                if ((copy.SelectionFont.Style & FontStyle.Italic) == 0)
                {
                    t += "</i>";
                    isStartI = false;
                }
            }
            
            
            if (isStartS)
            {
                if ((copy.SelectionFont.Style & FontStyle.Strikeout) == 0)
                {
                    t += "</s>";
                    isStartS = false;
                }
            }
            if (isStartU)
            {
                if ((copy.SelectionFont.Style & FontStyle.Underline) == 0)
                {
                    t += "</u>";
                    isStartU = false;
                }
            }
            if (isStartB)
            {
                if ((copy.SelectionFont.Style & FontStyle.Bold) == 0)
                {
                    t += "</b>";
                    isStartB = false;
                }
            }
            // A color change closes the current font tag and opens a new one with the new color,
            // leaving the span and the style tags as they are.
            if (copy.SelectionColor != fontcolor)
            {
                t += "</font>";
                fontcolor = copy.SelectionColor;
                t+="<font color=\"#" +this.getHtmlColor(fontcolor) + "\">";
            }
            // A change of font name or size closes the span and opens a new one with the new
            // family and point size.
            if (copy.SelectionFont.Name != name || copy.SelectionFont.Size != size)
            {
                name = copy.SelectionFont.Name;
                size = copy.SelectionFont.Size;
                t += "</span>\r\n";
                t+="<span style=\"font-family: " + name + "; font-size: " + size + "pt; direction: rtl\">";
            }

            ch = origText[i];
            
            if (ch == '&')
                t += "&amp;";
            else if (ch == '<')
                t += "&lt;";
            else if (ch == '>')
                t += "&gt;";

            else if (ch == ' ')
            {
                // Runs of spaces alternate between plain and non-breaking. Three spaces give "
                // &nbsp; ": the first sets hasSpace, the second writes &nbsp; and clears it, and
                // the third starts over.
                if (hasSpace)
                {
                    t += "&nbsp;";
                    hasSpace = false;
                }
                else
                {
                    t += ch;
                    hasSpace = true;
                }
            }
            else if (ch == '\n')
            {
                // A newline closes every open style tag, then the font, span and paragraph. A
                // following '\r' or '\n' adds a <br> so an empty line is kept, and the next
                // character starts a new paragraph.
                if (isStartI)
                {
                    t += "</i>";
                    isStartI = false;
                }
                if (isStartS)
                {
                    t += "</s>";
                    isStartS = false;
                }
                if (isStartU)
                {
                    t += "</u>";
                    isStartU = false;
                }
                if (isStartB)
                {
                    t += "</b>";
                    isStartB = false;
                }
                t += "</font></span></p>\r\n";
                if (nextch=='\r' || nextch=='\n')
                    t += "<br>\r\n";
                //start paragraph
                needStartPara=true;
            }
            else if (ch < 128)
            {
                t += ch;
            }
            else
            {
                // Non-ASCII characters become numeric references whenever smode is not Basic or
                // useNCR is set. Otherwise they are written raw and rely on the page's UTF-8 meta
                // tag.
                if (this.smode!=SaveMode.Basic || useNCR)
                {
                    t += "&#" + (int)ch + ";";
                }
                else
                {
                    t += ch;
                }
            }
            // Any non-space character ends a run of spaces, so the next space is written plain
            // again.
            if (ch != ' ')
                hasSpace = false;
        }
        // close everything before exit
        if (isStartI)
            t += "</i>";
        if (isStartS)
            t += "</s>";
        if (isStartU)
            t += "</u>";
        if (isStartB)
            t += "</b>";

        // After the trailing style tags, the final font, span and paragraph are closed, and the
        // body is wrapped in startHTML and endHTML.
        t += "</font></span></p>\r\n";
        t = startHTML + t + endHTML;
        return t;
    }
    /// <summary>
    /// Formats a color as six uppercase hex digits, padding each channel to two: red 255, green 8,
    /// blue 0 gives "FF0800". Alpha is ignored.
    /// </summary>
    private string getHtmlColor(Color color)
    {
        //use hex format
        string rs = color.R.ToString("X");
        string gs = color.G.ToString("X");
        string bs = color.B.ToString("X");
        if (rs.Length == 1)
            rs = "0" + rs;
        if (gs.Length == 1)
            gs = "0" + gs;
        if (bs.Length == 1)
            bs = "0" + bs;
        return rs + gs + bs;
    }
    /// <summary>
    /// Imports a UTF-16 document. It keeps the last run of ASCII text before the main body as a
    /// heading and converts the body. It then inserts heading and body by placing them on the
    /// clipboard and calling Paste. The clipboard's earlier contents are saved first and put back
    /// afterwards.
    /// </summary>
    public bool LoadGlobalEditDoc(string filename)
    {
        string bodyText = "";
        try
        {
            using (System.IO.FileStream f = new System.IO.FileStream(filename, System.IO.FileMode.Open, System.IO.FileAccess.Read))
            using (System.IO.StreamReader sr = new System.IO.StreamReader(f, Encoding.Unicode))
                bodyText = sr.ReadToEnd();
            this.Text = "";

            // paste from Clipboard
            IDataObject dataObj = Clipboard.GetDataObject();
            string head = "";
            string rest = "";
            // t has one slot per input character, which is enough because the copy loop writes at
            // most one character per remaining input character.
            char[] t = new char[bodyText.Length];
            string lastHead = "";
            for (int i = 0; i < bodyText.Length; i++)
            {
                char ch = bodyText[i];
                char nextch;
                if (i < bodyText.Length - 1)
                    nextch = bodyText[i + 1];
                else
                    nextch = '\0';
                // Line breaks, tabs and characters 31 to 127 build up head. Any other character
                // that does not start the body ends the current run, which is saved as lastHead
                // when it is longer than one character.
                if (ch == '\r' || ch == '\n' || ch == '\t' || (ch > 30 && ch < 128))
                {
                    head += ch;
                }
                // detect next line!
                else if (syn.isInUyghurRange(ch) && (syn.isInUyghurRange(nextch) || (nextch > 0 && nextch < 128)))
                {
                    // From the first character that passes the body test, everything to the end is
                    // copied into t. NUL characters are dropped, code 1607 becomes 'ھ', the two
                    // Syntax quote constants become '"', and '(' and ')' are swapped. The outer
                    // loop then stops.
                    head = head.Trim();
                    int n = 0;
                    for (; i < bodyText.Length; i++)
                    {
                        ch = bodyText[i];
                        if (ch == 0)
                            continue;
                        if (ch == (char)1607)
                            t[n++] = 'ھ';
                        else if (ch == Syntax.RCODQUOTE || ch == Syntax.RCCDQUOTE)
                            t[n++] = '\"';
                        else if (ch == ')')
                            t[n++] = '(';
                        else if (ch == '(')
                            t[n++] = ')';
                        else
                            t[n++] = ch;
                        
                    }
                    rest = new string(t, 0, n);
                    break;
                }
                else
                {
                    if (head.Length > 1)
                        lastHead = head;
                    head = "";
                }
            }
            // If no ASCII text directly precedes the body, the last run longer than one character
            // becomes the heading. A heading is separated from the body by a blank line.
            if (head.Trim().Length == 0 && lastHead.Trim().Length > 1)
                head = lastHead;
            if (head.Length > 0)
                bodyText = head + "\n\n" + rest;
            else
                bodyText = rest;
            Clipboard.SetDataObject(bodyText);
            base.Paste();
            this.SelectAll();
            // Every character of the pasted text is set to MyParent.menuFontName at 14 points.
            this.SelectionFont = new Font(MyParent.menuFontName, 14);


            this.SelectionStart = 0;
            this.SelectionLength = 0;
            try
            {
                // Restoring the clipboard can throw, for example when another process holds it.
                // That exception is swallowed, so the import still reports success.
                Clipboard.SetDataObject(dataObj);
            }
            catch (Exception)
            {
            }
        }
        catch (Exception e)
        {
            MessageBox.Show(e.ToString());
            return false;
        }
        return true;
    }
    /// <summary>
    /// Draws the content onto A4 PDF pages, right to left from the top right corner of the margin
    /// box, with TrueType fonts from the system fonts folder embedded. Characters are gathered into
    /// a run while font, size and color stay the same and no whitespace appears. Each run is
    /// drawn right-aligned at x, and x then moves left by the run's width, wrapping to a new line
    /// or page when needed.
    /// </summary>
    public bool SaveAsPDF(string fname, ToolStripProgressBar progressBar)
    {
        String shapedRun;
        String run = "";

        iTextSharp.text.Document doc;
        // The fonts folder is C:\winnt\fonts when the system directory path contains "winnt", and
        // C:\windows\fonts otherwise.
        string fp = System.Environment.GetFolderPath(System.Environment.SpecialFolder.System);
        string font_folder_path;
        fp = fp.ToLower();
        if (fp.IndexOf("winnt") > 0)
            font_folder_path = @"C:\winnt\fonts\";
        else
            font_folder_path = @"C:\windows\fonts\";
        CustomRichTextBox copy = formattedCopy();
        // Coordinates are in points with the origin at the bottom left. With a 72-point margin on
        // a 595 by 842 page, lines start at x = 523 and y = 770, and no run is placed left of x =
        // 72 or on a line below y = 72.
        float pageWidth=595f, pageHeight=842f;
        float docMargin=72;
        // Line height wy is the font size times leading, so 14 points gives 21.
        float leading = 1.5f;
        float rightEdge = pageWidth - docMargin;
        float topEdge = pageHeight - docMargin;
        float x = docMargin;
        float y = docMargin;
        float wy=20;
        Color pfcolor = Color.Black, color;
        Font runFont = new Font("",10), fnt;
        string pfname="";
        System.IO.FileStream fs = null;
        try
        {
            float pfsize=-1, size;
            string name;
            Color backcolor = this.BackColor;
            iTextSharp.text.Rectangle pageSize = new iTextSharp.text.Rectangle(iTextSharp.text.PageSize.A4);
            // The page background takes this control's BackColor.
            pageSize.BackgroundColor = new iTextSharp.text.BaseColor(backcolor.R, backcolor.G, backcolor.B);
            doc = new iTextSharp.text.Document(pageSize);
            iTextSharp.text.pdf.PdfWriter writer = iTextSharp.text.pdf.PdfWriter.GetInstance(doc, fs = new System.IO.FileStream(fname, System.IO.FileMode.Create));
            doc.Open();
            iTextSharp.text.pdf.BaseFont ekran=null, ruqi, tom, gezit;
            
            try
            {
                // ekran is required: if it fails to load, an error is shown and false is returned.
                // Each of the other three fonts falls back to ekran when its file fails to load.
                // Identity-H lets a font take any Unicode text, and EMBEDDED stores the font in
                // the file.
                ekran = iTextSharp.text.pdf.BaseFont.CreateFont(font_folder_path+"AlpEkran.ttf", "Identity-H", iTextSharp.text.pdf.BaseFont.EMBEDDED);
            }
            catch (Exception)
            {
                string err = this.syn.getUyStrFromUKY(@"ﺧﺎﺗﺎﻟﯩﻖ : ﺋﺎﺳﺎﺳﯩﻲ ﺧﻪﺕ ﻧﯘﺳﺨﯩﺴﻰ 'Alp Ekran' ﺗﯧﭙﯩﻠﻤﯩﺪﻯ.",false);
                UyMessageBox.Show(err);
                return false;
            }
            try
            {
                ruqi = iTextSharp.text.pdf.BaseFont.CreateFont(font_folder_path+"AlpBasma.ttf", "Identity-H", iTextSharp.text.pdf.BaseFont.EMBEDDED);
            }catch(Exception)
            {
                ruqi = ekran;
            }
            try{
                tom = iTextSharp.text.pdf.BaseFont.CreateFont(font_folder_path+"AlpEsliye.ttf", "Identity-H", iTextSharp.text.pdf.BaseFont.EMBEDDED);
            }
            catch(Exception)
            {
                tom = ekran;
            }
            try{
                gezit = iTextSharp.text.pdf.BaseFont.CreateFont(font_folder_path + "AlpGezit.ttf", "Identity-H", iTextSharp.text.pdf.BaseFont.EMBEDDED);
            }
            catch(Exception)
            {
                gezit = ekran;
            }
            iTextSharp.text.pdf.BaseFont pfont = ekran;
            pfsize = -1;

            x = rightEdge;
            y = topEdge;
            iTextSharp.text.pdf.PdfContentByte cb = writer.DirectContent;
            cb.BeginText();
            cb.SetFontAndSize(pfont, 14);
            //now begin loop!
            for (int i = 0; i < copy.Text.Length; i++)
            {
                // Maximum is reassigned on every pass. Value runs from 0 to length minus one and
                // is reset to 0 at the end, unless an error returns first.
                progressBar.Maximum = copy.Text.Length;
                progressBar.Value = i;
                copy.SelectionStart = i;
                copy.SelectionLength = 1;
                
                fnt = copy.SelectionFont;
                size = fnt.SizeInPoints;
                name = fnt.Name;
                color = copy.SelectionColor;
                // Taken from Text, as Mono gives an empty SelectedText for an empty line's break.
                string sc = copy.Text.Substring(i, 1);

                char ch = sc[0];
                // A pfsize of -1 marks the first character. Its size, color and font become the
                // current style, pfont is chosen from the font name, and the character starts the
                // run.
                if (pfsize == -1)
                {
                    pfsize = size;
                    pfcolor = color;
                    runFont = fnt;
                    pfname = runFont.Name;
                    if (pfname.Equals("Alp Tuz Tom"))
                        pfont = tom;
                    else if (pfname.Equals("Alp Ruqi"))
                        pfont = ruqi;
                    else if (pfname.Equals(@"Alp Esliye"))
                        pfont = gezit;
                    else
                        pfont = ekran;
                    cb.SetFontAndSize(pfont, pfsize);
                    cb.SetRgbColorFill(pfcolor.R, pfcolor.G, pfcolor.B);
                    run = sc;
                    wy = pfsize * leading;
                }
                // same style so, continue!
                else if (pfsize == size && color.Equals(pfcolor) && name.Equals(pfname) && !this.isWS(ch))
                {
                    // With the same style and no whitespace, characters in the syn range are
                    // appended, as are '.' and '!' that follow such a character. Anything else
                    // goes in front of the run: with run = "x", a following 'y' outside the range
                    // gives "yx".
                    bool afterUyghur=false;
                    if (run.Length > 0)
                    {
                        if (this.syn.isInUyghurRange(run[run.Length-1]))
                            afterUyghur = true;
                    }
                    if(this.syn.isInUyghurRange(ch) || (afterUyghur && (ch=='.' || ch == '!')))
                        run += sc;
                    else
                        run = sc + run;
                }
                else
                {
                    // A style change or whitespace flushes the run. The text from
                    // syn.getRevUyPFStr(run) is measured and moved to a new line if it would cross
                    // the left margin, or to a new page if that line would fall below the bottom
                    // margin. It is drawn right-aligned at x, and x moves left by its width: a
                    // 100-point run at x = 523 ends at 523 and leaves x at 423.
                    shapedRun = syn.getRevUyPFStr(run);


                    float tx = pfont.GetWidthPoint(shapedRun,pfsize);
                    if (x - tx < docMargin)
                    {
                        // the current word doesn't fit onto the current line
                        if (y - wy < docMargin)                // out of page height!
                        {
                            cb.EndText();
                            doc.NewPage();
                            y = topEdge;
                            cb.BeginText();
                            cb.SetFontAndSize(pfont, pfsize);
                            cb.SetRgbColorFill(pfcolor.R, pfcolor.G, pfcolor.B);
                        }
                        y -= wy;
                        x = rightEdge;
                    }
                    cb.ShowTextAligned(iTextSharp.text.pdf.PdfContentByte.ALIGN_RIGHT, shapedRun, x, y, 0);
                    x -= tx;
                    run = "";

                    // After the flush, color, size and font switch to the new character's style.
                    // wy grows here only when the size increases; it is set back to the current
                    // size at the next line break below.
                    if (!color.Equals(pfcolor))
                    {
                        pfcolor = color;
                        cb.SetRgbColorFill(pfcolor.R, pfcolor.G, pfcolor.B);
                    }

                    if (size != pfsize)
                    {
                        if (size > pfsize)
                            wy = size * leading;
                        pfsize = size;
                        cb.SetFontAndSize(pfont, pfsize);
                    }
                    // pfont is chosen from the new name: "Alp Tuz Tom" uses tom, "Alp Ruqi" uses
                    // ruqi, "Alp Esliye" uses gezit, and any other name uses ekran. The text block
                    // is then restarted with that font.
                    if (!name.Equals(pfname))
                    {
                        runFont = fnt;
                        pfname = runFont.Name;
                        if (pfname.Equals("Alp Tuz Tom"))
                            pfont = tom;
                        else if (pfname.Equals("Alp Ruqi"))
                            pfont = ruqi;
                        else if (pfname.Equals(@"Alp Esliye"))
                            pfont = gezit;
                        else
                            pfont = ekran;

                        cb.EndText();
                        cb.BeginText();
                        cb.SetFontAndSize(pfont, pfsize);
                        pfname = name;
                    }

                    // Spaces, newlines and periods are drawn alone at once. A newline, or running
                    // past the left margin, resets wy to the current size, moves down a line (and
                    // to a new page when needed) and returns x to the right edge. Any other
                    // character starts the next run.
                    if (ch == ' ' || ch == '\n' || ch=='.')
                    {
                        tx = pfont.GetWidthPoint(sc, pfsize);
                        cb.ShowTextAligned(iTextSharp.text.pdf.PdfContentByte.ALIGN_RIGHT, sc, x, y, 0);
                        x -= tx;
                        if (x < docMargin || ch=='\n')
                        {
                            wy = pfsize * leading;
                            if (y - wy < docMargin)
                            {
                                cb.EndText();
                                doc.NewPage();
                                y = topEdge;
                                cb.BeginText();
                                cb.SetFontAndSize(pfont, pfsize);
                                cb.SetRgbColorFill(pfcolor.R, pfcolor.G, pfcolor.B);
                            }
                            y -= wy;
                            x = rightEdge;
                        }
                        run = "";
                    }
                    else
                    {
                        run = sc;
                    }
                }
            }
            // The last run is still pending when the loop ends, and it is flushed here with the
            // same line and page wrapping rules.
            if (run.Length > 0)
            {
                shapedRun = syn.getRevUyPFStr(run);
                float tx = pfont.GetWidthPoint(shapedRun, pfsize);
                if (x - tx < docMargin)
                {
                    // the current word doesn't fit onto the current line
                    if (y - wy < docMargin)                // out of page height!
                    {
                        cb.EndText();
                        doc.NewPage();
                        y = topEdge;
                        cb.BeginText();
                        cb.SetFontAndSize(pfont, pfsize);
                        cb.SetRgbColorFill(pfcolor.R, pfcolor.G, pfcolor.B);
                    }
                    y -= wy;
                    x = rightEdge;
                }
                cb.ShowTextAligned(iTextSharp.text.pdf.PdfContentByte.ALIGN_RIGHT, shapedRun, x, y, 0);
            }

            cb.EndText();

            // Closing the document writes the rest of the PDF to fname.
            doc.Close();
        }
        catch (iTextSharp.text.DocumentException dex)
        {
            System.Windows.Forms.MessageBox.Show(dex.ToString());
            return (false);
        }
        catch (System.IO.IOException ioe)
        {
            System.Windows.Forms.MessageBox.Show(ioe.ToString());
            return (false);
        }
        catch (Exception e)
        {
            System.Windows.Forms.MessageBox.Show(e.ToString());
            return (false);
        }
        finally
        {
            // The file is closed also when the export stops before doc.Close.
            if (fs != null)
                fs.Close();
        }
        progressBar.Value = 0;
        return (true);
    }

    /// <summary>
    /// Only space, tab and newline end a run; '\r' is treated as an ordinary character.
    /// </summary>
    private bool isWS(char ch)
    {
        if (ch == ' ' || ch == '\t' || ch == '\n')
            return true;
        else
            return false;
    }
}
