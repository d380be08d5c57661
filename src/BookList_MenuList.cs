/*
 * Builds the book list's pop-up menu: a nine-patch background with four stacked buttons for file
 * transfer, book management, help and about. InitializeWidget sets up plain Buttons and lays them
 * out. The constructor then wraps each one in an AnimationButton, removes the Button from the
 * panel and hooks the wrapper's ButtonAction to an action handler. Show and Hide each pair a fade
 * with a short slide, and each stops the opposite pair first; the panel only turns invisible when
 * the fade-out ends. Every action handler hides the menu first, then works on the current BookList
 * scene.
 */
using System;

using Sce.Pss.Core;
using Sce.Pss.Core.Graphics;
using Sce.Pss.Core.Input;
using Sce.Pss.Core.Imaging;
using Sce.Pss.HighLevel.UI;
using Sce.Pss.Core.Audio;

namespace ComicGo
{
	public class BookList_MenuList: Panel
	{
		private ImageBox bg;
		private Button transferFiles_;
		private Button manageFiles_;
		private Button help_;
		private Button about_;
		private LayoutOrientation _currentLayoutOrientation;
		
		/// <summary>
		/// Tracks a touch that began on the panel or bg: Down or Enter set Pressed, and Up or Leave
		/// set Normal. Up is only the start value, and Disabled is never assigned here.
		/// </summary>
		private enum ButtonState
		{
			Up,
			Normal,
			Pressed,
			Disabled
		}
		
		private ButtonState state = ButtonState.Up;
		
		/// <summary>
		/// All four effects act on the panel itself. The fades run 200 and the moves 100, so the
		/// slide is over halfway through the fade.
		/// </summary>
		private FadeInEffect effectIn;
		private FadeOutEffect effectOut;
		private MoveEffect menuEffectIn;
		private MoveEffect menuEffectOut;
		
		/// <summary>
		/// Wrappers built in the constructor from the Buttons above. These, not the Buttons, stay
		/// children of the panel and raise the action handlers.
		/// </summary>
		private AnimationButton transferFiles;
		private AnimationButton manageFiles;
		private AnimationButton help;
		private AnimationButton about;
		
		/// <summary>
		/// Played only when a tap on the panel or bg closes the menu, not on button actions.
		/// </summary>
		private SoundPlayer soundPlayer;
			
		/// <summary>
		/// The menu is always built in the horizontal layout; SetWidgetLayout can switch it
		/// afterwards.
		/// </summary>
		private void InitializeWidget()
		{
			this.InitializeWidget(LayoutOrientation.Horizontal);
		}
	
