/*
 * Checks program start-up through scripted runs. A first run shows the splash and then the guide,
 * creates the FirstUse marker and writes Setting.xml with its defaults. A later run goes straight
 * to the empty book list. A Setting.xml that is not XML is rebuilt, and the program carries on.
 */
using System.IO;
using Xunit;

namespace ComicGo.Tests
{
	public class StartTests
	{
		[Fact]
		public void FirstRunShowsTheGuideThenTheBookListWithDefaultSettings()
		{
			App.Reset(firstRun: true);
			var screens = App.Screens(App.Run("screen; wait 3000; screen"));
			Assert.StartsWith("Splash", screens[0]);
			Assert.Contains("SplashIntro.png", screens[0]);
			Assert.StartsWith("Helps", screens[1]);
			Assert.Contains("Help0.png", screens[1]);
			Assert.True(File.Exists(App.Path("FirstUse")));
			Assert.Equal("1", App.Setting("Align"));
			Assert.Equal("2", App.Setting("AutoScale"));
			Assert.Equal("True", App.Setting("GravitySensor"));
			Assert.Equal("100", App.Setting("Brightness"));
			Assert.Equal("0", App.Setting("LastAngle"));
			Assert.Equal("", App.Setting("Theme"));
			Assert.Equal("", App.Setting("ServerAddress"));

			// FirstUse now exists, so this run skips the guide and lands on the list.
			screens = App.Screens(App.Run("wait 3000; screen"));
			Assert.StartsWith("BookList", screens[0]);
			Assert.Contains("Not find books.", screens[0]);
		}

		[Fact]
		public void AnUnreadableSettingsFileIsRebuiltAndTheProgramGoesOn()
		{
			App.Reset();
			File.WriteAllText(App.Path("Setting.xml"), "not xml");
			var screens = App.Screens(App.Run("wait 3000; screen"));
			Assert.StartsWith("BookList", screens[0]);
			Assert.Equal("100", App.Setting("Brightness"));
		}
	}
}
