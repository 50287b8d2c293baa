// A stand-in SMTP server for trying the editor's send-as-e-mail without a real mail server.
// It listens on 127.0.0.1 (port 25 unless given), takes the SMTP dialogue of System.Web.Mail.SmtpMail
// (HELO/EHLO, MAIL, RCPT, DATA, RSET, NOOP, QUIT; no AUTH, no STARTTLS) and stores each message
// it receives, as sent, in a .eml file in the folder given.
// Usage: SmtpServer <folder> [port]
using System;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;

public static class SmtpServer
{
	static int count;
	// Latin-1 maps every byte to one char and back, so the message is stored byte for byte.
	static readonly Encoding bytes = Encoding.GetEncoding(28591);

	public static void Main(string[] args)
	{
		if (args.Length < 1) { Console.WriteLine("Usage: SmtpServer <folder> [port]"); return; }
		int port = args.Length > 1 ? int.Parse(args[1]) : 25;
		Start(args[0], port);
		Console.WriteLine("Stand-in SMTP server on 127.0.0.1:" + port + ", storing messages in " + Path.GetFullPath(args[0]));
		Thread.Sleep(Timeout.Infinite);
	}

	// Starts listening and answering in the background; Stop() on the result ends it.
	public static TcpListener Start(string folder, int port)
	{
		Directory.CreateDirectory(folder);
		TcpListener listener = new TcpListener(IPAddress.Loopback, port);
		listener.Start();
		Thread t = new Thread(delegate () {
			try {
				while (true) {
					TcpClient client = listener.AcceptTcpClient();
					new Thread(delegate () { Session(client, folder); }) { IsBackground = true }.Start();
				}
			} catch (SocketException) { } catch (ObjectDisposedException) { }
		});
		t.IsBackground = true;
		t.Start();
		return listener;
	}

	static void Session(TcpClient client, string folder)
	{
		using (client)
		using (NetworkStream ns = client.GetStream()) {
			StreamReader r = new StreamReader(ns, bytes);
			StreamWriter w = new StreamWriter(ns, bytes) { NewLine = "\r\n", AutoFlush = true };
			w.WriteLine("220 localhost stand-in SMTP server ready");
			string from = "", to = "", line;
			while ((line = r.ReadLine()) != null) {
				string cmd = (line.Length < 4 ? line : line.Substring(0, 4)).ToUpperInvariant();
				if (cmd == "HELO" || cmd == "EHLO") w.WriteLine("250 localhost");
				else if (cmd == "MAIL") { from = Arg(line); to = ""; w.WriteLine("250 OK"); }
				else if (cmd == "RCPT") { to += (to.Length > 0 ? ", " : "") + Arg(line); w.WriteLine("250 OK"); }
				else if (cmd == "RSET") { from = to = ""; w.WriteLine("250 OK"); }
				else if (cmd == "NOOP") w.WriteLine("250 OK");
				else if (cmd == "QUIT") { w.WriteLine("221 Bye"); break; }
				else if (cmd == "DATA") {
					if (to.Length == 0) { w.WriteLine("503 No recipients"); continue; }
					w.WriteLine("354 End data with <CR><LF>.<CR><LF>");
					StringBuilder msg = new StringBuilder();
					msg.Append("X-Envelope-From: " + from + "\r\nX-Envelope-To: " + to + "\r\n");
					while ((line = r.ReadLine()) != null && line != ".")
						msg.Append(line.StartsWith(".") ? line.Substring(1) : line).Append("\r\n");
					string name = DateTime.Now.ToString("yyyyMMdd-HHmmss-fff") + "-" + Interlocked.Increment(ref count) + ".eml";
					File.WriteAllText(Path.Combine(folder, name), msg.ToString(), bytes);
					from = to = "";
					w.WriteLine("250 OK stored as " + name);
				}
				else if (cmd == "AUTH" || cmd == "STAR") w.WriteLine("502 Not supported by this stand-in");
				else w.WriteLine("500 Command not recognised");
			}
		}
	}

	// The address inside <...> of MAIL FROM:/RCPT TO:, or what follows the colon.
	static string Arg(string line)
	{
		int lt = line.IndexOf('<'), gt = line.IndexOf('>');
		if (lt >= 0 && gt > lt) return line.Substring(lt + 1, gt - lt - 1);
		return line.Substring(line.IndexOf(':') + 1).Trim();
	}
}
