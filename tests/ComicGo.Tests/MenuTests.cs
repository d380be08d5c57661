/*
 * Drives the program through scripts of taps, key presses, waits and screen dumps, and checks the
 * book list's menu. The tests cover opening and closing it, the attention dialog while the list is
 * busy, and deleting in management mode. They also cover the theme switch in the About window,
 * paging the guide, and the strings and images picked from the system locale. Each test starts
 * from App.Reset. The busy-list test instead calls the private menu handler in-process.
 */
using System.IO;
using System.Linq;
using System.Reflection;
using Xunit;

namespace ComicGo.Tests
{
	/// <summary>The list's menu: management and delete, About and the themes, the user guide, the language.</summary>
	public class MenuTests
	{
		/// <summary>
		/// Taps the menu button at the list's lower right and allows half a second for the menu to
		/// open. The menu rows tapped in these tests sit 60 pixels apart: 286 File Transfer, 346
		/// management, 406 guide, 466 About.
		/// </summary>
		const string Menu = "tap 914 503; wait 500";

		[Fact]
		public void TheMenuButtonOpensTheMenuAndATapOutsideClosesIt()
		{
			App.Reset();
			// The third dump comes after two menu taps in a row, so a second tap on the button
			// closes the menu the first one opened.
			var screens = App.Screens(App.Run("wait 3500; " + Menu + "; screen; tap 200 200; wait 500; screen; " + Menu + "; " + Menu + "; screen"));
			// Menu entries are drawn with two leading spaces inside their label text.
			foreach (var entry in new[] { "File Transfer", "Books Management Mode", "User Guide", "About" })
				Assert.Contains("\"  " + entry + "\"", screens[0]);
			Assert.DoesNotContain("BookList_MenuList", screens[1]);
			Assert.DoesNotContain("BookList_MenuList", screens[2]);
		}

