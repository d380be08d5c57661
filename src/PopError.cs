/*
 * Builds an error popup on the UI toolkit's Dialog. The constructor runs InitializeWidget to
 * create three labels and a custom-skinned button, lay them out and fill in default text. It then
 * replaces the fonts and effects and wraps the button. SetWidgetLayout places every child for
 * either orientation and records which one is active, so it can be called again later to reflow.
 * Visibility follows the dialog's own events: showing or shown makes it visible, and hidden makes
 * it invisible. Pressing the wrapped button calls Hide, which starts the slide-out effect.
 */
using System;
using Sce.Pss.HighLevel.UI;
using Sce.Pss.Core;
using Sce.Pss.Core.Environment;

namespace ComicGo
{
	/// <summary>
	/// Callers fill the popup through the Title, Desc and Detail labels and then show it;
	/// construction leaves it hidden.
	/// </summary>
	public class PopError : Dialog
	{
		Label title;

		Label detail;

		/// <summary>
		/// close_ is the plain Button that carries the text, font and skin; after construction the
		/// dialog holds and exposes close, the AnimationButton built around it, instead.
		/// </summary>
		Button close_;
		AnimationButton close;
		Label desc;

		/// <summary>
		/// Last orientation passed to SetWidgetLayout; onShowing and onShown switch on it.
		/// </summary>
		private LayoutOrientation _currentLayoutOrientation;

		public AnimationButton Close {
			get {
				return this.close;
			}
		}

		public Label Title {
			get {
				return this.title;
			}
		}

		public Label Desc {
			get {
				return this.desc;
			}
		}

		public Label Detail {
			get {
				return this.detail;
			}
		}

		/// <summary>
		/// Parameterless form used by the constructor, so a new popup always starts in the
		/// Horizontal layout of 600 by 400.
		/// </summary>
		private void InitializeWidget ()
		{
			this.InitializeWidget (LayoutOrientation.Horizontal);
		}

		/// <summary>
		/// Order matters: the children must exist and be styled before SetWidgetLayout positions
		/// them, and UpdateLanguage runs last to set their texts. The constructor overwrites the
		/// fonts and effects set here once this returns.
		/// </summary>
		private void InitializeWidget (LayoutOrientation orientation)
		{
			title = new Sce.Pss.HighLevel.UI.Label ();
			title.Name = "title";
			detail = new Sce.Pss.HighLevel.UI.Label ();
			detail.Name = "detail";
			close_ = new Sce.Pss.HighLevel.UI.Button ();
			close_.Name = "close_";
			desc = new Sce.Pss.HighLevel.UI.Label ();
			desc.Name = "desc";
			title.TextColor = new Sce.Pss.HighLevel.UI.UIColor (1f, 1f, 1f, 1f);
			// These fixed-size fonts are defaults only; the constructor swaps the title, desc and
			// detail fonts for shared settings, while the button keeps its own.
			title.Font = new Sce.Pss.Core.Imaging.Font (Sce.Pss.Core.Imaging.FontAlias.System, 25, Sce.Pss.Core.Imaging.FontStyle.Regular);
			title.TextTrimming = Sce.Pss.HighLevel.UI.TextTrimming.None;
			title.LineBreak = Sce.Pss.HighLevel.UI.LineBreak.Character;
			title.HorizontalAlignment = Sce.Pss.HighLevel.UI.HorizontalAlignment.Center;
			detail.TextColor = new Sce.Pss.HighLevel.UI.UIColor (1f, 1f, 1f, 1f);
			detail.Font = new Sce.Pss.Core.Imaging.Font (Sce.Pss.Core.Imaging.FontAlias.System, 20, Sce.Pss.Core.Imaging.FontStyle.Regular);
			detail.TextTrimming = Sce.Pss.HighLevel.UI.TextTrimming.None;
			detail.LineBreak = Sce.Pss.HighLevel.UI.LineBreak.Character;
			detail.VerticalAlignment = Sce.Pss.HighLevel.UI.VerticalAlignment.Top;
			close_.TextColor = new Sce.Pss.HighLevel.UI.UIColor (1f, 1f, 1f, 1f);
			close_.TextFont = new Sce.Pss.Core.Imaging.Font (Sce.Pss.Core.Imaging.FontAlias.System, 20, Sce.Pss.Core.Imaging.FontStyle.Regular);
			close_.Style = Sce.Pss.HighLevel.UI.ButtonStyle.Custom;
			CustomButtonImageSettings customImage = new CustomButtonImageSettings ();
			customImage.BackgroundNormalImage = new Sce.Pss.HighLevel.UI.ImageAsset ("/Application/assets/Button_1.png");
			customImage.BackgroundPressedImage = new Sce.Pss.HighLevel.UI.ImageAsset ("/Application/assets/Button_2.png");
			customImage.BackgroundDisabledImage = null;
			customImage.BackgroundNinePatchMargin = new Sce.Pss.HighLevel.UI.NinePatchMargin (42, 27, 42, 27);
			close_.CustomImage = customImage;
			desc.TextColor = new Sce.Pss.HighLevel.UI.UIColor (1f, 1f, 1f, 1f);
			desc.Font = new Sce.Pss.Core.Imaging.Font (Sce.Pss.Core.Imaging.FontAlias.System, 20, Sce.Pss.Core.Imaging.FontStyle.Regular);
			// desc trims at word boundaries when its text overflows, whereas title and detail use
			// no trimming and only wrap by character.
			desc.TextTrimming = Sce.Pss.HighLevel.UI.TextTrimming.Word;
			desc.LineBreak = Sce.Pss.HighLevel.UI.LineBreak.Character;
			desc.VerticalAlignment = Sce.Pss.HighLevel.UI.VerticalAlignment.Top;
			this.BackgroundStyle = Sce.Pss.HighLevel.UI.DialogBackgroundStyle.Custom;
			this.CustomBackgroundImage = new Sce.Pss.HighLevel.UI.ImageAsset ("/Application/assets/DialogBg.png");
			this.CustomBackgroundNinePatchMargin = new Sce.Pss.HighLevel.UI.NinePatchMargin (34, 74, 34, 34);
			// The background colour has alpha 0, so only the nine-patch image shows behind the
			// content.
			this.CustomBackgroundColor = new Sce.Pss.HighLevel.UI.UIColor (0f, 0f, 0f, 0f);
			this.AddChildLast (title);
			this.AddChildLast (detail);
			this.AddChildLast (close_);
			this.AddChildLast (desc);
			this.ShowEffect = new Sce.Pss.HighLevel.UI.BunjeeJumpEffect ();
			this.HideEffect = new Sce.Pss.HighLevel.UI.TiltDropEffect ();
			this.SetWidgetLayout (orientation);
			UpdateLanguage ();
		}

