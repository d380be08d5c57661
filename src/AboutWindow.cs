using System;
using Sce.Pss.Core;
using Sce.Pss.HighLevel.UI;

namespace ComicGo
{
	public class AboutWindow : Dialog
	{
		public enum ButtonState
		{
			Up = 0,

			Normal,

			Pressed,

			Disabled,

    	}
		
		private Sce.Pss.HighLevel.UI.Label title;
		
		private Sce.Pss.HighLevel.UI.Button close_;
		
		private Sce.Pss.HighLevel.UI.ImageBox copyright;
		
		private Sce.Pss.HighLevel.UI.ScrollPanel license;
		
		private Sce.Pss.HighLevel.UI.Label ver;
		
		/// <summary>
		/// Holds the orientation last passed to SetWidgetLayout; onShowing and onShown switch on
		/// it, and both of their branches do the same work.
		/// </summary>
		private LayoutOrientation _currentLayoutOrientation = LayoutOrientation.Landscape;
		

        /// <summary>
        /// Used by the constructor, so the dialog is always first built in the landscape layout;
        /// portrait applies only if SetWidgetLayout is called later.
        /// </summary>
        private void InitializeWidget ()
        {
						this.InitializeWidget(LayoutOrientation.Landscape);
		}
        /// <summary>
        /// Order matters here. Every widget is created before any property is set or
        /// SetWidgetLayout runs. UpdateLanguage comes last because it writes Text on title, close_
        /// and ver, which must already exist.
        /// </summary>
        private void InitializeWidget (LayoutOrientation orientation)
        {
            this.title = new Sce.Pss.HighLevel.UI.Label ();
            this.title.Name = "title";
            this.close_ = new Sce.Pss.HighLevel.UI.Button ();
            this.close_.Name = "close_";
            this.copyright = new Sce.Pss.HighLevel.UI.ImageBox ();
            this.copyright.Name = "copyright";
            this.license = new Sce.Pss.HighLevel.UI.ScrollPanel ();
            this.license.Name = "license";
            this.ver = new Sce.Pss.HighLevel.UI.Label ();
            this.ver.Name = "ver";
            this.title.TextColor = new UIColor (1f, 1f, 1f, 1f);
            this.title.Font = new Sce.Pss.Core.Imaging.Font (Sce.Pss.Core.Imaging.FontAlias.System, 25, Sce.Pss.Core.Imaging.FontStyle.Regular);
            this.title.LineBreak = Sce.Pss.HighLevel.UI.LineBreak.Character;
            this.title.HorizontalAlignment = Sce.Pss.HighLevel.UI.HorizontalAlignment.Center;
            this.close_.TextColor = new UIColor (1f, 1f, 1f, 1f);
            this.close_.TextFont = new Sce.Pss.Core.Imaging.Font (Sce.Pss.Core.Imaging.FontAlias.System, 20, Sce.Pss.Core.Imaging.FontStyle.Regular);
            this.close_.Style = Sce.Pss.HighLevel.UI.ButtonStyle.Custom;
            Sce.Pss.HighLevel.UI.CustomButtonImageSettings closeCustomButtonImage = new Sce.Pss.HighLevel.UI.CustomButtonImageSettings ();
            closeCustomButtonImage.BackgroundNormalImage = new Sce.Pss.HighLevel.UI.ImageAsset ("/Application/assets/Button_1.png");
            closeCustomButtonImage.BackgroundPressedImage = new Sce.Pss.HighLevel.UI.ImageAsset ("/Application/assets/Button_2.png");
            closeCustomButtonImage.BackgroundDisabledImage = null;
            // The nine-patch margins mark the image borders that stay unscaled when the button is
            // resized to its layout size, so its corners don't stretch.
            closeCustomButtonImage.BackgroundNinePatchMargin = new Sce.Pss.HighLevel.UI.NinePatchMargin (42, 27, 42, 27);
            this.close_.CustomImage = closeCustomButtonImage;
            this.copyright.Image = new Sce.Pss.HighLevel.UI.ImageAsset ("/Application/assets/About.png");
            // Both scroll directions are enabled, but with the landscape sizes only vertical
            // scrolling has room. The 483-wide content fits inside the 553-wide viewport, while
            // its 852 height exceeds the 170-high viewport by 682.
            this.license.HorizontalScroll = true;
            this.license.VerticalScroll = true;
            this.license.ScrollBarVisibility = Sce.Pss.HighLevel.UI.ScrollBarVisibility.ScrollableVisible;
            // Matches the landscape size LicensePanel gives itself and its image (483 by 852), so
            // the whole license image is the scrollable area.
            this.license.PanelWidth = 483f;
            this.license.PanelHeight = 852f;
            this.license.PanelX = 0f;
            this.license.PanelY = 0f;
			// The LicensePanel builds itself in landscape in its own constructor, whatever
			// orientation is passed here.
			this.license.AddChildLast(new LicensePanel());
            this.ver.TextColor = new UIColor (1f, 1f, 1f, 1f);
            this.ver.Font = new Sce.Pss.Core.Imaging.Font (Sce.Pss.Core.Imaging.FontAlias.System, 16, Sce.Pss.Core.Imaging.FontStyle.Bold);
            this.ver.LineBreak = Sce.Pss.HighLevel.UI.LineBreak.Character;
            this.BackgroundStyle = Sce.Pss.HighLevel.UI.DialogBackgroundStyle.Custom;
            this.CustomBackgroundImage = new Sce.Pss.HighLevel.UI.ImageAsset ("/Application/assets/DialogBg.png");
            this.CustomBackgroundNinePatchMargin = new Sce.Pss.HighLevel.UI.NinePatchMargin (34, 74, 34, 34);
            // Fully transparent colour, so only the custom background image shows behind the
            // children.
            this.CustomBackgroundColor = new UIColor (0f, 0f, 0f, 0f);
            this.AddChildLast (this.title);
            this.AddChildLast (this.close_);
            this.AddChildLast (this.copyright);
            this.AddChildLast (this.license);
            this.AddChildLast (this.ver);
            // Show plays a bounce-in and Hide a tilt-and-drop animation; the Showing and Shown
            // handlers registered next run alongside them.
            this.ShowEffect = new Sce.Pss.HighLevel.UI.BunjeeJumpEffect ();
            this.HideEffect = new Sce.Pss.HighLevel.UI.TiltDropEffect ();
            this.Showing += new System.EventHandler (this.onShowing);
            this.Shown += new System.EventHandler (this.onShown);
            this.SetWidgetLayout (orientation);
            this.UpdateLanguage ();
        }
        /// <summary>
        /// Places every child for the given orientation and records it; any value other than
        /// Portrait gets the landscape layout. Landscape uses a 640 by 480 dialog with the OK
        /// button centred horizontally: (640 - 236) / 2 = 202.
        /// </summary>
        public void SetWidgetLayout (LayoutOrientation orientation)
        {
            switch (orientation) {
            case LayoutOrientation.Portrait:
                this.SetPosition (0f, 0f);
                this.SetSize (480f, 640f);
                this.Anchors = Anchors.None;
                {
                    this.title.SetPosition (85f, 24f);
                    this.title.SetSize (214f, 36f);
                    this.title.Anchors = (Anchors.Top | Anchors.Height | Anchors.Left | Anchors.Width);
                    this.title.Visible = true;
                }
                {
                    this.close_.SetPosition (49f, 118f);
                    this.close_.SetSize (214f, 56f);
                    this.close_.Anchors = (Anchors.Top | Anchors.Height | Anchors.Left | Anchors.Width);
                    this.close_.Visible = true;
                }
                {
                    this.copyright.SetPosition (43f, 81f);
                    this.copyright.SetSize (200f, 200f);
                    this.copyright.Anchors = (Anchors.Top | Anchors.Height | Anchors.Left | Anchors.Width);
                    this.copyright.Visible = true;
                }
                {
                    this.license.SetPosition (43f, 226f);
                    this.license.SetSize (100f, 50f);
                    this.license.Anchors = (Anchors.Top | Anchors.Height | Anchors.Left | Anchors.Width);
                    this.license.Visible = true;
                }
                {
                    this.ver.SetPosition (108f, 71f);
                    this.ver.SetSize (214f, 36f);
                    this.ver.Anchors = (Anchors.Top | Anchors.Height | Anchors.Left | Anchors.Width);
                    this.ver.Visible = true;
                }
                break;
            default:
                this.SetPosition (0f, 0f);
                this.SetSize (640f, 480f);
                this.Anchors = Anchors.None;
                {
					this.title.SetPosition (43f, 27f);
                    this.title.SetSize (553f, 44f);
                    this.title.Anchors = (Anchors.Top | Anchors.Height | Anchors.Left | Anchors.Width);
                    this.title.Visible = true;
                }
                {
					this.close_.SetPosition (202f, 392f);
                    this.close_.SetSize (236f, 58f);
                    // The other children are anchored to the top and left, but the OK button is
                    // anchored only by height and width, so it keeps its size without being pinned
                    // to the top or left edge when the dialog is resized.
                    this.close_.Anchors = (Anchors.Height | Anchors.Width);
                    this.close_.Visible = true;
                }
                {
                    this.copyright.SetPosition (43f, 81f);
                    this.copyright.SetSize (477f, 124f);
                    this.copyright.Anchors = (Anchors.Top | Anchors.Height | Anchors.Left | Anchors.Width);
                    this.copyright.Visible = true;
                }
                {
                    this.license.SetPosition (43f, 216f);
                    this.license.SetSize (553f, 170f);
                    this.license.Anchors = (Anchors.Top | Anchors.Height | Anchors.Left | Anchors.Width);
                    this.license.Visible = true;
                }
                {
                    this.ver.SetPosition (129f, 84f);
                    this.ver.SetSize (121f, 27f);
                    this.ver.Anchors = (Anchors.Top | Anchors.Height | Anchors.Left | Anchors.Width);
                    this.ver.Visible = true;
                }
	
                break;
            }
            this._currentLayoutOrientation = orientation;
        }
        /// <summary>
        /// Only the title comes from the string table; the OK caption and the version string are
        /// fixed literals and are the same in every language.
        /// </summary>
        public void UpdateLanguage ()
        {
	    	this.title.Text 		= UIStringTable.Get( UIStringID.about );
	        this.close_.Text 		= "OK";
	        this.ver.Text 			= "v0.4.3";
        }
        /// <summary>
        /// Hides the license panel before the show effect runs, so it stays invisible during the
        /// bounce-in; onShown brings it back.
        /// </summary>
        private void onShowing (object sender, EventArgs e)
        {
            switch (this._currentLayoutOrientation) {
            case LayoutOrientation.Portrait:
                this.license.Visible = false;
                break;
            default:
                this.license.Visible = false;
                break;
            }
        }
        /// <summary>
        /// Starts a fade-in on the license panel that onShowing hid, so the license appears only
        /// after the dialog itself is in place.
        /// </summary>
        private void onShown (object sender, EventArgs e)
        {
            switch (this._currentLayoutOrientation) {
            case LayoutOrientation.Portrait:
                {
                    FadeInEffect m = new FadeInEffect ();
                    m.Widget = this.license;
                    m.Start ();
                    break;
                }
            default:
                {
                    FadeInEffect m = new FadeInEffect ();
                    m.Widget = this.license;
                    m.Start ();
                    break;
                }
            }
        }
        /// <summary>
        /// The base constructor gets null for both arguments; all content is added by
        /// InitializeWidget.
        /// </summary>
        public AboutWindow () : base(null, null)
        {
            this.InitializeWidget ();
            // Replaces the 25-point system font set in InitializeWidget with the app-wide title
            // font.
            this.title.Font = GlobalSetting.TitleFont;
            // Starts hidden. showingEvent makes it visible on Showing and Shown, and hiddenEvent
            // hides it again on Hidden, so Visible follows the dialog's show and hide cycle.
            this.Visible = false;
			this.Showing += showingEvent;
			this.Shown += showingEvent;
			this.Hidden += hiddenEvent;
			
			// One detector instance is attached to the dialog and to several children, so a tap on
			// any of them runs tapEventHandler.
			Sce.Pss.HighLevel.UI.TapGestureDetector tapGestureDetector =  new Sce.Pss.HighLevel.UI.TapGestureDetector();
			tapGestureDetector.TapDetected += tapEventHandler;
			this.AddGestureDetector(tapGestureDetector);
			
			this.copyright.AddGestureDetector(tapGestureDetector);
			this.license.AddGestureDetector(tapGestureDetector);
			this.title.AddGestureDetector(tapGestureDetector);
			
			this.license.AddGestureDetector(tapGestureDetector);
			
			// Wraps the designed close_ button in an AnimationButton, adds the wrapper and removes
			// close_ from the dialog, so other code reaches the button only through Close.
			// closeAction hides the dialog when the wrapper raises ButtonAction.
			close = new AnimationButton(close_,true);
			this.AddChildLast(close);
			this.RemoveChild(close_);
			close.ButtonAction += closeAction;
		}
		
