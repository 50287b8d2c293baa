/*
 * Options dialog over a ConverterOptionHolder (tag replacements, ULY encoding, database user name
 * and password) or a GlobalOptionHolder (every field). Each row edits one holder field under a
 * Uyghur label; OK writes the edited values back and sets the holder's changed flag.
 */
using System;
using System.Collections;
using System.Drawing;
using System.Globalization;
using System.Reflection;
using System.Windows.Forms;

public class Options : System.Windows.Forms.Form
{
	public RTB MyParent;
	private object holder;
	private ConverterOptionHolder oh;
	private DataGridView dgReps;
	/// <summary>
	/// Field name and label pairs, laid out in this order; editors[i] edits fields[2*i].
	/// </summary>
	private string[] fields;
	private Control[] editors;
	private int y = 10;

	public Options(string title, RTB parent, ConverterOptionHolder oh)
	{
		this.oh = oh;
		addLabel("بەلگە ئىچىدىكى ئالماشتۇرۇشلار (ئىزدەش `Regex` ئىپادىسى):", 460);
		dgReps = new DataGridView();
		dgReps.RightToLeft = RightToLeft.No;
		dgReps.Location = new Point(10, y);
		dgReps.Size = new Size(460, 150);
		dgReps.Columns.Add("search", "ئىزدەش");
		dgReps.Columns.Add("rep", "ئالماشتۇرۇش");
		dgReps.AutoSizeColumnsMode = DataGridViewAutoSizeColumnsMode.Fill;
		foreach (DictionaryEntry de in oh.reps)
			dgReps.Rows.Add(de.Key, de.Value);
		Controls.Add(dgReps);
		y += 160;
		init(title, parent, oh, new string[] {
			"ULYEncoding", "`ULY` ھۆججەتلىرىنىڭ كودى:",
			"username", "ساندان ئىشلەتكۈچى ئىسمى:",
			"pwd", "ساندان پارولى:" });
	}

	public Options(string title, RTB parent, GlobalOptionHolder gh)
	{
		init(title, parent, gh, new string[] {
			"begdelim", "باشلىنىش بەلگىسى:",
			"enddelim", "ئاخىرلىشىش بەلگىسى:",
			"startupFontName", "خەت نۇسخىسى:",
			"startupFontSize", "خەت چوڭلۇقى:",
			"startupBgColorRgb", "تەگلىك رەڭگى:",
			"startupFgColorRgb", "خەت رەڭگى:",
			"miFontName", "تىزىملىك خەت نۇسخىسى:",
			"miFontSize", "تىزىملىك خەت چوڭلۇقى:",
			"reverseInWin2k", "`Windows 2000` دە تەتۈر يېزىش:",
			"autoSaveInterval", "ئاپتوماتىك ساقلاش (مىنۇت، 0 يوق):",
			"startSpellFromCursor", "ئىملانى نۇر بەلگىدىن باشلاپ تەكشۈرۈش:",
			"spellFontName", "ئىملا خەت نۇسخىسى:",
			"spellFontSize", "ئىملا خەت چوڭلۇقى:",
			"suggestSameLettered", "ئوخشاش ھەرپ بىلەن باشلانغانلىرىنىلا تەۋسىيە قىلىش:" });
	}

