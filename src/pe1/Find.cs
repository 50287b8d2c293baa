/*
 * Search dialog that collects a word plus the whole-word and direction choices, and exposes them
 * through public fields once it closes with OK or Cancel. Each keystroke in the text box goes
 * through stext_KeyPress. Depending on an input mode toggled with Ctrl-K, it either lets the
 * keystroke through or replaces it with a character mapped by the parent's Syntax object.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;

namespace pe1
{
    public class Find : System.Windows.Forms.Form
	{
		private System.Windows.Forms.Label label1;
		private System.Windows.Forms.Button Cancel;
		private System.Windows.Forms.RichTextBox stext;
		private System.Windows.Forms.Button Search;
		public RTB MyParent;
		private CustomRichTextBox rtb;
		private Syntax syn;
		private CheckBox WholeWord;
		private RadioButton Down;
		private RadioButton Up;
		private GroupBox Direction;
		private InputMode imode = InputMode.Uyghur;
		public bool wholeword = false;
		public bool reverse = false;
		public string sstr = "";

		private System.ComponentModel.Container components = null;
		private string menuFontName = "UKIJ Tuz Tom";
        public Find(string lastSearchedString, RTB parent)
		{
			MyParent = parent;
			syn = MyParent.syn;
      InitializeComponent();
			rtb = MyParent.rtb;
			stext.Text = lastSearchedString;
			StartPosition = FormStartPosition.Manual;
			// Centred horizontally on the parent; vertically, the dialog's bottom edge sits at the
			// parent's middle.
			this.Left = MyParent.Left + MyParent.Width / 2 - this.Width / 2;
			this.Top = MyParent.Top + MyParent.Height / 2 - this.Height;
			stext.KeyPress += new KeyPressEventHandler(stext_KeyPress);
		}

      protected override void Dispose(bool disposing)
      {
         if (disposing)
         {
            if (components != null)
            {
               components.Dispose();
            }
         }
         base.Dispose(disposing);
      }

		#region Windows Form Designer generated code
    private void InitializeComponent()
		{
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(Find));
			this.label1 = new System.Windows.Forms.Label();
			this.stext = new System.Windows.Forms.RichTextBox();
			this.Search = new System.Windows.Forms.Button();
			this.Cancel = new System.Windows.Forms.Button();
			this.WholeWord = new System.Windows.Forms.CheckBox();
			this.Direction = new System.Windows.Forms.GroupBox();
			this.Up = new System.Windows.Forms.RadioButton();
			this.Down = new System.Windows.Forms.RadioButton();
			this.Direction.SuspendLayout();
			this.SuspendLayout();
			// 
			// label1
			// 
			this.label1.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
			this.label1.Location = new System.Drawing.Point(4, 10);
			this.label1.Name = "label1";
			this.label1.Size = new System.Drawing.Size(163, 21);
			this.label1.TabIndex = 0;
			this.label1.Text = "ﺋﯩﺰﺩﯨﻤﻪﻛﭽﻰ ﺑﻮﻟﻐﺎﻥ ﺳﯚﺯ:";
			this.label1.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			// 
			// stext
			// 
			this.stext.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
				| System.Windows.Forms.AnchorStyles.Right)));
			this.stext.Location = new System.Drawing.Point(157, 7);
			this.stext.Multiline = false;
			this.stext.Name = "stext";
			this.stext.RightToLeft = System.Windows.Forms.RightToLeft.Yes;
			this.stext.Size = new System.Drawing.Size(337, 31);
			this.stext.TabIndex = 1;
			this.stext.Text = "";
			// 
			// Search
			// 
			this.Search.Location = new System.Drawing.Point(8, 70);
			this.Search.Name = "Search";
			this.Search.Size = new System.Drawing.Size(96, 32);
			this.Search.TabIndex = 2;
			this.Search.Text = "ﺋﯩﺰﺩﻩﺵ";
			this.Search.Click += new System.EventHandler(this.Search_Click);
			// 
			// Cancel
			// 
			this.Cancel.Location = new System.Drawing.Point(122, 70);
			this.Cancel.Name = "Cancel";
			this.Cancel.Size = new System.Drawing.Size(96, 32);
			this.Cancel.TabIndex = 3;
			this.Cancel.Text = "ﭼﯧﻜﯩﻨﯩﺶ";
			this.Cancel.Click += new System.EventHandler(this.Cancel_Click);
			// 
			// WholeWord
			// 
			this.WholeWord.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
			this.WholeWord.Location = new System.Drawing.Point(8, 42);
			this.WholeWord.Name = "WholeWord";
			this.WholeWord.Size = new System.Drawing.Size(92, 23);
			this.WholeWord.TabIndex = 4;
			this.WholeWord.Text = "ﭘﯜﺗﯜﻥ ﺳﯚﺯ";
			this.WholeWord.CheckedChanged += new System.EventHandler(this.WholeWord_CheckedChanged);
			// 
			// Direction
			// 
			this.Direction.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
			this.Direction.Controls.Add(this.Up);
			this.Direction.Controls.Add(this.Down);
			this.Direction.Location = new System.Drawing.Point(251, 44);
			this.Direction.Name = "Direction";
			this.Direction.Size = new System.Drawing.Size(243, 58);
			this.Direction.TabIndex = 5;
			this.Direction.TabStop = false;
			this.Direction.Text = "ﻳﯚﻧﯩﻠﯩﺶ";
			// 
			// Up
			// 
			this.Up.Enabled = false;
			this.Up.Location = new System.Drawing.Point(34, 27);
			this.Up.Name = "Up";
			this.Up.Size = new System.Drawing.Size(80, 22);
			this.Up.TabIndex = 1;
			this.Up.Text = "ﺗﯚﯞﻩﻧﮕﻪ";
			this.Up.CheckedChanged += new System.EventHandler(this.Up_CheckedChanged);
			// 
			// Down
			// 
			this.Down.Checked = true;
			this.Down.Location = new System.Drawing.Point(164, 27);
			this.Down.Name = "Down";
			this.Down.Size = new System.Drawing.Size(80, 23);
			this.Down.TabIndex = 0;
			this.Down.TabStop = true;
			this.Down.Text = "ﻳﯘﻗﯩﺮﯨﻐﺎ";
			this.Down.CheckedChanged += new System.EventHandler(this.Down_CheckedChanged);
			// 
			// Find
			// 
			this.AutoScaleBaseSize = new System.Drawing.Size(8, 21);
			this.ClientSize = new System.Drawing.Size(504, 111);
			this.Controls.Add(this.Direction);
			this.Controls.Add(this.WholeWord);
			this.Controls.Add(this.Cancel);
			this.Controls.Add(this.Search);
			this.Controls.Add(this.stext);
			this.Controls.Add(this.label1);
			this.Font = new System.Drawing.Font("UKIJ Tuz Tom", 12F);
			this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
			this.MaximumSize = new System.Drawing.Size(520, 205);
			this.MinimumSize = new System.Drawing.Size(460, 112);
			this.Name = "Find";
			this.RightToLeft = System.Windows.Forms.RightToLeft.Yes;
			this.RightToLeftLayout = true;
			this.Text = "Çarlaş";
			this.Direction.ResumeLayout(false);
			this.ResumeLayout(false);

		}
		#endregion

		private void Search_Click(object sender, System.EventArgs e)
		{
			// sstr is filled only here, so after Cancel it is still empty.
			sstr = stext.Text;
			DialogResult = DialogResult.OK;
			Close();
		}

		private void Cancel_Click(object sender, System.EventArgs e)
		{
			DialogResult = DialogResult.Cancel;
			Close();
		}

		private void stext_KeyPress(object sender, System.Windows.Forms.KeyPressEventArgs e)
		{
			// The comparison is exact, so Ctrl held together with Shift or Alt does not toggle the
			// mode.
			if ( ModifierKeys == Keys.Control )
			{
				if ( e.KeyChar == 11 ) //ctrl-k
				{
					if ( imode == InputMode.Uyghur )
					{
						imode = InputMode.English;
					}
					else if ( imode == InputMode.English )
					{
						imode = InputMode.Uyghur;
					}
					e.Handled = true;
					return;
				}				
			}
			// Enter (13) searches only when text is present, and Escape (27) cancels. Both close
			// the form, but the key still runs through the mapping below.
			if ( e.KeyChar == (char)Keys.Enter && stext.Text.Length > 0 )
			{
				Search_Click(null, null);
			}
			if ( e.KeyChar == (char)Keys.Escape)
			{
				Cancel_Click(null, null);
			}
			if ( imode == InputMode.English )
			{
				// In English mode, a character in the Uyghur range is replaced by the result of
				// syn.codeToKey. A zero result leaves the keystroke unhandled, so it is typed as
				// is.
				if ( syn.isInUyghurRange(e.KeyChar) )
				{
					char mapped = (char)syn.codeToKey(e.KeyChar);
					if ( mapped!=0 )
					{
						insertChar(mapped);
						e.Handled = true;
					}
					else
					{
						e.Handled = false;
					}
				}
				else
				{
					e.Handled = false;
				}
			}
			else
			{
				if ( e.KeyChar == '_' )
				{
					insertChar(0x200F);
					insertChar('-');
					e.Handled = true;
				}
				else if ( !syn.isalpha(e.KeyChar) && e.KeyChar != '/' )
				{
					e.Handled = false;
				}
				else if ( syn.isInUyghurRange(e.KeyChar)  )
				{
					e.Handled = false;
				}
				else
				{
					// Remaining letters and '/' go through syn.keyToCode. When it returns zero,
					// the original character is inserted instead. Either way the keystroke is
					// marked handled.
					char mapped = (char)syn.keyToCode(e.KeyChar);
					if ( mapped!=0 )
					{
						insertChar(mapped);
					}
					else
					{
						insertChar(e.KeyChar);
					}
					e.Handled = true;
				}
			}
		}

		private bool insertChar(int cur)
		{
			// Replaces the current selection, or inserts at the caret when nothing is selected. It
			// always returns true.
			stext.SelectedText = "" + (char)cur;
			return true;	
		}

		private enum InputMode
		{
			Uyghur,
			English
		}

		private void WholeWord_CheckedChanged(object sender, System.EventArgs e)
		{
			wholeword = WholeWord.Checked;
		}

		private void Up_CheckedChanged(object sender, System.EventArgs e)
		{
			// Each radio handler acts only when its own button becomes checked, so the button
			// being unchecked never overwrites reverse.
			if ( Up.Checked )
			{
				reverse = true;
			}
		}

		private void Down_CheckedChanged(object sender, System.EventArgs e)
		{
			if ( Down.Checked )
			{
				reverse = false;
			}
		
		}
	}
}