		private void InitializeWidget(LayoutOrientation orientation)
		{
			this.bg = new ImageBox();
			this.bg.Name = "bg";
			this.transferFiles_ = new Button();
			this.transferFiles_.Name = "transferFiles_";
			this.manageFiles_ = new Button();
			this.manageFiles_.Name = "manageFiles_";
			this.help_ = new Button();
			this.help_.Name = "help_";
			this.about_ = new Button();
			this.about_.Name = "about_";
			// 
			// bg
			// 
			this.bg.Image = new ImageAsset("/Application/assets/MenuListBg.png");
			// Nine-patch scaling keeps the margin borders at their size and stretches the middle,
			// so the same image fits the 378x262 frame of the horizontal layout.
			this.bg.ImageScaleType = ImageScaleType.NinePatch;
			this.bg.NinePatchMargin = new NinePatchMargin(90, 40, 110, 60);
			// 
			// transferFiles_
			// 
			this.transferFiles_.TextColor = new UIColor(1.0f, 1.0f, 1.0f, 1.0f);
			this.transferFiles_.TextFont = new Sce.Pss.Core.Imaging.Font(FontAlias.System, 28, FontStyle.Regular);
			this.transferFiles_.Style = ButtonStyle.Custom;
			// The stack uses the top image, the middle image twice, then the foot image, so the
			// four buttons look like one list.
			CustomButtonImageSettings transferFilesSettings = new CustomButtonImageSettings();
			transferFilesSettings.BackgroundNormalImage = new ImageAsset("/Application/assets/MenuListTop_1.png");
			transferFilesSettings.BackgroundPressedImage = new ImageAsset("/Application/assets/MenuListTop_2.png");
			transferFilesSettings.BackgroundDisabledImage = null;
			transferFilesSettings.BackgroundNinePatchMargin = new NinePatchMargin(20, 0, 20, 0);
			this.transferFiles_.CustomImage = transferFilesSettings;
			// 
			// manageFiles_
			// 
			this.manageFiles_.TextColor = new UIColor(1.0f, 1.0f, 1.0f, 1.0f);
			this.manageFiles_.TextFont = new Sce.Pss.Core.Imaging.Font(FontAlias.System, 28, FontStyle.Regular);
			this.manageFiles_.Style = ButtonStyle.Custom;
			CustomButtonImageSettings manageFilesSettings = new CustomButtonImageSettings();
			manageFilesSettings.BackgroundNormalImage = new ImageAsset("/Application/assets/MenuListMiddle_1.png");
			manageFilesSettings.BackgroundPressedImage = new ImageAsset("/Application/assets/MenuListMiddle_2.png");
			manageFilesSettings.BackgroundDisabledImage = null;
			manageFilesSettings.BackgroundNinePatchMargin = new NinePatchMargin(20, 0, 20, 0);
			this.manageFiles_.CustomImage = manageFilesSettings;
			// 
			// help_
			// 
			this.help_.TextColor = new UIColor(1.0f, 1.0f, 1.0f, 1.0f);
			this.help_.TextFont = new Sce.Pss.Core.Imaging.Font(FontAlias.System, 28, FontStyle.Regular);
			this.help_.Style = ButtonStyle.Custom;
			CustomButtonImageSettings helpSettings = new CustomButtonImageSettings();
			helpSettings.BackgroundNormalImage = new ImageAsset("/Application/assets/MenuListMiddle_1.png");
			helpSettings.BackgroundPressedImage = new ImageAsset("/Application/assets/MenuListMiddle_2.png");
			helpSettings.BackgroundDisabledImage = null;
			helpSettings.BackgroundNinePatchMargin = new NinePatchMargin(20, 0, 20, 0);
			this.help_.CustomImage = helpSettings;
			// 
			// about_
			// 
			this.about_.TextColor = new UIColor(1.0f, 1.0f, 1.0f, 1.0f);
			this.about_.TextFont = new Sce.Pss.Core.Imaging.Font(FontAlias.System, 28, FontStyle.Regular);
			this.about_.Style = ButtonStyle.Custom;
			CustomButtonImageSettings aboutSettings = new CustomButtonImageSettings();
			aboutSettings.BackgroundNormalImage = new ImageAsset("/Application/assets/MenuListFoot_1.png");
			aboutSettings.BackgroundPressedImage = new ImageAsset("/Application/assets/MenuListFoot_2.png");
			aboutSettings.BackgroundDisabledImage = null;
			aboutSettings.BackgroundNinePatchMargin = new NinePatchMargin(20, 0, 20, 0);
			this.about_.CustomImage = aboutSettings;
			// 
			// BookList_MenuList
			// 
			this.BackgroundColor = new UIColor(0.6f, 0.6f, 0.6f, 0.0f);
			// Children that reach past the panel's bounds are cut off, such as bg at y -39 in the
			// vertical layout.
			this.Clip = true;
			this.AddChildLast(this.bg);
			this.AddChildLast(this.transferFiles_);
			this.AddChildLast(this.manageFiles_);
			this.AddChildLast(this.help_);
			this.AddChildLast(this.about_);
			
			// Layout and labels are set here, before the constructor wraps the buttons.
			SetWidgetLayout(orientation);
			UpdateLanguage();
		}
		
