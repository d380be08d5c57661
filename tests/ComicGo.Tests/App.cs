using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace ComicGo.Tests
{
	/// <summary>
	/// Starts the program the way the README does (mono, the input script on standard input) with
	/// /Application pointed at this folder, where the build copied the program and its assets.
	/// </summary>
	static class App
	{
		public static readonly string Dir = AppDomain.CurrentDomain.BaseDirectory.TrimEnd('/');

		static App()
		{
			Process.Start("ln", "-sfn " + Dir + " /Application").WaitForExit();
		}

		public static string Path(string name) { return "/Application/" + name; }

		/// <summary>Forgets what earlier runs wrote; a first run shows the user guide.</summary>
		public static void Reset(bool firstRun = false)
		{
			foreach (var file in new[] { "Setting.xml", "FirstUse" })
				File.Delete(Path(file));
			foreach (var folder in new[] { "Document", "Cache", "Download" })
				if (Directory.Exists(Path(folder))) Directory.Delete(Path(folder), true);
			Directory.CreateDirectory(Path("Document"));
			if (!firstRun) File.WriteAllText(Path("FirstUse"), "");
		}

		/// <summary>Plays the script and returns what the program printed; it must exit by itself.</summary>
		public static string Run(string script, string lang = "en_US.UTF-8")
		{
			var start = new ProcessStartInfo("mono", Dir + "/ComicGo.exe") {
				UseShellExecute = false, RedirectStandardInput = true, RedirectStandardOutput = true, RedirectStandardError = true,
			};
			start.EnvironmentVariables["LANG"] = lang;
			using (var process = Process.Start(start)) {
				process.ErrorDataReceived += (s, e) => { };
				process.BeginErrorReadLine();
				process.StandardInput.Write(script.Replace("; ", "\n") + "\n");
				process.StandardInput.Close();
				string output = process.StandardOutput.ReadToEnd();
				Assert.True(process.WaitForExit(120000), "the program did not exit");
				Assert.Equal(0, process.ExitCode);
				return output;
			}
		}

		/// <summary>The screen prints in the output, each as its lines without the prefix.</summary>
		public static string[] Screens(string output)
		{
			return string.Join("\n", output.Split('\n').Where(l => l.StartsWith("screen> ")).Select(l => l.Substring(8)))
				.Split(new[] { "== " }, StringSplitOptions.RemoveEmptyEntries);
		}

		/// <summary>The script line that taps the list item titled so on the screen.</summary>
		public static string TapItem(string screen, string title)
		{
			var line = screen.Split('\n').First(l => l.Contains("Label title \"" + title + "\""));
			return "tap 400 " + (int.Parse(line.Split('[')[1].Split(',')[1].Split(' ')[0]) + 20);
		}

		/// <summary>Starts the program on these books, waits for the list and opens the book titled so.</summary>
		public static string OpenBook(string title, string script)
		{
			return Run("wait 3000; screen; " + TapItem(Screens(Run("wait 3000; screen"))[0], title) + "; wait 2500; " + script);
		}

		public static string Setting(string key)
		{
			return XMLHelper.XmlHelper.ReadXmlKey(Path("Setting.xml"), "/GlobalSetting/" + key);
		}
	}
}
