/*
 * Builds a bar panel with a background image, a page label and a book-name label, and fades it in
 * and out. The constructor calls InitializeWidget, which creates and adds the children, lays them
 * out horizontally and sets placeholder texts. It then swaps in GlobalSetting.PageBarFont and
 * creates fade-in and fade-out effects with a duration of 200. SetWidgetLayout records the
 * orientation that InitializeDefaultEffect and StartDefaultEffect later read. Show and Hide run
 * the fades, and the panel becomes invisible only when the fade-out's stopped handler runs.
 */
using System;
using Sce.Pss.HighLevel.UI;

namespace ComicGo
{
	public class PageBar : Panel
	{
		private ImageBox ImageBox_1;

		private Label page;
		private Label bookName;

        /// <summary>
        /// Set only by SetWidgetLayout and read by the effect methods to pick a branch.
        /// </summary>
        private LayoutOrientation _currentLayoutOrientation;

        public bool onShow = false;

        private FadeInEffect effectIn;
        private FadeOutEffect effectOut;
		/// <summary>
		/// Any orientation other than Vertical takes SetWidgetLayout's default branch, so this
		/// overload gets the 960x46 strip.
		/// </summary>
		void InitializeWidget()
		{
			InitializeWidget(LayoutOrientation.Horizontal);
		}
		
		void InitializeWidget(LayoutOrientation orientation)
		{
			ImageBox_1 = new ImageBox();
			ImageBox_1.Name = "ImageBox_1";
			
			page = new Label();
			page.Name = "page";
			
			bookName = new Label();
			bookName.Name = "bookName";
			
						
			ImageBox_1.Image = new ImageAsset("/Application/assets/PageBarBg.png");
			page.TextColor = new UIColor(1.0f, 1.0f, 1.0f, 1.0f);
			page.Font = new Sce.Pss.Core.Imaging.Font(Sce.Pss.Core.Imaging.FontAlias.System, 25, Sce.Pss.Core.Imaging.FontStyle.Bold);
			page.LineBreak = LineBreak.Character;
			bookName.TextColor = new UIColor(1.0f, 1.0f, 1.0f, 1.0f);
			bookName.Font = new Sce.Pss.Core.Imaging.Font(Sce.Pss.Core.Imaging.FontAlias.System, 25, Sce.Pss.Core.Imaging.FontStyle.Bold);
			bookName.TextTrimming = TextTrimming.None;
			bookName.LineBreak = LineBreak.Character;
			bookName.HorizontalAlignment = HorizontalAlignment.Right;		
			
			// The background is fully transparent so only the image shows, and Clip cuts children
			// to the panel, such as the image placed at y -219 in the vertical layout.
			this.BackgroundColor = new UIColor(0.0f, 0.0f, 0.0f, 0.0f);
			this.Clip = true;
			// The labels are added after the image so they sit above it in draw order.
			this.AddChildLast(ImageBox_1);
			this.AddChildLast(page);
			this.AddChildLast(bookName);
			
            // Layout must follow creation and adding, because it positions and resizes the
            // children it assumes exist.
            SetWidgetLayout(orientation);
			
            UpdateLanguage();
		}

		/// <summary>
		/// In the default layout, bookName runs from x 179 to 179+761 = 940, overlapping page's
		/// span of 18 to 223. Its right alignment keeps its text at the far end.
		/// </summary>
		public void SetWidgetLayout(LayoutOrientation orientation)
		{
			switch (orientation) {
			case LayoutOrientation.Vertical:
                this.SetSize(40.0f, 960.0f );
				this.Anchors = Anchors.None;
				ImageBox_1.SetPosition( 344.0f, -219.0f );
				ImageBox_1.SetSize( 200.0f, 200.0f );
				ImageBox_1.Anchors = Anchors.Left | Anchors.Right | Anchors.Top | Anchors.Bottom;
				ImageBox_1.Visible = true;
				page.SetPosition( 212.0f, 4.0f );
				page.SetSize( 214.0f, 36.0f );
				page.Anchors = Anchors.Left | Anchors.Right | Anchors.Top | Anchors.Bottom;
				page.Visible = true;
				bookName.SetPosition( 212.0f, 4.0f );
				bookName.SetSize( 214.0f, 36.0f );
				bookName.Anchors = Anchors.Left | Anchors.Right | Anchors.Top | Anchors.Bottom;
				bookName.Visible = true;
				break;
			default:
                this.SetSize(960.0f, 46.0f);
				this.Anchors = Anchors.None;
				ImageBox_1.SetPosition( 0.0f, 0.0f );
				ImageBox_1.SetSize( 960.0f, 46.0f );
				ImageBox_1.Anchors = Anchors.Left | Anchors.Right | Anchors.Top | Anchors.Bottom;
				ImageBox_1.Visible = true;
				page.SetPosition( 18.0f, 0.0f );
				page.SetSize( 205.0f, 36.0f );
				page.Anchors = Anchors.Left | Anchors.Right | Anchors.Top | Anchors.Bottom;
				page.Visible = true;
				bookName.SetPosition( 179.0f, 0.0f );
				bookName.SetSize( 761.0f, 36.0f );
				bookName.Anchors = Anchors.Left | Anchors.Right | Anchors.Top | Anchors.Bottom;
				bookName.Visible = true;
				break;
			}
			
			// Stored last, so the effect methods see the layout that was actually applied.
			_currentLayoutOrientation = orientation;
		}		
		
