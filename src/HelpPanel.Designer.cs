using Sce.Pss.Core;
using Sce.Pss.Core.Graphics;
using Sce.Pss.HighLevel.UI;

namespace ComicGo
{
	public partial class HelpPanel : Panel
	{
		private ImageBox bg;

		//接收布局变更事件的字段！！
		private LayoutOrientation _currentLayoutOrientation;
		private string filepath;

		private void InitializeWidget()
		{
			this.InitializeWidget(LayoutOrientation.Horizontal);
		}

		private void InitializeWidget(LayoutOrientation orientation)
		{
			// Note!! The initialization order below is important.
			// Constructor, Instantiation, Name setting, then Others.
			#region Constructors and Instantiations
			bg = new Sce.Pss.HighLevel.UI.ImageBox();
			bg.Name = "bg";
			#endregion

			#region Initialize Images and other things referenced by this widgets.
			this.BackgroundColor = new UIColor(0.6f, 0.6f, 0.6f, 0.0f);
			#endregion
			
			#region Setting up variables of widgets.
			this.Clip = true;
			this.AddChildLast(bg);
			#endregion
		
			this.SetWidgetLayout(orientation);
			this.UpdateLanguage();
		}
		
		/// <summary>
		/// Changes the position and size of each widget when the layout state is changed.
		/// This is also called after the widgets are created to do their initial layout.
		/// </summary>
		public void SetWidgetLayout(LayoutOrientation orientation)
		{
			switch (orientation)
			{
				case LayoutOrientation.Vertical:
				{
					this.SetSize(544.0f, 960.0f);
					this.Anchors = Anchors.None;
					// Layout Impression based on Design Size.
					bg.SetPosition(0.0f, 0.0f);
					bg.SetSize(200.0f, 200.0f);
					bg.Anchors = Anchors.Top | Anchors.Height | Anchors.Left | Anchors.Width;
					bg.Visible = true;
				}
				break;
				default:
				{
					this.SetSize(960.0f, 544.0f);
					this.Anchors = Anchors.None;
					// Layout Impression based on Design Size.
					bg.SetPosition(0.0f, 0.0f);
					bg.SetSize(960.0f, 544.0f);
					bg.Anchors = Anchors.Top | Anchors.Height | Anchors.Left | Anchors.Width;
					bg.Visible = true;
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
		}

		/// <summary>
		/// Initializes actions on effects attached to the way of changing scene.
		/// </summary>
		public void InitializeDefaultEffect()
		{
			switch (_currentLayoutOrientation)
			{
				case LayoutOrientation.Vertical:
				{
				}
				break;
				default:
				{
				}
				break;
			}
		}
		
		/// <summary>
		/// Starts the default effect.
		/// </summary>
		public void StartDefaultEffect()
		{
			switch (_currentLayoutOrientation)
			{
				case LayoutOrientation.Vertical:
				{
				}
				break;
				default:
				{
				}
				break;
			}
		}
		
		public ImageBox BG 
		{
			get { return bg; }
		}
	}
}
