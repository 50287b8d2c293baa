using System;
using System.IO;
using System.Reflection;
using Xunit;

// The forms share one X display and the settings folder, so the tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

static class TestSupport
{
	const BindingFlags Any = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic;

	// The program's settings and custom dictionary go to a folder of the tests' own.
	static TestSupport()
	{
		Environment.SetEnvironmentVariable("XDG_CONFIG_HOME", NewDir());
	}

	public static string NewDir()
	{
		string d = Path.Combine(Path.GetTempPath(), "pe1test", Guid.NewGuid().ToString("N"));
		Directory.CreateDirectory(d);
		return d;
	}

	// Goes through this class so that the folder above is set before RTB reads it.
	public static RTB NewMainWindow()
	{
		return new RTB();
	}

	public static T Get<T>(object o, string field)
	{
		return (T)o.GetType().GetField(field, Any).GetValue(o);
	}

	public static void Set(object o, string field, object value)
	{
		o.GetType().GetField(field, Any).SetValue(o, value);
	}

	public static object Call(object o, string method, params object[] args)
	{
		return o.GetType().GetMethod(method, Any).Invoke(o, args);
	}

	// The text of the message box that CloseNextMessageBox closed last.
	public static string LastMessage;

	// Closes the next message box the program shows, which would otherwise wait for a click.
	public static void CloseNextMessageBox()
	{
		System.Windows.Forms.Timer t = new System.Windows.Forms.Timer();
		t.Interval = 100;
		t.Tick += delegate
		{
			foreach (System.Windows.Forms.Form f in System.Windows.Forms.Application.OpenForms)
			{
				if (f.GetType().Name.Contains("MessageBox"))
				{
					t.Stop();
					LastMessage = Get<string>(f, "msgbox_text");
					f.BeginInvoke(new Action(f.Close));
				}
			}
		};
		t.Start();
	}
}