		/// <summary>
		/// These texts are placeholders until the Page and BookName setters overwrite them.
		/// </summary>
		public void UpdateLanguage()
		{
			page.Text = "Page";
            bookName.Text = "BookName";
		}
		
		/// <summary>
		/// Both branches do the same thing: they hide the labels so StartDefaultEffect can slide
		/// them into view.
		/// </summary>
		public void InitializeDefaultEffect()
		{
			switch (_currentLayoutOrientation) {
			case LayoutOrientation.Vertical:
				page.Visible = false;
                bookName.Visible = false;
				break;
			default:
				page.Visible = false;
                bookName.Visible = false;
				break;
			}
		}
		
		/// <summary>
		/// Each call creates and starts a new downward SlideInEffect for each label, and both
		/// branches are identical.
		/// </summary>
		public void StartDefaultEffect()
		{
			switch (_currentLayoutOrientation) {
			case LayoutOrientation.Vertical:
                SlideInEffect effect1 = new SlideInEffect();
                effect1.Widget = page;
                effect1.MoveDirection = FourWayDirection.Down;
                effect1.Start();

                SlideInEffect effect2 = new SlideInEffect();
                effect2.Widget = bookName;
                effect2.MoveDirection = FourWayDirection.Down;
                effect2.Start();	
				break;
			default:
                SlideInEffect effect3 = new SlideInEffect();
                effect3.Widget = page;
                effect3.MoveDirection = FourWayDirection.Down;
                effect3.Start();

                SlideInEffect effect4 = new SlideInEffect();
                effect4.Widget = bookName;
                effect4.MoveDirection = FourWayDirection.Down;
                effect4.Start();
				break;
			}
		}

        public PageBar(bool visible = false)
        {
            this.Visible = visible;
            InitializeWidget();

            // This replaces the fonts set in InitializeWidget, so the global font is the one
            // shown.
            page.Font = GlobalSetting.PageBarFont;
            bookName.Font = GlobalSetting.PageBarFont;

            effectIn = new FadeInEffect( this, 200, FadeInEffectInterpolator.Linear );
            effectOut = new FadeOutEffect(this, 200, FadeOutEffectInterpolator.Linear);
            // The fade-out only fades the panel, and this handler then sets Visible false once it
            // stops.
            effectOut.EffectStopped += new EventHandler<EventArgs>(effectOutStopped);
            this.HookChildTouchEvent = true;
        }

        private void effectOutStopped( object sender, EventArgs eventArgs )
        {
            this.Visible = false;
        }

        public string Page
        {
            get
            {
                return page.Text;
            }
            set
            {
                // The setter wraps the value in parentheses and the getter returns the wrapped
                // text, so setting "12" reads back "(12)".
                page.Text = "(" + value + ")";
            }
        }

        public string BookName
        {
            get
            {
                return bookName.Text;
            }
            set
            {
                bookName.Text = value;
            }
        }

        /// <summary>
        /// Visible is set first so the fade-in is seen, and a running fade-out is stopped so the
        /// two fades don't play at once.
        /// </summary>
        public void Show()
        {
            this.Visible = true;
            if (effectOut.Playing) {
                effectOut.Stop();
            }
            effectIn.Start();
        }

        /// <summary>
        /// Visible stays true here and is cleared later by effectOutStopped.
        /// </summary>
        public void Hide()
        {
            if ( effectIn.Playing ) {
                effectIn.Stop();
            }
            effectOut.Start();
        }
	}
}
