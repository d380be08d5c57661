/*
 * A page-jump dialog with a title bar, heading, page label, slider, go button and close button on
 * a translucent dark background. The constructor builds and lays out the widgets, installs its own
 * 200 ms slide effects, and keeps Visible in step with the Showing and Hidden events. Moving the
 * slider rewrites the page label through SyncTitlePage and the Page property. The close button
 * hides the dialog, while the go button and the slider are exposed through LetsGo and PageSlider
 * for the owner to handle.
 */
using System;
using Sce.Pss.Core.Imaging;
using Sce.Pss.HighLevel.UI;
using Sce.Pss.HighLevel.GameEngine2D.Base;
using Sce.Pss.Core.Input;

namespace ComicGo
{
    public class GoToWindow : Dialog
    {
        private ImageBox titleBg;
        private Label title;
        private Slider pageSlider;
        private Button letsGo_;
        private Label page;
        private Button close_;

        
        /// <summary>
        /// Set by SetWidgetLayout; read only by the switch statements in onShowing and onShown.
        /// </summary>
        private LayoutOrientation _currentLayoutOrientation;

        /// <summary>
        /// Wrappers made in the constructor around close_ and letsGo_; after construction these,
        /// not the raw buttons, are the dialog's children.
        /// </summary>
        private AnimationButton close;
        private AnimationButton letsGo;

        private void InitializeWidget()
        {
            InitializeWidget(LayoutOrientation.Horizontal);
        }

        /// This method is used to initialize all the UI Widgets
        private void InitializeWidget(LayoutOrientation orientation)
        {
            titleBg = new ImageBox();
            titleBg.Name = "titleBg";
            
            title = new Label();
            title.Name = "title";
            
            pageSlider = new Slider();
            pageSlider.Name = "pageSlider";

            letsGo_ = new Button();
            letsGo_.Name = "letsGo_";
            
            page = new Label();
            page.Name = "page";
            
            close_ = new Button();
            close_.Name = "close_";
            
            titleBg.Image = new ImageAsset("/Application/assets/TitleBg.png");
            // Nine-patch scaling keeps the margin strips of the title image unscaled while the
            // middle stretches, so it can fill the 960 by 54 title bar.
            titleBg.ImageScaleType = ImageScaleType.NinePatch;
            titleBg.NinePatchMargin = new NinePatchMargin(1, 20, 1, 1);
            
            title.TextColor = new UIColor(1.0f, 1.0f, 1.0f, 1.0f);
            title.Font = new Font(FontAlias.System, 26, FontStyle.Regular);
            title.LineBreak = LineBreak.Character;
            title.HorizontalAlignment = HorizontalAlignment.Center;

            // The range defaults to 1 to 100 in whole steps. The owner can change it through
            // PageSlider, and SyncTitlePage reads both Value and MaxValue when it builds the
            // label.
            pageSlider.MinValue = 1;
            pageSlider.MaxValue = 100;
            pageSlider.Value = 1;
            pageSlider.Step = 1;

            letsGo_.TextColor = new UIColor(1.0f, 1.0f, 1.0f, 1.0f);
            letsGo_.TextFont = new Font(FontAlias.System, 25, FontStyle.Regular);
            letsGo_.Style = ButtonStyle.Custom;
            CustomButtonImageSettings letsGo_CustomImageSettings = new CustomButtonImageSettings();
            letsGo_CustomImageSettings.BackgroundNormalImage = new ImageAsset("/Application/assets/Button_1.png");
            letsGo_CustomImageSettings.BackgroundPressedImage = new ImageAsset("/Application/assets/Button_2.png");
            letsGo_CustomImageSettings.BackgroundDisabledImage = null;
            // These margins keep the outer strips of the button images unscaled when the button is
            // stretched, e.g. to 293 by 80 in landscape.
            letsGo_CustomImageSettings.BackgroundNinePatchMargin = new NinePatchMargin(42, 27, 42, 27);
            letsGo_.CustomImage = letsGo_CustomImageSettings;

            page.TextColor = new UIColor(1.0f, 1.0f, 1.0f, 1.0f);
            page.Font = new Font(FontAlias.System, 32, FontStyle.Bold);
            page.LineBreak = LineBreak.Character;
            page.HorizontalAlignment = HorizontalAlignment.Center;

            close_.Style = ButtonStyle.Custom;
            CustomButtonImageSettings close_CustomImageSettings = new CustomButtonImageSettings();
            close_CustomImageSettings.BackgroundNormalImage = new ImageAsset("/Application/assets/Close_1.png");
            close_CustomImageSettings.BackgroundPressedImage = new ImageAsset("/Application/assets/Close_2.png");
            close_CustomImageSettings.BackgroundDisabledImage = null;
            close_CustomImageSettings.BackgroundNinePatchMargin = new NinePatchMargin(1, 1, 1, 1);
            close_.CustomImage = close_CustomImageSettings;
           
            // With no custom image set, the background comes from the colour: RGB (20, 23, 51)
            // with alpha 229/255, about 0.9 opaque.
            this.BackgroundStyle = DialogBackgroundStyle.Custom;
            this.CustomBackgroundImage = null;
            this.CustomBackgroundNinePatchMargin = new NinePatchMargin(34, 34, 34, 34);
            this.CustomBackgroundColor = new UIColor(20f/255f, 23f/255f, 51f/255f, 229f/255f);

            // Add order sets drawing order, so titleBg goes in before title and the heading is
            // drawn over its bar.
            this.AddChildLast(titleBg);
            this.AddChildLast(title);
            this.AddChildLast(pageSlider);
            this.AddChildLast(letsGo_);
            this.AddChildLast(page);
            this.AddChildLast(close_);
            
            // Both effects are replaced in the constructor by 200 ms slide-in and slide-out
            // effects, so changing these has no lasting result.
            this.ShowEffect = new SlideInEffect()
			{
				MoveDirection = FourWayDirection.Up,
			};
			this.HideEffect = new TiltDropEffect();
            
            // These run only after every child exists, since both dereference the widget fields.
            SetWidgetLayout(orientation);
            UpdateLanguage();
        }
        
