/*
 * Starts the editor: runs the main window.
 */
using System;
using System.Windows.Forms;

public class Program
{
	[STAThread]
	static void Main()
	{
		Application.Run(new RTB());
	}
}
