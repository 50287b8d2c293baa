/// <summary>
/// Walks the parent editor's text from a resume position, one run of Uyghur letters at a time, and
/// stops at the first word found in neither the shared dictionary nor this dialog's ignore list.
/// spellcheck selects that word in the editor and shows it in a trimmed, highlighted context view.
/// It then fills the suggestion list from dictionary words within edit distance two. The replace,
/// ignore and add handlers each change the text or the word lists and then call spellcheck again.
/// That call resumes from startIndex, so startIndex and curWord are the state every handler depends
/// on. Closing the dialog clears the parent's spellchecking flag.
/// </summary>
public class Spellchecker : System.Windows.Forms.Form
{

   /// <summary>
   /// The context view shows at most this many characters after the word and prevMax characters
   /// before it, trimmed so that neither edge cuts through a word.
   /// </summary>
   private const int nextMax = 60;
   private const int prevMax = 25;

   private RTB MyParent;
   private Syntax syn;
   private System.Windows.Forms.ListBox lbSuggestions;
   private System.Windows.Forms.RichTextBox rtbContext;
   private System.Windows.Forms.RichTextBox rtbReplace;
   private System.Windows.Forms.Label lReplace;
   private System.Windows.Forms.Label lSuggestions;
   private System.Windows.Forms.Button bIgnore;
   private System.Windows.Forms.Button bIgnoreAll;
   private System.Windows.Forms.Button bAdd;
   private System.Windows.Forms.Button bReplace;
   private System.Windows.Forms.Button bReplaceAll;
   private System.Windows.Forms.Button bCancel;
   private CustomRichTextBox rtb;
   /// <summary>
   /// This is the parent's dictionary object itself, so words added here are seen by the rest of
   /// the editor; ignoredWords lives only as long as this dialog.
   /// </summary>
   private System.Collections.Specialized.StringDictionary dict;
   private System.Collections.Specialized.StringDictionary ignoredWords;

   /// <summary>
   /// This is the word last reported as misspelled; the replace, ignore and add handlers all act on
   /// it.
   /// </summary>
   private string curWord ="";
   private System.Drawing.Color prevColor = System.Drawing.Color.Black;
   private int begIndex = 0;
   private int endIndex = 0;
   /// <summary>
   /// This is the scan position in rtb.Text where the next spellcheck call resumes; after a hit it
   /// sits just past the reported word.
   /// </summary>
   private int startIndex = 0;
   /// <summary>
   /// This stays true until the first spellcheck call finishes, so that a clean document gets a
   /// note in the list instead of a closing message box.
   /// </summary>
   private bool firstCheck = true;
   private bool suggestSame = true;

   private System.Drawing.Font f;
   private System.Drawing.Font bigf;
   private System.Drawing.Font hugef;
   private System.Drawing.Font contextf;

   private enum InputMode {Uyghur, English}
   private InputMode imode = InputMode.Uyghur;

   private string menuFontName= "UKIJ Tuz Tom";
   private string spellFontName= "UKIJ Tuz Tom";
   private float menuFontSize=11;

   private System.Windows.Forms.Button bEditDict;
   /// <summary>
   /// Required designer variable.
   /// </summary>
   private System.ComponentModel.Container components = null;


   /// <summary>
   /// Copies the shared objects from the parent and builds the fonts before InitializeComponent,
   /// then wires the extra handlers. It runs the first check at once, so the dialog opens already
   /// showing the first error after start.
   /// </summary>
   public Spellchecker(RTB parent, int start)
   {
      MyParent = parent;
      syn = MyParent.syn;
      rtb = MyParent.rtb;
      dict = MyParent.dict;
      ignoredWords = new System.Collections.Specialized.StringDictionary();
      menuFontName = MyParent.menuFontName;
      spellFontName = MyParent.mySettings.spellFontName;
      f = new System.Drawing.Font(menuFontName, menuFontSize - 2);
      suggestSame = MyParent.mySettings.suggestSameLettered;
      bigf = new System.Drawing.Font(spellFontName, menuFontSize + 2);
      hugef = new System.Drawing.Font(spellFontName, menuFontSize + 4);
      contextf = new System.Drawing.Font(spellFontName, menuFontSize);
      InitializeComponent();
      rtbReplace.KeyPress += new System.Windows.Forms.KeyPressEventHandler(rtbReplace_KeyPress);
      rtbContext.BackColor = System.Drawing.Color.FromArgb(249, 249, 249);
      rtbContext.WordWrap = false;
      lbSuggestions.DoubleClick += new System.EventHandler(this.lbSuggestions_DoubleClick);
      startIndex = start;
      spellcheck();
   }