        private void showingEvent (object sender, EventArgs eventArgs)
        {
			if(!this.Visible)this.Visible = true;
		}

		private void hiddenEvent (object sender, EventArgs eventArgs)
        {
			this.Visible = false;
		}
		
		AboutWindow.ButtonState state;
		
		public AboutWindow.ButtonState State {
			get {
				return state;
			}
			set {
				if(state == value)return;
				state = value;
			}
		}

		/// <summary>
		/// Hide starts the tilt-drop hide effect; hiddenEvent then sets Visible to false when the
		/// dialog raises Hidden.
		/// </summary>
		private void closeAction (object sender, Sce.Pss.HighLevel.UI.TouchEventArgs eventArgs)
        {
			this.Hide();
		}
		
		AnimationButton close;
		
		/// <summary>
		/// Returns the wrapper rather than close_, since close_ is no longer a child of the dialog.
		/// </summary>
		public AnimationButton Close
		{
			get
			{
				return this.close;
			}
		}
		
		public Label Title
		{
			get
			{
				return title;
			}
		}
		
		private void touchAction (object sender, Sce.Pss.HighLevel.UI.TouchEventArgs eventArgs)
        {
			BookList bookList = (BookList)UISystem.CurrentScene;
            TouchEventCollection touchEvents = eventArgs.TouchEvents;
	  		TouchEvent primaryTouchEvent = touchEvents.PrimaryTouchEvent;
            switch (primaryTouchEvent.Type) {
            default:
                return;
            case TouchEventType.Up:
					if(State == AboutWindow.ButtonState.Pressed)
					{
						bookList.SwitchTheme();
					}
					
                    State = AboutWindow.ButtonState.Up;
				break;
            case TouchEventType.Down:
                    State = AboutWindow.ButtonState.Pressed;
				break;
            case TouchEventType.Move:
                    State = AboutWindow.ButtonState.Pressed;
				break;
            case TouchEventType.Cancel:
                    State = AboutWindow.ButtonState.Normal;
				break;
            case TouchEventType.Change:
				break;
            }
        }
		
		/// <summary>
		/// Casts the current scene to BookList, so this only works while a BookList is the current
		/// scene; any other scene makes the cast throw InvalidCastException.
		/// </summary>
		private void tapEventHandler(object sender, Sce.Pss.HighLevel.UI.TapEventArgs e)
		{
			BookList bookList = (BookList)Sce.Pss.HighLevel.UI.UISystem.CurrentScene;
			bookList.SwitchTheme();
		}

	}
}
