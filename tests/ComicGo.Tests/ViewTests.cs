/*
 * Tests the reader in two ways. Scripted runs open the first book, change its page settings and
 * drive the view with taps, drags, pinches, sticks, buttons and tilt; they then read the page
 * panel's bounds from the dumps. In-process tests build a ViewPanel on a 960x544 UI scene and feed
 * it touches through UISystem.Update. They check its scale, position, drawn sprite and brightness
 * overlay directly. The book used has one page larger than the view on both sides and one page
 * smaller.
 */
using System.Linq;
using System.Reflection;
using Sce.Pss.Core.Graphics;
using Sce.Pss.Core.Imaging;
using Sce.Pss.Core.Input;
using Sce.Pss.HighLevel.GameEngine2D;
using Sce.Pss.HighLevel.GameEngine2D.Base;
using Sce.Pss.HighLevel.UI;
using Xunit;

namespace ComicGo.Tests
{
	/// <summary>The reader's page settings and view, and the rules ViewPanel rests on.</summary>
	public class ViewTests
	{
		/// <summary>
		/// Taps the first book in the list and waits for its page to load.
		/// </summary>
		const string Open = "wait 3000; tap 400 100; wait 2500; ";
		/// <summary>
		/// Taps the reader's settings button.
		/// </summary>
		const string Settings = "tap 870 478; wait 600; ";

		/// <summary>A book whose first page is larger than the 960x544 view and whose second is smaller.</summary>
		static void Book()
		{
			App.Reset();
			Books.Write(App.Path("Document/Mixed.zip"), ("1.png", Books.Png(1200, 1600)), ("2.png", Books.Png(600, 400)));
		}

		static string Page(string screen)
		{
			// The page panel is the first line indented two spaces that starts with Panel, so its
			// position and size are compared as one string.
			return screen.Split('\n').Where(l => l.StartsWith("  Panel [")).First().Trim();
		}

		[Fact]
		public void SettingsAreShownSavedAppliedAtOnceAndKeptAfterARestart()
		{
			Book();
			var screens = App.Screens(App.Run(Open + Settings + "screen; "
				+ "tap 600 125; wait 300; tap 480 270; wait 300; "   // align: Left
				+ "tap 600 198; wait 300; tap 480 240; wait 300; "   // auto scale: Width Scale
				+ "tap 794 269; wait 300; tap 473 410; wait 300; screen"));
			// The first dump shows the defaults: Right align, Height Scale, the sensor checked and
			// brightness 100.
			Assert.Contains("PopupList_PageAlign_ \"Right\"", screens[0]);
			Assert.Contains("PopupList_AutoScale_ \"Height Scale\"", screens[0]);
			Assert.Contains("checked=True", screens[0]);
			Assert.Contains("value=100", screens[0]);
			// Height Scale gives 544 / 1600 = 0.34, so the 1200-wide page is 408 wide. Right
			// alignment puts it at 960 - 408 = 552.
			Assert.Equal("Panel [552,0 408x544]", Page(screens[0]));
			// Width Scale uses 960 / 1200 = 0.8, giving 960x1280, already in effect in the same
			// run.
			Assert.Equal("Panel [0,0 960x1280]", Page(screens[1]));
			// Left is stored as 0 and Width Scale as 1; the last two taps unchecked the sensor and
			// moved the slider to 50.
			Assert.Equal("0", App.Setting("Align"));
			Assert.Equal("1", App.Setting("AutoScale"));
			Assert.Equal("False", App.Setting("GravitySensor"));
			Assert.Equal("50", App.Setting("Brightness"));

			// A new run without reset reopens the book with the saved settings.
			screens = App.Screens(App.Run(Open + Settings + "screen"));
			Assert.Contains("PopupList_PageAlign_ \"Left\"", screens[0]);
			Assert.Contains("PopupList_AutoScale_ \"Width Scale\"", screens[0]);
			Assert.Contains("checked=False", screens[0]);
			Assert.Contains("value=50", screens[0]);
			Assert.Equal("Panel [0,0 960x1280]", Page(screens[0]));
		}

