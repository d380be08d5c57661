/*
 * A floating bar of two image buttons over a background picture, which fades in and out over 200
 * ms. The constructor builds and lays out the widgets. It also hooks the end of the fade-out so
 * the panel ends up invisible. Owners reach the buttons through GoTo and Setting to attach
 * handlers, and call Show and Hide. SetWidgetLayout records the orientation it applied, and the
 * effect methods switch on that value.
 */
using System;
using Sce.Pss.Core;
using Sce.Pss.HighLevel.UI;
using Sce.Pss.Core.Graphics;
using Sce.Pss.Core.Input;

using Sce.Pss.HighLevel.GameEngine2D;
using Sce.Pss.HighLevel.GameEngine2D.Base;
using Sce.Pss.Core.Imaging;


namespace ComicGo
{
	public class ControlBar : Panel
	{
		private ImageBox ImageBox_1;
		
		private Button goTo;
		
		private Button setting;
		
		/// <summary>
		/// Set by SetWidgetLayout and read by InitializeDefaultEffect and StartDefaultEffect.
		/// </summary>
		private LayoutOrientation _currentLayoutOrientation;

		private void InitializeWidget ()
		{
			InitializeWidget (LayoutOrientation.Horizontal);
		}

		/// This method is used to initialize all the UI Widgets
		private void InitializeWidget (LayoutOrientation orientation)
		{
			ImageBox_1 = new ImageBox ();
			ImageBox_1.Name = "ImageBox_1";
			
			goTo = new Button ();
			goTo.Name = "goTo";
			
			setting = new Button ();
			setting.Name = "setting";
			
			ImageBox_1.Image = new ImageAsset ("/Application/assets/ControlBarBg.png");
			
			goTo.Style = ButtonStyle.Custom;
			CustomButtonImageSettings goToCustomImageSettings = new CustomButtonImageSettings ();
			goToCustomImageSettings.BackgroundNormalImage = new ImageAsset ("/Application/assets/ViewPanelGoTO_1.png");
			goToCustomImageSettings.BackgroundPressedImage = new ImageAsset ("/Application/assets/ViewPanelGoTO_2.png");
			// With no disabled image and all-zero nine-patch margins, each button image is scaled
			// whole to the button's size.
			goToCustomImageSettings.BackgroundDisabledImage = null;
			goToCustomImageSettings.BackgroundNinePatchMargin = new NinePatchMargin (0, 0, 0, 0);
			goTo.CustomImage = goToCustomImageSettings;
			
			setting.Style = ButtonStyle.Custom;
			CustomButtonImageSettings settingCustomImageSettings = new CustomButtonImageSettings ();
			settingCustomImageSettings.BackgroundNormalImage = new ImageAsset ("/Application/assets/ViewPanelSetting_1.png");
			settingCustomImageSettings.BackgroundPressedImage = new ImageAsset ("/Application/assets/ViewPanelSetting_2.png");
			settingCustomImageSettings.BackgroundDisabledImage = null;
			settingCustomImageSettings.BackgroundNinePatchMargin = new NinePatchMargin (0, 0, 0, 0);
			setting.CustomImage = settingCustomImageSettings;
			
			// Alpha 0 makes the panel's own background fully transparent, so only ImageBox_1
			// shows. Clip cuts off children drawn outside the panel, such as the vertical layout's
			// image placed at (-24, -44).
			BackgroundColor = new UIColor (0.6f, 0.6f, 0.6f, 0f);
			Clip = true;

			// Add order is drawing order: the background image goes first so both buttons are
			// drawn over it.
			AddChildLast (ImageBox_1);
			AddChildLast (goTo);
			AddChildLast (setting);
			
			SetWidgetLayout (orientation);
			UpdateLanguage ();
		}
		