		/// <summary>
		/// Positions are in pixels relative to the dialog. Vertical gives a 400 by 600 portrait
		/// box; any other value, Horizontal included, falls to the 600 by 400 landscape layout. The
		/// anchors set here decide how each child stretches if the dialog is resized.
		/// </summary>
		public void SetWidgetLayout (LayoutOrientation orientation)
		{
            
            switch (orientation) {
            case Sce.Pss.HighLevel.UI.LayoutOrientation.Vertical:

                this.SetPosition(0, 0);
                this.SetSize( 400, 600);
                this.Anchors = Sce.Pss.HighLevel.UI.Anchors.None;
                
                title.SetPosition( 85, 24);
                title.SetSize( 214, 36);
                title.Anchors = Sce.Pss.HighLevel.UI.Anchors.Top | Sce.Pss.HighLevel.UI.Anchors.Bottom | Sce.Pss.HighLevel.UI.Anchors.Left | Sce.Pss.HighLevel.UI.Anchors.Right;
                title.Visible = true;
                
                detail.SetPosition( 80, 83);
                detail.SetSize( 214, 36);
                detail.Anchors = Sce.Pss.HighLevel.UI.Anchors.Top | Sce.Pss.HighLevel.UI.Anchors.Bottom | Sce.Pss.HighLevel.UI.Anchors.Left | Sce.Pss.HighLevel.UI.Anchors.Right;
                detail.Visible = true;
                
                close_.SetPosition( 49, 118);
                close_.SetSize( 214, 56);
                close_.Anchors = Sce.Pss.HighLevel.UI.Anchors.Top | Sce.Pss.HighLevel.UI.Anchors.Bottom | Sce.Pss.HighLevel.UI.Anchors.Left | Sce.Pss.HighLevel.UI.Anchors.Right;
                close_.Visible = true;
                
                desc.SetPosition( 80, 83);
                desc.SetSize( 214, 36);
                desc.Anchors = Sce.Pss.HighLevel.UI.Anchors.Top | Sce.Pss.HighLevel.UI.Anchors.Bottom | Sce.Pss.HighLevel.UI.Anchors.Left | Sce.Pss.HighLevel.UI.Anchors.Right;
                desc.Visible = true;
                
                break;
            default:
                this.SetPosition( 0, 0);
                this.SetSize( 600, 400);
                this.Anchors = Sce.Pss.HighLevel.UI.Anchors.None;
				
				// Landscape stacks from top to bottom: title at 22 to 66, desc at 69 to 120,
				// detail at 120 to 301, and the button at 300 to 368, leaving 32 pixels of the 400
				// height below it.
				title.SetPosition(27, 22);
				title.SetSize(546, 44);
				title.Anchors = Sce.Pss.HighLevel.UI.Anchors.Top | Sce.Pss.HighLevel.UI.Anchors.Bottom | Sce.Pss.HighLevel.UI.Anchors.Left | Sce.Pss.HighLevel.UI.Anchors.Right;
				title.Visible = true;
                
                detail.SetPosition( 27, 120);
                detail.SetSize( 546, 181);
                detail.Anchors = Sce.Pss.HighLevel.UI.Anchors.Top | Sce.Pss.HighLevel.UI.Anchors.Bottom | Sce.Pss.HighLevel.UI.Anchors.Left | Sce.Pss.HighLevel.UI.Anchors.Right;
                detail.Visible = true;
                
                close_.SetPosition( 171, 300);
                close_.SetSize( 236, 68);
                // Unlike the labels, the button is anchored by Height, Bottom and Right rather
                // than Top and Left.
                close_.Anchors = Sce.Pss.HighLevel.UI.Anchors.Height | Sce.Pss.HighLevel.UI.Anchors.Bottom | Sce.Pss.HighLevel.UI.Anchors.Right;
                close_.Visible = true;
                
                desc.SetPosition( 27, 69);
                desc.SetSize( 546, 51);
                desc.Anchors = Sce.Pss.HighLevel.UI.Anchors.Top | Sce.Pss.HighLevel.UI.Anchors.Bottom | Sce.Pss.HighLevel.UI.Anchors.Left | Sce.Pss.HighLevel.UI.Anchors.Right;
                desc.Visible = true;
                
                break;
            }
            
            // Stored after the layout is applied, so the show handlers read the orientation
            // actually in use.
            _currentLayoutOrientation = orientation;
        }