		[Fact]
		public void TheViewAnswersTapsGesturesSticksButtonsAndTilt()
		{
			Book();
			GlobalSetting.Init();
			// AutoScale 0 keeps the page at its own 1200x1600, right-aligned at 960 - 1200 = -240.
			GlobalSetting.AutoScale = 0;
			// The script takes 14 dumps, matching pages 0 to 13 below.
			string output = App.Run(Open
				+ "tap 480 300; wait 700; screen; tap 480 300; wait 700; screen; "
				+ "drag 400 300 450 250 500; wait 600; screen; drag 450 250 400 50 50; wait 1500; screen; "
				+ "tap 480 300; tap 480 300; wait 400; screen; tap 480 300; tap 480 300; wait 400; screen; "
				+ "pinch 480 272 3; wait 300; screen; pinch 480 272 0.1; pinch 480 272 0.1; wait 300; screen; "
				+ "stick 0 0 0 1 1000; screen; stick 0 -1 0 0 1000; screen; "
				+ "press Triangle; tilt 1 0 0; wait 200; screen; press Triangle; wait 200; screen; tilt 0 -1 0; wait 200; screen; "
				+ "tilt 0 0 0; press Square; wait 200; screen; press Triangle; wait 200");
			var screens = App.Screens(output);
			var pages = screens.Select(Page).ToArray();
			Assert.DoesNotContain("PageBar", screens[0]);
			Assert.DoesNotContain("ControlBar", screens[0]);
			// After the first tap neither bar shows and the animated button is off to the left and
			// transparent; after the second tap all three are back.
			Assert.Contains("AnimationButton [-61,517 92x82] alpha=0.00", screens[0]);
			Assert.Contains("PageBar", screens[1]);
			Assert.Contains("ControlBar", screens[1]);
			Assert.Contains("AnimationButton [0,462 92x82]", screens[1]);
			// A 500 ms drag of +50, -50 moves the page from -240,0 to -190,-50.
			Assert.Equal("Panel [-190,-50 1200x1600]", pages[2]);
			// The quick 50 ms drag of -50, -200 puts x at -240, while y runs on past the drag's
			// end.
			Assert.StartsWith("Panel [-240,", pages[3]);
			Assert.True(float.Parse(pages[3].Split(',', ' ')[2]) < -400, pages[3]);   // the flick goes on past the drag
			// A double tap zooms to 1.8 times, 2160x2880, and the next returns to 1200x1600. A
			// pinch toward 3 stops at 1.8, and two pinches toward 0.1 stop at 0.5, 600x800.
			Assert.EndsWith(" 2160x2880]", pages[4]);
			Assert.EndsWith(" 1200x1600]", pages[5]);
			Assert.EndsWith(" 2160x2880]", pages[6]);
			Assert.EndsWith(" 600x800]", pages[7]);
			// The 600x800 page is centred at (960 - 600) / 2 = 180. The first stick command
			// scrolls it to its lowest y, 544 - 800 = -256, and the second scrolls it back to 0.
			Assert.Equal("Panel [180,-256 600x800]", pages[8]);
			Assert.Equal("Panel [180,0 600x800]", pages[9]);
			// Width and height swap when the page is turned. The first tilt leaves it as it was,
			// while the second Triangle, the next tilt and Square each change its turn.
			Assert.EndsWith(" 600x800]", pages[10]);
			Assert.EndsWith(" 1600x1200]", pages[11]);
			Assert.EndsWith(" 1200x1600]", pages[12]);
			Assert.EndsWith(" 1600x1200]", pages[13]);
			// The run ends turned 90 degrees with the sensor off, and both are saved.
			Assert.Equal("90", App.Setting("LastAngle"));
			Assert.Equal("False", App.Setting("GravitySensor"));
		}

		// In-process: ViewPanel draws on the first SpriteUV of the 2D engine's scene and sizes its
		// brightness overlay from the UI's current scene, as AppMain.Main sets them up.

		static SpriteUV Body { get { return (SpriteUV)Director.Instance.CurrentScene.Children[0]; } }