		[Fact]
		public void WhileTheListIsBusyTheMenuButtonShowsTheAttentionDialog()
		{
			App.Reset();
			GlobalSetting.Init();
			var list = new BookList();
			// menuAction is private, so it is fetched by reflection and invoked with null for both
			// its arguments.
			var menuAction = typeof(BookList).GetMethod("menuAction", BindingFlags.NonPublic | BindingFlags.Instance);
			var popDialog = (PopDialog)typeof(BookList).GetField("popDialog", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(list);
			list.Busy = true;
			menuAction.Invoke(list, new object[] { null, null });
			Assert.True(popDialog.Visible);
			Assert.Equal("Attention", popDialog.Title.Text);
			Assert.Equal("Refreshing the file list please wait.", popDialog.Desc.Text);
			popDialog.Dispose();   // the UI is the test process's own: leave no dialog open for the next test
		}

		[Fact]
		public void ManagementModeShowsDeleteWhichRemovesTheBookAndItsFiles()
		{
			App.Reset();
			Books.Write(App.Path("Document/a.zip"), Books.Pages(1));
			Books.Write(App.Path("Document/b.zip"), Books.Pages(1));
			// Turns management on and reopens the menu to see its entry renamed. It then taps
			// outside to close the menu and taps Delete on the first row.
			var screens = App.Screens(App.Run("wait 3500; " + Menu + "; tap 600 346; wait 800; screen; " + Menu + "; screen; tap 200 300; wait 500; tap 864 100; wait 1500; screen"));
			// The list's order is not fixed, so the deleted title is taken from whichever label
			// sits at the first row's position.
			string firstTitle = screens[0].Contains("Label title \"a\" [105,67") ? "a" : "b";
			Assert.Equal(2, screens[0].Split('\n').Count(l => l.Contains("Button button \"Delete\"")));
			Assert.Contains("\"  Quit Management Mode\"", screens[1]);
			Assert.DoesNotContain("Label title \"" + firstTitle + "\"", screens[2]);
			Assert.Single(screens[2].Split('\n'), l => l.Contains("Button button \"Delete\""));
			Assert.Equal(2, Directory.GetFiles(App.Path("Document")).Length);
			Assert.Single(Directory.GetDirectories(App.Path("Cache")));
		}

		[Fact]
		public void EachTapOnAboutSwitchesTheThemeWhichIsKept()
		{
			App.Reset();
			// Opens About and taps at 480 150, which switches to Purple. The next three taps
			// elsewhere leave Purple in place, and the tap at 480 450 closes the window.
			var screens = App.Screens(App.Run("wait 3500; " + Menu + "; tap 600 466; wait 800; screen; tap 480 150; wait 300; screen; " +
				"tap 480 300; wait 300; tap 480 70; wait 300; tap 300 300; wait 300; screen; tap 480 450; wait 800; screen"));
			Assert.Contains("Label ver \"v0.4.3\"", screens[0]);
			Assert.Contains("License.png", screens[0]);
			Assert.Contains("ImageBox Bg img=/Application/assets/Theme/Purple.png", screens[1]);
			Assert.Contains("ImageBox Bg img=/Application/assets/Theme/Purple.png", screens[2]);
			Assert.DoesNotContain("AboutWindow", screens[3]);
			Assert.Equal("Purple.png", App.Setting("Theme"));
			// A fresh run with no reset starts with the saved theme.
			Assert.Contains("ImageBox Bg img=/Application/assets/Theme/Purple.png", App.Screens(App.Run("wait 3000; screen"))[0]);
		}

		[Fact]
		public void TheGuidePagesWithinItsSevenPagesAndClosesToTheList()
		{
			App.Reset();
			// On page 0, Left and L change nothing, then Right and R advance two pages. A drag
			// followed by Left ends on page 2 again. Six R presses from there stop at the last
			// index, 6. The tap at the top left closes the guide.
			var screens = App.Screens(App.Run("wait 3500; " + Menu + "; tap 600 406; wait 800; press Left; press L; wait 100; screen; " +
				"press Right; press R; wait 100; screen; drag 700 300 200 300 200; wait 100; press Left; wait 100; screen; " +
				"press R; press R; press R; press R; press R; press R; wait 100; screen; tap 75 50; wait 1000; screen"));
			Assert.Contains("page=0/7", screens[0]);
			Assert.Contains("page=2/7", screens[1]);
			Assert.Contains("page=2/7", screens[2]);
			Assert.Contains("page=6/7", screens[3]);
			Assert.StartsWith("BookList", screens[4]);
			// On a first run the guide opens by itself, and Cross leaves it for the list.
			App.Reset(firstRun: true);
			Assert.StartsWith("BookList", App.Screens(App.Run("wait 3000; press Cross; wait 1000; screen"))[0]);
		}

		/// <summary>
		/// Traditional Chinese gets its own strings but shares the _CN images; a locale without
		/// strings falls back to English with the plain images.
		/// </summary>
		[Theory]
		[InlineData("zh_CN.UTF-8", "目前列表中没有发现书籍，请传送文件后再进行浏览.", "_CN")]
		[InlineData("zh_TW.UTF-8", "目前列表中沒有發現書籍，請傳送文件後再進行瀏覽.", "_CN")]
		[InlineData("fr_FR.UTF-8", "Not find books. Please after transfer files then browse.", "")]
		public void TheSystemLanguagePicksTheStringsAndImages(string lang, string noBooks, string images)
		{
			App.Reset(firstRun: true);
			// The second argument sets the locale the program sees; the dumps are the splash, the
			// guide and then the list.
			var screens = App.Screens(App.Run("screen; wait 3000; screen; press Cross; wait 1000; screen", lang));
			Assert.Contains("SplashIntro" + images + ".png", screens[0]);
			Assert.Contains("Help0" + images + ".png", screens[1]);
			Assert.Contains("Label title \"" + noBooks + "\"", screens[2]);
		}
	}
}
