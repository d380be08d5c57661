/*
 * A transparent, clipping panel that shows a localized "no books" message: a nine-patch background
 * image with a white, centered caption. The constructor builds both children in the horizontal
 * layout, then replaces the caption font with GlobalSetting.NoBooksFont. SetWidgetLayout places
 * the children for an orientation and records it, and the effect methods branch on that recorded
 * orientation.
 */
using Sce.Pss.Core;
using Sce.Pss.Core.Graphics;
using Sce.Pss.Core.Imaging;
using Sce.Pss.Core.Input;
using Sce.Pss.HighLevel.UI;

namespace ComicGo
{
	public class NoBooksTip : Panel
	{
		private ImageBox bg;
		private Label title;

		/// <summary>
		/// Written only by SetWidgetLayout and read by InitializeDefaultEffect and
		/// StartDefaultEffect.
		/// </summary>
		private LayoutOrientation _currentLayoutOrientation;

		#region Widget Setup
		private void InitializeWidget()
		{
			InitializeWidget(LayoutOrientation.Horizontal);
		}

		/// <summary>
		/// Both children must be created before SetWidgetLayout and UpdateLanguage run, because
		/// those methods use bg and title directly.
		/// </summary>
		private void InitializeWidget(LayoutOrientation orientation)
		{
			bg = new ImageBox();
			bg.Name = "bg";
			title = new Label();
			title.Name = "title";
			bg.Image = new ImageAsset("/Application/assets/NoBooksTipBg.png");
			// The 16-pixel nine-patch margins keep the image's corners unscaled when bg is
			// stretched to 700x72 or 200x200.
			bg.ImageScaleType = ImageScaleType.NinePatch;
			bg.NinePatchMargin = new NinePatchMargin(16, 16, 16, 16);
			title.TextColor = new UIColor(1.0f, 1.0f, 1.0f, 1.0f);
			title.Font = new Font(FontAlias.System, 22, FontStyle.Bold);
			title.LineBreak = LineBreak.Character;
			title.HorizontalAlignment = HorizontalAlignment.Center;
			title.VerticalAlignment = VerticalAlignment.Top;
			this.BackgroundColor = new UIColor(0f, 0f, 0f, 0f);
			// The vertical layout places bg at y -63, so clipping cuts off the part that lies
			// outside the panel.
			this.Clip = true;
			this.AddChildLast(bg);
			this.AddChildLast(title);
			SetWidgetLayout(orientation);
			UpdateLanguage();
		}
		#endregion

					
		public void SetWidgetLayout(LayoutOrientation orientation)
		{
			switch (orientation)
			{
			// Any orientation other than Vertical, including Horizontal, gets this 700x72 strip,
			// with the 34-pixel caption starting 24 pixels down.
			default:
			{
				{
					this.SetSize(700, 72);
					this.Anchors = Anchors.None;
					this.bg.SetPosition(0, 0);
					this.bg.SetSize(700, 72);
					this.bg.Anchors = Anchors.None;
					this.bg.Visible = true;
					this.title.SetPosition(0, 24);
					this.title.SetSize(700, 34);
					this.title.Anchors = Anchors.None;
					this.title.Visible = true;
					break;
				}
			}
			case LayoutOrientation.Vertical:
			{
				{
					this.SetSize(60, 660);
					this.Anchors = Anchors.None;
					this.bg.SetPosition(183, -63);
					this.bg.SetSize(200, 200);
					this.bg.Anchors = Anchors.Top|Anchors.Height|Anchors.Left|Anchors.Width;
					this.bg.Visible = true;
					this.title.SetPosition(345, 238);
					this.title.SetSize(214, 36);
					this.title.Anchors = Anchors.Top|Anchors.Height|Anchors.Left|Anchors.Width;
					this.title.Visible = true;
					break;
				}
			}
			}
			
			_currentLayoutOrientation = orientation;
		}

		public void UpdateLanguage()
		{
			// Call again after the UI language changes, so the caption is refreshed from the
			// string table.
			title.Text = UIStringTable.Get(UIStringID.No_Books);
		}

		public void InitializeDefaultEffect()
		{
			switch (_currentLayoutOrientation)
			{
			case LayoutOrientation.Horizontal:
			{
				break;
			}
			case LayoutOrientation.Vertical:
			{
				break;
			}
			}
		}
		
		public void StartDefaultEffect()
		{
			switch (_currentLayoutOrientation)
			{
			case LayoutOrientation.Horizontal:
			{
				break;
			}
			case LayoutOrientation.Vertical:
			{
				break;
			}
			}
		}
		
		public NoBooksTip() : base()
		{
			InitializeWidget();
			// Overrides the 22-point bold system font that InitializeWidget assigned.
			title.Font = GlobalSetting.NoBooksFont;
		}
	}
}