   /// <summary>
   /// Clean up any resources being used.
   /// </summary>
   protected override void Dispose( bool disposing )
   {
      if( disposing )
      {
	      if(components != null)
	      {
	         components.Dispose();
	      }
      }
      base.Dispose( disposing );
   }

#region Windows Form Designer generated code
   /// <summary>
   /// Required method for Designer support - do not modify
   /// the contents of this method with the code editor.
   /// </summary>
  void InitializeComponent()
  {
   System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(Spellchecker));
   this.lbSuggestions = new System.Windows.Forms.ListBox();
   this.rtbContext = new System.Windows.Forms.RichTextBox();
   this.rtbReplace = new System.Windows.Forms.RichTextBox();
   this.lReplace = new System.Windows.Forms.Label();
   this.lSuggestions = new System.Windows.Forms.Label();
   this.bIgnore = new System.Windows.Forms.Button();
   this.bIgnoreAll = new System.Windows.Forms.Button();
   this.bAdd = new System.Windows.Forms.Button();
   this.bReplace = new System.Windows.Forms.Button();
   this.bReplaceAll = new System.Windows.Forms.Button();
   this.bCancel = new System.Windows.Forms.Button();
   this.bEditDict = new System.Windows.Forms.Button();
   this.SuspendLayout();
   // 
   // lbSuggestions
   // 
   this.lbSuggestions.Anchor = (((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) | System.Windows.Forms.AnchorStyles.Left) | System.Windows.Forms.AnchorStyles.Right);
   this.lbSuggestions.ItemHeight = 20;
   this.lbSuggestions.Location = new System.Drawing.Point(12, 237);
   this.lbSuggestions.Name = "lbSuggestions";
   this.lbSuggestions.Size = new System.Drawing.Size(309, 264);
   this.lbSuggestions.TabIndex = 2;
   this.lbSuggestions.SelectedIndexChanged += new System.EventHandler(this.lbSuggestions_SelectedIndexChanged);
   // 
   // rtbContext
   // 
   this.rtbContext.Anchor = ((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) | System.Windows.Forms.AnchorStyles.Right);
   this.rtbContext.Location = new System.Drawing.Point(12, 11);
   this.rtbContext.Name = "rtbContext";
   this.rtbContext.ReadOnly = true;
   this.rtbContext.Size = new System.Drawing.Size(309, 131);
   this.rtbContext.TabIndex = 11;
   this.rtbContext.Text = "";
   // 
   // rtbReplace
   // 
   this.rtbReplace.Anchor = ((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) | System.Windows.Forms.AnchorStyles.Right);
   this.rtbReplace.Location = new System.Drawing.Point(12, 171);
   this.rtbReplace.Multiline = false;
   this.rtbReplace.Name = "rtbReplace";
   this.rtbReplace.Size = new System.Drawing.Size(309, 30);
   this.rtbReplace.TabIndex = 0;
   this.rtbReplace.Text = "";
   this.rtbReplace.TextChanged += new System.EventHandler(this.rtbReplace_TextChanged);
   // 
   // lReplace
   // 
   this.lReplace.Anchor = (System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right);
   this.lReplace.AutoSize = true;
   this.lReplace.Location = new System.Drawing.Point(8, 145);
   this.lReplace.Name = "lReplace";
   this.lReplace.Size = new System.Drawing.Size(127, 20);
   this.lReplace.TabIndex = 4;
   this.lReplace.Text = "ﺋﺎﻟﻤﺎﺷﺘﯘﺭﯨﺪﯨﻐﺎﻥ ﺳﯚﺯ";
   this.lReplace.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
   // 
   // lSuggestions
   // 
   this.lSuggestions.Anchor = (System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right);
   this.lSuggestions.AutoSize = true;
   this.lSuggestions.Location = new System.Drawing.Point(8, 214);
   this.lSuggestions.Name = "lSuggestions";
   this.lSuggestions.Size = new System.Drawing.Size(127, 20);
   this.lSuggestions.TabIndex = 5;
   this.lSuggestions.Text = "ﺗﻪﯞﺳﯩﻴﻪ ﻗﯩﻠﯩﻨﻐﺎﻥ ﺳﯚﺯ";
   this.lSuggestions.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
   // 
   // bIgnore
   // 
   this.bIgnore.Anchor = (System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right);
   this.bIgnore.Location = new System.Drawing.Point(329, 11);
   this.bIgnore.Name = "bIgnore";
   this.bIgnore.Size = new System.Drawing.Size(166, 36);
   this.bIgnore.TabIndex = 12;
   this.bIgnore.Text = "ﻛﯧﻴﯩﻨﻜﯩﺴﻰ";
   this.bIgnore.Click += new System.EventHandler(this.bIgnore_Click);
   // 
   // bIgnoreAll
   // 
   this.bIgnoreAll.Anchor = (System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right);
   this.bIgnoreAll.Location = new System.Drawing.Point(329, 58);
   this.bIgnoreAll.Name = "bIgnoreAll";
   this.bIgnoreAll.Size = new System.Drawing.Size(166, 36);
   this.bIgnoreAll.TabIndex = 13;
   this.bIgnoreAll.Text = "ﺑﯘ ﺳﯚﺯ ﺗﻮﻏﺮﺍ";
   this.bIgnoreAll.Click += new System.EventHandler(this.bIgnoreAll_Click);
   // 
   // bAdd
   // 
   this.bAdd.Anchor = (System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right);
   this.bAdd.Location = new System.Drawing.Point(329, 105);
   this.bAdd.Name = "bAdd";
   this.bAdd.Size = new System.Drawing.Size(166, 36);
   this.bAdd.TabIndex = 14;
   this.bAdd.Text = "ﺳﯚﺯﻟﯜﻛﻜﻪ ﻗﻮﺷﯘﺵ";
   this.bAdd.Click += new System.EventHandler(this.bAdd_Click);
   // 
   // bReplace
   // 
   this.bReplace.Anchor = (System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right);
   this.bReplace.Enabled = false;
   this.bReplace.Location = new System.Drawing.Point(329, 169);
   this.bReplace.Name = "bReplace";
   this.bReplace.Size = new System.Drawing.Size(166, 32);
   this.bReplace.TabIndex = 15;
   this.bReplace.Text = "ﺋﺎﻟﻤﺎﺷﺘﯘﺭﯗﺵ";
   this.bReplace.Click += new System.EventHandler(this.bReplace_Click);
   // 
   // bReplaceAll
   // 
   this.bReplaceAll.Anchor = (System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right);
   this.bReplaceAll.Enabled = false;
   this.bReplaceAll.Location = new System.Drawing.Point(329, 237);
   this.bReplaceAll.Name = "bReplaceAll";
   this.bReplaceAll.Size = new System.Drawing.Size(166, 76);
   this.bReplaceAll.TabIndex = 16;
   this.bReplaceAll.Text = "ﮬﻪﻣﻤﯩﻨﻰ ﺋﺎﻟﻤﺎﺷﺘﯘﺭﯗﺵ";
   this.bReplaceAll.Click += new System.EventHandler(this.bReplaceAll_Click);
   // 
   // bCancel
   // 
   this.bCancel.Anchor = (System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right);
   this.bCancel.Location = new System.Drawing.Point(329, 465);
   this.bCancel.Name = "bCancel";
   this.bCancel.Size = new System.Drawing.Size(166, 37);
   this.bCancel.TabIndex = 17;
   this.bCancel.Text = "ﭼﯧﻜﯩﻨﯩﺶ";
   this.bCancel.Click += new System.EventHandler(this.bCancel_Click);
   // 
   // bEditDict
   // 
   this.bEditDict.Anchor = (System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right);
   this.bEditDict.Location = new System.Drawing.Point(329, 423);
   this.bEditDict.Name = "bEditDict";
   this.bEditDict.Size = new System.Drawing.Size(166, 36);
   this.bEditDict.TabIndex = 18;
   this.bEditDict.Text = "ﺳﯚﺯﻟﯜﻙ ﺭﻩﺗﻠﻪﺵ";
   this.bEditDict.Click += new System.EventHandler(this.bEditDict_Click);
   // 
   // Spellchecker
   // 
   this.AutoScaleBaseSize = new System.Drawing.Size(8, 21);
   this.ClientSize = new System.Drawing.Size(505, 512);
   this.Controls.Add(this.bEditDict);
   this.Controls.Add(this.bCancel);
   this.Controls.Add(this.bReplaceAll);
   this.Controls.Add(this.bReplace);
   this.Controls.Add(this.bAdd);
   this.Controls.Add(this.bIgnoreAll);
   this.Controls.Add(this.bIgnore);
   this.Controls.Add(this.lSuggestions);
   this.Controls.Add(this.lReplace);
   this.Controls.Add(this.rtbReplace);
   this.Controls.Add(this.rtbContext);
   this.Controls.Add(this.lbSuggestions);
   this.Font = new System.Drawing.Font("UKIJ Tuz Tom", 12F);
   this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.SizableToolWindow;
   this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
   this.MaximumSize = new System.Drawing.Size(700, 728);
   this.MinimumSize = new System.Drawing.Size(400, 355);
   this.Name = "Spellchecker";
   this.RightToLeft = System.Windows.Forms.RightToLeft.Yes;
   this.RightToLeftLayout = true;
   this.Text = "Korréktorluq Qiliş";
   this.Closed += new System.EventHandler(this.Spellchecker_Close);
   this.ResumeLayout(false);
   this.PerformLayout();

  }