		/// This method is used to set up the ControlBar's Layout information.
		public void SetWidgetLayout (LayoutOrientation orientation)
		{
			switch (orientation) {
			case LayoutOrientation.Vertical:
				this.SetSize (82, 210);
				this.Anchors = Anchors.None;

				ImageBox_1.SetPosition (-24, -44);
				ImageBox_1.SetSize (200f, 200f);		
				ImageBox_1.Anchors = Anchors.Top | Anchors.Height | Anchors.Left | Anchors.Width;
				ImageBox_1.Visible = true;

				goTo.SetPosition (-18, 12);
				goTo.SetSize (214, 56);
		
				goTo.Anchors = Anchors.Top | Anchors.Height | Anchors.Left | Anchors.Width;
				goTo.Visible = true;

				setting.SetPosition (-18, 12);
				setting.SetSize (214, 56);
		
				setting.Anchors = Anchors.Top | Anchors.Height | Anchors.Left | Anchors.Width;
				setting.Visible = true;
				break;
			default:
				// The horizontal bar is 210 by 82 and the background fills it. The 64-pixel
				// buttons sit at x 28 and x 124, y 10, which leaves 10 pixels above and 8 below
				// each.
				this.SetSize (210, 82);
				this.Anchors = Anchors.None;

				ImageBox_1.SetPosition (0, 0);
				ImageBox_1.SetSize (210f, 82f);		
				ImageBox_1.Anchors = Anchors.Top | Anchors.Height | Anchors.Left | Anchors.Width;
				ImageBox_1.Visible = true;

				goTo.SetPosition (28, 10);
				goTo.SetSize (64, 64);
		
				goTo.Anchors = Anchors.Top | Anchors.Height | Anchors.Left | Anchors.Width;
				goTo.Visible = true;

				setting.SetPosition (124, 10);
				setting.SetSize (64, 64);
		
				// Unlike goTo, setting is anchored to the right edge, so on a resize it keeps its
				// distance from the right side.
				setting.Anchors = Anchors.Top | Anchors.Height | Anchors.Right | Anchors.Width;
				setting.Visible = true;
				break;
			}
			this._currentLayoutOrientation = orientation;
		}
		//多语言
		public void UpdateLanguage ()
		{
		}
		
		//界面动画
		public void InitializeDefaultEffect ()
		{
			switch (this._currentLayoutOrientation) {
			case LayoutOrientation.Vertical:
				break;
			default:
				break;
			}
		}

		public void StartDefaultEffect ()
		{
			switch (this._currentLayoutOrientation) {
			case LayoutOrientation.Vertical:
				break;
			default:
				break;
			}
		}

	
		private FadeInEffect effectIn;
		private FadeOutEffect effectOut;
		public ControlBar (bool visible = false)
		{
			// Visibility is set before the widgets are built; with the default false, the bar
			// stays hidden until Show is called.
			this.Visible = visible;
			InitializeWidget ();

			effectIn = new FadeInEffect (this, 200, FadeInEffectInterpolator.Linear );
			effectOut = new FadeOutEffect (this, 200, FadeOutEffectInterpolator.Linear);
			// Only the fade-out is hooked: its end hides the panel, so Hide never sets Visible
			// itself.
			effectOut.EffectStopped += effectOutStopped;
			
        }

        private void effectOutStopped(object sender, EventArgs eventArgs)
        {
          this.Visible = false;
        }

        public void Show ()
        {
            // Visible must be true before the fade-in runs, or a bar hidden by a finished fade-out
            // would stay invisible. A running fade-out is stopped first so the two fades do not
            // run together.
            this.Visible = true;
            if (effectOut.Playing)
            {
                effectOut.Stop();
            }
            effectIn.Start();
        }
		public void Hide()
		{
            // A running fade-in is stopped before the fade-out starts. The panel becomes invisible
            // only when effectOutStopped runs.
            if (effectIn.Playing)
            {
                effectIn.Stop();
            }
		    effectOut.Start();
		}

        public Button GoTo
        {
            get
            {
                return goTo;
            }
        }
        public Button Setting
        {
            get
            {
                return setting;  
            }
        }
	}
}
