using System;
using Sce.Pss.Core;
using Sce.Pss.Core.Graphics;
using Sce.Pss.HighLevel.UI;

namespace ComicGo
{
	public partial class Helps : Scene
	{
		private ImageBox bg;
		private Sce.Pss.HighLevel.UI.PagePanel pagePanel;
		private Button close_;
		private ImageBox tips;

		//接收布局变更事件的字段！！
		private LayoutOrientation _currentLayoutOrientation;
		private bool LanguageChinese;
		private AnimationButton close;

		private void InitializeWidget()
		{
			this.InitializeWidget(LayoutOrientation.Horizontal);
		}

		private void InitializeWidget(LayoutOrientation orientation)
		{
			// Note!! The initialization order below is important.
			// Constructor, Instantiation, Name setting, then Others.
			#region Constructors and Instantiations
			bg = new ImageBox();
			bg.Name = "bg";
			pagePanel = new PagePanel();
			pagePanel.Name = "pagePanel";
			close_ = new Button();
			close_.Name = "close_";
			tips = new ImageBox();
			tips.Name = "tips";
			#endregion

			#region Initialize Images and other things referenced by this widgets.
			bg.Image = new ImageAsset("/Application/assets/Help/HelpBG.png");
			close_.Style = ButtonStyle.Custom;
			CustomButtonImageSettings image = new CustomButtonImageSettings();
			image.BackgroundNormalImage = new ImageAsset("/Application/assets/Help/HelpClose_1.png");
			image.BackgroundPressedImage = new ImageAsset("/Application/assets/Help/HelpClose_2.png");
			image.BackgroundDisabledImage = new ImageAsset("/Application/assets/Help/HelpClose_1.png");
			image.BackgroundNinePatchMargin = new NinePatchMargin(1, 1, 1, 1);
			close_.CustomImage = image;
			#endregion
			
			#region RootWidget Children Setting
			this.RootWidget.AddChildLast(bg);
			this.RootWidget.AddChildLast(pagePanel);
			this.RootWidget.AddChildLast(close_);
			this.RootWidget.AddChildLast(tips);
			#endregion

			// Register PushTransition to this scene for animation.
			// Old scene will go to left, new scene will come from right.
			this.Transition = new PushTransition();

			// Register Events
			this.Showing += new EventHandler(onShowing);
			this.Shown += new EventHandler(onShown);
		
			this.SetWidgetLayout(orientation);
			this.UpdateLanguage();
		}
		
		public void SetWidgetLayout(LayoutOrientation orientation)
		{
			switch (orientation)
			{
				case LayoutOrientation.Vertical:
				{
					// Design Size adjustment.
					this.DesignWidth = 544.0f;
					this.DesignHeight = 960.0f;
					// Layout Impression based on Design Size.
					bg.SetPosition(0.0f, 0.0f);
					bg.SetSize(200.0f, 200.0f);
					bg.Anchors = Anchors.Top | Anchors.Height | Anchors.Left | Anchors.Width;
					bg.Visible = true;
					pagePanel.SetPosition(0.0f, 0.0f);
					pagePanel.SetSize(100.0f, 50.0f);
					pagePanel.Anchors = Anchors.Top | Anchors.Height | Anchors.Left | Anchors.Width;
					pagePanel.Visible = true;
					close_.SetPosition(-29.0f, 14.0f);
					close_.SetSize(214.0f, 56.0f);
					close_.Anchors = Anchors.Top | Anchors.Height | Anchors.Left | Anchors.Width;
					close_.Visible = true;
					tips.SetPosition(587.0f, 108.0f);
					tips.SetSize(200.0f, 200.0f);
					tips.Anchors = Anchors.Top | Anchors.Height | Anchors.Left | Anchors.Width;
					tips.Visible = true;
				}
				break;
				default:
				{
					// Design Size adjustment.
					this.DesignWidth = 960.0f;
					this.DesignHeight = 544.0f;
					// Layout Impression based on Design Size.
					bg.SetPosition(0.0f, 0.0f);
					bg.SetSize(960.0f, 544.0f);
					bg.Anchors = Anchors.Top | Anchors.Height | Anchors.Left | Anchors.Width;
					bg.Visible = true;
					pagePanel.SetPosition(0.0f, 0.0f);
					pagePanel.SetSize(960.0f, 544.0f);
					pagePanel.Anchors = Anchors.Top | Anchors.Height | Anchors.Left | Anchors.Width;
					pagePanel.Visible = true;
					close_.SetPosition(0.0f, 0.0f);
					close_.SetSize(150.0f, 100.0f);
					close_.Anchors = Anchors.Top | Anchors.Height | Anchors.Left | Anchors.Width;
					close_.Visible = true;
					tips.SetPosition(663.0f, 467.0f);
					tips.SetSize(297.0f, 72.0f);
					tips.Anchors = Anchors.Top | Anchors.Height | Anchors.Left | Anchors.Width;
					tips.Visible = false;
				}
				break;
			}
			_currentLayoutOrientation = orientation;
		}
		
		/// <summary>
		/// Sets localized text for each language just before the Scene is opened.
		/// </summary>
		public void UpdateLanguage()
		{
			this.Title = "Helps";
		}
		
		private void onShowing(object sender, EventArgs e)
		{
			switch (_currentLayoutOrientation)
			{
				case LayoutOrientation.Vertical:
				{
					close_.Visible = false;
				}
				break;
				default:
				{
					close_.Visible = false;
				}
				break;
			}
		}
		private void onShown(object sender, EventArgs e)
		{
			switch (_currentLayoutOrientation)
			{
				case LayoutOrientation.Vertical:
				{
					FadeInEffect effect = new FadeInEffect();
					effect.Widget = close_;
					effect.Start();
				}
				break;
				default:
				{
					FadeInEffect effect = new FadeInEffect();
					effect.Widget = close_;
					effect.Start();
				}
				break;
			}
		}
	}
}
