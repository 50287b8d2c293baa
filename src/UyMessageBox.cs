/*
 * Message box read right to left, for the program's Uyghur messages.
 */
using System.Windows.Forms;

public class UyMessageBox
{
	public static DialogResult Show(string text)
	{
		return Show(text, MessageBoxButtons.OK);
	}

	public static DialogResult Show(string text, MessageBoxButtons buttons)
	{
		return MessageBox.Show(text, "", buttons, MessageBoxIcon.None, MessageBoxDefaultButton.Button1,
			MessageBoxOptions.RightAlign | MessageBoxOptions.RtlReading);
	}
}