        /// This method is used to set up the GoToWindow's Layout information.
        public void SetWidgetLayout(LayoutOrientation orientation)
        {
			switch (orientation)
			{
			case LayoutOrientation.Vertical:
				this.SetPosition(0.0f, 0.0f);
				this.SetSize(544.0f, 960.0f);
				this.Anchors = Anchors.None;

                titleBg.SetPosition(0, 0);
                titleBg.SetSize(200f, 200f);
				titleBg.Anchors = Anchors.Top | Anchors.Height | Anchors.Left | Anchors.Width;
				titleBg.Visible = true;

                title.SetPosition(164, 30);
                title.SetSize(214, 36);
				title.Anchors = Anchors.Top | Anchors.Height | Anchors.Left | Anchors.Width;
				title.Visible = true;

                pageSlider.SetPosition(64, 83);
                pageSlider.SetSize(362, 58);
				pageSlider.Anchors = Anchors.Top | Anchors.Height | Anchors.Left | Anchors.Width;
				pageSlider.Visible = true;

                letsGo_.SetPosition(176, 131);
                letsGo_.SetSize(214, 56);
				letsGo_.Anchors = Anchors.Top | Anchors.Height | Anchors.Left | Anchors.Width;
				letsGo_.Visible = true;

                page.SetPosition(164, 30);
                page.SetSize(214, 36);
				page.Anchors = Anchors.Top | Anchors.Height | Anchors.Left | Anchors.Width;
				page.Visible = true;

                close_.SetPosition(-29, 14);
                close_.SetSize(214, 56);
				close_.Anchors = Anchors.Top | Anchors.Height | Anchors.Left | Anchors.Width;
				close_.Visible = true;
				break;
			default:
				this.SetPosition(0.0f, 0.0f);
				// In landscape the widgets are centred on the 960-wide dialog. For example, the
				// title spans 343 to 616 and the slider 105 to 854, both with centre 479.5.
				this.SetSize(960.0f, 554.0f);
				this.Anchors = Anchors.None;

                titleBg.SetPosition(0f, 0.0f);
                titleBg.SetSize(960.0f, 54.0f);
                titleBg.Anchors = Anchors.Top | Anchors.Height | Anchors.Left | Anchors.Width;
                titleBg.Visible = true;

                title.SetPosition(343.0f, 5.0f);
                title.SetSize(273.0f, 43.0f);
				title.Anchors = Anchors.Top | Anchors.Height | Anchors.Left | Anchors.Width;
				title.Visible = true;

                pageSlider.SetPosition(105, 222);
                pageSlider.SetSize(749f, 58f);
				pageSlider.Anchors = Anchors.Top | Anchors.Height | Anchors.Left | Anchors.Width;
				pageSlider.Visible = true;

                letsGo_.SetPosition(330f, 329.0f);
                letsGo_.SetSize(293f, 80f);
				letsGo_.Anchors = Anchors.Top | Anchors.Height | Anchors.Left | Anchors.Width;
				letsGo_.Visible = true;

                page.SetPosition(340.0f, 122.0f);
                page.SetSize(273.0f, 43.0f);
				page.Anchors = Anchors.Top | Anchors.Height | Anchors.Left | Anchors.Width;
				page.Visible = true;

                // The 51 by 52 close button sits at the left end of the 54-pixel title bar.
                close_.SetPosition(6, 0);
                close_.SetSize(51, 52);
				close_.Anchors = Anchors.Top | Anchors.Height | Anchors.Left | Anchors.Width;
				close_.Visible = true;
				break;
			}
			this._currentLayoutOrientation = orientation;
        }
        //多语言
        public void UpdateLanguage()
        {
            // The title and button captions come from UIStringTable. The page label gets a
            // placeholder that SyncTitlePage overwrites when the slider moves.
            title.Text = UIStringTable.Get(UIStringID.Go_To_Page);
            letsGo_.Text = UIStringTable.Get(UIStringID.Go);
            page.Text = "page";
        }

