/*
 * Builds the book list's title bar: a background image with the logo at its left. In the
 * horizontal layout the bar is 960x54 and the logo takes its first 146x54. Any orientation other
 * than Vertical gets that layout. logoAction tracks a press in State and asks the current BookList
 * scene to switch theme on release.
 */
using System;

using Sce.Pss.HighLevel.UI;

namespace ComicGo
{
	public class BookList_TitleBar: Panel
	{
		private ImageBox bg;
		private ImageBox logo;
		private LayoutOrientation _currentLayoutOrientation;
		
		/// <summary>
		/// Only Up, Pressed and Normal are assigned here.
		/// </summary>
		public enum ButtonState
		{
			Up,
			Normal,
			Pressed,
			Disabled
		}
		
		private ButtonState state = ButtonState.Up;
		
		private void InitializeWidget()
		{
			this.InitializeWidget(LayoutOrientation.Horizontal);
		}
	
		private void InitializeWidget(LayoutOrientation orientation)
		{
			this.bg = new ImageBox();
			this.bg.Name = "bg";
			this.logo = new ImageBox();
			this.logo.Name = "logo";
			{
				// 
				// bg
				// 
				this.bg.Image = new ImageAsset("/Application/assets/BL_TitleBar.png");
				// 
				// logo
				// 
				this.logo.Image = new ImageAsset("/Application/assets/BL_Logo.png");
				// Center scaling draws the logo at its own size, centred in its box, rather than
				// stretched.
				this.logo.ImageScaleType = ImageScaleType.Center;
				// 
				// BookList_TitleBar
				// 
				this.BackgroundColor = new UIColor(0.6f, 0.6f, 0.6f, 0.0f);
				this.Clip = true;
				this.AddChildLast(this.bg);
				this.AddChildLast(this.logo);
			}
			
			SetWidgetLayout(orientation);
			UpdateLanguage();
		}
		
		public void SetWidgetLayout(LayoutOrientation orientation)
		{
			switch(orientation)
			{
			case LayoutOrientation.Vertical:
				// 
				// this
				// 
				this.SetSize(54.0f, 960.0f);
				this.Anchors = Anchors.None;
				// 
				// bg
				// 
				this.bg.SetPosition(421.0f, -105.0f);
				this.bg.SetSize(200.0f, 200.0f);
				this.bg.Anchors = Anchors.Top | Anchors.Height | Anchors.Left | Anchors.Width;
				this.bg.Visible = true;
				// 
				// logo
				// 
				this.logo.SetPosition(0.0f, 8.0f);
				this.logo.SetSize(200.0f, 200.0f);
				this.logo.Anchors = Anchors.Top | Anchors.Height | Anchors.Left | Anchors.Width;
				this.logo.Visible = true;
				break;
			default:
				// 
				// this
				// 
				this.SetSize(960.0f, 54.0f);
				this.Anchors = Anchors.None;
				// 
				// bg
				// 
				this.bg.SetPosition(0.0f, 0.0f);
				this.bg.SetSize(960.0f, 54.0f);
				this.bg.Anchors = Anchors.Top | Anchors.Height | Anchors.Left | Anchors.Width;
				this.bg.Visible = true;
				// 
				// logo
				// 
				this.logo.SetPosition(0.0f, 0.0f);
				this.logo.SetSize(146.0f, 54.0f);
				this.logo.Anchors = Anchors.Top | Anchors.Height | Anchors.Left | Anchors.Width;
				this.logo.Visible = true;
				break;
			}
			
			this._currentLayoutOrientation = orientation;
		}
		
		/// <summary>
		/// Empty, since the bar shows no text.
		/// </summary>
		public void UpdateLanguage()
		{
		}
		
		public void InitializeDefaultEffect()
		{
			switch(this._currentLayoutOrientation)
			{
			case LayoutOrientation.Vertical:
				break;
			default:
				break;
			}
		}
		
		public void StartDefaultEffect()
		{
			switch(this._currentLayoutOrientation)
			{
			case LayoutOrientation.Vertical:
				break;
			default:
				break;
			}
		}
		
		/// <summary>
		/// Always starts in the horizontal layout.
		/// </summary>
		public BookList_TitleBar()
		{
			InitializeWidget();
		}
		
		public ButtonState State
		{
			get { return state; }
			set
			{
				if(state == value) return;
				state = value;
			}
		}
		
		/// <summary>
		/// Calls SwitchTheme only when Up follows Down or Enter with no Leave in between. Unlike
		/// the menu, it resets State to Up after a release.
		/// </summary>
		private void logoAction(System.Object sender, TouchEventArgs eventArgs)
		{
			BookList scene = (BookList)UISystem.CurrentScene;
			
			var events = eventArgs.TouchEvents;
			var primaryTouchEvent = events.PrimaryTouchEvent;
			switch(primaryTouchEvent.Type)
			{
			case TouchEventType.Up:
				if(State == ButtonState.Pressed)
				{
					scene.SwitchTheme();
				}
				State = ButtonState.Up;
				break;
			case TouchEventType.Down:
				State = ButtonState.Pressed;
				break;
			case TouchEventType.Enter:
				State = ButtonState.Pressed;
				break;
			case TouchEventType.Leave:
				State = ButtonState.Normal;
				break;
			}
		}
	}
}