		/// <summary>
		/// Sets fixed English texts; callers replace them through the Title, Desc and Detail
		/// properties, and calling this again resets them.
		/// </summary>
		public void UpdateLanguage ()
		{
			title.Text = "Error";
			detail.Text = "balabala";
			close_.Text = "OK";
			desc.Text="balabala";
		}

        private void onShowing (object sender, System.EventArgs e)
        {
            switch (_currentLayoutOrientation) {
            case Sce.Pss.HighLevel.UI.LayoutOrientation.Vertical:
                break;
            default:
                break;
            }
        }

        private void onShown (object sender, System.EventArgs e)
        {
            switch (_currentLayoutOrientation) {
            case Sce.Pss.HighLevel.UI.LayoutOrientation.Vertical:
                break;
            default:
                break;
            }
        }

		/// <summary>
		/// Both of Dialog's constructor arguments are passed as null. The popup starts hidden and
		/// becomes visible only through the event handlers wired below.
		/// </summary>
		public PopError (): base (null, null)
		{
			this.InitializeWidget ();
			title.Font = GlobalSetting.TitleFont;
			desc.Font = GlobalSetting.DialogFont;
			detail.Font = GlobalSetting.DialogDetailFont;
			this.Visible = false;
			// Replaces the effects chosen in InitializeWidget; the same 200 is passed to both the
			// slide-in and the slide-out.
			this.ShowEffect = new SlideInEffect (this, 200, Sce.Pss.HighLevel.UI.FourWayDirection.Up, Sce.Pss.HighLevel.UI.SlideInEffectInterpolator.Linear);
			this.HideEffect = new SlideOutEffect (this, 200, Sce.Pss.HighLevel.UI.FourWayDirection.Down, Sce.Pss.HighLevel.UI.SlideOutEffectInterpolator.Linear);
			// Showing and Shown share one handler; the Visible check turns the second call into a
			// no-op.
			this.Showing += new EventHandler (showingEvent);
			this.Shown += new EventHandler (showingEvent);
			// Visible is cleared only in the Hidden handler, so the popup stays drawn while the
			// slide-out runs.
			this.Hidden += new EventHandler (hiddenEvent);
			// close_ is handed to the wrapper and then removed from the dialog's children, so the
			// dialog holds close directly rather than close_.
			this.close = new AnimationButton (close_, true);
			this.AddChildLast (close);
			this.RemoveChild (close_);
			// Pressing OK runs closeAction, which calls Hide; the hide effect then leads to
			// hiddenEvent, which leaves the popup invisible.
			this.close.ButtonAction += closeAction;
		}
		void showingEvent (object sender, EventArgs eventArgs)
		{
			if (!this.Visible) {
				this.Visible = true;
			}
		}
		void hiddenEvent (object sender, EventArgs eventArgs)
		{
			this.Visible = false;
		}

		private void closeAction (object sender, TouchEventArgs eventArgs)
		{
			Hide ();
		}
	}
}
