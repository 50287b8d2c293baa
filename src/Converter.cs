/*
 * Converts the chosen files from the selected source encoding by dispatching on file extension.
 * The Convert button reads the radio buttons into a SrcEncoding and splits the semicolon-separated
 * source box into paths, then convertFiles walks them while a total-bytes progress bar advances.
 * Each file goes to one of several routines: Word automation for .doc, RichTextBox load and save
 * for .rtf, stream read and write for text and HTML, and ODBC updates for Access and Excel. Text
 * reaches getUyStrEnc, which picks a Syntax method by encoding; convertHtmlString wraps it so
 * markup and character references are kept apart from plain text. The destination box overrides
 * the output path only while it is visible (single file); otherwise files are written back over
 * themselves.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;
using System.IO;
using System.Text;
using System.Reflection;
using Word=Microsoft.Office.Interop.Word;
using System.Data.Odbc;
using System.Data.OleDb;
using System.Data;
using System.Collections.Specialized;
using System.Text.RegularExpressions;

/// <summary>
/// Summary description for Converter.
/// </summary>
public class Converter:System.Windows.Forms.Form
{
	private System.Windows.Forms.Label lTitle;
	private System.Windows.Forms.Button bSource;
	private System.Windows.Forms.GroupBox gbSrcEncoding;
	private System.Windows.Forms.RadioButton rbAlkatip;
	private System.Windows.Forms.RadioButton rbDuldul;
	/// <summary>
	/// Required designer variable.
	/// </summary>

	private System.ComponentModel.Container components = null;
	/// <summary>
	/// Both are taken from the parent in the constructor; syn2 is called only on the ULY conversion
	/// paths, and syn serves every other encoding, the presentation-form option and the UI strings.
	/// </summary>
	private Syntax syn;
	private Syntax syn2;
	public RTB MyParent;
	
	/// <summary>
	/// Filled from the radio buttons in bConvert_Click; NONE means no button is checked and stops
	/// the conversion before any file is touched.
	/// </summary>
	public enum SrcEncoding:int{
		NONE=0,
		PF=1,
		ULY=2,
		ALKATIP=3,
		DULDUL=4,
		ILIKYURT=5,
		UYNOTE=6
	};

	/// <summary>
	/// Paths to convert. The file dialog sets it, but bConvert_Click replaces it by splitting
	/// tbSource on ';', so whatever the user has typed into the source box is what gets converted.
	/// </summary>
	string[] sarr;
	/// <summary>
	/// Parallel tables used by the Word path: akdiff[i] is replaced document-wide by ak2uni[i], in
	/// index order, so both arrays must keep the same length and alignment. Order matters: index 3
	/// turns existing 'ئ' into 'ې' before index 10 produces new 'ئ' from 'ظ'; swapping those steps
	/// would turn both into 'ې'.
	/// </summary>
	internal static char[] akdiff=new char[]{'آ','أ','ؤ','ئ','ة','ث','ح','ذ','ص','ض','ظ','ى','ع','ه','{','}'};
	internal static char[] ak2uni=new char[]{'ژ','ۆ','ۋ','ې','ە','ڭ','چ','ۇ','پ','گ','ئ','ۈ','ى','ھ',Syntax.EQUOTE,Syntax.BQUOTE};
	/// <summary>
	/// Same parallel rule as the table above: index 3 rewrites existing 'ئ' before index 8 creates
	/// new 'ئ' from 'ظ', so reordering would merge the two.
	/// </summary>
	internal static char[] dddiff=new char[]{'أ','ؤ','إ','ئ','ة','ث','ذ','ص','ظ','ه','{','}'};
	internal static char[] dd2uni=new char[]{'ۆ','ۋ','ۈ','ى','ە','ڭ','ۇ','ې','ئ','ھ',Syntax.EQUOTE,Syntax.BQUOTE};

	public int result=0;
	private System.Windows.Forms.RadioButton rbPF;
	private System.Windows.Forms.RadioButton rbULY;
	private System.Windows.Forms.Button bConvert;
	private System.Windows.Forms.Button bCancel;
	private System.Windows.Forms.RichTextBox rtbInfo;
	private System.Windows.Forms.RichTextBox tbSource;
	private System.Windows.Forms.Label lCurrent;
	private System.Windows.Forms.Label lFileProgress;
	private System.Windows.Forms.Label lTotalProgress;
	private System.Windows.Forms.Label lFilename;
	private System.Windows.Forms.ProgressBar pbFile;
	private System.Windows.Forms.ProgressBar pbTotal;
	private System.Windows.Forms.RichTextBox tbDest;
	private System.Windows.Forms.Button bDest;
	private System.Windows.Forms.Button bOptions;
	/// <summary>
	/// Instruction text built in the constructor and put back in the info box at the start of each
	/// conversion.
	/// </summary>
	private string defMsg="";
	private string menuFontName="Alp Ekran";
	/// <summary>
	/// True opens a multi-select file dialog from the source button; false opens a folder browser
	/// instead.
	/// </summary>
	private bool selectFile=true;
	private Font sf;
	private Font f;
	private Font bigf;
	private System.Windows.Forms.CheckBox cbHtmlPf;
	/// <summary>
	/// Stays null until Options is first opened; every reader below checks for null and then uses
	/// empty credentials, no tag replacements and iso-8859-1 for ULY HTML.
	/// </summary>
	ConverterOptionHolder oh=null;
	private System.Windows.Forms.RadioButton rbUynote;
	private System.Windows.Forms.RadioButton rbIlikyurt;
	/// <summary>
	/// Inserted before the extension to propose a single-file destination, e.g. C:\a\b.doc becomes
	/// C:\a\b_uni.doc.
	/// </summary>
	private string fileSuffix="_uni";

	/// <summary>
	/// parent must be non-null: syn and syn2 are read from it before the controls are even created.
	/// </summary>
	public Converter(string title, RTB parent, bool selectFile)
	{
		MyParent=parent;
		syn=MyParent.syn;
		syn2=MyParent.syn2;
		//
		// Required for Windows Form Designer support
		//
		InitializeComponent();

		// These fonts are created once and reused later: f by showInfo, bigf by the RTF writer and
		// the highlighted final note.
		sf=new Font(menuFontName, 9);
		f=new Font(menuFontName, 12);
		bigf=new Font(menuFontName, 14);
		this.lTitle.Font=bigf;
		this.bSource.Font=f;
		this.bDest.Font=f;
		this.bConvert.Font=f;
		this.bOptions.Font=f;
		this.bCancel.Font=f;
		this.gbSrcEncoding.Font=f;
		this.rbPF.Font=f;
		this.rbULY.Font=f;
		this.rbAlkatip.Font=f;
		this.rbDuldul.Font=f;
		this.rbIlikyurt.Font=f;
		this.rbUynote.Font=f;
		this.rtbInfo.Font=f;
		this.lCurrent.Font=f;
		this.lFileProgress.Font=f;
		this.lTotalProgress.Font=f;
		this.bCancel.Font=f;

		this.selectFile=selectFile;
		string info="";
		// The two modes get different instructions; in folder mode part of the text is passed
		// through syn's UKY routine before display.
		if(selectFile){
			info=Syntax.BQUOTE+"مەنبە:"+Syntax.EQUOTE+" كۇنۇپكىسىنى بېسىڭ. ";
			info+="ئايلاندۇرماقچى بولغان ھۆججەتلەرنى ۋە كود شەكلىنى تاللاڭ.";
			info+="ھەرخىل تىپتىكى بىرقانچە ھۆججەتنى تەڭلا تاللىسىڭىز بولىدۇ.";

			info+="\r\n\r\nياخشىسى ئەسلىدىكى ھۆججەتلەرنى زاپاسلاپ قويۇڭ!";
		}
		else{
			info=Syntax.BQUOTE+"مەنبە:"+Syntax.EQUOTE+" كۇنۇپكىسىنى بېسىڭ. ";
			info+="ئايلاندۇرماقچى بولغان ھۆججەتلەرنى ۋە كود شەكلىنى تاللاڭ.";
			info+=" مۇندەرىجە ئىچىدىكى بارلىق `Word`, `RTF`, `HTML` ۋە `TXT` ھۆججەتلىرىگە";
			info+=syn.getUyStrFromUKY("ئايلاندۇرۇش ئېلىپ بېرىلىدۇ.", true);
			info+="\r\n\r\nياخشىسى ئەسلىدىكى ھۆججەتلەرنى زاپاسلاپ قويۇڭ!";
		}
		defMsg=info;
		// Hidden from the start, so the group box offers four encodings to the user.
		rbIlikyurt.Hide();
		rbUynote.Hide();
		showInfo(info);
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
	private void InitializeComponent()
	{
            this.lTitle = new System.Windows.Forms.Label();
            this.bSource = new System.Windows.Forms.Button();
            this.gbSrcEncoding = new System.Windows.Forms.GroupBox();
            this.rbUynote = new System.Windows.Forms.RadioButton();
            this.rbULY = new System.Windows.Forms.RadioButton();
            this.rbPF = new System.Windows.Forms.RadioButton();
            this.rbIlikyurt = new System.Windows.Forms.RadioButton();
            this.rbDuldul = new System.Windows.Forms.RadioButton();
            this.rbAlkatip = new System.Windows.Forms.RadioButton();
            this.bConvert = new System.Windows.Forms.Button();
            this.bCancel = new System.Windows.Forms.Button();
            this.rtbInfo = new System.Windows.Forms.RichTextBox();
            this.tbSource = new System.Windows.Forms.RichTextBox();
            this.lCurrent = new System.Windows.Forms.Label();
            this.lFileProgress = new System.Windows.Forms.Label();
            this.lTotalProgress = new System.Windows.Forms.Label();
            this.lFilename = new System.Windows.Forms.Label();
            this.pbFile = new System.Windows.Forms.ProgressBar();
            this.pbTotal = new System.Windows.Forms.ProgressBar();
            this.tbDest = new System.Windows.Forms.RichTextBox();
            this.bDest = new System.Windows.Forms.Button();
            this.bOptions = new System.Windows.Forms.Button();
            this.cbHtmlPf = new System.Windows.Forms.CheckBox();
            this.gbSrcEncoding.SuspendLayout();
            this.SuspendLayout();
            // 
            // lTitle
            // 
            this.lTitle.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.lTitle.ForeColor = System.Drawing.Color.Red;
            this.lTitle.Location = new System.Drawing.Point(48, 7);
            this.lTitle.Name = "lTitle";
            this.lTitle.Size = new System.Drawing.Size(504, 30);
            this.lTitle.TabIndex = 0;
            this.lTitle.Text = "ﮬﯚﺟﺠﻪﺗﻠﻪﺭﻧﻰ ﺋﯚﻟﭽﻪﻣﻠﯩﻚ Unicode ﺷﻪﻛﻠﯩﮕﻪ ﺋﺎﻳﻼﻧﺪﯗﺭﯗﺵ";
            this.lTitle.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            // 
            // bSource
            // 
            this.bSource.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.bSource.Location = new System.Drawing.Point(501, 44);
            this.bSource.Name = "bSource";
            this.bSource.Size = new System.Drawing.Size(91, 30);
            this.bSource.TabIndex = 1;
            this.bSource.Text = "ﻣﻪﻧﺒﻪ";
            this.bSource.Click += new System.EventHandler(this.bSource_Click);
            // 
            // gbSrcEncoding
            // 
            this.gbSrcEncoding.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.gbSrcEncoding.Controls.Add(this.rbUynote);
            this.gbSrcEncoding.Controls.Add(this.rbULY);
            this.gbSrcEncoding.Controls.Add(this.rbPF);
            this.gbSrcEncoding.Controls.Add(this.rbIlikyurt);
            this.gbSrcEncoding.Controls.Add(this.rbDuldul);
            this.gbSrcEncoding.Controls.Add(this.rbAlkatip);
            this.gbSrcEncoding.Location = new System.Drawing.Point(301, 118);
            this.gbSrcEncoding.Name = "gbSrcEncoding";
            this.gbSrcEncoding.Size = new System.Drawing.Size(291, 143);
            this.gbSrcEncoding.TabIndex = 5;
            this.gbSrcEncoding.TabStop = false;
            this.gbSrcEncoding.Text = "مەنبە كود شەكلى";
            // 
            // rbUynote
            // 
            this.rbUynote.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.rbUynote.Location = new System.Drawing.Point(91, 171);
            this.rbUynote.Name = "rbUynote";
            this.rbUynote.Size = new System.Drawing.Size(184, 22);
            this.rbUynote.TabIndex = 5;
            this.rbUynote.Text = "ئۇيغۇرچە خاتىرە";
            // 
            // rbULY
            // 
            this.rbULY.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.rbULY.Location = new System.Drawing.Point(60, 112);
            this.rbULY.Name = "rbULY";
            this.rbULY.Size = new System.Drawing.Size(215, 23);
            this.rbULY.TabIndex = 4;
            this.rbULY.Text = "ﺋﯘﻳﻐﯘﺭ لاﺗﯩﻦ ﻳﯧﺰﯨﻘﻰ--ULY";
            // 
            // rbPF
            // 
            this.rbPF.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.rbPF.Location = new System.Drawing.Point(91, 84);
            this.rbPF.Name = "rbPF";
            this.rbPF.Size = new System.Drawing.Size(184, 22);
            this.rbPF.TabIndex = 3;
            this.rbPF.Text = "ﻛﯧﯖﻪﻳﺘﯩﻠﮕﻪﻥ ﺭﺍﻳﻮﻥ";
            // 
            // rbIlikyurt
            // 
            this.rbIlikyurt.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.rbIlikyurt.Location = new System.Drawing.Point(91, 143);
            this.rbIlikyurt.Name = "rbIlikyurt";
            this.rbIlikyurt.Size = new System.Drawing.Size(184, 22);
            this.rbIlikyurt.TabIndex = 2;
            this.rbIlikyurt.Text = "ﺋﯩﻠﻜﻴﯘﺭﺕ";
            // 
            // rbDuldul
            // 
            this.rbDuldul.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.rbDuldul.Location = new System.Drawing.Point(60, 57);
            this.rbDuldul.Name = "rbDuldul";
            this.rbDuldul.Size = new System.Drawing.Size(215, 23);
            this.rbDuldul.TabIndex = 1;
            this.rbDuldul.Text = "ﺋﻪﻟﻴﺎﺭ، ﺩﯗﻟﺪﯗﻝ، ﺋﻪﻟﭙﯩﺪﺍ، ﺗﯘﻟﭙﺎﺭ";
            // 
            // rbAlkatip
            // 
            this.rbAlkatip.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.rbAlkatip.Location = new System.Drawing.Point(17, 30);
            this.rbAlkatip.Name = "rbAlkatip";
            this.rbAlkatip.Size = new System.Drawing.Size(258, 22);
            this.rbAlkatip.TabIndex = 0;
            this.rbAlkatip.Text = "ﺋﻪﻟﻜﺎﺗﯩﭗ، ﺋﻪﭘﭽﯩﻠﻪﻡ، ﭼﯩﯟﻩﺭ ﻗﻮﻝ";
            // 
            // bConvert
            // 
            this.bConvert.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.bConvert.Enabled = false;
            this.bConvert.Location = new System.Drawing.Point(401, 267);
            this.bConvert.Name = "bConvert";
            this.bConvert.Size = new System.Drawing.Size(91, 30);
            this.bConvert.TabIndex = 6;
            this.bConvert.Text = "ﺋﺎﻳﻼﻧﺪﯗﺭﯗﺵ";
            this.bConvert.Click += new System.EventHandler(this.bConvert_Click);
            // 
            // bCancel
            // 
            this.bCancel.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.bCancel.Location = new System.Drawing.Point(501, 268);
            this.bCancel.Name = "bCancel";
            this.bCancel.Size = new System.Drawing.Size(91, 29);
            this.bCancel.TabIndex = 7;
            this.bCancel.Text = "ﭼﯧﻜﯩﻨﯩﺶ";
            this.bCancel.Click += new System.EventHandler(this.bCancel_Click);
            // 
            // rtbInfo
            // 
            this.rtbInfo.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.rtbInfo.BackColor = System.Drawing.SystemColors.Control;
            this.rtbInfo.BorderStyle = System.Windows.Forms.BorderStyle.None;
            this.rtbInfo.Cursor = System.Windows.Forms.Cursors.Default;
            this.rtbInfo.Enabled = false;
            this.rtbInfo.Location = new System.Drawing.Point(16, 127);
            this.rtbInfo.Name = "rtbInfo";
            this.rtbInfo.ReadOnly = true;
            this.rtbInfo.Size = new System.Drawing.Size(279, 170);
            this.rtbInfo.TabIndex = 8;
            this.rtbInfo.Text = "";
            // 
            // tbSource
            // 
            this.tbSource.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.tbSource.Location = new System.Drawing.Point(16, 44);
            this.tbSource.Multiline = false;
            this.tbSource.Name = "tbSource";
            this.tbSource.RightToLeft = System.Windows.Forms.RightToLeft.No;
            this.tbSource.Size = new System.Drawing.Size(479, 30);
            this.tbSource.TabIndex = 9;
            this.tbSource.Text = "";
            this.tbSource.TextChanged += new System.EventHandler(this.tbSource_TextChanged);
            // 
            // lCurrent
            // 
            this.lCurrent.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.lCurrent.Location = new System.Drawing.Point(17, 335);
            this.lCurrent.Name = "lCurrent";
            this.lCurrent.Size = new System.Drawing.Size(121, 22);
            this.lCurrent.TabIndex = 10;
            this.lCurrent.Text = "ﮬﺎﺯﯨﺮﻗﻰ ﮬﯚﺟﺠﻪﺕ:";
            this.lCurrent.Visible = false;
            // 
            // lFileProgress
            // 
            this.lFileProgress.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.lFileProgress.Location = new System.Drawing.Point(452, 368);
            this.lFileProgress.Name = "lFileProgress";
            this.lFileProgress.Size = new System.Drawing.Size(144, 21);
            this.lFileProgress.TabIndex = 11;
            this.lFileProgress.Text = "ﮬﯚﺟﺠﻪﺕ ﺋﺎﻳﻼﻧﺪﯗﺭﯗﺵ";
            this.lFileProgress.Visible = false;
            // 
            // lTotalProgress
            // 
            this.lTotalProgress.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.lTotalProgress.Location = new System.Drawing.Point(452, 404);
            this.lTotalProgress.Name = "lTotalProgress";
            this.lTotalProgress.Size = new System.Drawing.Size(144, 21);
            this.lTotalProgress.TabIndex = 12;
            this.lTotalProgress.Text = "ﺋﻮﻣﯘﻣﯩﻲ";
            this.lTotalProgress.Visible = false;
            // 
            // lFilename
            // 
            this.lFilename.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.lFilename.Location = new System.Drawing.Point(139, 334);
            this.lFilename.Name = "lFilename";
            this.lFilename.RightToLeft = System.Windows.Forms.RightToLeft.No;
            this.lFilename.Size = new System.Drawing.Size(457, 22);
            this.lFilename.TabIndex = 13;
            this.lFilename.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.lFilename.Visible = false;
            // 
            // pbFile
            // 
            this.pbFile.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.pbFile.Location = new System.Drawing.Point(16, 368);
            this.pbFile.Name = "pbFile";
            this.pbFile.Size = new System.Drawing.Size(424, 21);
            this.pbFile.TabIndex = 14;
            this.pbFile.Visible = false;
            // 
            // pbTotal
            // 
            this.pbTotal.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.pbTotal.Location = new System.Drawing.Point(16, 404);
            this.pbTotal.Name = "pbTotal";
            this.pbTotal.Size = new System.Drawing.Size(424, 21);
            this.pbTotal.TabIndex = 15;
            this.pbTotal.Visible = false;
            // 
            // tbDest
            // 
            this.tbDest.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.tbDest.Location = new System.Drawing.Point(16, 82);
            this.tbDest.Multiline = false;
            this.tbDest.Name = "tbDest";
            this.tbDest.RightToLeft = System.Windows.Forms.RightToLeft.No;
            this.tbDest.Size = new System.Drawing.Size(479, 30);
            this.tbDest.TabIndex = 16;
            this.tbDest.Text = "";
            this.tbDest.Visible = false;
            // 
            // bDest
            // 
            this.bDest.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.bDest.Location = new System.Drawing.Point(501, 82);
            this.bDest.Name = "bDest";
            this.bDest.Size = new System.Drawing.Size(91, 30);
            this.bDest.TabIndex = 17;
            this.bDest.Text = "ﻣﻪﻧﺰﯨﻞ";
            this.bDest.Visible = false;
            this.bDest.Click += new System.EventHandler(this.bDest_Click);
            // 
            // bOptions
            // 
            this.bOptions.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.bOptions.Location = new System.Drawing.Point(301, 267);
            this.bOptions.Name = "bOptions";
            this.bOptions.Size = new System.Drawing.Size(91, 30);
            this.bOptions.TabIndex = 18;
            this.bOptions.Text = "ﺗﺎﻟﻼﺷﻼﺭ";
            this.bOptions.Click += new System.EventHandler(this.bOptions_Click);
            // 
            // cbHtmlPf
            // 
            this.cbHtmlPf.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.cbHtmlPf.Location = new System.Drawing.Point(21, 307);
            this.cbHtmlPf.Name = "cbHtmlPf";
            this.cbHtmlPf.Size = new System.Drawing.Size(458, 26);
            this.cbHtmlPf.TabIndex = 19;
            this.cbHtmlPf.Text = "Html ،MDB ،XLS ﮬﯚﺟﺠﻪﺗﻠﯩﺮﯨﻨﻰ ﻛﯧﯖﻪﻳﺘﯩﻠﮕﻪﻥ ﺭﺍﻳﻮﻧﺪﺍ ﺋﺎﻳﻼﻧﺪﯗﺭﯗﯓ.";
            // 
            // Converter
            // 
            this.AutoScaleBaseSize = new System.Drawing.Size(8, 21);
            this.ClientSize = new System.Drawing.Size(608, 437);
            this.Controls.Add(this.cbHtmlPf);
            this.Controls.Add(this.bOptions);
            this.Controls.Add(this.bDest);
            this.Controls.Add(this.tbDest);
            this.Controls.Add(this.pbTotal);
            this.Controls.Add(this.pbFile);
            this.Controls.Add(this.lFilename);
            this.Controls.Add(this.lTotalProgress);
            this.Controls.Add(this.lFileProgress);
            this.Controls.Add(this.lCurrent);
            this.Controls.Add(this.tbSource);
            this.Controls.Add(this.rtbInfo);
            this.Controls.Add(this.bCancel);
            this.Controls.Add(this.bConvert);
            this.Controls.Add(this.gbSrcEncoding);
            this.Controls.Add(this.bSource);
            this.Controls.Add(this.lTitle);
            this.Font = new System.Drawing.Font("UKIJ Tuz Tom", 12F);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.SizableToolWindow;
            this.MaximumSize = new System.Drawing.Size(800, 560);
            this.MinimumSize = new System.Drawing.Size(600, 441);
            this.Name = "Converter";
            this.RightToLeft = System.Windows.Forms.RightToLeft.Yes;
            this.RightToLeftLayout = true;
            this.Text = "Kod Aylandurğuç";
            this.gbSrcEncoding.ResumeLayout(false);
            this.ResumeLayout(false);

	}
	#endregion

	/// <summary>
	/// Picks the source files and sets up the destination box according to how many were chosen.
	/// </summary>
	private void bSource_Click(object sender, System.EventArgs e)
	{
		if(!this.selectFile){
			FolderBrowserDialog fbd=new FolderBrowserDialog();
			fbd.Description=syn.getUyStrFromUKY("sinaq", false);

			if(fbd.ShowDialog()==DialogResult.OK){
				this.sarr=Array.FindAll(Directory.GetFiles(fbd.SelectedPath), f => Regex.IsMatch(f, @"\.(doc|rtf|html?|txt)$", RegexOptions.IgnoreCase));
				this.tbSource.Text=String.Join("; ", this.sarr);
			}

		}
		else{
			OpenFileDialog ofd = new OpenFileDialog();
			ofd.DefaultExt = "*.rtf";
			ofd.Filter = "ھۆججەت (*.rtf,*.doc,*.mdb,*.xls,*.html,*.asp,*.txt)|*.rtf;*.doc;*.mdb;*.xls;*.html;*.htm;*.asp;*.aspx;*.txt";
			ofd.Multiselect=true;

			// Joins the chosen paths with "; ", the separator that bConvert_Click splits on and
			// tbSource_TextChanged looks for.
			if (ofd.ShowDialog() == DialogResult.OK && ofd.FileNames.Length >0)
			{
				string info="";
				this.sarr=ofd.FileNames;
				for(int i=0;i<this.sarr.Length;i++){
					if(i != this.sarr.Length-1){
						info += this.sarr[i]+"; ";
					}
					else
						info += this.sarr[i];
				}
				if(sarr.Length == 0){
					return;
				}
				else if(sarr.Length == 1){
					bDest.Visible=true;
					this.tbDest.Visible=true;

					string dest=sarr[0];
					int dot=dest.LastIndexOf(".");
					if(dot != -1){
						dest=dest.Substring(0, dot)+fileSuffix+dest.Substring(dot);
					}
					tbDest.Text=dest;
					this.showInfo("");
				}
				else{
					bDest.Visible=false;
					this.tbDest.Visible=false;
					
					string note="بىرقانچە ھۆججەتنى بىراقلا ئايلاندۇرغاندا، ھەربىر ھۆججەت ئايلاندۇرۇلغاندىن كېيىن شۇ ھۆججەتكە قايتۇرۇلۇپ يېزىلىدۇ. شۇڭا ھۆججەتنى زاپاسلاشنى تەۋسىيە قىلىمىز.";
					showInfo(note, Color.Red);
				}
				// Setting the text fires tbSource_TextChanged, which re-applies destination
				// visibility based on whether a ';' is present.
				this.tbSource.Text=info;
				bConvert.Enabled=true;
			}
		}
	}

	/// <summary>
	/// Blue is the default colour for ordinary messages; errors pass Color.Red to the two-argument
	/// overload.
	/// </summary>
	public void showInfo(string info){
		showInfo(info, Color.Blue);
	}

	/// <summary>
	/// The holder is created once and the same instance is passed to every Options dialog, so
	/// values kept in it last for this Converter's later conversions.
	/// </summary>
	private void bOptions_Click(object sender, System.EventArgs e)
	{
		if (oh == null) {
			oh=new ConverterOptionHolder();
		}
		string title="تاللاشلار";
		Options opt=new Options(title, MyParent, oh);
		opt.ShowDialog();
	}

	/// <summary>
	/// The chosen path replaces the destination text; for a single file bConvert_Click later
	/// requires its extension to match the source's.
	/// </summary>
	private void bDest_Click(object sender, System.EventArgs e)
	{
		OpenFileDialog ofd = new OpenFileDialog();
		ofd.DefaultExt = "*.rtf";
		ofd.Filter = "ھۆججەت (*.rtf,*.doc,*.mdb,*.xls,*.html,*.asp,*.txt)|*.rtf;*.doc;*.mdb;*.xls;*.html;*.htm;*.asp;*.aspx;*.txt";
		ofd.ValidateNames=false;
		ofd.CheckFileExists=false;

		if (ofd.ShowDialog() == DialogResult.OK && ofd.FileName.Length >0)
		{
			this.tbDest.Text=ofd.FileName;
		}
	}

	/// <summary>
	/// Checks run in order: encoding chosen, then for a single path a supported extension and a
	/// matching destination extension; only then are the files converted.
	/// </summary>
	private void bConvert_Click(object sender, System.EventArgs e)
	{
		bool needsFontNote=false;
		string msg="";
		
		SrcEncoding se=SrcEncoding.NONE;
		if(rbPF.Checked){
			se=SrcEncoding.PF;
		}
		else if(rbULY.Checked){
			se=SrcEncoding.ULY;
		}
		else if(rbAlkatip.Checked){
			se=SrcEncoding.ALKATIP;
		}
		else if(rbDuldul.Checked){
			se=SrcEncoding.DULDUL;
		}
		else if(rbIlikyurt.Checked){
			se=SrcEncoding.ILIKYURT;
		}
		else if(rbUynote.Checked){
			se=SrcEncoding.UYNOTE;
		}

		if(se==SrcEncoding.NONE){
			msg="مەنبە كود شەكلىنى تاللاڭ!";
			showInfo(msg, Color.Red);
			return;
		}
		
		// The source box is authoritative here, so paths edited by hand after using the dialog are
		// honoured.
		sarr=tbSource.Text.Split(new Char[] {';'});

		if(sarr.Length == 0){
			msg="ئايلاندۇرىدىغان ھۆججەتلەرنى تاللاڭ!";
			showInfo(msg, Color.Red);
			return;
		}
		else{
			// Extensions are compared in lower case: "a.DOC" to "a_uni.doc" gives ".doc" and
			// ".doc" and passes, while ".doc" to ".rtf" is rejected with a red message.
			if(sarr.Length == 1 && this.selectFile){
				string src=tbSource.Text.Trim().ToLower();
				string dest=tbDest.Text.Trim().ToLower();
				int srcDot=src.LastIndexOf(".");
				int destDot=dest.LastIndexOf(".");

				string srcType=srcDot == -1 ? "" : src.Substring(srcDot);
				string destType=destDot == -1 ? "" : dest.Substring(destDot);
				if(srcType != ".doc" && srcType != ".mdb"&& srcType != ".xls"
					&& srcType != ".rtf" && srcType != ".txt"
					&& srcType != ".htm" && srcType != ".html"
					&& srcType != ".asp" && srcType != ".aspx"){
					msg="بۇ ئايلاندۇرۇش قۇرالى پەقەت `Word`, `Access`, `Excel`, `RTF`, `HTML`, `ASP` we `TXT` ھۆججەتلىرىگىلا ئىشلەيدۇ.";
					showInfo(msg, Color.Red);
					return;
				}

				if(srcType != destType){
					msg="ھۆججەتلەرنىڭ تىپى ئوخشاش بولۇشى كېرەك.";
					msg+="\r\n\r\n يەنى مەنبە";
					msg+=" '"+srcType+"' ";
					msg+="بىلەن ئاياغلاشقان بولسا مەنزىل ھۆججەتمۇ ";
					msg+="'"+srcType+"' بىلەن ئاياغلىشىشى كېرەك.";
					showInfo(msg, Color.Red);
					return;
				}
			}
			// Trimming removes the space left by the "; " join; the loop also notes whether any
			// path is Word, RTF, HTML, ASP or Excel, for the closing note.
			for(int i=0;i<sarr.Length;i++){
				sarr[i]=sarr[i].Trim();
				if(!needsFontNote){
					String temp=sarr[i].ToLower();
					if(temp.EndsWith(".doc") || temp.EndsWith(".rtf") || temp.EndsWith(".html")
						|| temp.EndsWith(".htm") || temp.EndsWith(".asp") || temp.EndsWith(".aspx")
						|| temp.EndsWith(".xls")){
						needsFontNote=true;
					}
				}
			}

			showInfo(this.defMsg, Color.Blue);
			// Conversion runs synchronously on the UI thread; the helpers keep the window alive
			// through Refresh and DoEvents calls.
			this.convertFiles(this.sarr, se);
			UyMessageBox.Show("ھۆججەت ئايلاندۇرۇش ئاياغلاشتى.");
			this.Focus();

			// Bars are reset so a later run starts from zero.
			pbFile.Value=0;
			pbTotal.Value=0;

			if(needsFontNote){
				msg="دىققەت: `Word`, `RTF`, `Excel` weyaki `HTML` ھۆججەتلىرىنى ";
				msg+="ئايلاندۇرۇپ بولغاندا، ئۇلارنىڭ خەت نۇسخىسىنىمۇ مۇۋاپىق ئۆزگەرتىڭ.";
				showInfo(msg, Color.Blue);
				// Highlights the first seven characters of the note in red with the larger font.
				rtbInfo.SelectionStart=0;
				rtbInfo.SelectionLength=7;
				rtbInfo.SelectionColor=Color.Red;
				rtbInfo.SelectionFont=bigf;
			}
		}
	}

	/// <summary>
	/// Grows the dialog to at least 600 pixels high so the progress labels and bars placed near the
	/// bottom are visible.
	/// </summary>
	private void convertFiles(string[] sarr, SrcEncoding se){
		int total=0;
		if(this.Height < 600)
			this.Height=600;
		lCurrent.Visible=true;
		this.lFilename.Visible=true;
		lFileProgress.Visible=true;
		this.pbFile.Visible=true;
		this.lTotalProgress.Visible=true;
		pbTotal.Visible=true;
		this.Refresh();
		
		// First pass sums the sizes of the files that exist to set the total bar's maximum;
		// missing paths, and empty ones such as a trailing ';' leaves, add nothing and are
		// skipped in the second pass too.
		foreach(string fname in sarr){
			try {
				FileInfo fi=new FileInfo(fname);
				if(fi.Exists){
					total+=(int)fi.Length;
				}
			}
			catch (IOException)
			{
			}
			catch (ArgumentException)
			{
			}
		}
		
		this.pbTotal.Maximum=total;
		this.pbTotal.Value=0;

		// The total bar advances by a file's size only after that file is converted; an
		// IOException or an empty path skips the file without any message.
		foreach(string fname in sarr){
			try {
				FileInfo fi=new FileInfo(fname);
				if(fi.Exists){
					this.convert(fname, se);
					pbTotal.Value+=(int)fi.Length;
				}
			}
			catch (IOException)
			{
			}
			catch (ArgumentException)
			{
			}
		}
	}

	/// <summary>
	/// Dispatches one file by extension, matched in lower case; the path itself is used as given
	/// (a lowercased path names another file on a case-sensitive file system). An
	/// unlisted extension does nothing; any exception is shown in full in a message box.
	/// </summary>
	public void convert(string fname, SrcEncoding se){
		lFilename.Text=fname;
		lFilename.Refresh();
		try {
			FileInfo fi;
			string filename=fname;
			fi=new FileInfo(filename);
			string ext=Path.GetExtension(filename).ToLower();
			// Sized in bytes here; only the text branch fills it in those units, the other helpers
			// reset Maximum to characters, replacement steps or tables.
			this.pbFile.Maximum=(int)fi.Length;

			if(ext == ".txt"){
				this.convertText(filename, se);
				pbFile.Value=(int)fi.Length;
			}
			else if(ext == ".html" || ext == ".htm"
						  || ext == ".asp" || ext == ".aspx"){
				this.convertHtml(filename, se);
			}
			else if(ext == ".doc"){
				this.convertDoc(filename, se, false);
			}
			else if(ext == ".mdb"){
				this.convertDb(filename, se);
			}
			else if(ext == ".xls"){
				this.convertDb(filename, se);
			}
			else if(ext == ".rtf"){
				this.convertRtf(filename, se);
			}
		}
		catch(System.Exception e){
			MessageBox.Show(e.ToString());
		}
	}

	/// <summary>
	/// Converts through a hidden Word instance, one per call; isRtf only switches the save format
	/// to RTF.
	/// </summary>
	public void convertDoc(string filename, SrcEncoding se, bool isRtf){
		string dest=filename;
		// A destination shorter than three characters is ignored and the source file is
		// overwritten.
		if(this.tbDest.Visible && this.tbDest.Text.Length >2){
			dest=this.tbDest.Text;
		}

		object varSrc=filename;
		object varDest=dest;
		object varFalse=false;
		object varVisible=false;
		object varMissing=System.Reflection.Missing.Value;
		object varFileFormat=System.Reflection.Missing.Value;
		object varSaveChanges=false;

		Word.ApplicationClass oWordApp=new Word.ApplicationClass();
		oWordApp.Visible=false;
		Word.Document oWordDoc = null;
		try{
			oWordDoc=oWordApp.Documents.Open(
				ref varSrc,
				ref varMissing,
				ref varFalse,
				ref varMissing,
				ref varMissing,
				ref varMissing,
				ref varMissing,
				ref varMissing,
				ref varMissing,
				ref varMissing,
				ref varMissing,
				ref varVisible,
				ref varMissing,
				ref varMissing,
				ref varMissing,
				ref varMissing
				);

			oWordDoc.Activate();
			
			// Replaces the long name form with the short one first, then each table pair over the
			// whole document. Maximum is Length-1 so the last index fills the bar; DoEvents keeps
			// the window painting between Word calls.
			if(se == SrcEncoding.ALKATIP){
				pbFile.Maximum=akdiff.Length-1;
				this.wordReplace(oWordApp, Syntax.AllahsNameLong, Syntax.AllahsNameShort);
				for(int i=0;i<akdiff.Length;i++){
					pbFile.Value=i;
					System.Windows.Forms.Application.DoEvents();
					this.wordReplace(oWordApp, ""+akdiff[i], ""+ak2uni[i]);
				}
			}
			else if(se == SrcEncoding.DULDUL){
				pbFile.Maximum=dddiff.Length-1;
				this.wordReplace(oWordApp, Syntax.AllahsNameLong, Syntax.AllahsNameShort);
				for(int i=0;i<dddiff.Length;i++){
					pbFile.Value=i;
					System.Windows.Forms.Application.DoEvents();
					this.wordReplace(oWordApp, ""+dddiff[i], ""+dd2uni[i]);
				}
			}
			else if(se == SrcEncoding.PF){
				pbFile.Maximum=Syntax.PF_END-Syntax.PF_START;
				for(int i=Syntax.PF_START;i<Syntax.PF_END;i++){
					pbFile.Value=i-Syntax.PF_START;
					System.Windows.Forms.Application.DoEvents();

					char ch=(char)i;
					string temp=syn.getUyStrFromPF(""+ch);
					if(ch != temp[0]){
						wordReplace(oWordApp, ""+ch, temp);
					}
				}
			}
			else if(se == SrcEncoding.ULY || se == SrcEncoding.ILIKYURT || se == SrcEncoding.UYNOTE){
				object end=oWordDoc.Content.End;
				object start=oWordDoc.Content.Start;
				Word.Range rng=oWordDoc.Range(ref start, ref end);
				rng.Select();
				string txt=oWordApp.Selection.Text;
				string newTxt=txt;
				switch(se){
					case SrcEncoding.ULY:
						newTxt =syn2.getUyStrFromUKY(txt, true);
						break;
					case SrcEncoding.ILIKYURT:
						newTxt =syn.getUyStrFromIlik(txt);
						break;
					case SrcEncoding.UYNOTE:
						newTxt =syn.getUyStrFromUnote(txt);
						break;
				}
				RichTextBox rtb=new RichTextBox();
				rtb.SelectedText=newTxt;
				rtb.SelectAll();
				rtb.Copy();
				oWordApp.Selection.Paste();
			}

			// Left as Missing, Word picks the save format itself.
			if(isRtf){
				varFileFormat=Word.WdSaveFormat.wdFormatRTF;
			}
			oWordDoc.SaveAs(ref varDest, ref varFileFormat,
				ref varMissing, ref varMissing,
				ref varMissing, ref varMissing,
				ref varMissing, ref varMissing,
				ref varMissing, ref varMissing,
				ref varMissing, ref varMissing,
				ref varMissing, ref varMissing,
				ref varMissing, ref varMissing);
		}
		catch(System.Exception){
			// Any failure from opening to saving ends up in this one generic message.
			UyMessageBox.Show("نامەلۇم خاتالىق كۆرۈلدى. ئېھتىمال Word يۇمشاق دىتالى قاچىلانمىغانلىقتىن بولۇشى مۇمكىن.");
		}
		finally{
			// The document is closed without saving (varSaveChanges is false) and Word is quit in
			// all cases, so no hidden instance outlives the call.
			if(oWordDoc != null){
				oWordDoc.Close(ref varSaveChanges, ref varMissing, ref varMissing);
			}
			oWordApp.Quit(ref varSaveChanges, ref varMissing, ref varMissing);
		}
	}

	/// <summary>
	/// Runs a replace-all through the application's Selection, which in convertDoc is in the active
	/// document. Formatting is cleared on both sides each call so no earlier criteria carry over to
	/// the next pair.
	/// </summary>
	public void wordReplace(Word.ApplicationClass oWordApp, string find, string rep){
		object varMissing=System.Reflection.Missing.Value;
		object varReplace=Word.WdReplace.wdReplaceAll;
		oWordApp.Selection.Find.ClearFormatting();
		oWordApp.Selection.Find.Text = find;
		oWordApp.Selection.Find.Replacement.ClearFormatting();
		oWordApp.Selection.Find.Replacement.Text = rep;
		oWordApp.Selection.Find.Execute(ref varMissing, ref varMissing, ref varMissing,
			ref varMissing, ref varMissing, ref varMissing,
			ref varMissing, ref varMissing, ref varMissing,
			ref varMissing, ref varReplace, ref varMissing,
			ref varMissing, ref varMissing, ref varMissing);

	}

	/// <summary>
	/// Only the plain Text of the RTF is converted, so the original formatting is discarded; the
	/// result is saved right-to-left in bigf. A failure is shown in full in a message box.
	/// </summary>
	public void convertRtf(string filename, SrcEncoding se){
		string src=filename;
		string dest=filename;
		if(this.tbDest.Visible && this.tbDest.Text.Length >2){
			dest=this.tbDest.Text;
		}

		try{
			RichTextBox rtb=new RichTextBox();
			rtb.LoadFile(src, RichTextBoxStreamType.RichText);
			string txt=rtb.Text;
			string uTxt=getUyStrEnc(txt, se);
			rtb.RightToLeft=RightToLeft.Yes;
			rtb.Text=uTxt;
			rtb.SelectAll();
			rtb.SelectionFont=bigf;
			// Mono writes each character above U+00FF as \' and its 3 or 4 hex digits, which no
			// RTF reader takes: in the order of the text, each goes out as \uN? instead.
			string rtf=rtb.Rtf;
			StringBuilder sb=new StringBuilder();
			int p=0;
			foreach(char c in rtb.Text){
				if(c<=0xFF)
					continue;
				string x="\\'"+((int)c).ToString("X");
				int q=rtf.IndexOf(x, p, StringComparison.Ordinal);
				if(q<0)
					break;
				sb.Append(rtf, p, q-p).Append("\\u"+(short)c+"?");
				p=q+x.Length;
			}
			File.WriteAllText(dest, sb.Append(rtf, p, rtf.Length-p).ToString());
		}
		catch(System.Exception e){
			MessageBox.Show(e.ToString());
		}
	}

	/// <summary>
	/// Works on a copy: if the destination differs (ignoring case) the source is copied over it,
	/// then the destination is updated in place through ODBC.
	/// </summary>
	public void convertDb(string filename, SrcEncoding se){
		String type="";
		string uid="";
		string pwd="";
		string connString="";
		string sql="";

		if(this.oh != null){
			uid=oh.username;
			pwd=oh.pwd;
		}

		string src=filename;
		string dest=filename;
		if(this.tbDest.Visible && this.tbDest.Text.Length >2){
			dest=this.tbDest.Text;
		}
		if(!src.ToLower().Equals(dest.ToLower())){
			try{
				System.IO.File.Copy(src, dest, true);
			}
			catch(System.Exception){
				string msg="مەنزىل ھۆججەتنى يېزىشتا خاتالىق كۆرۈلدى.";
				showInfo(msg, Color.Red);
				return;
			}
		}

		// Access uses the option holder's user and password; Excel gets ReadOnly=0 so updates are
		// allowed. Other extensions return after the copy.
		if(dest.ToLower().EndsWith(".mdb")){
			connString="Driver={Microsoft Access Driver (*.mdb)};DBQ="+dest+";UID="+uid+";PWD="+pwd+";";
			type="mdb";
		}
		else if(dest.ToLower().EndsWith(".xls")){
			connString="Driver={Microsoft Excel Driver (*.xls)};DBQ="+dest+";ReadOnly=0;";
			type="xls";
		}
		else
			return;
		
		OdbcConnection conn=null;
		try{
			conn=new OdbcConnection(connString);
			conn.Open();
			StringCollection tabs=new StringCollection();
			
			// Access tables come from MSysObjects rows of type 1, dropping names that start with
			// "msys"; this needs read permission on MSysObjects, which the catch below reports
			// separately.
			if(type == "mdb"){
				sql="select Name from MSysObjects where type = 1";
				OdbcCommand cmd=new OdbcCommand(sql, conn);
				OdbcDataReader dr=cmd.ExecuteReader();
				while(dr.Read()){
					string tab=dr.GetString(0);
					if(!tab.ToLower().StartsWith("msys"))
						tabs.Add(tab);
				}
				dr.Close();
			}
			else{
				tabs=this.GetExcelSheetNames(dest);
			}

			pbFile.Maximum=tabs.Count;
			pbFile.Value=0;
			foreach(string tab in tabs){
				int count=0;
				lFilename.Text=filename+" ["+tab+"]";
				System.Threading.Thread.Sleep(50);
				this.Refresh();
				if(type == "mdb")
					sql="select * from ["+tab+"]";
				else{
					// Sheets are read over columns A to Z and 65536 rows; a name without '$' gets
					// one added, e.g. Sheet1 becomes [Sheet1$A1:Z65536].
					string range="A1:Z65536";
					string rangedTab="";
					if(tab.EndsWith("$")){
						rangedTab=tab+range;
					}
					else{
						rangedTab=tab+"$"+range;
					}
					sql="select * from ["+rangedTab+"]";
				}
				OdbcCommand cmdFields=new OdbcCommand(sql, conn);
				OdbcDataReader drFields=cmdFields.ExecuteReader();
				int fields=drFields.FieldCount;
				string[] fieldNames=new string[fields];
				for(int j=0;j<fields;j++)
					fieldNames[j]="";
				// Only the first row is read to learn column types; columns whose .NET type name
				// ends in "string" keep their names, the rest stay empty and are skipped. A table
				// with no rows gets no columns converted.
				if(drFields.Read()){
					for(int i=0;i<fields;i++){
						string fieldType=drFields.GetFieldType(i).ToString().ToLower();
						string fieldName=drFields.GetName(i);
						if(fieldType.EndsWith("string")){
							fieldNames[i]=fieldName;
						}
					}
				}
				drFields.Close();
				OdbcDataAdapter adapter=new OdbcDataAdapter();
				DataSet ds=new DataSet();
				OdbcCommand cmdSelect=new OdbcCommand(sql, conn);
				adapter.SelectCommand=cmdSelect;
				adapter.Fill(ds, tab);

				int rowNumber=0;
				int len=ds.Tables[0].Rows.Count;
				// Per string column, each distinct non-empty value is converted once and written
				// with UPDATE ... WHERE column = old value, so one statement rewrites every row
				// holding it; for rows "abc", "abc", "" only one update runs.
				foreach(string fieldName in fieldNames){
					StringCollection seen=new StringCollection();
					if(fieldName.Length == 0)
						continue;

					rowNumber=0;
					foreach(DataRow dr in ds.Tables[0].Rows){
						rowNumber++;
						string val=dr[fieldName].ToString();
						if(val.Length == 0){
							continue;
						}
						if(seen.Contains(val))
							continue;
						seen.Add(val);

						// handleTags is false, so '<' is ordinary text here, but '&' references
						// are still decoded and converted.
						string destStr=convertHtmlString(val, se, false);
						if(cbHtmlPf.Checked){
							destStr=syn.getUyPFStr(destStr);
						}
						// Table and column names are placed into the SQL text in brackets, while
						// new and old values go in as positional parameters.
						sql="update ["+tab+"] set ["+fieldName+"]=? where ["+fieldName+"]=?";
						OdbcCommand cmdUpdate=new OdbcCommand(sql, conn);
						cmdUpdate.Parameters.AddWithValue("@newValue", destStr);
						cmdUpdate.Parameters.AddWithValue("@oldValue", val);
						// A failed update is ignored, leaving that value unconverted.
						try{
						cmdUpdate.ExecuteNonQuery();
						}
						catch (System.Exception){}
						count++;

						// Every 37 updates the label shows row progress and DoEvents lets the
						// window repaint.
						if(count % 37 == 0){
							GC.Collect();
							lFilename.Text=filename+ " ["+tab+"]["+rowNumber+"/"+len+"]";
							System.Windows.Forms.Application.DoEvents();
						}
					}
				}
				GC.Collect();
				// For databases the file bar counts tables rather than bytes.
				pbFile.Value+=1;
			}
			lFilename.Text=filename;
			conn.Close();
		}
		catch(Exception ex){
			string msg=ex.ToString();
			if(msg.ToLower().IndexOf("password") != -1){
				msg="ساندانغا ئىشلەتكەن  ئىسىم ياكى پارول خاتادەك قىلىدۇ."
					+Syntax.BQUOTE+"تاللاشلار"+Syntax.EQUOTE
					+"كۇنۇپكىسىنى بېسىپ، ئىسىم ۋە پارولنى كىزگۈزۈڭ.";
				showInfo(msg, Color.Red);
				msg="سانداننى ئېچىشتا خاتالىق كۆرۈلدى، ئايلاندۇرۇش كۆزنىكىدىكى ئۇچۇرغا قاراڭ.";
				UyMessageBox.Show(msg);
			}
			else if(msg.ToLower().IndexOf("permission") != -1 && msg.ToLower().IndexOf("msysobjects") != -1){
				msg="سانداندىكى جەدۋەللەرنىڭ تىزىملىكىنى ئوقۇش ئۈچۈن ئىشلەتكۈچى ";
				msg+=uid+"نىڭ `MSysObjects` سىستېما جەدۋەللىرىنى ئوقۇش ھوقوقى بولۇشى كېرەك. ";
				msg+=" بۇنىڭ ئۈچۈن "+Syntax.BQUOTE+"تاللاشلار"+Syntax.EQUOTE+"كۇنۇپكىسىنى بېسىپ ";
				msg+="ساندان بۆلىكىدىكى چۈشەندۈرۈشنى ئوقۇڭ.";
				showInfo(msg, Color.Red);
				msg="سانداننى ئېچىشتا خاتالىق كۆرۈلدى، ئايلاندۇرۇش كۆزنىكىدىكى ئۇچۇرغا قاراڭ.";
				UyMessageBox.Show(msg);
			}
			else{
				msg="ساندان خىزمىتىدە نامەلۇم خاتالىق كۆرۈلدى.";
				UyMessageBox.Show(msg);
			}
		}
		finally{
			// Closing the connection also closes a reader that an error left open.
			if(conn != null)
				conn.Close();
		}
	}

	/// <summary>
	/// Lists sheet names through the Jet OLE DB schema. Each name is cut at its first '$' and given
	/// one '$' back, then deduplicated, so "A$B" and "A$" both yield "A$". Returns null when the
	/// schema is unavailable or any step throws; the connection is closed either way.
	/// </summary>
	private StringCollection GetExcelSheetNames(string excelFile)
	{

		OleDbConnection objConn = null;
		System.Data.DataTable dt = null;

		try
		{

			// Connection String.
			String connString = "Provider=Microsoft.Jet.OLEDB.4.0;" +
				"Data Source=" + excelFile + ";" +
				"Extended Properties=Excel 8.0;";

			// Create connection object by using the preceding connection string.
			objConn = new OleDbConnection(connString);
			// Open connection with the database.
			objConn.Open();
			// Get the data table containg the schema guid.

			dt = objConn.GetOleDbSchemaTable(OleDbSchemaGuid.Tables, null);


			if(dt == null)
			{
				return null;
			}

			StringCollection excelSheets=new StringCollection();
			foreach(DataRow row in dt.Rows)
			{
				string sheet=row["TABLE_NAME"].ToString();
				int dollar=sheet.IndexOf("$");
				if(dollar != -1){
					sheet=sheet.Substring(0, dollar);
				}
				sheet=sheet+"$";
				if(!excelSheets.Contains(sheet)){
					excelSheets.Add(sheet);
				}
			}

			return excelSheets;
		}
		catch(System.Exception)
		{
			return null;
		}
		finally
		{
			// Clean up.
			if(objConn != null)
			{
				objConn.Close();
				objConn.Dispose();
			}
			if(dt != null)
			{
				dt.Dispose();
			}
		}
	}

	/// <summary>
	/// Reads an HTML or ASP file whole, converts it according to encoding and options, and writes
	/// the result to the destination.
	/// </summary>
	public void convertHtml(string filename, SrcEncoding se){
		string htmlStr;
		string converted="";
		string src=filename;
		string dest=filename;
		bool isHtmlPF=this.cbHtmlPf.Checked;
		if(this.tbDest.Visible && this.tbDest.Text.Length >2){
			dest=this.tbDest.Text;
		}

		// Only ULY reads with a single-byte code page, the holder's setting or iso-8859-1; an
		// unknown name throws and convert reports it.
		Encoding enc=Encoding.UTF8;
		if(se == SrcEncoding.ULY){
			string encoding="";
			if(oh != null){
				encoding=oh.ULYEncoding;
			}
			else{
				encoding="iso-8859-1";
			}
			enc=Encoding.GetEncoding(encoding);
		}
		using (StreamReader sr=new StreamReader(src, enc)){
			htmlStr=sr.ReadToEnd();
		}

		// ULY-family sources leave markup untouched; PF, Alkatip and DulDul pass handleTags=false,
		// so tag contents are converted too. The presentation-form checkbox turns on in-place
		// reference escaping.
		switch(se){
			case SrcEncoding.ULY:
			case SrcEncoding.ILIKYURT:
			case SrcEncoding.UYNOTE:
				if(!isHtmlPF){
					converted=convertHtmlString(htmlStr, se);
				}
				else{
					converted=convertHtmlString(htmlStr, se, true, true);
				}
				break;
			case SrcEncoding.PF:
			case SrcEncoding.ALKATIP:
			case SrcEncoding.DULDUL:
				if(!isHtmlPF){
					converted=convertHtmlString(htmlStr, se, false, false);
				}
				else{
					converted=convertHtmlString(htmlStr, se, false, true);
				}
				break;
			default:
				converted=htmlStr;
				break;
		}
		if(isHtmlPF){
			converted=syn.getUyPFStr(converted);
		}

		// StreamWriter without an encoding writes UTF-8 without a byte-order mark, whatever
		// encoding was used for reading.
		using (StreamWriter sw=new StreamWriter(dest)){
			sw.Write(converted);
		}
	}

	/// <summary>
	/// Plain text: ULY is always read as iso-8859-1 here (the option holder is not consulted),
	/// everything else as UTF-8, and the result is written as UTF-8.
	/// </summary>
	public void convertText(string filename, SrcEncoding se){
		string uStr;
		string txt="";
		string src=filename;
		string dest=filename;
		if(this.tbDest.Visible && this.tbDest.Text.Length >2){
			dest=this.tbDest.Text;
		}

		Encoding enc=Encoding.UTF8;
		if(se == SrcEncoding.ULY){
			enc=Encoding.GetEncoding("iso-8859-1");
		}
		using (StreamReader sr=new StreamReader(src, enc)){
			txt=sr.ReadToEnd();
		}
		uStr=getUyStrEnc(txt, se);
		using (StreamWriter sw=new StreamWriter(dest)){
			sw.Write(uStr);
		}

	}

	/// <summary>
	/// Defaults: markup is kept as is and references are rewritten as references.
	/// </summary>
	private string convertHtmlString(string htmlStr, SrcEncoding se){
		return this.convertHtmlString(htmlStr, se, true);
	}

	private string convertHtmlString(string htmlStr, SrcEncoding se, bool handleTags){
		return convertHtmlString(htmlStr, se, handleTags, false);
	}

	/// <summary>
	/// Single-pass scanner: tags are copied verbatim, character references are decoded, converted
	/// and re-emitted, and plain text between them is collected in pending and converted a run at a
	/// time, so getUyStrEnc sees whole words rather than single characters.
	/// </summary>
	private string convertHtmlString(string htmlStr, SrcEncoding se, bool handleTags, bool escapeNCR){
		string text=htmlStr;

		// Each key is a regular expression matched only inside a tag and replaced
		// case-insensitively; the greedy prefix means the last match in each tag is the one
		// replaced. Example: key Arial and value Tahoma turn <font face="Arial"> into <font
		// face="Tahoma">. Empty keys or values are skipped.
		if(this.oh != null && this.oh.reps.Count >0){
			foreach(string key in oh.reps.Keys){
				string rep=(string)oh.reps[key];
				if(key.Length > 0 && rep.Length >0){
					string regex="(<[^>]*)("+key+")([^>]*>)";
					text=Regex.Replace(text, regex, "${1}"+rep+"${3}", System.Text.RegularExpressions.RegexOptions.IgnoreCase);
				}
			}
		}

		// Exact, case-sensitive substring replacements for ULY input, applied before scanning.
		if(se == SrcEncoding.ULY){
			text=text.Replace("<html>", "<html dir=\"rtl\">");
			text=text.Replace("&eacute;", "é");
			text=text.Replace("&Eacute;", "É");
			text=text.Replace("&ouml;", "ö");
			text=text.Replace("&Ouml;", "Ö");
			text=text.Replace("&Uuml;", "Ü");
			text=text.Replace("&uuml;", "ü");
			text=text.Replace("&#8217;", ""+Syntax.RCQUOTE);
			text=text.Replace("&quot;UKIJ Tuz Tom&quot;", "&quot;UKIJ Tuz Tom&quot;");
			text=text.Replace("class=\"MsoNormal\"", "style=\"font-family: UKIJ Tuz Tom\"");
		}

		// inTag is inside <...>; inRef follows '&'; inNumRef follows "&#"; inHex and inDec mark
		// hex and decimal digits collected in hexRef and decRef. output is sized at twice the input
		// because one reference can expand into two.
		bool inTag=false;
		bool inRef=false;
		bool inHex=false;
		bool inNumRef=false;
		bool inDec=false;
		char[] output=new char[text.Length*2];
		char[] pending=new char[text.Length];
		int i=0;
		int j=0;
		string decRef="";
		string hexRef="";
		string temp="";
		int count=0;
		int pendingCount=0;
		pbFile.Maximum=text.Length;
		for(int m=0;m<text.Length;m++){
			// An exception on one character, such as a reference too large to parse, keeps that
			// reference as written, and scanning continues with the next character.
			try{
			this.pbFile.Value=m;
			char c=text[m];
			if(handleTags){
				if(inTag){
					if(c == '>'){
						output[count++]=c;
						inTag=false;
					}
					else{
						output[count++]=c;
					}
					continue;
				}
				else{
					// '<' first flushes the pending text run through the converter, so text and
					// markup keep their order in output. After the digits of a reference it is left
					// to end that reference below.
					if(c == '<' && !inHex && !inDec){
						if(pendingCount > 0)
						{
							temp=new string(pending, 0, pendingCount);
							temp=getUyStrEnc(temp, se);
							for(int n=0;n<temp.Length;n++){
								output[count++]=temp[n];
							}
							pendingCount=0;
						}
						output[count++]=c;
						inTag=true;

						continue;
					}
				}
			}
			if(inRef){
				// A numeric reference ends at the first character that is not one of its digits:
				// without its ';' the digits stay as written and that character is scanned again.
				if(c != ';' && (inHex && !Uri.IsHexDigit(c) || inDec && !(c < 128 && Char.IsDigit(c)))){
					temp=decRef+hexRef;
					for(int n=0;n<temp.Length;n++){
						output[count++]=temp[n];
					}
					decRef=hexRef="";
					inRef=inNumRef=inHex=inDec=false;
					m--;
					continue;
				}
				if(inNumRef){
                    // First character after "&#": x or X starts a hex reference; an ASCII digit
                    // starts a decimal one and is not copied yet; anything else ends reference
                    // handling and is copied.
                    if(!inHex && !inDec){
						if(c == 'X' || c == 'x'){
							hexRef="";
							output[count++]=c;
							inHex=true;
						}
						else if(c < 128 && Char.IsDigit(c)){
							inDec=true;
							decRef=""+c;
						}
						else{
							output[count++]=c;
							inNumRef=false;
							inRef=false;
						}
					}
					else if(inHex){
						// At ';' the hex code is converted. With escapeNCR, count-=3 removes the
						// "&#x" already written and the result characters are written literally;
						// otherwise the first result code is written in upper-case hex plus ';',
						// and a second character becomes an extra &#X...; reference. E.g. if
						// U+0041 converted to U+0042, "&#x41;" becomes "&#x42;".
						if(c == ';'){
							j=Int32.Parse(hexRef, System.Globalization.NumberStyles.HexNumber);
							hexRef=""+(char)j;
							hexRef=getUyStrEnc(hexRef, se);
							if(escapeNCR){
								temp=hexRef;
								count-=3;
								for(int n=0;n<temp.Length;n++){
									output[count++]=temp[n];
								}
							}
							else{
								j=hexRef[0];
								temp=j.ToString("X");
								for(int n=0;n<temp.Length;n++){
									output[count++]=temp[n];
								}
								output[count++]=c;
								if(hexRef.Length > 1){
									j=hexRef[1];
									temp=j.ToString("X");
									output[count++]='&';
									output[count++]='#';
									output[count++]='X';
									for(int n=0;n<temp.Length;n++){
										output[count++]=temp[n];
									}
									output[count++]=c;
								}
							}
							hexRef="";
							inRef=false;
							inHex=false;
							inNumRef=false;
						}
						else{
							hexRef+=c;
						}
					}
					else{
						// Decimal case: only "&#" was written (digits were buffered), hence
						// count-=2 when escaping. Otherwise e.g. "&#65;" comes out as "&#" plus
						// the converted code in decimal plus ';'.
						if(c == ';'){
							i=Int32.Parse(decRef);
							decRef=""+(char)i;
							decRef=getUyStrEnc(decRef, se);
							if(escapeNCR){
								temp=decRef;
								count-=2;
								for(int n=0;n<temp.Length;n++){
									output[count++]=temp[n];
								}
							}
							else{
								i=decRef[0];
								temp=i.ToString();
								for(int n=0;n<temp.Length;n++){
									output[count++]=temp[n];
								}
								output[count++]=c;
								if(decRef.Length > 1){
									i=decRef[1];
									temp=i.ToString();
									output[count++]='&';
									output[count++]='#';
									for(int n=0;n<temp.Length;n++){
										output[count++]=temp[n];
									}
									output[count++]=c;
								}
							}
							decRef="";
							inRef=false;
							inNumRef=false;
							inDec=false;
						}
						else{
							decRef+=c;
						}
					}
				}
				else{
					// Named references such as &amp; are copied verbatim until ';' or a space; '#'
					// switches to numeric handling.
					if(c == ';' || c == ' '){
						inRef=false;
					}
					else if(c == '#'){
						inNumRef=true;
					}
					else{
						inNumRef=false;
					}
					output[count++]=c;
					continue;
				}
			}
				else{
					// '&' flushes pending text before the reference starts; every other character
					// is buffered for conversion.
					if(c == '&'){
						if(pendingCount > 0)
						{
							temp=new string(pending, 0, pendingCount);
							temp=getUyStrEnc(temp, se);
							for(int n=0;n<temp.Length;n++){
								output[count++]=temp[n];
							}
							pendingCount=0;
						}
						inRef=true;
						output[count++]=c;
					}
					else{
					pending[pendingCount++]=c;
					}
				}
			}
			catch (System.Exception){
				temp=decRef+hexRef+text[m];
				for(int n=0;n<temp.Length;n++){
					output[count++]=temp[n];
				}
				decRef=hexRef="";
				inRef=inNumRef=inHex=inDec=false;
			}
		}
		// Converts any text left after the last tag or reference; the digits of a reference that
		// the text ends in stay as written.
		try{
		temp=decRef+hexRef;
		for(int n=0;n<temp.Length;n++){
			output[count++]=temp[n];
		}
		if(pendingCount > 0){
			temp=new string(pending, 0, pendingCount);
			temp=getUyStrEnc(temp, se);
			for(int n=0;n<temp.Length;n++){
				output[count++]=temp[n];
			}
		}
		}
		catch (System.Exception){}

		System.Windows.Forms.Application.DoEvents();
		return new string(output, 0, count);
	}

	/// <summary>
	/// Maps one encoding to one Syntax call; NONE returns the text unchanged.
	/// </summary>
	private string getUyStrEnc(string text, SrcEncoding se){
		string converted;

		switch(se){
			case SrcEncoding.PF:
				converted=syn.getUyStrFromPF(text);
				break;
			case SrcEncoding.ULY:
				converted=syn2.getUyStrFromUKY(text, true);
				break;
			case SrcEncoding.ALKATIP:
				converted=syn.getUyStrFromAK(text);
				break;
			case SrcEncoding.DULDUL:
				converted=syn.getUyStrFromDulDul(text);
				break;
			case SrcEncoding.ILIKYURT:
				converted=syn.getUyStrFromIlik(text);
				break;
			case SrcEncoding.UYNOTE:
				converted=syn.getUyStrFromUnote(text);
				break;
			default:
				converted=text;
				break;
		}
		return converted;
	}

	/// <summary>
	/// An empty source disables Convert; a ';' means several files, so the destination box is
	/// hidden and files are overwritten.
	/// </summary>
	private void tbSource_TextChanged(object sender, System.EventArgs e)
	{
		RichTextBox rtb=(RichTextBox)sender;
		if(rtb.Text.Length == 0){
			bConvert.Enabled=false;
		}
		else{
			bConvert.Enabled=true;
			if(rtb.Text.IndexOf(';') != -1 || !this.selectFile){
				bDest.Visible=false;
				this.tbDest.Visible=false;
			}
			else{
				bDest.Visible=true;
				this.tbDest.Visible=true;
			}
		}
	}

	private void bCancel_Click(object sender, System.EventArgs e)
	{
		this.Close();
	}

	/// <summary>
	/// Colour is applied to ForeColor and the current selection before the whole text is replaced.
	/// </summary>
	public void showInfo(string info, Color color){
		rtbInfo.ForeColor=color;
		rtbInfo.SelectAll();
		rtbInfo.SelectionFont=f;
		rtbInfo.SelectionColor=color;
		rtbInfo.SelectionLength=0;
		rtbInfo.Text=info;
	}
}