		/// <summary>
		/// The 2D director is set up once per process, with one SpriteUV as the scene's first child
		/// for ViewPanel to draw on. Each call makes a new UI scene, so panels from earlier tests
		/// are not in it.
		/// </summary>
		static ViewPanel View(int width, int height, int autoScale)
		{
			if (Director.Instance == null) {
				Director.Initialize(500, 400, new GraphicsContext(960, 544, PixelFormat.Rgba, PixelFormat.Depth16, MultiSampleMode.Msaa2x));
				var scene = new Sce.Pss.HighLevel.GameEngine2D.Scene();
				scene.AddChild(new SpriteUV(new TextureInfo(new Texture2D(10, 10, false, PixelFormat.Alpha))));
				Director.Instance.RunWithScene(scene, true);
			}
			var ui = new Sce.Pss.HighLevel.UI.Scene();
			UISystem.SetScene(ui);
			var view = new ViewPanel();
			view.SetSize(960, 544);
			ui.RootWidget.AddChildLast(view);
			view.UpdateTexture(new Image(Books.Png(width, height)), 1, autoScale, ViewPanel.ANGLE0);
			return view;
		}

		static TouchData Finger(int id, TouchStatus status, float x, float y)
		{
			return new TouchData { ID = id, Status = status, X = x, Y = y };
		}

		/// <summary>
		/// Touches go to the UI with empty pad and motion data, one Update call per frame.
		/// </summary>
		static void Touch(params TouchData[] touches)
		{
			var pad = new GamePadData();
			var motion = new MotionData();
			UISystem.Update(touches.ToList(), ref pad, ref motion);
		}

		static void Drag(float dx, float dy)
		{
			Touch(Finger(0, TouchStatus.Down, 480, 272));
			// Ten even steps move the finger from the centre 480,272 to 480 + dx, 272 + dy before
			// it lifts.
			for (int i = 1; i <= 10; i++) Touch(Finger(0, TouchStatus.Move, 480 + dx * i / 10, 272 + dy * i / 10));
			Touch(Finger(0, TouchStatus.Up, 480 + dx, 272 + dy));
		}

		static void Pinch(float to)
		{
			// The fingers start 200 apart, 100 each side of the centre.
			Touch(Finger(0, TouchStatus.Down, 380, 272), Finger(1, TouchStatus.Down, 580, 272));
			for (int i = 1; i <= 20; i++) {
				// The half-distance moves linearly from 100 to 100 * to over 20 steps, so the
				// pinch ratio is to; for to = 10 the fingers end 1000 from the centre.
				float d = 100 * (1 + (to - 1) * i / 20);
				Touch(Finger(0, TouchStatus.Move, 480 - d, 272), Finger(1, TouchStatus.Move, 480 + d, 272));
			}
			Touch(Finger(0, TouchStatus.Up, 480 - 100 * to, 272), Finger(1, TouchStatus.Up, 480 + 100 * to, 272));
		}

		[Fact]
		public void EachAutoScaleModeScalesBigAndSmallPagesToTheView()
		{
			// Not Scale, Width Scale, Height Scale, Width Scale(Force), Height Scale(Force)
			var scales = new[] { new[] { 1, 1, 1, 1.6f, 1.36f }, new[] { 1, 0.8f, 0.34f, 0.8f, 0.34f } };
			// Only the forced modes enlarge the 600x400 page, by 960 / 600 = 1.6 and 544 / 400 =
			// 1.36. The 1200x1600 page shrinks to 960 / 1200 = 0.8 or 544 / 1600 = 0.34 in every
			// mode that scales.
			var sizes = new[] { new[] { 600, 400 }, new[] { 1200, 1600 } };
			App.Reset();
			ViewPanel view = null;
			for (int page = 0; page < 2; page++) {
				view = View(sizes[page][0], sizes[page][1], 0);
				for (int mode = 0; mode < 5; mode++) {
					// Setting AutoScale refits the loaded page at once, without a new texture.
					view.AutoScale = mode;
					Assert.Equal(sizes[page][0] * scales[page][mode], view.PanelWidth, 2);
					Assert.Equal(sizes[page][1] * scales[page][mode], view.PanelHeight, 2);
				}
			}
			view.AutoScale = 2;
			view.Angle = ViewPanel.ANGLE90;   // turned, the page's height fits the view's width
			// The turned 1200x1600 page is 1600 wide on screen, and 960 / 1600 = 0.6 makes it
			// 960x720.
			Assert.Equal(960, view.PanelWidth, 2);
			Assert.Equal(720, view.PanelHeight, 2);
		}

