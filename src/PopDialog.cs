/*
 * Builds a message box on the toolkit's Dialog with a title label, a description label and an OK
 * button, all placed in code for a horizontal or vertical layout. The constructor runs
 * InitializeWidget first, which creates the widgets, lays them out and fills placeholder text. It
 * then swaps in shared fonts and slide effects and leaves the dialog invisible. Showing and Shown
 * make it visible again, and Hidden clears it. The OK button is wrapped in an AnimationButton
 * whose ButtonAction calls Hide, and callers change the text through Title and Desc.
 */
using System;
using Sce.Pss.HighLevel.UI;
using Sce.Pss.Core.Imaging;

namespace ComicGo
{
	public class PopDialog : Dialog
	{
		/// <summary>
		/// Raw button built by InitializeWidget; after construction it is no longer a direct child
		/// of the dialog but is passed to the AnimationButton exposed as Close.
		/// </summary>
		private Button close_;
		private Label title;
		private Label desc;
		/// <summary>
		/// Last orientation applied by SetWidgetLayout.
		/// </summary>
		private LayoutOrientation _currentLayoutOrientation;

		public AnimationButton Close
		{
			get { return close; }
		}
		private AnimationButton close;

		public Label Title
		{
			get { return title; }
		}

		public Label Desc
		{
			get { return desc; }
		}

		/// <summary>
		/// Used by the constructor; Horizontal is handled by the default branch of SetWidgetLayout.
		/// </summary>
		private void InitializeWidget()
		{
			InitializeWidget(LayoutOrientation.Horizontal);
		}

		private void InitializeWidget(LayoutOrientation orientation)
		{
			close_ = new Button();
			close_.Name = "close_";
			title = new Label();
			title.Name = "title";
			desc = new Label();
			desc.Name = "desc";

			close_.TextColor = new UIColor(1f, 1f, 1f, 1f);
			close_.TextFont = new Font(FontAlias.System, 20, FontStyle.Regular);
			close_.Style = ButtonStyle.Custom;
			// Nine-patch margins keep the image edges unscaled while the middle stretches to the
			// 236x68 or 214x56 sizes set in SetWidgetLayout.
			CustomButtonImageSettings close__cis = new CustomButtonImageSettings();
			close__cis.BackgroundNormalImage = new ImageAsset("/Application/assets/Button_1.png");
			close__cis.BackgroundPressedImage = new ImageAsset("/Application/assets/Button_2.png");
			close__cis.BackgroundDisabledImage = null;
			close__cis.BackgroundNinePatchMargin = new NinePatchMargin(42, 27, 42, 27);
			close_.CustomImage = close__cis;

			title.TextColor = new UIColor(1f, 1f, 1f, 1f);
			title.Font = new Font(FontAlias.System, 25, FontStyle.Regular);
			title.LineBreak = LineBreak.Character;
			title.HorizontalAlignment = HorizontalAlignment.Center;

			desc.TextColor = new UIColor(1f, 1f, 1f, 1f);
			desc.Font = new Font(FontAlias.System, 20, FontStyle.Regular);
			desc.LineBreak = LineBreak.Character;
			desc.VerticalAlignment = VerticalAlignment.Top;

			this.BackgroundStyle = DialogBackgroundStyle.Custom;
			this.CustomBackgroundImage = new ImageAsset("/Application/assets/DialogBg.png");
			this.CustomBackgroundNinePatchMargin = new NinePatchMargin(34, 74, 34, 34);
			this.CustomBackgroundColor = new UIColor(0f, 0f, 0f, 0f);

			this.AddChildLast(this.close_);
			this.AddChildLast(this.title);
			this.AddChildLast(this.desc);
			// The constructor replaces both effects right after this method returns.
			this.ShowEffect = new BunjeeJumpEffect();
			this.HideEffect = new TiltDropEffect();

			// Positions every child, then fills default text that callers overwrite through Title
			// and Desc.
			SetWidgetLayout(orientation);
			UpdateLanguage();
		}