        //界面动画
        private void onShowing(object sender, EventArgs e)
        {
			switch (this._currentLayoutOrientation)
			{
			case LayoutOrientation.Vertical:
				break;
			default:
				break;
			}
        }

        private void onShown(object sender, EventArgs e)
        {
			switch (this._currentLayoutOrientation)
			{
			case LayoutOrientation.Vertical:
				break;
			default:
				break;
			}
        }


        public GoToWindow() : base(null, null)
        {
            InitializeWidget();
            // Fonts set in InitializeWidget are overridden here with the shared GlobalSetting
            // fonts.
            title.Font = GlobalSetting.TitleFont;
            letsGo_.TextFont = GlobalSetting.ButtonFont;
            // The dialog starts hidden. showingEvent makes it visible when Showing is raised, and
            // hiddenEvent hides it again when Hidden is raised.
            this.Visible = false;
            titleBg.Alpha = 0.9f;
            this.ShowEffect = new SlideInEffect(this, 200, FourWayDirection.Up, SlideInEffectInterpolator.Linear);
			this.HideEffect = new SlideOutEffect(this, 200, FourWayDirection.Down, SlideOutEffectInterpolator.Linear);
			this.Showing += showingEvent;
			this.Hidden += hiddenEvent;
            // Handling both ValueChanging and ValueChanged keeps the label current while the
            // slider moves as well as when it settles.
            PageSlider.ValueChanging +=pageSliderValueChanged; 
            PageSlider.ValueChanged += pageSliderValueChanged;

            // Each raw button is wrapped in an AnimationButton and the wrapper is added; then the
            // raw button is removed, so only the wrapper is a child. The close wrapper's
            // ButtonAction hides the dialog, and letsGo is left for the owner to hook via LetsGo.
            close = new AnimationButton(close_, true);
            this.AddChildLast(close);
            close.ButtonAction += closeAction;
            this.RemoveChild(close_);

            letsGo = new AnimationButton(letsGo_, true);
            this.AddChildLast(letsGo);
            this.RemoveChild(letsGo_);
        }

        private void showingEvent(object sender, EventArgs eventArgs)
        {
         if(this.Visible == false)
            {
                this.Visible = true;
            }
        }

        private void hiddenEvent(object sender, EventArgs eventArgs)
        {
             this.Visible = false;
        }

        private void closeAction(object sender, TouchEventArgs eventArgs)
        {
            Hide();
        }

        private void pageSliderValueChanged(object sender,SliderValueChangeEventArgs eventArgs)
        {
            SyncTitlePage();
        }

        /// <summary>
        /// Builds the label from the slider: Value 5 with MaxValue 100 gives "5/100", which the
        /// Page setter wraps as "(5/100)".
        /// </summary>
        public void SyncTitlePage()
        {
            Page = pageSlider.Value + "/" + pageSlider.MaxValue;
        }
        
        /// <summary>
        /// The getter returns the label text including the parentheses the setter added, so setting
        /// "5/100" reads back as "(5/100)".
        /// </summary>
        public string Page
        {
            get
            {
                return page.Text;
            }
            set
            {
                page.Text = "(" + value + ")";
            }
        }
        
        public Slider PageSlider
        {
            get
            {
                return pageSlider;
            }
        }
        public AnimationButton LetsGo
        {
            get
            {
                return letsGo;
            }
        }
    }
}
