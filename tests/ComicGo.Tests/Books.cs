/*
 * Builds books for the tests. Png gives the bytes of a blank bitmap saved as PNG, Pages names such
 * images 1.png to n.png, and Write packs entries into an archive chosen by the path's extension.
 * For .7z Write writes the entries to a temporary folder and runs the external 7z tool on it. For
 * .rar it assembles RAR 4 blocks by hand with its own CRC-32, and for any other extension it
 * writes a Deflate zip through SharpCompress.
 */
using System;
using System.Diagnostics;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Linq;
using System.Text;
using SharpCompress.Common;
using SharpCompress.Writers;

namespace ComicGo.Tests
{
	/// <summary>Makes books for the tests: page images and archives of them.</summary>
	static class Books
	{
		public static byte[] Png(int width = 60, int height = 80)
		{
			using (var bitmap = new Bitmap(width, height))
			using (var stream = new MemoryStream()) {
				bitmap.Save(stream, ImageFormat.Png);
				return stream.ToArray();
			}
		}

		/// <summary>Pages named 1.png, 2.png ... pageCount.png.</summary>
		public static (string, byte[])[] Pages(int pageCount)
		{
			return Enumerable.Range(1, pageCount).Select(i => (i + ".png", Png())).ToArray();
		}

		/// <summary>Writes the entries as a .zip or .epub, a .7z (p7zip's 7z) or a stored RAR 4 archive.</summary>
		public static string Write(string path, params (string Name, byte[] Data)[] entries)
		{
			switch (Path.GetExtension(path)) {
			case ".7z":
				// A fresh folder per call, so entries from an earlier book are never packed in. A
				// '/' in an entry name becomes a subfolder.
				string folder = Path.Combine(Path.GetTempPath(), "book" + Guid.NewGuid());
				foreach (var entry in entries) {
					Directory.CreateDirectory(Path.GetDirectoryName(Path.Combine(folder, entry.Name)));
					File.WriteAllBytes(Path.Combine(folder, entry.Name), entry.Data);
				}
				// "7z a" adds to an existing archive, so any old file is removed first. The full
				// path is needed because 7z runs in the temporary folder.
				File.Delete(path);
				var zip = Process.Start(new ProcessStartInfo("7z", "a -bd \"" + Path.GetFullPath(path) + "\" .") { WorkingDirectory = folder, UseShellExecute = false, RedirectStandardOutput = true });
				// Reading standard output to its end before waiting keeps a full pipe from
				// stalling 7z.
				zip.StandardOutput.ReadToEnd();
				zip.WaitForExit();
				Directory.Delete(folder, true);
				break;
			case ".rar":
				File.WriteAllBytes(path, Rar(entries));
				break;
			default:
				using (var stream = File.Create(path))
				using (var writer = WriterFactory.Open(stream, ArchiveType.Zip, new WriterOptions(CompressionType.Deflate)))
					foreach (var entry in entries)
						writer.Write(entry.Name, new MemoryStream(entry.Data), DateTime.Now);
				break;
			}
			return path;
		}

		/// <summary>RAR 4 blocks: a marker, the archive header, one stored file header per entry, the end.</summary>
		static byte[] Rar((string Name, byte[] Data)[] entries)
		{
			var output = new MemoryStream();
			output.Write(new byte[] { 0x52, 0x61, 0x72, 0x21, 0x1a, 0x07, 0x00 }, 0, 7);
			Block(output, 0x73, 0, new byte[6], null);
			foreach (var entry in entries) {
				// RAR 4 stores paths with backslashes. Non-ASCII names do not survive
				// Encoding.ASCII.
				byte[] name = Encoding.ASCII.GetBytes(entry.Name.Replace('/', '\\'));
				var body = new BinaryWriter(new MemoryStream());
				// The packed size and the unpacked size are equal because the data is stored. Host
				// OS byte 3 marks a Unix archive.
				body.Write(entry.Data.Length); body.Write(entry.Data.Length); body.Write((byte)3);
				body.Write(Crc32(entry.Data, 0, entry.Data.Length)); body.Write(0x5A000021u);
				// Method 0x30 is RAR's store method, so the data follows the header unchanged. The
				// field after the name length is the file attributes.
				body.Write((byte)20); body.Write((byte)0x30); body.Write((ushort)name.Length); body.Write(0x20); body.Write(name);
				// Flag 0x8000 tells a reader that a data area follows the header, the size of
				// which is the packed size written above.
				Block(output, 0x74, 0x8000, ((MemoryStream)body.BaseStream).ToArray(), entry.Data);
			}
			// The end-of-archive block has an empty body.
			Block(output, 0x7B, 0x4000, new byte[0], null);
			return output.ToArray();
		}

		static void Block(Stream output, byte type, ushort flags, byte[] body, byte[] data)
		{
			var header = new BinaryWriter(new MemoryStream());
			// The header size counts the 2-byte CRC, type, 2-byte flags and 2-byte size, hence 7
			// plus the body.
			header.Write(type); header.Write(flags); header.Write((ushort)(7 + body.Length)); header.Write(body);
			byte[] rest = ((MemoryStream)header.BaseStream).ToArray();
			// The header CRC is the low 16 bits of the CRC-32 of every header byte after the CRC
			// field itself.
			output.Write(BitConverter.GetBytes((ushort)Crc32(rest, 0, rest.Length)), 0, 2);
			output.Write(rest, 0, rest.Length);
			if (data != null) output.Write(data, 0, data.Length);
		}

		static uint Crc32(byte[] bytes, int start, int count)
		{
			// The standard reflected CRC-32: all-ones start, polynomial 0xEDB88320, final
			// inversion. For "123456789" it gives 0xCBF43926.
			uint crc = 0xFFFFFFFF;
			for (int i = start; i < start + count; i++) {
				crc ^= bytes[i];
				for (int k = 0; k < 8; k++) crc = (crc & 1) != 0 ? (crc >> 1) ^ 0xEDB88320 : crc >> 1;
			}
			return ~crc;
		}
	}
}
