using System.IO;
using System.Net.Sockets;
using Xunit;

public class EmailTests
{
	readonly string dir = TestSupport.NewDir();
	readonly RTB main = TestSupport.NewMainWindow();

	[Fact]
	public void DocumentArrivesAsHtmlMailToEveryRecipient()
	{
		TcpListener server = SmtpServer.Start(dir, 25);
		try
		{
			main.rtb.Text = "بالا";
			Assert.True(main.rtb.SendAsEmail("biz@yurt.test", "a@yurt.test; b@yurt.test", "c@yurt.test", "d@yurt.test", "salam"));
			// A sender without '@' must give false and store nothing, which is why exactly one
			// file is expected.
			Assert.False(main.rtb.SendAsEmail("biz.yurt.test", "a@yurt.test", "", "", "salam"));
		}
		finally
		{
			server.Stop();
		}
		string[] mails = Directory.GetFiles(dir);
		Assert.Single(mails);
		// Removing quoted-printable soft line breaks lets a long header or body line match in one
		// piece.
		string m = File.ReadAllText(mails[0]).Replace("=\r\n", "");
		Assert.Contains("X-Envelope-To: a@yurt.test, b@yurt.test, c@yurt.test, d@yurt.test", m);
		Assert.Matches("(?m)^From: .*biz@yurt.test", m);
		Assert.Matches(@"(?m)^To: <a@yurt.test>,\s+<b@yurt.test>", m);
		Assert.Matches("(?m)^Cc: .*c@yurt.test", m);
		Assert.Matches("(?m)^Subject: salam", m);
		Assert.Contains("text/html", m);
		Assert.Contains("&#1576;&#1575;&#1604;&#1575;", m);
	}
}
