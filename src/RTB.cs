/*
 * The main window. Each document is a tab page of a MirroredTabControl holding one
 * CustomRichTextBox, and rtb is the box of the selected tab. The tab page's Tag holds the file the
 * document was read from or saved to as text, which autosave writes back. The menu and the
 * toolbar start every job; the dialogs (Find, Spellchecker, Converter, Options, SendMail) take
 * this window as their parent and read syn, rtb, dict and mySettings from it. Settings are read
 * from the user's application data folder at start and written back at close.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Printing;
using System.IO;
using System.Reflection;
using System.Text;
using System.Collections.Specialized;
using System.Windows.Forms;
using System.Xml.Serialization;
using pe1;

public class RTB : System.Windows.Forms.Form
{
	public Syntax syn;
	/// <summary>
	/// A second Syntax object, used by Converter on its ULY path.
	/// </summary>
	public Syntax syn2;
	/// <summary>
	/// The box of the selected tab; set by newTab and on every tab change.
	/// </summary>
	public CustomRichTextBox rtb;
	/// <summary>
	/// Correct words, each stored as key and value: the shipped list and the custom list.
	/// </summary>
	public StringDictionary dict;
	public string custDictFile;
	public string menuFontName;
	public Settings mySettings;
	public bool isWin2k;
	public bool reverseInWin2K;
	/// <summary>
	/// True while a Spellchecker is open; the Spellchecker clears it when it closes.
	/// </summary>
	public bool spellchecking = false;

	private MirroredTabControl tabs;
	private MirroredToolBar toolBar;
	private MenuStrip menu;
	private ToolStripMenuItem miRecent;
	private StatusStrip status;
	private ToolStripStatusLabel lStatus;
	private ToolStripProgressBar progressBar;
	private Timer autoSave;
	private PrintDocument printDoc;
	private int printFrom;
	private string lastSearched = "";
	private bool findWhole, findReverse;
	private string dataDir;
	private int untitled = 0;
	private InputMode imode = InputMode.Uyghur;

	public RTB()
	{
		dataDir = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), "pe1");
		Directory.CreateDirectory(dataDir);
		mySettings = loadSettings();
		if (mySettings.recentFiles == null || mySettings.recentFiles.Length != 7)
			Array.Resize(ref mySettings.recentFiles, 7);
		OperatingSystem os = Environment.OSVersion;
		isWin2k = os.Platform == PlatformID.Win32NT && os.Version.Major == 5 && os.Version.Minor == 0;
		syn = new Syntax();
		syn2 = new Syntax();

		// The shipped word list sits beside the program; the custom list, which the
		// Spellchecker's Add button appends to, lives in the user's folder.
		dict = new StringDictionary();
		loadWords(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "uyghur.dic"));
		custDictFile = Path.Combine(dataDir, "custom.dic");
		if (!File.Exists(custDictFile))
			File.Create(custDictFile).Close();
		loadWords(custDictFile);

		InitializeComponent();
		applySettings();
		fillRecent();
		if (mySettings.windowWidth > 0)
		{
			StartPosition = FormStartPosition.Manual;
			Bounds = new Rectangle(mySettings.windowLeft, mySettings.windowTop, mySettings.windowWidth, mySettings.windowHeight);
		}
		newTab();
	}

	private void InitializeComponent()
	{
		tabs = new MirroredTabControl();
		tabs.Dock = DockStyle.Fill;
		tabs.Mirrored = true;
		tabs.SelectedIndexChanged += new EventHandler(tabs_SelectedIndexChanged);

		menu = new MenuStrip();
		ToolStripMenuItem m = item(null, "ھۆججەت", null, Keys.None);
		item(m, "يېڭى بەت", new EventHandler(OnNew), Keys.Control | Keys.N);
		item(m, "بەتنى يېپىش", new EventHandler(OnCloseTab), Keys.Control | Keys.W);
		m.DropDownItems.Add(new ToolStripSeparator());
		item(m, "تېكىست ھۆججەت ئېچىش", delegate { openDialog(1); }, Keys.Control | Keys.O);
		item(m, "HTML ھۆججەت ئېچىش", delegate { openDialog(2); }, Keys.None);
		item(m, "GlobalEdit ھۆججىتى ئېچىش", delegate { openDialog(3); }, Keys.None);
		miRecent = item(m, "يېقىندا ئېچىلغانلار", null, Keys.None);
		m.DropDownItems.Add(new ToolStripSeparator());
		item(m, "تېكىست قىلىپ ساقلاش", new EventHandler(OnSaveText), Keys.Control | Keys.S);
		ToolStripMenuItem h = item(m, "HTML قىلىپ ساقلاش", null, Keys.None);
		foreach (CustomRichTextBox.SaveMode sm in Enum.GetValues(typeof(CustomRichTextBox.SaveMode)))
			item(h, sm.ToString(), delegate { saveHtml(sm); }, Keys.None);
		item(m, "فورماتلىق بەت چىقىرىش (HTML)", new EventHandler(OnExport), Keys.None);
		item(m, "PDF قىلىپ ساقلاش", new EventHandler(OnSavePdf), Keys.None);
		item(m, "بېسىش", new EventHandler(OnPrint), Keys.Control | Keys.P);
		item(m, "ئېلخەت قىلىپ يوللاش", new EventHandler(OnSendMail), Keys.None);
		m.DropDownItems.Add(new ToolStripSeparator());
		item(m, "چېكىنىش", delegate { Close(); }, Keys.Alt | Keys.F4);
		m = item(null, "تەھرىر", null, Keys.None);
		item(m, "ئىزدەش", new EventHandler(OnFind), Keys.Control | Keys.F);
		item(m, "كېيىنكىسىنى ئىزدەش", new EventHandler(OnFindNext), Keys.F3);
		m = item(null, "قورال", null, Keys.None);
		item(m, "ئىملا تەكشۈرۈش", new EventHandler(OnSpell), Keys.F7);
		item(m, "سۆزلۈكنى تەھرىرلەش", new EventHandler(OnClickEditDict), Keys.None);
		m.DropDownItems.Add(new ToolStripSeparator());
		item(m, "ھۆججەت ئايلاندۇرۇش", delegate { new Converter("ھۆججەت ئايلاندۇرۇش", this, true).ShowDialog(); }, Keys.None);
		item(m, "قىسقۇچ ئايلاندۇرۇش", delegate { new Converter("قىسقۇچ ئايلاندۇرۇش", this, false).ShowDialog(); }, Keys.None);
		m.DropDownItems.Add(new ToolStripSeparator());
		item(m, "تاللاشلار", new EventHandler(OnOptions), Keys.None);

		// Each toolbar button carries the handler it starts in its Tag.
		toolBar = new MirroredToolBar();
		toolBar.Appearance = ToolBarAppearance.Flat;
		toolBar.TextAlign = ToolBarTextAlign.Right;
		string[] captions = { "يېڭى", "ئېچىش", "ساقلاش", "ئىزدەش", "ئىملا", "بېسىش" };
		EventHandler[] handlers = { OnNew, delegate { openDialog(1); }, OnSaveText, OnFind, OnSpell, OnPrint };
		for (int i = 0; i < captions.Length; i++)
		{
			ToolBarButton b = new ToolBarButton(captions[i]);
			b.Tag = handlers[i];
			toolBar.Buttons.Add(b);
		}
		toolBar.ButtonClick += delegate(object s, ToolBarButtonClickEventArgs e) { ((EventHandler)e.Button.Tag)(s, e); };

		status = new StatusStrip();
		lStatus = new ToolStripStatusLabel();
		lStatus.Spring = true;
		lStatus.TextAlign = ContentAlignment.MiddleRight;
		progressBar = new ToolStripProgressBar();
		status.Items.Add(lStatus);
		status.Items.Add(progressBar);

		autoSave = new Timer();
		autoSave.Tick += new EventHandler(autoSave_Tick);
		printDoc = new PrintDocument();
		printDoc.PrintPage += new PrintPageEventHandler(printDoc_PrintPage);

		// The filling control first, so the docked bars take their edges before it.
		Controls.Add(tabs);
		Controls.Add(toolBar);
		Controls.Add(menu);
		Controls.Add(status);
		MainMenuStrip = menu;
		menu.RightToLeft = RightToLeft.Yes;
		status.RightToLeft = RightToLeft.Yes;
		RightToLeft = RightToLeft.Yes;
		RightToLeftLayout = true;
		Size = new Size(800, 600);
		Text = "pe1";
	}

	private ToolStripMenuItem item(ToolStripMenuItem parent, string text, EventHandler h, Keys k)
	{
		ToolStripMenuItem mi = new ToolStripMenuItem(text, null, h);
		mi.ShortcutKeys = k;
		if (parent == null)
			menu.Items.Add(mi);
		else
			parent.DropDownItems.Add(mi);
		return mi;
	}

	private Settings loadSettings()
	{
		try
		{
			using (FileStream fs = File.OpenRead(Path.Combine(dataDir, "settings.xml")))
				return (Settings)new XmlSerializer(typeof(Settings)).Deserialize(fs);
		}
		catch (Exception)
		{
			return new Settings();
		}
	}

	private void loadWords(string fname)
	{
		if (!File.Exists(fname))
			return;
		foreach (string line in File.ReadAllLines(fname))
		{
			string w = line.Trim();
			if (w.Length > 0)
				dict[w] = w;
		}
	}

	/// <summary>
	/// Applies the settings that outlive a box: the menu font, the Win2k switch, the autosave
	/// period (0 minutes turns autosave off) and the ULY delimiters of syn and syn2.
	/// </summary>
	private void applySettings()
	{
		syn.begdelim = syn2.begdelim = mySettings.begdelim;
		syn.enddelim = syn2.enddelim = mySettings.enddelim;
		reverseInWin2K = mySettings.reverseInWin2k;
		menuFontName = mySettings.miFontName;
		Font = menu.Font = status.Font = new Font(mySettings.miFontName, mySettings.miFontSize);
		autoSave.Interval = Math.Max(1, mySettings.autoSaveInterval) * 60000;
		autoSave.Enabled = mySettings.autoSaveInterval > 0;
	}

	protected override void OnFormClosing(FormClosingEventArgs e)
	{
		if (WindowState == FormWindowState.Normal)
		{
			mySettings.windowLeft = Left;
			mySettings.windowTop = Top;
			mySettings.windowWidth = Width;
			mySettings.windowHeight = Height;
		}
		using (FileStream fs = File.Create(Path.Combine(dataDir, "settings.xml")))
			new XmlSerializer(typeof(Settings)).Serialize(fs, mySettings);
		base.OnFormClosing(e);
	}

	public void showStatus(string text, Color color)
	{
		lStatus.ForeColor = color;
		lStatus.Text = text;
	}

	private CustomRichTextBox boxOf(TabPage p)
	{
		return (CustomRichTextBox)p.Controls[0];
	}

	/// <summary>
	/// Selects the tab holding box; false when that tab has been closed.
	/// </summary>
	public bool requestFocus(CustomRichTextBox box)
	{
		foreach (TabPage p in tabs.TabPages)
		{
			if (boxOf(p) == box)
			{
				tabs.SelectedTab = p;
				rtb = box;
				return true;
			}
		}
		return false;
	}

	private void tabs_SelectedIndexChanged(object sender, EventArgs e)
	{
		if (tabs.SelectedTab != null)
			rtb = boxOf(tabs.SelectedTab);
	}

	/// <summary>
	/// Adds a tab with an empty box in the startup font and colours, selects it and makes it rtb.
	/// </summary>
	private CustomRichTextBox newTab()
	{
		CustomRichTextBox b = new CustomRichTextBox(this);
		b.Dock = DockStyle.Fill;
		b.Font = new Font(mySettings.startupFontName, mySettings.startupFontSize);
		b.BackColor = Color.FromArgb(mySettings.startupBgColorRgb);
		b.ForeColor = Color.FromArgb(mySettings.startupFgColorRgb);
		b.RightToLeft = RightToLeft.Yes;
		b.HideSelection = false;
		b.AcceptsTab = true;
		b.TextChanged += new EventHandler(box_TextChanged);
		b.KeyPress += new KeyPressEventHandler(box_KeyPress);
		TabPage p = new TabPage("نامسىز " + (++untitled));
		p.Controls.Add(b);
		tabs.TabPages.Add(p);
		tabs.SelectedTab = p;
		rtb = b;
		return b;
	}

	private void box_TextChanged(object sender, EventArgs e)
	{
		CustomRichTextBox b = (CustomRichTextBox)sender;
		b.Modified = true;
		b.shouldPaint = false;
		b.HighlightCurrentLine();
		b.shouldPaint = true;
	}

	/// <summary>
	/// Maps keys as Find's box does, in one mode for the whole window: Ctrl-K switches it. Uyghur
	/// mode types Latin letters and '/' as Uyghur letters and '_' as U+200F and '-'; English mode
	/// types a Uyghur letter as its Latin key.
	/// </summary>
	private void box_KeyPress(object sender, KeyPressEventArgs e)
	{
		CustomRichTextBox b = (CustomRichTextBox)sender;
		char c = e.KeyChar;
		int k = imode == InputMode.English ? syn.codeToKey(c) : syn.keyToCode(c);
		if (ModifierKeys == Keys.Control && c == 11)
			imode = imode == InputMode.Uyghur ? InputMode.English : InputMode.Uyghur;
		else if (imode == InputMode.English)
		{
			if (!syn.isInUyghurRange(c) || k == 0)
				return;
			b.SelectedText = "" + (char)k;
		}
		else if (c == '_')
			b.SelectedText = "\u200F-";
		else if (syn.isalpha(c) || c == '/')
			b.SelectedText = "" + (k == 0 ? c : (char)k);
		else
			return;
		e.Handled = true;
	}

	private void setFile(TabPage p, string fname)
	{
		p.Tag = fname;
		p.Text = Path.GetFileName(fname);
		boxOf(p).Modified = false;
	}

	private void OnNew(object sender, EventArgs e)
	{
		newTab();
	}

	private void OnCloseTab(object sender, EventArgs e)
	{
		TabPage p = tabs.SelectedTab;
		tabs.TabPages.Remove(p);
		p.Dispose();
		if (tabs.TabPages.Count == 0)
			newTab();
		rtb = boxOf(tabs.SelectedTab);
	}

	/// <summary>
	/// kind: 1 text, 2 HTML, 3 GlobalEdit (UTF-16).
	/// </summary>
	private void openDialog(int kind)
	{
		OpenFileDialog ofd = new OpenFileDialog();
		string[] filters = { "تېكىست (*.txt)|*.txt|(*.*)|*.*", "HTML (*.htm;*.html)|*.htm;*.html|(*.*)|*.*", "GlobalEdit (*.*)|*.*" };
		ofd.Filter = filters[kind - 1];
		if (ofd.ShowDialog() == DialogResult.OK)
			openFile(ofd.FileName, kind);
	}

	/// <summary>
	/// Loads fname into the current tab when it is empty and has no file, else into a new tab. A
	/// GlobalEdit document is converted on loading, so its tab keeps no file to save back to.
	/// </summary>
	private void openFile(string fname, int kind)
	{
		if (rtb.TextLength > 0 || tabs.SelectedTab.Tag != null)
			newTab();
		bool ok = kind == 2 ? rtb.LoadHtml(fname) : kind == 3 ? rtb.LoadGlobalEditDoc(fname) : rtb.LoadText(fname);
		if (!ok)
			return;
		if (kind == 3)
		{
			tabs.SelectedTab.Text = Path.GetFileName(fname);
		}
		else
		{
			setFile(tabs.SelectedTab, fname);
			addRecent(fname);
		}
		showStatus(fname, Color.Black);
	}

	/// <summary>
	/// Moves fname to the front of the seven recent files, dropping the oldest when it is new.
	/// </summary>
	private void addRecent(string fname)
	{
		string[] r = mySettings.recentFiles;
		int i = Array.IndexOf(r, fname);
		if (i < 0)
			i = r.Length - 1;
		for (; i > 0; i--)
			r[i] = r[i - 1];
		r[0] = fname;
		fillRecent();
	}

	private void fillRecent()
	{
		miRecent.DropDownItems.Clear();
		foreach (string f in mySettings.recentFiles)
		{
			if (f == null)
				continue;
			string ext = Path.GetExtension(f).ToLower();
			int kind = (ext == ".htm" || ext == ".html") ? 2 : 1;
			miRecent.DropDownItems.Add(f, null, delegate { openFile(f, kind); });
		}
	}

	private string saveName(string filter, string fname)
	{
		SaveFileDialog sfd = new SaveFileDialog();
		sfd.Filter = filter;
		sfd.FileName = fname == null ? "" : fname;
		return sfd.ShowDialog() == DialogResult.OK ? sfd.FileName : null;
	}

	private void report(bool ok, string fname)
	{
		if (ok)
			showStatus(fname + " ساقلاندى.", Color.DarkGreen);
		else
			showStatus("ساقلاشتا خاتالىق كۆرۈلدى.", Color.Crimson);
	}

	private void OnSaveText(object sender, EventArgs e)
	{
		string f = saveName("تېكىست (*.txt)|*.txt|(*.*)|*.*", (string)tabs.SelectedTab.Tag);
		if (f == null)
			return;
		bool ok = rtb.SaveAsText(f);
		if (ok)
		{
			setFile(tabs.SelectedTab, f);
			addRecent(f);
		}
		report(ok, f);
	}

	private void saveHtml(CustomRichTextBox.SaveMode mode)
	{
		string f = saveName("HTML (*.html;*.htm)|*.html;*.htm", null);
		if (f == null)
			return;
		rtb.smode = mode;
		bool ok = rtb.SaveAsHtml(f);
		if (ok)
			addRecent(f);
		report(ok, f);
	}

	private void OnExport(object sender, EventArgs e)
	{
		string f = saveName("HTML (*.html;*.htm)|*.html;*.htm", null);
		if (f == null)
			return;
		bool ok = true;
		try
		{
			File.WriteAllText(f, rtb.getHtml(), Encoding.UTF8);
		}
		catch (Exception)
		{
			ok = false;
		}
		report(ok, f);
	}

	private void OnSavePdf(object sender, EventArgs e)
	{
		string f = saveName("PDF (*.pdf)|*.pdf", null);
		if (f != null)
			report(rtb.SaveAsPDF(f, progressBar), f);
	}

	private void OnPrint(object sender, EventArgs e)
	{
		PrintDialog pd = new PrintDialog();
		pd.Document = printDoc;
		pd.UseEXDialog = true;
		if (pd.ShowDialog() != DialogResult.OK)
			return;
		printFrom = 0;
		try
		{
			printDoc.Print();
		}
		catch (Exception ex)
		{
			showStatus(ex.Message, Color.Crimson);
		}
	}

	/// <summary>
	/// Prints from where the previous page stopped, until the whole text is out.
	/// </summary>
	private void printDoc_PrintPage(object sender, PrintPageEventArgs e)
	{
		printFrom = rtb.Print(printFrom, rtb.TextLength, e);
		e.HasMorePages = printFrom < rtb.TextLength;
	}

	private void OnSendMail(object sender, EventArgs e)
	{
		SendMail sm = new SendMail(this);
		if (sm.ShowDialog() == DialogResult.OK)
		{
			bool ok = rtb.SendAsEmail(sm.from, sm.to, sm.cc, sm.bcc, sm.subject);
			if (ok)
				showStatus("ئېلخەت يوللاندى.", Color.DarkGreen);
			else
				showStatus("ئېلخەت يوللاشتا خاتالىق كۆرۈلدى.", Color.Crimson);
		}
	}

	private void OnFind(object sender, EventArgs e)
	{
		Find fd = new Find(lastSearched, this);
		if (fd.ShowDialog() != DialogResult.OK)
			return;
		if (fd.sstr.Length == 0)
		{
			showStatus("ئىزدەيدىغان سۆزنى كىرگۈزۈڭ.", Color.Crimson);
			return;
		}
		lastSearched = fd.sstr;
		findWhole = fd.wholeword;
		findReverse = fd.reverse;
		findNext();
	}

	private void OnFindNext(object sender, EventArgs e)
	{
		if (lastSearched.Length == 0)
			OnFind(sender, e);
		else
			findNext();
	}

	/// <summary>
	/// Searches from the caret: forward from the end of the selection, or backward before its
	/// start, and selects the match.
	/// </summary>
	private void findNext()
	{
		RichTextBoxFinds o = (findWhole ? RichTextBoxFinds.WholeWord : RichTextBoxFinds.None) | (findReverse ? RichTextBoxFinds.Reverse : RichTextBoxFinds.None);
		int p;
		if (findReverse)
			p = rtb.Find(lastSearched, 0, rtb.SelectionStart, o);
		else
			p = rtb.Find(lastSearched, rtb.SelectionStart + rtb.SelectionLength, o);
		if (p < 0)
		{
			showStatus(Syntax.BQUOTE + lastSearched + Syntax.EQUOTE + " تېپىلمىدى.", Color.Crimson);
			return;
		}
		rtb.Select(p, lastSearched.Length);
		rtb.ScrollToCaret();
		rtb.Focus();
		showStatus("", Color.Black);
	}

	private void OnSpell(object sender, EventArgs e)
	{
		if (spellchecking)
			return;
		spellchecking = true;
		Spellchecker sc = new Spellchecker(this, mySettings.startSpellFromCursor ? rtb.SelectionStart : 0);
		// A checker that closed itself while starting never raises Closed.
		if (sc.IsDisposed)
			spellchecking = false;
		else
			sc.Show(this);
	}

	/// <summary>
	/// Opens the custom dictionary in a tab of its own; saving that tab as text writes it back.
	/// </summary>
	public void OnClickEditDict(object sender, EventArgs e)
	{
		openFile(custDictFile, 1);
	}

	private void OnOptions(object sender, EventArgs e)
	{
		GlobalOptionHolder gh = new GlobalOptionHolder();
		copyFields(mySettings, gh);
		new Options("تاللاشلار", this, gh).ShowDialog();
		if (!gh.changed)
			return;
		copyFields(gh, mySettings);
		applySettings();
	}

	/// <summary>
	/// Copies each public field of from to the field of the same name in to, where there is one.
	/// </summary>
	private static void copyFields(object from, object to)
	{
		foreach (FieldInfo f in from.GetType().GetFields())
		{
			FieldInfo t = to.GetType().GetField(f.Name);
			if (t != null)
				t.SetValue(to, f.GetValue(from));
		}
	}

	/// <summary>
	/// Writes every changed document that has a file back to it as text.
	/// </summary>
	private void autoSave_Tick(object sender, EventArgs e)
	{
		foreach (TabPage p in tabs.TabPages)
		{
			CustomRichTextBox b = boxOf(p);
			if (p.Tag != null && b.Modified && b.SaveAsText((string)p.Tag))
				b.Modified = false;
		}
	}
}