#endregion


   /// <summary>
   /// Applies the double-clicked suggestion at once. Under Win2k the list holds display forms, so
   /// it first reverses the item if needed and then converts it back to plain letters, the reverse
   /// of the order used when the list was filled. Suggestions are dictionary words: a double click
   /// on a note in the list, or on no item, changes nothing.
   /// </summary>
   private void lbSuggestions_DoubleClick(object sender, System.EventArgs e)
   {
      string curStr = (string) lbSuggestions.SelectedItem;
      if(curStr == null) return;
      if(MyParent.isWin2k)
      {
         if (MyParent.reverseInWin2K)
         {
            curStr = syn.getRevStr(curStr);
         }
         curStr = syn.getUyStrFromPF(curStr);
      }
      if(!dict.ContainsKey(curStr)) return;
      rtbReplace.Text = curStr;
      bReplace_Click(null, null);
   }

   /// <summary>
   /// Resets the context window, scans for the next misspelled word and either displays it or
   /// reports that none remain.
   /// </summary>
   public void spellcheck()
   {
      begIndex = 0;
      endIndex = 0;
      int i;
      string preWord = "";
      string postWord = "";

      rtbContext.ForeColor = System.Drawing.Color.Black;
      rtbContext.Font = bigf;

      // If the parent's current editor is no longer rtb, focus is requested back, and the dialog
      // closes when that fails.
      if (!(rtb == MyParent.rtb)) if (!MyParent.requestFocus(rtb)) Close();
    try
    {
      string text = rtb.Text;
      bool onword = false;
      string curWord = "";
      int length = text.Length;
      int iter;

      // When a non-letter ends a word, a misspelled word is selected in the editor and the loop
      // breaks with iter on that non-letter. A word that runs to the end of the text leaves the
      // loop still held in curWord, and it is checked, and selected, below.
      for(iter=startIndex ; iter<length ; iter++)
      {
         char curChar = text[iter];

         if(onword)
         {
            if(syn.isUyghurLetter(curChar))
            { curWord = curWord + curChar; }
            else
            {
               if(isMisspelled(curWord)) { rtb.SelectionStart = iter - curWord.Length; rtb.SelectionLength = curWord.Length; break; }
               else { curWord = ""; onword = false; }
            }
         }
         else
         {
            if(syn.isUyghurLetter(curChar))
            {
               curWord = "" + curChar;
               onword  = true;
            }
         }
      }
      startIndex = iter;
      if(curWord.Length > 0 && syn.isUyghurLetter(curWord[0]) && isMisspelled(curWord))
      {
         // When the word starts within prevMax characters of the text start, the context walks
         // back from the word to the nearest CR, LF or tab, or to position 0.
         if(startIndex < prevMax + curWord.Length)
         {
            begIndex = 0;
            for(i=startIndex-curWord.Length ; i>begIndex ; i--)
            { char ch = text[i]; if(ch=='\r' || ch=='\n' || ch=='\t') { break; } }
            begIndex = i;
         }
         else
         {
            // Example: startIndex 100 and a word of length 5 give low 70 and high 95. The context
            // start first moves forward past letters so that it does not split a word, then back
            // from 94 toward that point to stop at a line break or tab.
            int low = startIndex - prevMax - curWord.Length;
            int high = startIndex - curWord.Length;

            for(i=low ; i<high ; i++) { if(!syn.isUyghurLetter(text[i])) { break; } }
            begIndex = i;
            for(i=high-1 ; i>begIndex ; i--)
            { char ch = text[i]; if(ch=='\r' || ch=='\n' || ch=='\t') { break; } }
            begIndex = i;
            preWord = "... ";
         }

         // The tail is cut at the last non-letter at or before startIndex + nextMax, so the
         // trailing ellipsis never follows half a word.
         if(startIndex + nextMax >= text.Length) { endIndex = text.Length; }
         else
         {
            int low = startIndex;
            int high = startIndex + nextMax;

            for(i=high ; i>low ; i--) { if(!syn.isUyghurLetter(text[i])) { break; } }
            endIndex = i;
            postWord = " ...";
         }

         rtbContext.Text = preWord + text.Substring(begIndex, endIndex-begIndex) + postWord;

         rtbContext.Font = contextf;
         rtbContext.SelectAll();
         rtbContext.SelectionColor = System.Drawing.Color.Black;
         rtbContext.SelectionLength = 0;

         this.curWord = curWord;
         rtb.Select(startIndex - curWord.Length, curWord.Length);

         // The offset is measured from begIndex and shifted by the ellipsis prefix. Example: word
         // start 95, begIndex 72 and the 4-character "... " give 27.
         rtbContext.SelectionStart = (startIndex - curWord.Length) - begIndex + preWord.Length;
         rtbContext.SelectionLength = curWord.Length;
         rtbContext.SelectionColor = System.Drawing.Color.Red;
         rtbContext.SelectionFont = hugef;
         rtbContext.SelectionLength = 0;

         showSuggestions(this.curWord);

         firstCheck=false;
      }
      else
      {
         // On the first call this puts a note in the list, turns off Add and Ignore all, which
         // would act on no word, and moves focus to Cancel. On any later call the check has
         // reached the end, so a message box is shown and the dialog closes.
         if(firstCheck)
         {
            string message = "ﺧﺎﺗﺎﻟﯩﻖ ﺗﯧﭙﯩﻠﻤﯩﺪﻯ.";
            if(MyParent.isWin2k) { message = syn.getUyPFStr(message); if (MyParent.reverseInWin2K) { message = syn.getRevStr(message); } }
            lbSuggestions.Items.Clear();
            lbSuggestions.Items.Add(message);
            bAdd.Enabled = false;
            bIgnoreAll.Enabled = false;
            bCancel.Focus();
            firstCheck = false;
         }else{
            string message = "ﺋﯩﻤﻼ ﺗﻪﻛﺸﯜﺭﯛﺵ ﺋﺎﻳﺎﻏﻼﺷﺘﻰ.";
            UyMessageBox.Show(message); Close();
         }
      }
    }
    catch(System.Exception)
    {
     string message = "ﺋﯩﻤﻼ ﺗﻪﻛﺸﯜﺭﯛﺵ ﺋﺎﻳﺎﻏﻼﺷﺘﻰ.";
     UyMessageBox.Show(message); Close();
    }
   }

   /// <summary>
   /// A word counts as correct if either list holds it as a key.
   /// </summary>
   private bool isMisspelled(string word)
   {
      return !(dict.ContainsKey(word) || ignoredWords.ContainsKey(word));
   }

   /// <summary>
   /// Under Win2k each suggestion is converted to presentation forms and optionally reversed for
   /// display. Setting SelectedIndex to 0 then runs the selection handler, which refills the
   /// replace box from that item using the reverse conversion.
   /// </summary>
   private void showSuggestions(string word)
   {
      lbSuggestions.Items.Clear();

      if(word.Length == 0) return;
      else if(word.Length > 41) { lbSuggestions.Items.Add("ﺑﯘﻧﺪﺍﻕ ﺋﯘﺯﯗﻥ ﺳﯚﺯ ﺑﻮﻟﻤﺎﺱ؟!"); return; }

      string[] suggestions = suggest(word);

      if(suggestions == null || suggestions.Length == 0)
      {
         rtbReplace.Text = "";
         string message = "(ﻳﯧﻘﯩﻦ ﺳﯚﺯ ﺗﯧﭙﯩﻠﻤﯩﺪﻯ!)";
         if(MyParent.isWin2k) { message = syn.getUyPFStr(message); if(MyParent.reverseInWin2K) { message = syn.getRevStr(message); } }
         lbSuggestions.Items.Add(message); return;
      }
      else
      {
        for(int i=0 ; i<suggestions.Length ; i++)
        {
         string s = suggestions[i];
         if(MyParent.isWin2k) { s = syn.getUyPFStr(s); if(MyParent.reverseInWin2K) { s = syn.getRevStr(s); } }
         lbSuggestions.Items.Add(s);
        }
        rtbReplace.Text = (string) lbSuggestions.Items[0];
        lbSuggestions.SelectedIndex = 0;
        bReplace.Enabled = true;
        bReplaceAll.Enabled = true;
      }
   }

   /// <summary>
   /// Each dictionary word within two characters of the word's length is scored, and only words
   /// sharing the first letter are scored when suggestSame is set. Distance 0 or 1 goes in the
   /// first list and distance 2 in the second. First-list words always come first, and the scan
   /// stops once the first list holds 13 words.
   /// </summary>
   private string[] suggest(string word)
   {
      string[] suggestions;
      System.Collections.Specialized.StringCollection firstList = new System.Collections.Specialized.StringCollection();
      System.Collections.Specialized.StringCollection secondList = new System.Collections.Specialized.StringCollection();
      int distance;

      StopWatch sw = new StopWatch();

      sw.Reset();
      int wordLength = word.Length;

      int diff;
      foreach(string keyWord in dict.Keys)
      {
       if(suggestSame && word[0] != keyWord[0]) continue;

        diff = wordLength - keyWord.Length;
        if(diff < 0) diff = -diff;
    if(diff > 2) continue;

        distance = levenshtein_distance(word, keyWord);
        if(distance <= 1) { firstList.Add(keyWord); if(firstList.Count > 12) break; }
        else if(distance == 2) { secondList.Add(keyWord); }
      }

      long swDiff = sw.Peek();

      if(firstList.Count >= 12) { suggestions = new string[firstList.Count]; firstList.CopyTo(suggestions, 0); }
      else if(firstList.Count + secondList.Count >= 12) { suggestions = new string[firstList.Count+secondList.Count]; firstList.CopyTo(suggestions,0); secondList.CopyTo(suggestions,firstList.Count); }
      else if(firstList.Count + secondList.Count > 0) { suggestions = new string[firstList.Count+secondList.Count]; firstList.CopyTo(suggestions,0); secondList.CopyTo(suggestions,firstList.Count); }
      else{ suggestions = new string[0]; }

      return suggestions;
   }

  /// <summary>
  /// Builds the edit-distance table in one flat array with rows of firstLength + 1 cells, where
  /// cell (i, j) sits at j*width + i. The result is the last cell. Example: "kitab" against "kitap"
  /// differs only in the final substitution, giving 1. An empty input returns -1.
  /// </summary>
  private int levenshtein_distance(string first, string second)
  {
    int[] distance;

    int firstLength = first.Length;
    int secondLength = second.Length;

    if((firstLength == 0) || (secondLength == 0)) return -1;

    distance = new int[(secondLength + 1) * (firstLength + 1)];

    secondLength ++;
    firstLength ++;

    for(int k=0 ; k<firstLength ; k++) distance[k] = k;
    for(int k=0 ; k<secondLength ; k++) distance[k * firstLength] = k;

    for(int i=1 ; i<firstLength ; i++)
    {
      for(int j=1 ; j<secondLength ; j++)
      {
        int cost = 0;
        if(first[i-1] != second[j-1]) { cost = 1; }

        distance[j*firstLength+i] = minimum(
                                            distance[(j-1)*firstLength+i] + 1,
                                            distance[j*firstLength+(i-1)] + 1,
                                            distance[(j-1)*firstLength+(i-1)] + cost
                                           );
      }
    }

    return distance[(firstLength * secondLength) - 1];
  }

  private int minimum(int a, int b, int c)
  {
   int min = a;
   if(b < min) min = b;
   if(c < min) min = c;
   return min;
  }

   /// <summary>
   /// Handles keys typed in the replace box. Esc closes the dialog, Ctrl+K (KeyChar 11) toggles the
   /// input mode, and Enter applies a non-empty replacement before the character is processed
   /// further.
   /// </summary>
   private void rtbReplace_KeyPress(System.Object sender, System.Windows.Forms.KeyPressEventArgs e)
   {
      char mapped;

      System.Windows.Forms.RichTextBox tb = (System.Windows.Forms.RichTextBox)sender;
      if(e.KeyChar == (char)System.Windows.Forms.Keys.Escape)
      {
         e.Handled = true;
         Close();
         return;
      }
      if(System.Windows.Forms.Control.ModifierKeys == System.Windows.Forms.Keys.Control)
      {
         if(e.KeyChar == 11)
         {
            if(imode == InputMode.Uyghur) { imode = InputMode.English; }
            else if(imode == InputMode.English) { imode = InputMode.Uyghur; }
            e.Handled = true;
            return;
         }
      }
      if(e.KeyChar == '\r') { if(rtbReplace.Text.Length > 0) bReplace_Click(null, null);}

      // In English mode, characters arriving in the Uyghur range are mapped back to their key
      // characters; anything without a mapping is left to the control.
      if(imode == InputMode.English)
      {
         if(syn.isInUyghurRange(e.KeyChar))
         {
            mapped = (char) syn.codeToKey(e.KeyChar);
            if(mapped != 0)
            {
               insertChar(tb, mapped);
               e.Handled = true;
            }
            else{ e.Handled = false; }
         }
         else{ e.Handled = false; }
      }
      else
      {
         // In Uyghur mode, underscore inserts a right-to-left mark followed by a hyphen.
         // Non-letters other than '/' and characters already in the Uyghur range pass through.
         // Other keys are mapped to Uyghur code points, falling back to the typed character.
         if(e.KeyChar == '_') { insertChar(tb, '\u200F'); insertChar(tb, '-'); e.Handled = true; }
         else if(!syn.isalpha(e.KeyChar) && e.KeyChar != '/') { e.Handled = false; }
         else
         {
            if(syn.isInUyghurRange(e.KeyChar)) e.Handled = false;
            else
            {
               mapped = (char) syn.keyToCode(e.KeyChar);
               if(mapped != 0) { insertChar(tb, mapped); }
               else { insertChar(tb, e.KeyChar); }
               e.Handled = true;
            }
         }
      }
   }

   /// <summary>
   /// Typing goes through SelectedText, so the character replaces any selection at the caret. The
   /// result is always true.
   /// </summary>
   private bool insertChar(System.Windows.Forms.RichTextBox tb, int cur)
   {
      tb.SelectedText = "" + (char)cur;
      return true;
   }

   /// <summary>
   /// The replace buttons are enabled only when the box holds non-whitespace. The list selection
   /// then follows the typed text: it is cleared, and an exact match is reselected. Clearing it to
   /// -1 makes the selection handler return without touching the text.
   /// </summary>
   private void rtbReplace_TextChanged(System.Object sender, System.EventArgs e)
   {
      System.Windows.Forms.RichTextBox txtReplace = (System.Windows.Forms.RichTextBox) sender;
      txtReplace.Font = bigf;

      if(txtReplace.Text.Trim().Length == 0)
      {
         bReplace.Enabled = false;
         bReplaceAll.Enabled = false;
      }else{
         bReplace.Enabled = true;
         bReplaceAll.Enabled = true;
      }
      if(!(lbSuggestions.SelectedIndex == -1))
       {
        string item = (string) lbSuggestions.SelectedItem;
        if(!(item.Equals( txtReplace.Text))) {
          lbSuggestions.SelectedIndex = -1;
          for(int i=0 ; i< lbSuggestions.Items.Count ; i++)
            {
             string curItem = (string) lbSuggestions.Items[i];
             if(curItem.Equals(txtReplace.Text)) {
               lbSuggestions.SelectedIndex = i;
               break;
              }
            }
           }
        }
   }

   /// <summary>
   /// Copies the chosen suggestion into the replace box, undoing the Win2k display conversion in
   /// reverse order.
   /// </summary>
   private void lbSuggestions_SelectedIndexChanged(System.Object sender, System.EventArgs e)
   {
      System.Windows.Forms.ListBox lb = (System.Windows.Forms.ListBox)sender;
      int curIndex = lb.SelectedIndex;

      if(curIndex == -1) return;

      string curStr = (string) lb.Items[curIndex];

      if(MyParent.isWin2k)
      {
       if (MyParent.reverseInWin2K)
       {
         curStr = syn.getRevStr(curStr);
       }
       curStr = syn.getUyStrFromPF(curStr);
      }

      rtbReplace.Text = curStr;

   }

   private void bCancel_Click(System.Object sender, System.EventArgs e)
   {
      Close();
   }

   /// <summary>
   /// Moves startIndex back to the word's start and searches from one character before it. It
   /// selects and replaces the match only if the match begins within the word's span. Example:
   /// word at 40 with length 5 searches from 39 and accepts a start below 44.
   /// The next check then resumes at the word's start, so the replacement is checked too.
   /// </summary>
   private void bReplace_Click(System.Object sender, System.EventArgs e)
   {
      string replWithWord = rtbReplace.Text;
      int curInd=0;
      int start;

      startIndex = startIndex - curWord.Length;
      if(startIndex > 1 ) curInd = startIndex - 1;

      if(curInd >= rtb.Text.Length) { spellcheck(); return; }
      else
      {
        start = rtb.Find(curWord, curInd, System.Windows.Forms.RichTextBoxFinds.None);
        if(start != -1 && start < curInd + curWord.Length) { rtb.Select(start, curWord.Length); rtb.SelectedText = replWithWord; }
        else { startIndex = curInd; }
        spellcheck();
      }
   }

   /// <summary>
   /// Replaces every whole-word occurrence from the start of the text. Each search resumes just
   /// past the inserted text. The loop stops if Find does not move forward, which prevents endless
   /// re-matching. Checking then resumes at the current word's start, moved by each replacement
   /// before it.
   /// </summary>
   private void bReplaceAll_Click(System.Object sender, System.EventArgs e)
   {
      string replWithWord = rtbReplace.Text;
      startIndex = startIndex - curWord.Length;

      int newStart=-1;
      int start = rtb.Find(curWord, 0, System.Windows.Forms.RichTextBoxFinds.WholeWord);
      while(start != -1)
       {
        if(newStart >= start) break;
        newStart = start;
        rtb.Select(start, curWord.Length);
        rtb.SelectedText = replWithWord;
        if(start < startIndex) startIndex += replWithWord.Length - curWord.Length;
        start = rtb.Find(curWord, start+replWithWord.Length, System.Windows.Forms.RichTextBoxFinds.WholeWord);
        }
      spellcheck();
   }

   /// <summary>
   /// Continues from startIndex, which already lies past the word, so only this one occurrence is
   /// skipped.
   /// </summary>
   private void bIgnore_Click(System.Object sender, System.EventArgs e)
   {
      spellcheck();
   }

   /// <summary>
   /// The word was just reported as misspelled, so it is not yet a key here, and later occurrences
   /// pass isMisspelled for the rest of the session.
   /// </summary>
   private void bIgnoreAll_Click(System.Object sender, System.EventArgs e)
   {
      ignoredWords.Add(curWord, curWord);
      spellcheck();
   }

   /// <summary>
   /// The word goes into the shared dictionary first, so it is accepted even if appending it to the
   /// custom dictionary file fails. That failure is only reported in the parent's status bar.
   /// </summary>
   private void bAdd_Click(System.Object sender, System.EventArgs e)
   {
      dict.Add(curWord, curWord);
      try
      {
        System.IO.FileStream fs = new System.IO.FileStream(MyParent.custDictFile, System.IO.FileMode.Append, System.IO.FileAccess.Write);
        System.IO.StreamWriter writer = new System.IO.StreamWriter(fs);
        writer.WriteLine(curWord); writer.Close();
      }
      catch(System.Exception)
      {
        MyParent.showStatus("ﺳﺎﻗﻼﺷﺘﺎ ﺧﺎﺗﺎﻟﯩﻖ ﻛﯚﺭﯛﻟﺪﻯ.", System.Drawing.Color.Crimson);
      }
      spellcheck();
   }

   private void bEditDict_Click(object sender, System.EventArgs e)
   {
	MyParent.OnClickEditDict(null, null);
   }

   /// <summary>
   /// Lets the parent know no check is running, whether the dialog was closed by Cancel, Esc or the
   /// end-of-check path.
   /// </summary>
   private void Spellchecker_Close(System.Object sender, System.EventArgs e)
   {
      MyParent.spellchecking = false;
   }
}