		[Fact]
		public void ADragKeepsThePanelAndTheDrawnPageWithinTheView()
		{
			App.Reset();
			var view = View(1200, 1600, 0);
			Assert.Equal(-240, view.PanelX);   // aligned right
			Drag(300, 200);
			// A drag right and down stops at the top-left edge, 0,0.
			Assert.Equal(0, view.PanelX);
			Assert.Equal(0, view.PanelY);
			Drag(-500, -300);
			// The two drags go past both lower limits, 960 - 1200 = -240 and 544 - 1600 = -1056.
			Drag(-500, -800);
			Assert.Equal(-240, view.PanelX);
			Assert.Equal(544 - 1600, view.PanelY);
			Assert.Equal(-240, Body.Position.X);
			Assert.Equal(-544, Body.Position.Y);   // the 2D engine's y runs up from the view's top
			view.Angle = ViewPanel.ANGLE180;   // turned about its origin, the page's far corner is drawn at the panel's
			Drag(300, 200);
			Assert.Equal(view.PanelX + 1200, Body.Position.X);
			Assert.Equal(-view.PanelY, Body.Position.Y);
		}

		[Fact]
		public void DoubleTapTogglesTheZoomAndPinchStaysWithinItsLimits()
		{
			App.Reset();
			var view = View(1200, 1600, 2);
			// Height Scale fits 1600 into 544.
			float fit = 544f / 1600;
			for (int i = 0; i < 2; i++) {
				Touch(Finger(0, TouchStatus.Down, 480, 272)); Touch(Finger(0, TouchStatus.Up, 480, 272));
			}
			// Two quick taps make a double tap, which zooms to 1.8 times the fitted scale.
			Assert.Equal(fit * 1.8f, view.Scale, 4);
			for (int i = 0; i < 2; i++) {
				Touch(Finger(0, TouchStatus.Down, 480, 272)); Touch(Finger(0, TouchStatus.Up, 480, 272));
			}
			Assert.Equal(fit, view.Scale, 4);
			Pinch(10);
			// Pinch limits are absolute scales: 1.8 however far out, 0.5 however far in.
			Assert.Equal(1.8f, view.Scale);
			Pinch(0.05f);
			Pinch(0.05f);
			Assert.Equal(0.5f, view.Scale);
			Assert.Equal((960 - 600) / 2f, view.PanelX);   // a page narrower than the view is centred
			view.UpdateTexture(new Image(Books.Png(1200, 1600)), 1, 2, ViewPanel.ANGLE0);   // the next page drops the zoom
			Assert.Equal(fit, view.Scale, 4);
		}

		[Fact]
		public void BrightnessDimsTheWholeViewThroughItsOverlay()
		{
			App.Reset();
			GlobalSetting.Init();
			// Set before the view is built, the saved value decides the first overlay.
			GlobalSetting.Brightness = 45;
			var view = View(600, 400, 2);
			var overlay = (Panel)typeof(ViewPanel).GetField("brightnessPanel", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(view);
			// The overlay covers the whole 960x544 view, not just the page.
			Assert.Equal(960, overlay.Width);
			Assert.Equal(544, overlay.Height);
			// Brightness 45 gives alpha 0.5, 100 gives none, and at 1 the alpha is 0.9, so the
			// page is still not fully black.
			Assert.Equal(0.5f, overlay.BackgroundColor.A, 4);
			view.Brightness = 100;
			Assert.Equal(0, overlay.BackgroundColor.A);
			view.Brightness = 1;
			Assert.Equal(0.9f, overlay.BackgroundColor.A, 4);
		}
	}
}