	/// <summary>
	/// Builds one row per field: a check box for bool, a colour button for the ARGB colours and a
	/// text box for the rest (one character long for the delimiters).
	/// </summary>
	private void init(string title, RTB parent, object h, string[] fields)
	{
		MyParent = parent;
		holder = h;
		this.fields = fields;
		editors = new Control[fields.Length / 2];
		for (int i = 0; i < editors.Length; i++)
		{
			object v = h.GetType().GetField(fields[2 * i]).GetValue(h);
			Control c;
			if (v is bool)
			{
				c = new CheckBox();
				((CheckBox)c).Checked = (bool)v;
			}
			else if (fields[2 * i].EndsWith("ColorRgb"))
			{
				c = new Button();
				c.BackColor = Color.FromArgb((int)v);
				c.Click += new EventHandler(bColor_Click);
			}
			else
			{
				TextBox tb = new TextBox();
				tb.Text = Convert.ToString(v, CultureInfo.InvariantCulture);
				if (v is char) tb.MaxLength = 1;
				if (fields[2 * i] == "pwd") tb.PasswordChar = '*';
				c = tb;
			}
			c.Location = new Point(10, y);
			c.Size = new Size(200, 26);
			Controls.Add(c);
			editors[i] = c;
			addLabel(fields[2 * i + 1], 250);
		}

		Button bOK = new Button();
		bOK.Text = "جەزىملەش";
		bOK.Location = new Point(370, y + 6);
		bOK.Size = new Size(96, 32);
		bOK.Click += new EventHandler(bOK_Click);
		Button bCancel = new Button();
		bCancel.Text = "چېكىنىش";
		bCancel.Location = new Point(260, y + 6);
		bCancel.Size = new Size(96, 32);
		bCancel.DialogResult = DialogResult.Cancel;
		Controls.Add(bOK);
		Controls.Add(bCancel);
		AcceptButton = bOK;
		CancelButton = bCancel;

		Text = title;
		Font = new Font("UKIJ Tuz Tom", 10F);
		RightToLeft = RightToLeft.Yes;
		FormBorderStyle = FormBorderStyle.FixedDialog;
		MaximizeBox = false;
		MinimizeBox = false;
		StartPosition = FormStartPosition.CenterScreen;
		ClientSize = new Size(480, y + 48);
	}

	/// <summary>
	/// A label on the right of the row; a label of full width starts a row of its own.
	/// </summary>
	private void addLabel(string text, int width)
	{
		Label l = new Label();
		l.Text = text;
		l.Location = new Point(470 - width, y);
		l.Size = new Size(width, 26);
		Controls.Add(l);
		y += 32;
	}

	private void bColor_Click(object sender, EventArgs e)
	{
		ColorDialog cd = new ColorDialog();
		cd.Color = ((Button)sender).BackColor;
		if (cd.ShowDialog() == DialogResult.OK)
			((Button)sender).BackColor = cd.Color;
	}

	/// <summary>
	/// Writes back each value that differs from the holder's; a value that does not parse, or a
	/// font size that is not above zero, keeps the old one. The replacement table is taken whole
	/// from the grid, empty searches left out.
	/// </summary>
	private void bOK_Click(object sender, EventArgs e)
	{
		bool changed = false;
		for (int i = 0; i < editors.Length; i++)
		{
			FieldInfo fi = holder.GetType().GetField(fields[2 * i]);
			Control c = editors[i];
			object v;
			if (c is CheckBox)
				v = ((CheckBox)c).Checked;
			else if (c is Button)
				v = c.BackColor.ToArgb();
			else
			{
				try { v = Convert.ChangeType(c.Text, fi.FieldType, CultureInfo.InvariantCulture); }
				catch (Exception) { continue; }
				if (v is float && !((float)v > 0))
					continue;
			}
			if (!v.Equals(fi.GetValue(holder)))
			{
				fi.SetValue(holder, v);
				changed = true;
			}
		}
		if (oh != null)
		{
			Hashtable reps = new Hashtable();
			foreach (DataGridViewRow row in dgReps.Rows)
			{
				string key = Convert.ToString(row.Cells[0].Value);
				if (!row.IsNewRow && key.Length > 0)
					reps[key] = Convert.ToString(row.Cells[1].Value);
			}
			bool same = reps.Count == oh.reps.Count;
			foreach (DictionaryEntry de in reps)
				same = same && (string)de.Value == (string)oh.reps[de.Key];
			if (!same)
			{
				oh.reps = reps;
				changed = true;
			}
		}
		if (changed)
			holder.GetType().GetField("changed").SetValue(holder, true);
		DialogResult = DialogResult.OK;
		Close();
	}
}
