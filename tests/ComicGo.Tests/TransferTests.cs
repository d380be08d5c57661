/*
 * Drives the File Transfer screen against HTTP servers on the loopback address. The server is
 * either Python's http.server serving a temporary folder, or an HttpListener whose handler each
 * test writes. Scripts open the screen, type an address, fetch the list of archive links and tap
 * the per-row button. The tests then check the dumps together with what lands in Document and what
 * is left in Download. The listener records every request path, so handlers can change their
 * answer between attempts and tests can count retries.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text.RegularExpressions;
using System.Threading;
using Xunit;

namespace ComicGo.Tests
{
	/// <summary>File Transfer against HTTP servers the tests start on 127.0.0.1.</summary>
	public class TransferTests
	{
		/// <summary>
		/// Opens the list's menu and taps its File Transfer row.
		/// </summary>
		const string Open = "wait 3500; tap 914 503; wait 800; tap 600 286; wait 1500; ";
		/// <summary>
		/// Taps the OK button of the dialog then on screen.
		/// </summary>
		const string Ok = "tap 480 400; wait 600; ";

		/// <summary>
		/// Taps the address field, types the address, then taps the button that fetches the list.
		/// </summary>
		static string GetList(string address) { return "tap 400 510; type " + address + "; tap 850 510; wait 1500; "; }

		/// <summary>Download (or Cancel, or Retry) on the list's row 0, 1, 2 ...</summary>
		static string Download(int row) { return "tap 860 " + (109 + 90 * row) + "; "; }

		static int FreePort()
		{
			// Binding to port 0 lets the system pick an unused port, which is read back and
			// released for a server to take.
			var probe = new TcpListener(IPAddress.Loopback, 0);
			probe.Start();
			int port = ((IPEndPoint)probe.LocalEndpoint).Port;
			probe.Stop();
			return port;
		}

		/// <summary>Runs the script against `python3 -m http.server` serving the folder; stops it after.</summary>
		static string RunWithFolderServer(string folder, Func<string, string> script)
		{
			int port = FreePort();
			var server = Process.Start(new ProcessStartInfo("python3", "-m http.server " + port + " --bind 127.0.0.1") {
				WorkingDirectory = folder, UseShellExecute = false, RedirectStandardOutput = true, RedirectStandardError = true,
			});
			try {
				// Polls up to 50 times at 100 ms, about five seconds, until the server accepts a
				// connection; if it never does, the script still runs.
				for (int i = 0; i < 50 && !Connects(port); i++) Thread.Sleep(100);
				return App.Run(script("127.0.0.1:" + port));
			} finally {
				// Kill sits in finally so the server is stopped even when the run throws.
				server.Kill();
				server.WaitForExit();
			}
		}

		static bool Connects(int port)
		{
			try { using (new TcpClient("127.0.0.1", port)) return true; } catch (SocketException) { return false; }
		}

		static string Folder(params string[] files)
		{
			string folder = Path.Combine(Path.GetTempPath(), "server" + Guid.NewGuid());
			Directory.CreateDirectory(folder);
			foreach (string file in files) {
				Directory.CreateDirectory(Path.GetDirectoryName(Path.Combine(folder, file)));
				// Each file's content is its own relative name, so a downloaded file shows which
				// link it came from.
				File.WriteAllText(Path.Combine(folder, file), file);
			}
			return folder;
		}

		/// <summary>An HttpListener on 127.0.0.1 and a free port; each request is handled on its own thread.</summary>
		sealed class Server : IDisposable
		{
			readonly HttpListener listener = new HttpListener();
			/// <summary>
			/// Each Server picks its own free port when constructed.
			/// </summary>
			public readonly string Address = "127.0.0.1:" + FreePort();
			public readonly List<string> Requests = new List<string>();

			public Server(Action<Server, HttpListenerContext> handle)
			{
				listener.Prefixes.Add("http://" + Address + "/");
				listener.Start();
				// The accept loop runs on a background thread so the constructor returns at once.
				// Dispose closes the listener, which makes GetContext throw and ends the loop.
				new Thread(() => {
					try {
						while (true) {
							var context = listener.GetContext();
							// The path is recorded before the handler starts, so a handler calling
							// Count sees its own request included.
							lock (Requests) Requests.Add(context.Request.Url.AbsolutePath);
							new Thread(() => {
								// A thread per request keeps a slow Trickle from holding up other
								// requests. The response is closed only when the handler returns
								// normally; a thrown exception is dropped.
								try { handle(this, context); context.Response.Close(); } catch (Exception) { }
							}) { IsBackground = true }.Start();
						}
					} catch (Exception) { }
				}) { IsBackground = true }.Start();
			}

			public int Count(string path) { lock (Requests) return Requests.Count(r => r == path); }

			public void Dispose() { listener.Close(); }
		}

		static void Send(HttpListenerContext context, string text)
		{
			byte[] bytes = System.Text.Encoding.UTF8.GetBytes(text);
			context.Response.OutputStream.Write(bytes, 0, bytes.Length);
		}

		/// <summary>Sends 64 KB every 100 ms of 4 MB; with stopAfter, breaks the connection off after that many chunks.</summary>
		static void Trickle(HttpListenerContext context, int stopAfter = int.MaxValue)
		{
			// 4 << 20 is 4,194,304 bytes. The 64 chunks of 1 << 16 = 65,536 bytes fill it exactly,
			// taking about 6.4 seconds.
			context.Response.ContentLength64 = 4 << 20;
			var chunk = new byte[1 << 16];
			for (int i = 0; i < 64; i++) {
				// With stopAfter 0 the connection is aborted before any byte is sent; with 4 it
				// breaks after 256 KB.
				if (i == stopAfter) {
					context.Response.Abort();
					return;
				}
				context.Response.OutputStream.Write(chunk, 0, chunk.Length);
				Thread.Sleep(100);
			}
		}

		[Fact]
		public void GetFileListListsTheArchiveLinksAndEachBadAddressGivesItsDialog()
		{
			App.Reset();
			string folder = Folder("a.zip", "b b.RAR", "c.epub", "d.7z", "e.txt", "empty/x.txt");
			// A port just found free and left unbound gives an address where nothing listens.
			string dead = "127.0.0.1:" + FreePort();
			string address = null;
			var screens = App.Screens(RunWithFolderServer(folder, server => {
				address = server;
				// The first Get list tap has no address typed. The /empty/ folder holds no
				// archive, so it yields no list.
				return Open + "tap 850 510; wait 800; screen; " + Ok
					+ GetList(server + "/empty/") + "screen; " + Ok
					+ GetList(dead) + "screen; " + Ok
					+ GetList(server) + "screen";
			}));
			Directory.Delete(folder, true);

			Assert.Contains("Label title \"Server IP\"", screens[0]);
			Assert.Contains("Please input correct IP adress.", screens[0]);
			Assert.Contains("File list not find.", screens[1]);
			Assert.Contains("Connect Failure", screens[2]);
			Assert.DoesNotContain("Download_ListItem", screens[2]);
			// Only a.zip, b b.RAR and c.epub become rows, keeping the space and the upper-case
			// extension; d.7z, e.txt and the folder are not listed.
			Assert.Equal(3, Regex.Matches(screens[3], "Download_ListItem").Count);
			foreach (string title in new[] { "a.zip", "b b.RAR", "c.epub" })
				Assert.Contains("Label title \"" + title + "\"", screens[3]);
			// The address that produced the list is saved as ServerAddress.
			Assert.Equal(address, App.Setting("ServerAddress"));
		}

		[Fact]
		public void ADownloadLandsInDocumentUnderAFreeNameAndCancelRemovesThePartialFile()
		{
			App.Reset();
			string[] screens;
			using (var server = new Server((s, context) => {
				switch (context.Request.Url.AbsolutePath) {
				// The root page is the list of links; every path other than slow.zip answers with
				// its own path as the body.
				case "/": Send(context, "<a href=\"a.zip\">a</a> <a href=\"sub/a.zip\">a</a> <a href=\"slow.zip\">slow</a>"); break;
				case "/slow.zip": Trickle(context); break;
				default: Send(context, context.Request.Url.AbsolutePath); break;
				}
			})) {
				// Rows 0 and 1 are both named a.zip. The tap at 400 100 then brings up the File
				// Download Success dialog in the first dump. After 1.5 s of the slow row 2, the
				// back button raises Attention, and after OK a second tap on row 2 cancels it.
				screens = App.Screens(App.Run(Open + GetList(server.Address)
					+ Download(0) + "wait 1000; " + Download(1) + "wait 1000; tap 400 100; wait 600; screen; " + Ok
					+ Download(2) + "wait 1500; screen; tap 30 26; wait 800; screen; " + Ok
					+ Download(2) + "wait 500; screen"));
			}
			Assert.Equal(2, Regex.Matches(screens[0], "Label info \"Download Success").Count);
			Assert.Contains("File Download Success", screens[0]);
			Assert.Equal("/a.zip", File.ReadAllText(App.Path("Document/a.zip")));
			string other = Directory.GetFiles(App.Path("Document")).Single(f => f != App.Path("Document/a.zip"));
			// The second a.zip cannot take the name, so it is saved with an underscore and five
			// upper-case letters or digits added.
			Assert.Matches("^a_[A-Z0-9]{5}\\.zip$", Path.GetFileName(other));
			Assert.Equal("/sub/a.zip", File.ReadAllText(other));

			Assert.Matches("Label info \"Downloading  \\[\\d+(\\.\\d+)?M/4M\\]\"", screens[1]);
			Assert.Contains("\"Attention\"", screens[2]);
			Assert.Contains("Label info \"Download Cancel", screens[3]);
			// Cancelling leaves nothing in Download, and Document still holds only the two
			// finished books.
			Assert.Empty(Directory.GetFiles(App.Path("Download")));
			Assert.Equal(2, Directory.GetFiles(App.Path("Document")).Length);
		}

		[Fact]
		public void AFailedDownloadIsRetriedAtMostDownloadErrorRetryMaxTimesThenShowsRetryAndTheError()
		{
			App.Reset();
			string[] screens;
			int gone;
			using (var server = new Server((s, context) => {
				switch (context.Request.Url.AbsolutePath) {
				case "/": Send(context, "<a href=\"gone.zip\">gone</a> <a href=\"stop.zip\">stop</a>"); break;
				// Count already includes this request, so the first try of stop.zip breaks after
				// four chunks and every later try breaks at once.
				case "/stop.zip": Trickle(context, s.Count("/stop.zip") == 1 ? 4 : 0); break;
				// Every other path, gone.zip included, answers 404 with an empty body.
				default: context.Response.StatusCode = 404; break;
				}
			})) {
				screens = App.Screens(App.Run(Open + GetList(server.Address)
					+ Download(0) + "wait 2000; screen; " + Ok
					+ Download(1) + "wait 3000; screen"));
				gone = server.Count("/gone.zip");
			}
			// The first request plus three retries.
			Assert.Equal(1 + 3, gone);
			foreach (string screen in screens) {
				Assert.Contains("File Download Failed", screen);
				Assert.Contains("\"Retry\"", screen);
			}
			Assert.Contains("Label info \"Download Failure", screens[0]);
			// Both rows now show failure, the first one still marked from before.
			Assert.Equal(2, Regex.Matches(screens[1], "Label info \"Download Failure").Count);
			// No partial file is left behind after either failure.
			Assert.Empty(Directory.GetFiles(App.Path("Download")));
		}

		[Fact]
		public void BackShowsTheBookListWithTheNewBooks()
		{
			App.Reset();
			string folder = Folder();
			Books.Write(Path.Combine(folder, "one.zip"), Books.Pages(2));
			Books.Write(Path.Combine(folder, "two.epub"), Books.Pages(2));
			// Both books are downloaded before the back button returns to the list, which must
			// already show them.
			var screens = App.Screens(RunWithFolderServer(folder, server => Open + GetList(server)
				+ Download(0) + "wait 800; " + Download(1) + "wait 800; tap 30 26; wait 2000; screen"));
			Directory.Delete(folder, true);

			Assert.StartsWith("BookList", screens[0]);
			var titles = Regex.Matches(screens[0], "Label title \"([^\"]*)\"").Cast<Match>().Select(m => m.Groups[1].Value);
			// Titles are sorted because the list's order is not part of the check.
			Assert.Equal(new[] { "one", "two" }, titles.OrderBy(t => t));
			Assert.Equal(4, Directory.GetFiles(App.Path("Document")).Length);
		}
	}
}
