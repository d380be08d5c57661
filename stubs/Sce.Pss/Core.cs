// Stand-in for the console SDK's core (Sce.Pss.Core and its Environment, Graphics, Imaging,
// Input and Audio namespaces): only the types and members the program calls. Nothing is drawn
// or played; the devices are read from the input script by Host (Host.cs).
using System;
using System.Collections.Generic;
using System.IO;

namespace Sce.Pss.Core
{
	public struct Vector2
	{
		public float X, Y;
		public Vector2(float x, float y) { X = x; Y = y; }
		public static readonly Vector2 Zero = new Vector2(0, 0);
		public static Vector2 operator +(Vector2 a, Vector2 b) { return new Vector2(a.X + b.X, a.Y + b.Y); }
		public static Vector2 operator -(Vector2 a, Vector2 b) { return new Vector2(a.X - b.X, a.Y - b.Y); }
		public static Vector2 operator *(Vector2 a, float s) { return new Vector2(a.X * s, a.Y * s); }
		public static Vector2 operator *(Vector2 a, Vector2 b) { return new Vector2(a.X * b.X, a.Y * b.Y); }
		public static bool operator ==(Vector2 a, Vector2 b) { return a.X == b.X && a.Y == b.Y; }
		public static bool operator !=(Vector2 a, Vector2 b) { return !(a == b); }
		public override bool Equals(object o) { return o is Vector2 && this == (Vector2)o; }
		public override int GetHashCode() { return X.GetHashCode() ^ (Y.GetHashCode() << 1); }
		public float Length() { return (float)System.Math.Sqrt(X * X + Y * Y); }
		public override string ToString() { return "(" + X + "," + Y + ")"; }
	}

	public struct Vector3
	{
		public float X, Y, Z;
		public Vector3(float x, float y, float z) { X = x; Y = y; Z = z; }
	}

	public static class FMath
	{
		public static float Clamp(float value, float min, float max) { return System.Math.Min(System.Math.Max(value, min), max); }
	}

	public class GraphicsSystemException : Exception
	{
		public GraphicsSystemException(string message) : base(message) { }
	}
}

namespace Sce.Pss.Core.Environment
{
	public static class SystemEvents
	{
		/// <summary>Starts a frame: the host plays the input script one step.</summary>
		public static void CheckEvents() { Host.Frame(); }
	}

	public static class SystemParameters
	{
		public static string Language {
			get {
				// This stub reads the LANG environment variable rather than the device's system
				// language.
				string lang = System.Environment.GetEnvironmentVariable("LANG") ?? "";
				if (lang.StartsWith("zh_CN")) return "zh-Hans";
				if (lang.StartsWith("zh_TW") || lang.StartsWith("zh_HK")) return "zh-Hant";
				return "en-US";
			}
		}
	}
}

namespace Sce.Pss.Core.Graphics
{
	public enum PixelFormat { None, Rgba, Alpha, Depth16 }
	public enum MultiSampleMode { None, Msaa2x }

	public class GraphicsContext
	{
		/// <summary>
		/// This stub ignores its arguments and sets up no display, unlike the SDK's context.
		/// </summary>
		public GraphicsContext(int width, int height, PixelFormat color, PixelFormat depth, MultiSampleMode mode) { }
		public void SetClearColor(int r, int g, int b, int a) { }
		/// <summary>Waits out the rest of the frame, like vsync (about 16 ms a frame).</summary>
		public void SwapBuffers() { Host.WaitFrame(); }
	}

	public class Texture2D : IDisposable
	{
		public int Width { get; private set; }
		public int Height { get; private set; }
		public Texture2D(int width, int height, bool mipmap, PixelFormat format) { Width = width; Height = height; }
		/// <summary>
		/// This stub only reads the image size; it keeps no pixels, unlike the SDK's texture.
		/// </summary>
		public Texture2D(byte[] fileImage, bool mipmap)
		{
			var size = Sce.Pss.Core.Imaging.Image.ReadSize(fileImage);
			Width = size.Width; Height = size.Height;
		}
		public void Dispose() { }
	}
}

namespace Sce.Pss.Core.Imaging
{
	public enum FontAlias { System }
	public enum FontStyle { Regular, Bold }

	/// <summary>Keeps its settings; reads no font file.</summary>
	public class Font
	{
		public string Path { get; private set; }
		public int Size { get; private set; }
		public FontStyle Style { get; private set; }
		public Font(string path, int size, FontStyle style) { Path = path; Size = size; Style = style; }
		/// <summary>
		/// This stub ignores the alias and loads no system font, unlike the SDK.
		/// </summary>
		public Font(FontAlias alias, int size, FontStyle style) { Size = size; Style = style; }
	}

	public struct ImageSize
	{
		public int Width;
		public int Height;
		public ImageSize(int width, int height) { Width = width; Height = height; }
	}

	/// <summary>An image file in memory: its size is read from the bytes, Decode() decodes it.</summary>
	public class Image : IDisposable
	{
		byte[] data;
		public ImageSize Size { get; private set; }
		public Image(byte[] bytes) { data = bytes; Size = ReadSize(bytes); }
		public void Decode()
		{
			using (var bitmap = new System.Drawing.Bitmap(new MemoryStream(data)))
				Size = new ImageSize(bitmap.Width, bitmap.Height);
		}
		public void Dispose() { }

		internal static ImageSize ReadSize(byte[] bytes)
		{
			using (var image = System.Drawing.Image.FromStream(new MemoryStream(bytes), false, false))
				return new ImageSize(image.Width, image.Height);
		}
	}
}

namespace Sce.Pss.Core.Input
{
	[Flags]
	public enum GamePadButtons
	{
		Left = 1, Up = 2, Right = 4, Down = 8, Square = 16, Cross = 32, Circle = 64, Triangle = 128,
		L = 256, R = 512, Start = 1024, Select = 2048, Enter = 4096, Back = 8192,
	}

	public struct GamePadData
	{
		public GamePadButtons Buttons;
		public GamePadButtons ButtonsDown;
		public GamePadButtons ButtonsUp;
		public float AnalogLeftX, AnalogLeftY, AnalogRightX, AnalogRightY;
	}

	public enum TouchStatus { None, Down, Up, Move }

	/// <summary>One finger; X and Y are screen pixels here.</summary>
	public struct TouchData
	{
		public int ID;
		public TouchStatus Status;
		public float X, Y;
	}

	public struct MotionData
	{
		public Vector3 Acceleration;
	}

	public static class GamePad { public static GamePadData GetData(int index) { return Host.Pad; } }
	public static class Touch { public static List<TouchData> GetData(int index) { return new List<TouchData>(Host.Touches); } }
	public static class Motion { public static MotionData GetData(int index) { return Host.Motion; } }
}

namespace Sce.Pss.Core.Audio
{
	/// <summary>Keeps the file name; plays nothing.</summary>
	public class Sound
	{
		public string FileName { get; private set; }
		public Sound(string fileName) { FileName = fileName; }
		public SoundPlayer CreatePlayer() { return new SoundPlayer(); }
	}

	public class SoundPlayer
	{
		/// <summary>
		/// This stub plays nothing, unlike the SDK's player.
		/// </summary>
		public void Play() { }
	}
}