		/// <summary>
		/// Any orientation other than Vertical gets the horizontal layout.
		/// </summary>
		public void SetWidgetLayout(LayoutOrientation orientation)
		{
			switch(orientation)
			{
			case LayoutOrientation.Vertical:
				// 
				// this
				// 
				this.SetSize(262.0f, 378.0f);
				this.Anchors = Anchors.None;
				// 
				// bg
				// 
				this.bg.SetPosition(55.0f, -39.0f);
				this.bg.SetSize(200.0f, 200.0f);
				this.bg.Anchors = Anchors.Top | Anchors.Height | Anchors.Left | Anchors.Width;
				this.bg.Visible = true;
				// 
				// transferFiles_
				// 
				this.transferFiles_.SetPosition(16.0f, 12.0f);
				this.transferFiles_.SetSize(214.0f, 56.0f);
				this.transferFiles_.Anchors = Anchors.Top | Anchors.Height | Anchors.Left | Anchors.Width;
				this.transferFiles_.Visible = true;
				// 
				// manageFiles_
				// 
				this.manageFiles_.SetPosition(16.0f, 12.0f);
				this.manageFiles_.SetSize(214.0f, 56.0f);
				this.manageFiles_.Anchors = Anchors.Top | Anchors.Height | Anchors.Left | Anchors.Width;
				this.manageFiles_.Visible = true;
				// 
				// help_
				// 
				this.help_.SetPosition(16.0f, 12.0f);
				this.help_.SetSize(214.0f, 56.0f);
				this.help_.Anchors = Anchors.Top | Anchors.Height | Anchors.Left | Anchors.Width;
				this.help_.Visible = true;
				// 
				// about_
				// 
				this.about_.SetPosition(16.0f, 12.0f);
				this.about_.SetSize(214.0f, 56.0f);
				this.about_.Anchors = Anchors.Top | Anchors.Height | Anchors.Left | Anchors.Width;
				this.about_.Visible = true;
				break;
			default:
				// 
				// this
				// 
				this.SetSize(960.0f, 544.0f);
				this.Anchors = Anchors.None;
				// 
				// bg
				// 
				this.bg.SetPosition(494.0f, 246.0f);
				this.bg.SetSize(378.0f, 262.0f);
				this.bg.Anchors = Anchors.Bottom | Anchors.Height | Anchors.Right | Anchors.Width;
				this.bg.Visible = true;
				// 
				// transferFiles_
				// 
				this.transferFiles_.SetPosition(504.0f, 256.0f);
				this.transferFiles_.SetSize(330.0f, 60.0f);
				this.transferFiles_.Anchors = Anchors.Bottom | Anchors.Height | Anchors.Right | Anchors.Width;
				this.transferFiles_.Visible = true;
				// 
				// manageFiles_
				// 
				this.manageFiles_.SetPosition(504.0f, 316.0f);
				this.manageFiles_.SetSize(330.0f, 60.0f);
				this.manageFiles_.Anchors = Anchors.Bottom | Anchors.Height | Anchors.Right | Anchors.Width;
				this.manageFiles_.Visible = true;
				// 
				// help_
				// 
				this.help_.SetPosition(504.0f, 376.0f);
				this.help_.SetSize(330.0f, 60.0f);
				this.help_.Anchors = Anchors.Bottom | Anchors.Height | Anchors.Right | Anchors.Width;
				this.help_.Visible = true;
				// 
				// about_
				// 
				this.about_.SetPosition(504.0f, 436.0f);
				this.about_.SetSize(330.0f, 60.0f);
				this.about_.Anchors = Anchors.Bottom | Anchors.Height | Anchors.Right | Anchors.Width;
				this.about_.Visible = true;
				break;
			}
			
			this._currentLayoutOrientation = orientation;
		}
		
