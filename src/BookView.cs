/*
 * Shows one comic file page by page as a UI scene, with a scrolling view panel, page and control
 * bars, go-to and settings windows, and an animated back button. When the scene's cross-fade
 * transition stops, the page list is built on a thread-pool delegate (CreatPageList, then Open),
 * which holds Busy while it works. OnUpdate watches Busy: it sleeps each frame while busy and
 * shows a timeout dialog after 120 s, and once Busy clears it jumps to the last read page. Every
 * page change goes through the page setter, which calls openPage to decode the image into the view
 * panel and record LastReadPage. Gamepad buttons and accelerometer data read in OnUpdate drive
 * paging, rotation and the windows.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using System.IO;
using ICSharpCode.SharpZipLib.Zip;
using SharpCompress.Common;
using SharpCompress.Readers;

using Sce.Pss.Core;
using Sce.Pss.Core.Environment;
using Sce.Pss.Core.Graphics;
using Sce.Pss.Core.Imaging;
using Sce.Pss.Core.Input;
using Sce.Pss.HighLevel.UI;
using Sce.Pss.HighLevel.GameEngine2D;
using Sce.Pss.HighLevel.GameEngine2D.Base;

namespace ComicGo
{
	public class BookView : Sce.Pss.HighLevel.UI.Scene
	{

		/* ---------------  Busy  --------------------------- */
		static bool loop = true;

		public delegate void AsyncCreatPageList();
		public delegate ComicFile AsyncGetPageList(ComicFile comicFile);

		/* ----------------------------------------------------------------
		 * 
		 * INITIALIZERS
		 * 
		 * ---------------------------------------------------------------- */

		private static Vector2 pageDefaultPos = new Vector2(0, 0);
		private static int anglePosition = 1;
		private static int angleOldPosition = 1;

		public static bool touching = false;

		/* ----------------------------------------------------------------
		 * 
		 * INITIALIZE ENDS
		 * 
		 * ---------------------------------------------------------------- */ 

		private BusyIndicator busyBox;
		/// <summary>
		/// Plain button built by InitializeWidget; the constructor wraps it in an AnimationButton
		/// and then removes it from the root widget.
		/// </summary>
		private Button back_;
		private LayoutOrientation _currentLayoutOrientation;
		private static ImageSize imageSize;

		private PageBar pageBar;
		private ControlBar controlBar;
		private GoToWindow goToWindow;
		private SettingWindow settingWindow;
		private PopDialog popDialog;
		private PopError popError;

		private ViewPanel viewPanel;
		private AnimationButton back;
		private MoveEffect backEffectMoveIn;
		private FadeInEffect backEffectFadeIn;
		private MoveEffect backEffectMoveOut;
		private FadeOutEffect backEffectFadeOut;

		/// <summary>
		/// One third of the back button's width; the button starts shifted left by this much so the
		/// move-in effect can slide it into place.
		/// </summary>
		private float moveX;

		/// <summary>
		/// One third of the back button's height, used as the vertical part of the same diagonal
		/// slide.
		/// </summary>
		private float moveY;

		private ComicFile comicFile;
		private static string compressFileName;

		private void InitializeWidget()
		{
			// The scene is always built in the landscape layout.
			InitializeWidget(LayoutOrientation.Horizontal);
		}

		/// <summary>
		/// Appends the busy indicator and back button after the view panel, which the constructor
		/// has already put first. It also sets base.Transition, which the constructor then
		/// subscribes to.
		/// </summary>
		private void InitializeWidget(LayoutOrientation orientation)
		{
			// Back
			busyBox = new BusyIndicator(true);
			busyBox.Name = "busyBox";
			back_ = new Button();
			back_.Name = "back_";
			back_.TextColor = new UIColor(0f, 0f, 0f, 1f);
			back_.TextFont = new Sce.Pss.Core.Imaging.Font(
				Sce.Pss.Core.Imaging.FontAlias.System,
				25,
				Sce.Pss.Core.Imaging.FontStyle.Regular
			);
			back_.Style = ButtonStyle.Custom;
			CustomButtonImageSettings back_CustomImageSettings = new CustomButtonImageSettings();
			back_CustomImageSettings.BackgroundNormalImage = new ImageAsset("/Application/assets/Back_1.png");
			back_CustomImageSettings.BackgroundPressedImage = new ImageAsset("/Application/assets/Back_2.png");

			// No disabled image, so the button only has normal and pressed looks.
			back_CustomImageSettings.BackgroundDisabledImage = null;
			back_CustomImageSettings.BackgroundNinePatchMargin = new NinePatchMargin(0, 0, 0, 0);
			back_.CustomImage = back_CustomImageSettings;

			// Add to BookView
			RootWidget.AddChildLast(busyBox);
			RootWidget.AddChildLast(back_);

			// Transition
			base.Transition = new CrossFadeTransition();

			// Set layout for orientation
			SetWidgetLayout(orientation);

			// Update texts and fonts
			UpdateLanguage();
		}

		public void SetWidgetLayout (LayoutOrientation orientation)
		{
			switch(orientation)
			{
			case LayoutOrientation.Vertical:
			{
				// Portrait design size is the landscape 960x544 swapped.
				base.DesignWidth = 544;
				base.DesignHeight = 960;
				busyBox.SetPosition(245, 465);
				busyBox.SetSize(48, 48);
				busyBox.Anchors = Anchors.Top | Anchors.Height | Anchors.Left | Anchors.Width;
				busyBox.Visible = true;
				back_.SetPosition(24, 420);
				back_.SetSize(214, 56);
				back_.Anchors = Anchors.Top | Anchors.Height | Anchors.Left | Anchors.Width;
				back_.Visible = true;
				break;
			}
			default:
			{
				base.DesignWidth = 960;
				base.DesignHeight = 544;
				busyBox.SetPosition(456, 248);
				busyBox.SetSize(48, 48);
				// Unlike the portrait case, the busy box here is anchored only by width and
				// height.
				busyBox.Anchors = Anchors.Height | Anchors.Width;
				busyBox.Visible = true;
				back_.SetPosition(0, 462);
				back_.SetSize(92, 82);
				back_.Anchors = Anchors.Top | Anchors.Height | Anchors.Left | Anchors.Width;
				back_.Visible = true;
				break;
			}
			}
			// Stored so onShowing and onShown can branch on the current layout.
			_currentLayoutOrientation = orientation;

		}


		public void UpdateLanguage()
		{
		}

		private void onShowing(object sender, EventArgs e)
		{
			switch(_currentLayoutOrientation)
			{
			case LayoutOrientation.Vertical:
			{
				break;
			}
			default:
			{
				break;
			}
			}
		}

		private void onShown(object sender, EventArgs e)
		{
			switch(_currentLayoutOrientation)
			{
			case LayoutOrientation.Vertical:
			{
				break;
			}
			default:
			{
				break;
			}
			}
		}

		/* ------------------------------------------------------------ */
		/*                             EXTRA 	                        */
		/* ------------------------------------------------------------ */

		/* ------------------------- Busy Box ------------------------- */
		private bool isBusy = false;
		/// <summary>
		/// Set to the current tick count when Busy turns on, then compared with the clock in
		/// OnUpdate.
		/// </summary>
		private TimeSpan busyTimer = new TimeSpan();

		public bool Busy {
			get { return isBusy; }
			// Leaving the value unchanged is a no-op, so busyTimer restarts only on a
			// false-to-true change, and repeated Busy = true calls do not extend the timeout.
			set {
				if (Busy == value) {
					return;
				}
				
				isBusy = value;
				
				if (value == true) {
					Console.WriteLine ("Busying ... Ignore other actions.");
					busyTimer = new TimeSpan(DateTime.Now.Ticks);
					busyBox.Visible = true;
				} else {
					Console.WriteLine ("Busy ... end.");
					busyBox.Visible = false;
				}
			}
		}

		private int busyTimeout = 120000; //120 sec.
		/// <summary>
		/// Returns true once now minus before reaches busyTimeout. A zero or negative difference,
		/// such as the clock moving backwards, never counts. Example: 120,000 ms elapsed gives
		/// 120,001 &gt; 120,000, so true; 119,999 ms gives 120,000, so false.
		/// </summary>
		private bool caclBusyTimeout(TimeSpan before, TimeSpan now)
		{
			TimeSpan diff = now.Subtract(before);
			if (diff.TotalMilliseconds <= 0) {
				return false;
			}
			if (diff.TotalMilliseconds+1 > this.busyTimeout) {
				Console.WriteLine ("Busy TimeOut!");
				return true;
			}
			return false;
		}
		
		/// <summary>
		/// Attached to the timeout dialog's close button. It hides any open window and replaces
		/// this scene with a new BookList without a transition.
		/// </summary>
		private void timeOutAction(object sender, TouchEventArgs eventArgs)
		{
			if (goToWindow.Visible) {
				goToWindow.Hide ();
			}
			if (settingWindow.Visible) {
				settingWindow.Hide ();
			}
			BookList bookList = new BookList();
			UISystem.SetScene(bookList);
		}
		
		/* ------------------------ Sensor ------------------------- */
		
		private bool sensorAcceleration = false;
		
		/// <summary>
		/// Local flag only. The accelerometer code in OnUpdate reads GlobalSetting.GravitySensor
		/// instead, and the Triangle button sets both.
		/// </summary>
		private bool GravitySensor {
			get { return sensorAcceleration; }
			set {
				sensorAcceleration = value;
			}
		}


		/* ------------------------ clearSpriteUV ------------------------ */

		private void clearSpriteUV()
		{
			Director director = Director.Instance;

			// Treats the first child of the current GameEngine2D scene as the page sprite. If
			// there is no child, the index throws and the error is only logged.
			try {
				Sce.Pss.HighLevel.GameEngine2D.Scene scene = Director.Instance.CurrentScene;
				if (scene.Children[0] is SpriteUV)
				{
					Console.WriteLine("find SpriteUV");
					SpriteUV sprite = (SpriteUV)scene.Children[0];
					if (null != sprite.TextureInfo.Texture)
					{
						sprite.TextureInfo.Texture.Dispose();
					}
					sprite.TextureInfo.Dispose();
					sprite.Cleanup();
					// Disposes the old texture and gives the sprite a blank 960x544 RGBA texture,
					// so the sprite still has a valid texture to draw.
					sprite.TextureInfo = new Sce.Pss.HighLevel.GameEngine2D.Base.TextureInfo(new Texture2D(960, 544, false, Sce.Pss.Core.Graphics.PixelFormat.Rgba));
				}
			} catch (Exception ex) { 
				Console.WriteLine("clearSpriteUV() Err:"+ex); 
			} finally {
				// Runs whether or not the cleanup worked: it renders both systems, then runs a
				// generation-0 collection and waits for finalizers.
				director.Render();
				UISystem.Render();
				System.GC.Collect (0);
				System.GC.WaitForPendingFinalizers ();
			}

		}
		
		/* ------------------------- INIT ------------------------- */

		public BookView(ComicFile _comicFile)
		{

			// Clears whatever page sprite the previous scene left before this scene builds its
			// widgets.
			clearSpriteUV();

			/* ViewPanel */
			this.viewPanel = new ViewPanel();
			this.viewPanel.Name = "viewPanel";
			this.viewPanel.HorizontalScroll = true;
			this.viewPanel.VerticalScroll = true;
			this.viewPanel.ScrollBarVisibility = ScrollBarVisibility.ScrollingVisible;
			// Added first so the bars, windows and buttons added later come after it in the root
			// widget.
			this.RootWidget.AddChildFirst(this.viewPanel);
			this.viewPanel.SetPosition(0, 0);
			this.viewPanel.SetSize(960, 544);
			this.viewPanel.Anchors = Anchors.None;
			this.viewPanel.Visible = true;

			popDialog = new PopDialog();
			popError = new PopError();

			// Must be set before LoadAdditionalBar, which reads comicFile.Name.
			comicFile = _comicFile;

			// need this one for root widget
			InitializeWidget();
			LoadAdditionalBar();
			LoadAdditionalWindow();

			Console.WriteLine("OPEN .");

			// Subscribing here works only because InitializeWidget has already created
			// base.Transition. The page list load starts only when this transition finishes.
			base.Transition.TransitionStopped += TransitionStoppedEventHandler;

			viewPanel.TapEventHandler += TapEventHandler;

			GravitySensor = GlobalSetting.GravitySensor;

			/* Back Button */
			back = new AnimationButton(back_, true);
			this.RootWidget.AddChildLast(back);
			back.ButtonAction += backAction;
			this.RootWidget.RemoveChild(back_);
			// Hidden and shifted. Example: a 92x82 button at (0,462) gets moveX ≈ 30.67 and moveY
			// ≈ 27.33, so it starts at about (-30.67, 489.33) and the move-in target returns it to
			// (0,462).
			back.Alpha = 0;
			moveX = back.Width / 3;
			moveY = back.Height / 3;
			back.X -= moveX;
			back.Y += moveY;
			backEffectMoveIn = new MoveEffect(back, 400,
				    back.X + moveX, back.Y - moveY, MoveEffectInterpolator.EaseOutQuad);
			backEffectFadeIn = new FadeInEffect(back, 800, FadeInEffectInterpolator.Linear);
			// Both move targets are fixed here and computed from the already shifted position, not
			// from the position at the time they run.
			backEffectMoveOut = new MoveEffect(back, 400,
				    back.X - moveX, back.Y + moveY, MoveEffectInterpolator.EaseOutQuad);
			backEffectFadeOut = new FadeOutEffect(back, 300, FadeOutEffectInterpolator.Linear);

		}

		private void backEffectIn()
		{
			// Stops the opposite effects first so two effects never drive the button's position
			// and alpha at the same time.
			if (backEffectMoveOut.Playing) {
				backEffectMoveOut.Stop ();
			}
			if (backEffectFadeOut.Playing) {
				backEffectFadeOut.Stop ();
			}
			backEffectMoveIn.Start ();
			backEffectFadeIn.Start ();
		}

		private void backEffectOut()
		{
			if (backEffectMoveIn.Playing) {
				backEffectMoveIn.Stop ();
			}
			if (backEffectFadeIn.Playing) {
				backEffectFadeIn.Stop ();
			}
			backEffectMoveOut.Start ();
			backEffectFadeOut.Start ();
		}

		private void TransitionStoppedEventHandler (object sender, EventArgs e)
		{
			AsyncCreatPageList AsyncCreatPageList = new AsyncCreatPageList (CreatPageList);
			// Runs CreatPageList on a thread-pool thread. The delegate itself is passed as the
			// async state so the callback can call EndInvoke on it.
			AsyncCreatPageList.BeginInvoke (new AsyncCallback (CreatPageList_Complete), AsyncCreatPageList);
		}

		private void backAction (object sender, TouchEventArgs e)
		{
			// The cast throws if the current scene is not a BookView.
			BookView nowScene = (BookView)UISystem.CurrentScene;
			nowScene.OpenFileList();
		}

		// ----- Page List -----
		private void CreatPageList()
		{
			// Set on the background thread; OnUpdate sees it and starts the timeout clock and
			// per-frame sleep.
			Busy = true;
			// before Open() clears Busy, so OnUpdate never opens page 1 over the last read page
			if (comicFile.LastReadPage > 0) {
				lastPage = comicFile.LastReadPage;
			}
			// A missing file or a failed page-list build shows the open-failed dialog with the
			// file name and clears Busy.
			if (!Open ()) {
				Busy = false;
				popDialog.Close.Enabled = true;
				popDialog.Title.Text = UIStringTable.Get (UIStringID.File_Open_Failed);
				popDialog.Desc.Text = UIStringTable.Get (UIStringID.Can_not_open_file) + comicFile.FileName;
				popDialog.Show ();
				return;
			}

		}

		/// <summary>
		/// Page to open once loading ends. It defaults to 1 and is replaced by the file's
		/// LastReadPage when that is positive.
		/// </summary>
		private int lastPage = 1;

		private void CreatPageList_Complete (IAsyncResult result)
		{
			Console.WriteLine ("CreatPageList_Complete()");
			// EndInvoke rethrows any exception from CreatPageList. Clearing Busy here stops
			// OnUpdate's sleep and timeout and lets the last-page jump run.
			try {
				((AsyncCreatPageList)result.AsyncState).EndInvoke (result);
			} catch (Exception ex) {
				Console.WriteLine ("CreatPageList() Err:" + ex);
				Busy = false;
			}
		}


		/* ------------------------- Bar ------------------------- */

		private void LoadAdditionalBar()
		{

			string bookName = comicFile.Name;
			// Names longer than 44 characters are cut. Example: a 50-character name becomes the
			// first 44 plus "..", 46 characters, then 48 with the angle brackets.
			if (bookName.Length > 44) {
				bookName = bookName.Substring (0, 44) + "..";
			}

			pageBar = new PageBar (true);
			controlBar = new ControlBar (true);
			RootWidget.AddChildLast (pageBar);
			RootWidget.AddChildLast (controlBar);
			pageBar.SetPosition (0, 0);
			controlBar.SetPosition (714, 436);
			// page and pageCount are still 0 at construction, so the bar first reads "0/0".
			pageBar.Page = page + "/" + pageCount;
			pageBar.BookName = "<" + bookName + ">";
	
			TapGestureDetector tgd = new TapGestureDetector ();
			tgd.TapDetected += pageBarTapEventHandler;
			pageBar.AddGestureDetector (tgd);
			controlBar.GoTo.ButtonAction += goToAction;
			controlBar.Setting.ButtonAction += settingAction;
		}

		private void TapEventHandler(object sender, TapEventArgs eventArgs)
		{
			Console.WriteLine ("--> TapEventHandler");
			if (pageBar.Visible) {
				backEffectOut ();
				pageBar.Hide ();
				controlBar.Hide ();
			} else {
				// The page text is refreshed before showing because openPage updates it only while
				// the bar is visible.
				pageBar.Page = page + "/" + pageCount;
				pageBar.Show ();
				controlBar.Show ();
				backEffectIn ();
			}
		}

		private void pageBarTapEventHandler (object sender, TapEventArgs eventArgs)
		{
			// Tapping the page bar opens the go-to window, passing an empty touch collection.
			goToAction (goToWindow, new TouchEventArgs (new TouchEventCollection ()));
		}

		private void goToAction (object sender, TouchEventArgs eventArgs)
		{
			// Slider covers 1..pageCount in whole steps and starts at the current page.
			goToWindow.PageSlider.MinValue = 1;
			goToWindow.PageSlider.MaxValue = pageCount;
			goToWindow.PageSlider.Value = page;
			goToWindow.PageSlider.Step = 1;
			goToWindow.SyncTitlePage ();
			goToWindow.Show ();
		}

		private void settingAction (object sender, TouchEventArgs eventArgs)
		{
			// The window is loaded from GlobalSetting; the change handlers below copy
			// GlobalSetting, not the control values, into the view panel.
			settingWindow.Align.SelectedIndex = GlobalSetting.Align;
			settingWindow.AutoScale.SelectedIndex = GlobalSetting.AutoScale;
			settingWindow.GravitySensor.Checked = GlobalSetting.GravitySensor;
			settingWindow.Brightness.Value = GlobalSetting.Brightness;
			settingWindow.Show ();
		}


		/* ------------------------- Window ------------------------- */

		private void LoadAdditionalWindow()
		{
			goToWindow = new GoToWindow ();
			settingWindow = new SettingWindow ();

			goToWindow.LetsGo.ButtonAction += letsGoAction;
			settingWindow.Align.SelectionChanged += alignSelectionChanged;
			settingWindow.AutoScale.SelectionChanged += autoScaleSelectionChanged;
			settingWindow.GravitySensor.CheckedChanged += gravitySensorCheckedChanged;
			settingWindow.Brightness.ValueChanging += brightnessValueChanged;
		}

		private void letsGoAction (object sender, TouchEventArgs eventArgs)
		{
			goToWindow.Hide();
			// The slider value is clamped to 0..pageCount and truncated, e.g. 7.8 becomes page 7.
			// The page setter ignores it while busy or if it equals the current page.
			float toPage = goToWindow.PageSlider.Value;

			if(toPage < 0) {
				toPage = 0;
			} else if (toPage > pageCount) {
				toPage = pageCount;
			}
			page = (int)toPage;
		}

		private void alignSelectionChanged (object sender, EventArgs eventArgs)
		{
			viewPanel.Align = GlobalSetting.Align;
		}

		private void autoScaleSelectionChanged (object sender, EventArgs eventArgs)
		{
			viewPanel.AutoScale = GlobalSetting.AutoScale;
		}

		private void gravitySensorCheckedChanged (object sender, TouchEventArgs eventArgs)
		{
			// Updates only the local flag; OnUpdate's accelerometer handling follows
			// GlobalSetting.
			GravitySensor = settingWindow.GravitySensor.Checked;
		}

		private void brightnessValueChanged (object sender, SliderValueChangeEventArgs eventArgs)
		{
			viewPanel.Brightness = GlobalSetting.Brightness;
		}

		/* ------------------------- Scene ------------------------- */

		protected override void OnShowing()
		{
			base.OnShowing();
			// The back button animates in every time the scene is shown.
			backEffectIn();
		}

		protected override void OnUpdate(float elapsedTime)
		{
			if (Busy) {
				// Blocks the UI thread for 50 ms each frame while loading, so frames slow down but
				// input keeps being read.
				System.Threading.Thread.Sleep (50);
				if (caclBusyTimeout (busyTimer, new TimeSpan(DateTime.Now.Ticks))) {
					// On timeout, shows a dialog whose close button leads back to the book list,
					// then clears Busy.
					popDialog.Close.Enabled = true;
					popDialog.Title.Text = UIStringTable.Get (UIStringID.TimeOut);
					popDialog.Desc.Text = UIStringTable.Get (UIStringID.Get_Compress_File_List_TimeOut);
					popDialog.Show ();
					popDialog.Close.ButtonAction += timeOutAction;
					Busy = false;
				}
			}

			// Runs each frame until a page has been opened. Example: LastReadPage 12 makes
			// lastPage 12; when Open clears Busy with nowPage still 0, page = 12 opens it. With no
			// pages the setter refuses, so this check simply repeats.
			if (lastPage > 0 && nowPage < 1 && !Busy && page != lastPage)
			{
				page = lastPage;
			}

			base.OnUpdate(elapsedTime);

			GamePadButtons buttons = UISystem.GamePadData.Buttons;
			GamePadButtons buttonsDown = UISystem.GamePadData.ButtonsDown;
			if ((buttonsDown & GamePadButtons.Circle) != 0)
			{
				Console.WriteLine (goToWindow.Visible);
				// Circle closes the go-to window and skips the rest of this frame's input. With
				// settings open it does nothing else; otherwise it opens the go-to window.
				if (goToWindow.Visible) {
					goToWindow.Hide ();
					return;
				}
				else if (settingWindow.Visible) {
					return;
				}else {
					goToAction (goToWindow, new TouchEventArgs (new TouchEventCollection ()));
				}
			}
			if ((buttonsDown & GamePadButtons.Cross) != 0)
			{
				OpenFileList();
			}
			if ((buttonsDown & GamePadButtons.Square) != 0)
			{
				// Square toggles between 0 and 90 degrees. LastAngle stores the degrees in
				// GlobalSetting and returns radians for openPage.
				if (viewPanel.Angle == ViewPanel.ANGLE0) {
					viewPanel.Angle = ViewPanel.ANGLE90;
					LastAngle = 90;
				} else {
					viewPanel.Angle = ViewPanel.ANGLE0;
					LastAngle = 0;
				}
			}
			if ((buttonsDown & (GamePadButtons.Right | GamePadButtons.R)) != 0)
			{
				// Right or R steps the go-to slider while that window is open, otherwise turns the
				// page; Left or L below mirrors this.
				if (goToWindow.Visible) {
					goToWindow.PageSlider.Value += 1;
					goToWindow.SyncTitlePage ();
				} else {
					NextPage();
				}
			}
			if ((buttonsDown & (GamePadButtons.Left | GamePadButtons.L)) != 0)
			{
				if (goToWindow.Visible) {
					goToWindow.PageSlider.Value -= 1;
					goToWindow.SyncTitlePage ();
				} else {
					PrevPage ();
				}
			}
			if ((buttonsDown & GamePadButtons.Triangle) != 0)
			{
				// Triangle flips both the global and the local gravity flag.
				if (GravitySensor) {
					GlobalSetting.GravitySensor = false;
					GravitySensor = false;
				} else {
					GlobalSetting.GravitySensor = true;
					GravitySensor = true;
				}
			}

			if (GlobalSetting.GravitySensor) {
				MotionData motionData = UISystem.MotionData;
				Vector3 acc = motionData.Acceleration;
				// X is tested first, so a strong X tilt wins over Y. X above 0.75 turns the view
				// to 90, Y below -0.75 turns it back to 0, and the other two directions leave it
				// unchanged.
				if(acc.X > 0.75f) {
					if (viewPanel.Angle != ViewPanel.ANGLE90) {
						viewPanel.Angle = ViewPanel.ANGLE90;
					}
				}
				else if(acc.X < -0.75f) {
				}
				else if(acc.Y > 0.75f) {
				}
				else if(acc.Y < -0.75f) {
					if (viewPanel.Angle != ViewPanel.ANGLE0) {
						viewPanel.Angle = ViewPanel.ANGLE0;
					}
				}
			}
		}

		public void OpenFileList()
		{
			// Clears the page sprite before cross-fading to a new book list.
			clearSpriteUV();
			BookList bookList = new BookList();
			CrossFadeTransition transition = new CrossFadeTransition();
			UISystem.SetScene(bookList, transition);
		}

		private void CloseEventHandler(object sender, EventArgs e)
		{
			Console.WriteLine ("CloseEventHandler()");
		}


		/* ------------------------ OPEN ------------------------ */

		public bool Open()
		{
			Console.WriteLine ("Open... ()");
			Console.WriteLine("new ComicFile()");
			// Returning false makes CreatPageList show the open-failed dialog.
			if (!comicFile.Exists) {
				return false;
			}
			Console.WriteLine("comicFile.Exists:"+comicFile.Exists);

			pageIndex = comicFile.PageList;
			Console.WriteLine ("comicFile.PageList ... ok");
			pageCount = comicFile.PageCount;
			Console.WriteLine ("pageCount:" + pageCount);

			// A negative count means the list is not built yet, so it is built here and the file
			// settings are loaded. An exception resets pageCount and reports failure.
			if (pageCount < 0) {
				try {
					comicFile.UpdatePageList ();
					comicFile.LoadFileSetting ();
				} catch (Exception ex) {
					pageCount = 0;
					Console.WriteLine ("Open() Err:" + ex);
					return false;
				}
				pageCount = comicFile.PageCount;
				pageIndex = comicFile.PageList;
			}

			// Clearing Busy here lets OnUpdate's last-page jump open the saved page.
			Busy = false;

			// An archive without images still counts as opened. pageCount is forced to 0, so the
			// page setter refuses every change, and a dialog explains why.
			if (pageCount < 1) {
				pageCount = 0;
				popDialog.Title.Text = UIStringTable.Get (UIStringID.File_Open_Failed);
				popDialog.Desc.Text =UIStringTable.Get (UIStringID.Can_not_found_Image_files);
				popDialog.Show ();
				return true;
			}


			return true;
		}

		private ComicFile getPageList(ComicFile comicFile)
		{
			Console.WriteLine("AsyncGetPageList()");

			this.comicFile.UpdatePageList ();
			return comicFile;
		}

		private void updatePageList_CallBack(IAsyncResult ar) {
			Console.WriteLine ("updatePageList_CallBack ... OK");
			Console.WriteLine ("Goto LoadFileSetting()");
			comicFile.LoadFileSetting ();

			pageCount = comicFile.PageCount;
			pageIndex = comicFile.PageList;
			Busy = false;
			page = this.lastPage;
		}

		/* --------------------------------------------------------------- */
		//jump to page
		/* --------------------------------------------------------------- */
		public List<string> pageList {
			get { return pageIndex; }
		}

		private List<string> pageIndex;

		private int nowPage;

		public int page {
			get { return this.nowPage; }
			// Refuses while the scene or the file is busy, when the value is unchanged, or when
			// there are no pages. There is no range check here; callers clamp. nowPage is stored
			// before openPage, so a failed open still keeps the new number.
			set {
				if (Busy) {
					return;
				}
				if (this.nowPage == value) {
					return;
				}
				if (pageCount < 1) {
					return;
				}
				if (comicFile.Busy) {
					return;
				}
				this.nowPage = value;
				Console.WriteLine ("###### openPage: " + value);
				openPage ();
				comicFile.LastReadPage = page;
			}
		}

		private int totalPage;

		public int pageCount {
			get { return this.totalPage; }
			set { this.totalPage = value; }
		}

		public void NextPage()
		{
			// Stops at the last page: with 20 pages, page 20 gives 21 <= 20, which is false.
			if (page+1 <= pageCount) {
				page += 1;
			}
		}

		public void PrevPage()
		{
			// Stops at page 1, since 1 - 1 = 0 is not above 0.
			if (page-1 > 0) {
				page -= 1;
			}
		}


		public float pageWidth {
			get { return this.viewPanel.PanelWidth; }
		}

		public float pageHeight {
			get { return this.viewPanel.PanelHeight; }
		}

		public Vector2 pageDefaultPosition {
			get { return pageDefaultPos; }
			set { pageDefaultPos = value; }
		}

		private float LastAngle
		{
			// GlobalSetting keeps whole degrees; the getter converts them to radians for the view
			// panel.
			get { return Sce.Pss.HighLevel.GameEngine2D.Base.Math.Deg2Rad(GlobalSetting.LastAngle); }
			set { GlobalSetting.LastAngle = (int)value; }
		}

		private void openPage()
		{
			if(popDialog.Visible) {
				popDialog.Hide();
			}
			if(popError.Visible) {
				popError.Hide();
			}
			// Busy makes the page setter refuse nested changes while this page loads.
			Busy = true;
			Image image = null;
			int autoScale = GlobalSetting.AutoScale;


			try
			{	
				clearSpriteUV();

				// The image is disposed in finally after the view panel has its texture, on
				// success and on failure alike.
				image = comicFile.getPage(page);
				Console.WriteLine("openPage image.Size.width:{0} height:{1}", image.Size.Width,image.Size.Height);

				viewPanel.UpdateTexture (image, GlobalSetting.Align, autoScale, LastAngle);

				System.GC.Collect (0);
				System.GC.WaitForPendingFinalizers ();

			} catch (Sce.Pss.Core.GraphicsSystemException) {
				popDialog.Close.Enabled = true;
				popDialog.Title.Text = UIStringTable.Get(UIStringID.Image_File_Too_Large);
				popDialog.Desc.Text= UIStringTable.Get(UIStringID.System_limit_Image);
				popDialog.Show();
			} catch (System.IO.FileLoadException ex) {
				popError.Title.Text = UIStringTable.Get(UIStringID.File_Open_Failed);
				popError.Desc.Text = UIStringTable.Get(UIStringID.Can_not_load_compress_file);
				popError.Detail.Text = UIStringTable.Get (UIStringID.ErrorDetail)+ex;
				popError.Show();
			} catch (Exception ex) {
				popError.Title.Text = UIStringTable.Get(UIStringID.Page_Open_Failed);
				popError.Desc.Text = UIStringTable.Get(UIStringID.Can_not_open_page)+page;
				popError.Detail.Text = UIStringTable.Get (UIStringID.ErrorDetail)+ex;
				popError.Show();
				// Unexpected, but try to clean memory
				System.GC.Collect (0);
			} finally {
				if (null != image)
				{
					image.Dispose();
				}
				// The file's busy flag is cleared even on failure, so later page changes are not
				// refused.
				if (comicFile.Busy) {
					comicFile.Busy = false;
				}
			}

			// The bar text changes only while the bar is visible; TapEventHandler refreshes it
			// when the bar is shown.
			if(pageBar.Visible) {
				pageBar.Page = page + "/" + pageCount;
			}

			Busy = false;
		}


	}
}