		/// <summary>
		/// Uses fixed pixel coordinates, and every value other than Vertical, including Horizontal,
		/// takes the default branch.
		/// </summary>
		public void SetWidgetLayout(LayoutOrientation orientation)
		{
			switch (orientation)
			{
				case LayoutOrientation.Vertical:
					{
						this.SetPosition(0f, 0f);
						this.SetSize(200f, 300f);
						this.Anchors = Anchors.None;
						this.close_.SetPosition(49f, 118f);
						this.close_.SetSize(214f, 56f);
						this.close_.Anchors = Anchors.Left | Anchors.Right | Anchors.Bottom | Anchors.Top;
						this.close_.Visible = true;
						this.title.SetPosition(85f, 24f);
						this.title.SetSize(214f, 36f);
						this.title.Anchors = Anchors.Left | Anchors.Right | Anchors.Bottom | Anchors.Top;
						this.title.Visible = true;
						this.desc.SetPosition(80f, 83f);
						this.desc.SetSize(214f, 36f);
						this.desc.Anchors = Anchors.Left | Anchors.Right | Anchors.Bottom | Anchors.Top;
						this.desc.Visible = true;
						break;
					}
				default:
					{
						this.SetPosition(0f, 0f);
						// The box is 557x387, and the OK button at x 160 with width 236 is
						// centered at 160 + 118 = 278 of 557.
						this.SetSize(557f, 387f);
						this.Anchors = Anchors.None;
						this.close_.SetPosition(160f, 290f);
						this.close_.SetSize(236f, 68f);
						this.close_.Anchors = Anchors.Right | Anchors.Bottom;
						this.close_.Visible = true;
						this.title.SetPosition(33f, 22f);
						this.title.SetSize(491f, 44f);
						this.title.Anchors = Anchors.Left | Anchors.Right | Anchors.Bottom | Anchors.Top;
						this.title.Visible = true;
						this.desc.SetPosition(33f, 79f);
						this.desc.SetSize(491f, 212f);
						this.desc.Anchors = Anchors.Left | Anchors.Right | Anchors.Bottom | Anchors.Top;
						this.desc.Visible = true;
						break;
					}
			}
			// Stored after the switch so it always matches the layout just applied.
			this._currentLayoutOrientation = orientation;
		}

		/// <summary>
		/// Sets fixed English placeholders, so calling it again resets any text set through Title
		/// or Desc.
		/// </summary>
		public void UpdateLanguage()
		{
			this.close_.Text = "OK";
			this.title.Text = "Message";
			this.desc.Text = "balabala";
		}

		private void onShowing(object sender, EventArgs e)
		{
			switch (this._currentLayoutOrientation)
			{
			}
		}

		private void onShown(object sender, EventArgs e)
		{
			switch (this._currentLayoutOrientation)
			{
			}
		}

		public PopDialog()
			: base(null, null)
		{
			// Must run first because it creates title and desc, whose fonts are then replaced by
			// the shared GlobalSetting fonts.
			this.InitializeWidget();

			title.Font = GlobalSetting.TitleFont;
			desc.Font = GlobalSetting.DialogFont;

			// Starts hidden, and showingEvent turns visibility back on when the dialog is shown.
			this.Visible = false;
			// Both effects use a duration of 200: the dialog enters moving up with decelerating
			// motion and leaves moving down with accelerating motion.
			this.ShowEffect = new SlideInEffect(this, 200, FourWayDirection.Up, SlideInEffectInterpolator.DecelerateSine);
			this.HideEffect = new SlideOutEffect(this, 200, FourWayDirection.Down, SlideOutEffectInterpolator.AccelerateSine);
			this.Showing += new EventHandler(showingEvent);
			// Showing and Shown share one handler that only sets Visible while it is false, so the
			// second event changes nothing.
			this.Shown += new EventHandler(showingEvent);
			this.Hidden += new EventHandler(hiddenEvent);

			// The raw button is wrapped, the wrapper is added, and close_ is detached so that the
			// wrapper is the dialog's child for the OK button.
			close = new AnimationButton(close_, true);
			this.AddChildLast(close);
			this.RemoveChild(close_);
			close.ButtonAction += closeAction;
		}

		private void showingEvent(object sender, EventArgs eventArgs)
		{
			if (!this.Visible)
			{
				this.Visible = true;
			}
		}
		private void hiddenEvent(object sender, EventArgs eventArgs)
		{
			this.Visible = false;
		}
		/// <summary>
		/// Tapping OK starts the slide-out, and hiddenEvent clears visibility once it ends.
		/// </summary>
		private void closeAction(object sender, TouchEventArgs eventArgs)
		{
			this.Hide();
		}
	}
}
