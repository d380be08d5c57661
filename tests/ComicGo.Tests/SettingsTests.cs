/*
 * Checks in-process how settings are kept. Each GlobalSetting property set is written to
 * Setting.xml at once and read back by Init. One unparsable key makes Init rewrite every value
 * with its default. An INIFile opened with true on an existing file keeps its earlier keys when
 * more are added and flushed.
 */
using System;
using System.IO;
using Xunit;

namespace ComicGo.Tests
{
	/// <summary>The rules GlobalSetting's file (Setting.xml) and ComicFile's .ini files rest on.</summary>
	public class SettingsTests
	{
		[Fact]
		public void AChangedSettingSurvivesARestartAndAGoodFileIsKept()
		{
			App.Reset();
			GlobalSetting.Init();
			GlobalSetting.Theme = "Blue.png";
			GlobalSetting.Brightness = 40;
			GlobalSetting.LastAngle = 90;
			// Calling Init again rereads Setting.xml as a fresh start would, so the values below
			// can only come from the file.
			GlobalSetting.Init();
			Assert.Equal("Blue.png", GlobalSetting.Theme);
			Assert.Equal(40, GlobalSetting.Brightness);
			Assert.Equal(90, GlobalSetting.LastAngle);
			Assert.Equal("40", App.Setting("Brightness"));
		}

		[Fact]
		public void AKeyThatDoesNotParseRebuildsTheWholeFile()
		{
			App.Reset();
			GlobalSetting.Init();
			GlobalSetting.Brightness = 40;
			// The file Init wrote holds Align as 1, so replacing that one element makes a single
			// key unparsable.
			File.WriteAllText(App.Path("Setting.xml"), File.ReadAllText(App.Path("Setting.xml")).Replace("<Align>1</Align>", "<Align>abc</Align>"));
			GlobalSetting.Init();
			Assert.Equal(1, GlobalSetting.Align);
			// The earlier Brightness of 40 is lost as well: the whole file goes back to defaults,
			// not only the broken key.
			Assert.Equal(100, GlobalSetting.Brightness);
			Assert.Equal("1", App.Setting("Align"));
		}

		[Fact]
		public void AnIniFileKeepsWhatItHeldWhenRewritten()
		{
			string path = Path.Combine(App.Dir, "test.ini");
			File.Delete(path);
			var created = new DateTime(2020, 5, 6, 7, 8, 9);
			var ini = new Setting.INIFile(path, true);
			ini.SetValue("INFO", "Name", "My Book");
			ini.SetValue("INFO", "CreatedTime", created);
			ini.SetValue("INFO", "FileSize", (double)123456789);
			ini.Flush();

			ini = new Setting.INIFile(path, true);
			ini.SetValue("INFO", "PageCount", 2);
			ini.SetValue("FILELIST", "1", "a/1.png");
			ini.Flush();

			ini = new Setting.INIFile(path);
			Assert.Equal("My Book", ini.GetValue("INFO", "Name", ""));
			// CreatedTime is stored as a file-time number, so it is parsed as a long and turned
			// back with DateTime.FromFileTime.
			Assert.Equal(created, DateTime.FromFileTime(long.Parse(ini.GetValue("INFO", "CreatedTime", "0"))));
			// The double is written in a form int.Parse accepts, with no fraction or exponent.
			Assert.Equal(123456789, int.Parse(ini.GetValue("INFO", "FileSize", "-1")));
			Assert.Equal(2, int.Parse(ini.GetValue("INFO", "PageCount", "-1")));
			Assert.Equal("a/1.png", ini.GetValue("FILELIST", "1", ""));
			Assert.Equal("none", ini.GetValue("FILELIST", "2", "none"));
		}
	}
}