		/// <summary>
		/// Labels the Buttons from the string table. Show sets the manage label again each time,
		/// from the scene's mode.
		/// </summary>
		public void UpdateLanguage()
		{
			transferFiles_.Text = UIStringTable.Get(UIStringID.File_Transfer);
			manageFiles_.Text = UIStringTable.Get(UIStringID.Book_Management);
			help_.Text = UIStringTable.Get(UIStringID.Help);
			about_.Text = UIStringTable.Get(UIStringID.About);
			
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
		/// The panel starts this far right and down of the spot Show slides it to.
		/// </summary>
		float moveX = 10.0f;
		float moveY = 16.0f;
		/// <summary>
		/// The panel stays hidden unless visible is true. Show is what runs the enter effects.
		/// </summary>
		public BookList_MenuList(bool visible = false)
		{
			this.Visible = visible;
			this.Anchors = Anchors.Bottom | Anchors.Height | Anchors.Right | Anchors.Width;
			
			InitializeWidget();
			// Each wrapper is built from its Button, and the Button is then removed from the
			// panel.
			transferFiles = new AnimationButton(transferFiles_, true);
			manageFiles = new AnimationButton(manageFiles_, true);
			help = new AnimationButton(help_, true);
			about = new AnimationButton(about_, true);
			
			this.AddChildLast(help);
			this.AddChildLast(about);
			this.AddChildLast(manageFiles);
			this.AddChildLast(transferFiles);
			
			this.RemoveChild(transferFiles_);
			this.RemoveChild(manageFiles_);
			this.RemoveChild(help_);
			this.RemoveChild(about_);
			
			transferFiles.TextFont = GlobalSetting.MenuFont;
			manageFiles.TextFont = GlobalSetting.MenuFont;
			help.TextFont = GlobalSetting.MenuFont;
			about.TextFont = GlobalSetting.MenuFont;
			
			transferFiles.HorizontalAlignment  = HorizontalAlignment.Left;
			manageFiles.HorizontalAlignment  = HorizontalAlignment.Left;
			help.HorizontalAlignment  = HorizontalAlignment.Left;
			about.HorizontalAlignment = HorizontalAlignment.Left;

			transferFiles.ButtonAction += new EventHandler<TouchEventArgs>(transferFilesAction);
			manageFiles.ButtonAction += new EventHandler<TouchEventArgs>(manageFilesAction);
			help.ButtonAction += new EventHandler<TouchEventArgs>(helpAction);
			about.ButtonAction += new EventHandler<TouchEventArgs>(aboutAction);
			// Touches on the panel and on bg both go to touchEventReceived, so a finished tap on
			// either one closes the menu.
			TouchEventReceived += new EventHandler<TouchEventArgs>(touchEventReceived);
			bg.TouchEventReceived += new EventHandler<TouchEventArgs>(touchEventReceived);
		
			// Example: if X and Y start at 0, they become 10 and 16 here. menuEffectIn then
			// targets (0,0), and menuEffectOut targets (20,32).
			this.X += moveX;
			this.Y += moveY;
		
			// The targets are fixed here as absolute positions, so Show always returns to the same
			// spot and Hide always leaves to the same one.
			menuEffectIn = new MoveEffect(this, 100.0f, this.X - moveX, this.Y - moveY, MoveEffectInterpolator.Acceleration);
			menuEffectOut = new MoveEffect(this, 100.0f, this.X + moveX, this.Y + moveY, MoveEffectInterpolator.Acceleration);
			effectIn = new FadeInEffect(this, 200.0f, FadeInEffectInterpolator.Linear);
			effectOut = new FadeOutEffect(this, 200.0f, FadeOutEffectInterpolator.Linear);
			// Only the end of the fade-out hides the panel. A fade-out that Show stops early
			// leaves the panel visible.
			effectOut.EffectStopped += new EventHandler<EventArgs>(this.effectOutStopped);
			
			// With this hook off, the panel does not take the buttons' touches, so presses on them
			// reach the wrappers.
			this.HookChildTouchEvent = false;
			soundPlayer = GlobalSetting.SoundOut.CreatePlayer();
		}
		
		private ButtonState State
		{
			get { return state; }
			set
			{
				if(state != value)
				{
					state = value;
				}
			}
		}
		
		private void effectOutStopped(object sender,EventArgs eventArgs)
		{
			this.Visible = false;	
		}
		
		void showingEvent(object sender, EventArgs eventArgs)
		{
			if(!this.Visible)
			{
				this.Visible = true;
			}
		}
		
		void hiddenEvent(object sender, EventArgs eventArgs)
		{
			this.Visible = false;
		}
	
		/// <summary>
		/// A touch closes the menu only when Up follows Down or Enter with no Leave in between.
		/// Dragging out first sets Normal, so the later Up does nothing. Down and Enter also stop a
		/// fade-in that is still running.
		/// </summary>
		void touchEventReceived(object sender,TouchEventArgs eventArgs)
		{
			var events = eventArgs.TouchEvents;
			var primaryTouchEvent = events.PrimaryTouchEvent;
			switch(primaryTouchEvent.Type)
			{
			case TouchEventType.Up:
				Console.WriteLine("TouchEventType.Up");
				Console.WriteLine("animationEffect");
				if(State == ButtonState.Pressed)
				{
					soundPlayer.Play();
					Hide();
				}
				State = ButtonState.Normal;
				break;
			case TouchEventType.Down:
				State = ButtonState.Pressed;
				if(effectIn.Playing)
				{
					effectIn.Stop();
				}
				Console.WriteLine("TouchEventType.Down");
				break;
			case TouchEventType.Enter:
				State = ButtonState.Pressed;
				if(effectIn.Playing)
				{
					effectIn.Stop();
				}
				Console.WriteLine("TouchEventType.Enter");
				break;
			case TouchEventType.Leave:
				State = ButtonState.Normal;
				Console.WriteLine("TouchEventType.Leave");
				break;
			}	
		}
		
		public void Show()
		{
			Console.WriteLine("Show()");
				
			// Throws InvalidCastException if the current scene is not a BookList. Each action
			// handler except aboutAction uses the same cast.
			BookList scene = (BookList)UISystem.CurrentScene;
			// The manage label follows the scene's management mode, which manageFilesAction flips.
			if(scene.StartManage)
			{
				manageFiles.Text = UIStringTable.Get(UIStringID.Quit_Book_Management);
			}
			else
			{
				manageFiles.Text = UIStringTable.Get(UIStringID.Book_Management);
			}
			// Made visible before the effects start, because the end of the last fade-out left it
			// invisible.
			this.Visible = true;
			// The out-effects are stopped first so they do not run against the in-effects; Hide
			// does the reverse.
			if(effectOut.Playing){effectOut.Stop();}
			if(menuEffectOut.Playing){menuEffectOut.Stop();}
			effectIn.Start();
			menuEffectIn.Start();
		}

		/// <summary>
		/// Returns at once. The panel turns invisible later, in effectOutStopped, when the fade-out
		/// ends.
		/// </summary>
		public void Hide()
		{
			if(effectIn.Playing){effectIn.Stop();}
			if(menuEffectIn.Playing){menuEffectIn.Stop();}
			effectOut.Start();
			menuEffectOut.Start();
		}
	
 		/// <summary>
 		/// The menu closes before the Busy check, so a tap while the scene is busy still hides the
 		/// menu but does nothing else.
 		/// </summary>
 		private void transferFilesAction(System.Object sender, TouchEventArgs e)
		{
			BookList scene = (BookList)UISystem.CurrentScene;
			
			AnimationButton animationButton = (AnimationButton)sender;
			BookList_MenuList menuList = (BookList_MenuList)animationButton.Parent;
			menuList.Hide();
			
			if(scene.Busy)
			{
				return;
			}
			
			DownloadFiles downloadFiles = new DownloadFiles();
			// The download scene slides in upward with an overshoot.
			downloadFiles.Transition = new SlideTransition()
				{
					Interpolator = SlideTransitionInterpolator.Overshoot,
					MoveDirection = FourWayDirection.Up
				};
			UISystem.SetScene(downloadFiles);
			// The static BookList.Dispose is called only after the new scene has been set.
			BookList.Dispose();
		}
		public void manageFilesAction(System.Object sender, TouchEventArgs e)
		{
			BookList scene = (BookList)UISystem.CurrentScene;
			
			AnimationButton animationButton = (AnimationButton)sender;
			BookList_MenuList menuList = (BookList_MenuList)animationButton.Parent;
			menuList.Hide();
			
			if(scene.Busy)
			{
				return;
			}
			
			// Flips management mode; the next Show relabels the manage button to match.
			scene.StartManage = !scene.StartManage;
		}
		public void helpAction(System.Object sender, TouchEventArgs e)
		{
			BookList scene = (BookList)UISystem.CurrentScene;
			
			AnimationButton animationButton = (AnimationButton)sender;
			BookList_MenuList menuList = (BookList_MenuList)animationButton.Parent;
			menuList.Hide();
			
			if(scene.Busy)
			{
				return;
			}
			
			// Unlike the download scene, the help scene is set with no transition.
			ComicGo.Helps helps = new Helps();
			UISystem.SetScene(helps);
			BookList.Dispose();
		}
		/// <summary>
		/// The only action with no Busy check, so the about dialog opens even while the scene is
		/// busy.
		/// </summary>
		public void aboutAction(System.Object sender, TouchEventArgs e)
		{
			AnimationButton animationButton = (AnimationButton)sender;
			BookList_MenuList menuList = (BookList_MenuList)animationButton.Parent;
			menuList.Hide();
			
			ComicGo.AboutWindow aboutWindow = new AboutWindow();
			// When the dialog is hidden, dialogHiddenEvent disposes it.
			aboutWindow.Hidden += new EventHandler(dialogHiddenEvent);
			aboutWindow.Show();
		}
		
		private void dialogHiddenEvent(object sender,EventArgs eventArgs)
		{
			Dialog window = sender as Dialog;
			window.Dispose();
			// After the dialog is disposed, License.png is dropped from the image cache and a
			// generation-0 collection is run.
			ImageAsset.UnloadFromCache("/Application/assets/License.png");
			GC.Collect(0);
		}
	}
}
