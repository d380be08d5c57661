// Stand-in for the console's devices and display: plays the input script read from standard
// input (one command a line, see README.md) over the frames, and prints the screen as text.
// When the input ends and its last command is played, the program is closed (exit 0).
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Diagnostics;
using System.Globalization;
using System.Linq;
using System.Text;
using System.Threading;
using Sce.Pss.Core;
using Sce.Pss.Core.Input;
using Sce.Pss.HighLevel.UI;

namespace Sce.Pss
{
	/// <summary>
	/// Reads standard input on a background thread into a queue. Each Frame call advances the
	/// current script command by one frame, setting the pad, touch and motion data that the program
	/// reads. It exits the process once the queue is drained and closed. Screen prints the UI tree
	/// as text instead of drawing it.
	/// </summary>
	internal static class Host
	{
		internal static GamePadData Pad;
		internal static List<TouchData> Touches = new List<TouchData>();
		internal static MotionData Motion;
		/// <summary>The text field whose on-screen keyboard is open, if any.</summary>
		internal static EditableText Keyboard;

		static readonly BlockingCollection<string> lines = new BlockingCollection<string>();
		static IEnumerator<bool> command;
		static readonly Stopwatch frameClock = Stopwatch.StartNew();

		static Host()
		{
			Console.OutputEncoding = new UTF8Encoding(false);
			var reader = new Thread(() => {
				string line;
				while ((line = Console.In.ReadLine()) != null) lines.Add(line);
				lines.CompleteAdding();
			});
			reader.IsBackground = true;
			reader.Start();
		}

		/// <summary>Plays the script for this frame: commands that need no frame run at once.</summary>
		internal static void Frame()
		{
			Pad.ButtonsDown = 0;
			Pad.ButtonsUp = 0;
			while (true) {
				if (command == null) {
					string line;
					if (!lines.TryTake(out line)) {
						if (lines.IsCompleted) {
							Console.Out.Flush();
							System.Environment.Exit(0);
						}
						return;
					}
					command = Play(line.Trim()).GetEnumerator();
				}
				if (command.MoveNext()) return;
				command = null;
			}
		}

		internal static void WaitFrame()
		{
			int rest = 16 - (int)frameClock.ElapsedMilliseconds;
			if (rest > 0) Thread.Sleep(rest);
			frameClock.Restart();
		}

		static float F(string s) { return float.Parse(s, CultureInfo.InvariantCulture); }

		static TouchData Finger(int id, TouchStatus status, float x, float y)
		{
			return new TouchData { ID = id, Status = status, X = x, Y = y };
		}

		static IEnumerable<bool> During(float ms)
		{
			var clock = Stopwatch.StartNew();
			do yield return true; while (clock.ElapsedMilliseconds < ms);
		}

		/// <summary>Each yield is one frame.</summary>
		static IEnumerable<bool> Play(string line)
		{
			string[] a = line.Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
			if (a.Length == 0 || a[0].StartsWith("#")) yield break;
			switch (a[0]) {
			case "tap":
				Touches = new List<TouchData> { Finger(0, TouchStatus.Down, F(a[1]), F(a[2])) };
				yield return true;
				Touches = new List<TouchData> { Finger(0, TouchStatus.Up, F(a[1]), F(a[2])) };
				yield return true;
				break;
			case "drag": {
				float x1 = F(a[1]), y1 = F(a[2]), x2 = F(a[3]), y2 = F(a[4]), ms = a.Length > 5 ? F(a[5]) : 300;
				Touches = new List<TouchData> { Finger(0, TouchStatus.Down, x1, y1) };
				yield return true;
				var clock = Stopwatch.StartNew();
				float t;
				do {
					t = Math.Min(1, clock.ElapsedMilliseconds / ms);
					Touches = new List<TouchData> { Finger(0, TouchStatus.Move, x1 + (x2 - x1) * t, y1 + (y2 - y1) * t) };
					yield return true;
				} while (t < 1);
				Touches = new List<TouchData> { Finger(0, TouchStatus.Up, x2, y2) };
				yield return true;
				break;
			}
			case "pinch": {
				float x = F(a[1]), y = F(a[2]), scale = F(a[3]), half = 100;
				Touches = new List<TouchData> { Finger(0, TouchStatus.Down, x - half, y), Finger(1, TouchStatus.Down, x + half, y) };
				yield return true;
				var clock = Stopwatch.StartNew();
				float t, d = half;
				do {
					t = Math.Min(1, clock.ElapsedMilliseconds / 300f);
					d = half * (1 + (scale - 1) * t);
					Touches = new List<TouchData> { Finger(0, TouchStatus.Move, x - d, y), Finger(1, TouchStatus.Move, x + d, y) };
					yield return true;
				} while (t < 1);
				Touches = new List<TouchData> { Finger(0, TouchStatus.Up, x - d, y), Finger(1, TouchStatus.Up, x + d, y) };
				yield return true;
				break;
			}
			case "press": {
				GamePadButtons buttons = 0;
				foreach (var name in a.Skip(1))
					buttons |= (GamePadButtons)Enum.Parse(typeof(GamePadButtons), name, true);
				Pad.Buttons = Pad.ButtonsDown = buttons;
				yield return true;
				Pad.Buttons = 0;
				Pad.ButtonsUp = buttons;
				break;
			}
			case "stick":
				Pad.AnalogLeftX = F(a[1]); Pad.AnalogLeftY = F(a[2]); Pad.AnalogRightX = F(a[3]); Pad.AnalogRightY = F(a[4]);
				foreach (var frame in During(F(a[5]))) yield return frame;
				Pad.AnalogLeftX = Pad.AnalogLeftY = Pad.AnalogRightX = Pad.AnalogRightY = 0;
				break;
			case "tilt":
				Motion.Acceleration = new Vector3(F(a[1]), F(a[2]), F(a[3]));
				break;
			case "type":
				lock (UISystem.Sync) {
					if (Keyboard == null) { Console.Error.WriteLine("host: type: no keyboard is open"); break; }
					Keyboard.Text = line.Length > 5 ? line.Substring(5) : "";
					Keyboard = null;
				}
				break;
			case "wait":
				foreach (var frame in During(F(a[1]))) yield return frame;
				break;
			case "screen":
				Console.Out.Write(Screen());
				Console.Out.Flush();
				break;
			default:
				Console.Error.WriteLine("host: unknown command: " + line);
				break;
			}
			Touches = new List<TouchData>();
		}

		/// <summary>One line per visible widget of the scene and of each open dialog.</summary>
		internal static string Screen()
		{
			var output = new StringBuilder();
			lock (UISystem.Sync) {
				var scene = UISystem.CurrentScene;
				output.Append("screen> == ").Append(scene == null ? "(no scene)" : scene.GetType().Name).Append('\n');
				if (scene != null)
					foreach (var widget in scene.RootWidget.kids.ToArray())
						widget.Print(output, 0);
				foreach (var dialog in UISystem.Dialogs.ToArray())
					dialog.Print(output, 0);
				if (Keyboard != null) output.Append("screen> keyboard open for ").Append(Keyboard.Name).Append('\n');
			}
			return output.ToString();
		}
	}
}
