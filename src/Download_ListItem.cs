/*
 * A row widget for a download list. It builds its children in code, then the constructor wraps the
 * four raw buttons in AnimationButton instances and routes their touches to handlers that queue or
 * cancel the row. Assigning State drives everything else: changeState shows or hides the buttons,
 * switches the progress bar style, rewrites the info line through changeInfo, and the setter
 * mirrors the new state into the current DownloadFiles scene's listItem entry at this row's Index.
 * Progress reaching 1.0 switches the row to Success by itself. Clone and both Copy overloads move
 * the row's data across and assign State last, so the final button layout and info prefix match
 * the copied state.
 */
using System;
using Sce.Pss.Core;
using Sce.Pss.Core.Imaging;
using Sce.Pss.HighLevel.UI;

namespace ComicGo
{
	public class Download_ListItem : ListPanelItem
	{
		ImageBox selectedBg;
		
		ProgressBar progress;
		
		Label info;
		Label title;
		
		Button button_;
		
		Button retry_;
		Button cancel_;
		Button download_;
		
		/// <summary>
		/// Remembered by SetWidgetLayout; the parameterless InitializeWidget and both effect
		/// methods read it, and it starts as Horizontal.
		/// </summary>
		LayoutOrientation _currentLayoutOrientation = LayoutOrientation.Horizontal;
		
		void InitializeWidget ()
		{
			InitializeWidget(_currentLayoutOrientation);
		}
		
		/// <summary>
		/// Creates and styles every child, appends them in a fixed order, then applies the layout
		/// and the default texts. The full-row button_ is appended after the background, progress
		/// bar and labels, and retry_, cancel_ and download_ come after button_.
		/// </summary>
		void InitializeWidget (LayoutOrientation orientation)
		{
			this.selectedBg = new ImageBox();
			this.selectedBg.Name = "selectedBg";
			
			this.progress = new ProgressBar();
			this.progress.Name = "progress";
			
			this.info = new Label();
			this.info.Name = "info";
			
			this.title = new Label();
			this.title.Name = "title";
			
			this.button_ = new Button();
			this.button_.Name = "button_";
			
			this.retry_ = new Button();
			this.retry_.Name = "retry_";
			
			this.cancel_ = new Button();
			this.cancel_.Name = "cancel_";
			
			this.download_ = new Button();
			this.download_.Name = "download_";
			
			this.selectedBg.Image = new ImageAsset("/Application/assets/BL_List_1.png");
			this.selectedBg.ImageScaleType = ImageScaleType.NinePatch;
			this.selectedBg.NinePatchMargin = new NinePatchMargin(0, 40, 0, 40);
			
			this.progress.Style = ProgressBarStyle.Animation;
			
			// An alpha of about one half draws the info line dimmer than the fully opaque title.
			this.info.TextColor = new UIColor(1.0f, 1.0f, 1.0f, 0.498039246f);
			this.info.Font = new Font(FontAlias.System, 16, FontStyle.Regular);
			this.info.LineBreak = LineBreak.Character;
			
			this.title.TextColor = new UIColor(1.0f, 1.0f, 1.0f, 1.0f);
			this.title.Font = new Font(FontAlias.System, 26, FontStyle.Bold);
			this.title.LineBreak = LineBreak.Character;
			
			this.button_.TextColor = new UIColor(0.0f, 0.0f, 0.0f, 1.0f);
			this.button_.TextFont = new Font(FontAlias.System, 25, FontStyle.Regular);
			this.button_.Style = ButtonStyle.Custom;
			CustomButtonImageSettings button_CustomImageSettings = new CustomButtonImageSettings();
			button_CustomImageSettings.BackgroundNormalImage = new ImageAsset("/Application/assets/blank.png");
			button_CustomImageSettings.BackgroundPressedImage = new ImageAsset("/Application/assets/BL_List_2.png");
			// Retry and cancel have no disabled image, while download reuses its normal image when
			// disabled (see below), which matters because the Success state shows download
			// disabled.
			button_CustomImageSettings.BackgroundDisabledImage = null;
			button_CustomImageSettings.BackgroundNinePatchMargin = new NinePatchMargin(400, 40, 400, 40);
			this.button_.CustomImage = button_CustomImageSettings;
			
			this.retry_.TextColor = new UIColor(1.0f, 1.0f ,1.0f ,1.0f);
			this.retry_.TextFont = new Font(FontAlias.System, 24, FontStyle.Regular);
			this.retry_.Style = ButtonStyle.Custom;
			CustomButtonImageSettings retry_CustomImageSettings = new CustomButtonImageSettings();
			retry_CustomImageSettings.BackgroundNormalImage = new ImageAsset("/Application/assets/RedButton_1.png");
			retry_CustomImageSettings.BackgroundPressedImage = new ImageAsset("/Application/assets/RedButton_2.png");
			retry_CustomImageSettings.BackgroundDisabledImage = null;
			retry_CustomImageSettings.BackgroundNinePatchMargin = new NinePatchMargin(40, 22, 40, 22);
			this.retry_.CustomImage = retry_CustomImageSettings;
			
			this.cancel_.TextColor = new UIColor(1.0f, 1.0f, 1.0f, 1.0f);
			this.cancel_.TextFont = new Font(FontAlias.System, 24, FontStyle.Regular);
			this.cancel_.Style = ButtonStyle.Custom;
			CustomButtonImageSettings cancel_CustomImageSettings = new CustomButtonImageSettings();
			cancel_CustomImageSettings.BackgroundNormalImage = new ImageAsset("/Application/assets/RedButton_1.png");
			cancel_CustomImageSettings.BackgroundPressedImage = new ImageAsset("/Application/assets/RedButton_2.png");
			cancel_CustomImageSettings.BackgroundDisabledImage = null;
			cancel_CustomImageSettings.BackgroundNinePatchMargin = new NinePatchMargin(40, 22, 40, 22);
			this.cancel_.CustomImage = cancel_CustomImageSettings;
			
			this.download_.TextColor = new UIColor(1.0f, 1.0f, 1.0f, 1.0f);
			this.download_.TextFont = new Font(FontAlias.System, 24, FontStyle.Regular);
			this.download_.Style = ButtonStyle.Custom;
			CustomButtonImageSettings download_CustomImageSettings = new CustomButtonImageSettings();
			download_CustomImageSettings.BackgroundNormalImage = new ImageAsset("/Application/assets/Button_1.png");
			download_CustomImageSettings.BackgroundPressedImage = new ImageAsset("/Application/assets/Button_2.png");
			// changeState leaves download visible but disabled in Success, so this image plus the
			// 0.6 alpha set there is what the user sees.
			download_CustomImageSettings.BackgroundDisabledImage = new ImageAsset("/Application/assets/Button_1.png");
			download_CustomImageSettings.BackgroundNinePatchMargin = new NinePatchMargin(40, 22, 40, 22);
			this.download_.CustomImage = download_CustomImageSettings;
			
			this.BackgroundColor = new UIColor(0.0f, 0.0f, 0.0f, 0.0f);
			this.AddChildLast(this.selectedBg);
			this.AddChildLast(this.progress);
			this.AddChildLast(this.info);
			this.AddChildLast(this.title);
			this.AddChildLast(this.button_);
			this.AddChildLast(this.retry_);
			this.AddChildLast(this.cancel_);
			this.AddChildLast(this.download_);
			
			// Layout comes before UpdateLanguage, and the placeholder texts set there stay until
			// the Title and Info setters replace them.
			SetWidgetLayout(orientation);
			UpdateLanguage();
		}
		
		/// <summary>
		/// Any orientation other than Vertical takes the horizontal branch. In the horizontal row
		/// the background and button_ both cover the whole 960x90 area, and retry_, cancel_ and
		/// download_ share one 152x60 slot at (787, 25), so only one of them should be visible at a
		/// time. changeState enforces this later on the wrapper buttons.
		/// </summary>
		public void SetWidgetLayout(LayoutOrientation orientation)
		{
			switch(orientation) {
			
			case LayoutOrientation.Vertical:
				//-- Vertical --
				this.SetSize(80.0f, 960.0f);
				this.Anchors = Anchors.None;
				
				this.selectedBg.SetPosition(247.0f, -132.0f);
				this.selectedBg.SetSize(200.0f, 200.0f);
				this.selectedBg.Anchors = Anchors.Top | Anchors.Height | Anchors.Left | Anchors.Width;
				this.selectedBg.Visible = true;
				
				this.progress.SetPosition(543.0f, 52.0f);
				this.progress.SetSize(362.0f, 16.0f);
				this.progress.Anchors = Anchors.Top | Anchors.Height | Anchors.Left | Anchors.Width;
				this.progress.Visible = true;
				
				this.info.SetPosition(121.0f, 47.0f);
				this.info.SetSize(214.0f, 36.0f);
				this.info.Anchors = Anchors.Top | Anchors.Height | Anchors.Left | Anchors.Width;
				this.info.Visible = true;
				
				this.title.SetPosition(115.0f, 11.0f);
				this.title.SetSize(214.0f, 36.0f);
				this.title.Anchors = Anchors.Top | Anchors.Height | Anchors.Left | Anchors.Width;
				this.title.Visible = true;
				
				this.button_.SetPosition(345.0f, 0.0f);
				this.button_.SetSize(214.0f, 56.0f);
				this.button_.Anchors = Anchors.Top | Anchors.Height | Anchors.Left | Anchors.Width;
				this.button_.Visible = true;
				
				this.retry_.SetPosition(713.0f, 12.0f);
				this.retry_.SetSize(214.0f, 56.0f);
				this.retry_.Anchors = Anchors.Top | Anchors.Height | Anchors.Left | Anchors.Width;
				this.retry_.Visible = true;
				
				this.cancel_.SetPosition(713.0f, 12.0f);
				this.cancel_.SetSize(214.0f, 56.0f);
				this.cancel_.Anchors = Anchors.Top | Anchors.Height | Anchors.Left | Anchors.Width;
				this.cancel_.Visible = true;
				
				this.download_.SetPosition(713.0f, 12.0f);
				this.download_.SetSize(214.0f, 56.0f);
				this.download_.Anchors = Anchors.Top | Anchors.Height | Anchors.Left | Anchors.Width;
				this.download_.Visible = true;
				
				break;
			
			default:
				//-- Horizontal --
				this.SetSize(960.0f, 90.0f);
				this.Anchors = Anchors.None;
				
				this.selectedBg.SetPosition(0.0f, 0.0f);
				this.selectedBg.SetSize(960.0f, 90.0f);
				this.selectedBg.Anchors = Anchors.Top | Anchors.Height | Anchors.Left | Anchors.Width;
				this.selectedBg.Visible = true;
				
				this.progress.SetPosition(791.0f, 11.0f);
				this.progress.SetSize(143.0f, 22.0f);
				this.progress.Anchors = Anchors.Top | Anchors.Height | Anchors.Left | Anchors.Width;
				this.progress.Visible = true;
				
				this.info.SetPosition(20.0f, 9.0f);
				this.info.SetSize(760.0f, 24.0f);
				this.info.Anchors = Anchors.Top | Anchors.Height | Anchors.Left | Anchors.Width;
				this.info.Visible = true;
				
				this.title.SetPosition(20.0f, 35.0f);
				this.title.SetSize(760.0f, 32.0f);
				this.title.Anchors = Anchors.Top | Anchors.Height | Anchors.Left | Anchors.Width;
				this.title.Visible = true;
				
				this.button_.SetPosition(0.0f, 0.0f);
				this.button_.SetSize(960.0f, 90.0f);
				this.button_.Anchors = Anchors.Top | Anchors.Height | Anchors.Left | Anchors.Width;
				this.button_.Visible = true;
				
				this.retry_.SetPosition(787.0f, 25.0f);
				this.retry_.SetSize(152.0f, 60.0f);
				this.retry_.Anchors = Anchors.Height | Anchors.Right | Anchors.Width;
				this.retry_.Visible = false;
				
				this.cancel_.SetPosition(787.0f, 25.0f);
				this.cancel_.SetSize(152.0f, 60.0f);
				this.cancel_.Anchors = Anchors.Height | Anchors.Right | Anchors.Width;
				this.cancel_.Visible = false;
				
				this.download_.SetPosition(787.0f, 25.0f);
				this.download_.SetSize(152.0f, 60.0f);
				this.download_.Anchors = Anchors.Height | Anchors.Right | Anchors.Width;
				this.download_.Visible = true;
				
				break;
			
			}
			// Stored after the switch so later effect calls and the parameterless InitializeWidget
			// reuse this orientation.
			_currentLayoutOrientation = orientation;
		}
		
		public void UpdateLanguage ()
		{
			// Placeholder texts only: the Title setter and changeInfo overwrite these labels, and
			// the button captions come from the string table.
			info.Text = "info";
			title.Text = "label";
			retry_.Text = UIStringTable.Get(UIStringID.Retry);
			cancel_.Text = UIStringTable.Get(UIStringID.cancel);
			download_.Text = UIStringTable.Get(UIStringID.Download);
		}
		
		public void InitializeDefaultEffect ()
		{
			switch(_currentLayoutOrientation) {
			case LayoutOrientation.Vertical:
				break;
			default:
				break;
			}
		}
		
		public void StartDefaultEffect ()
		{
			switch(_currentLayoutOrientation) {
			case LayoutOrientation.Vertical:
				break;
			default:
				break;
			}
		}
		
		/// <summary>
		/// A no-argument factory returning ListPanelItem, producing a fresh row in the None state.
		/// </summary>
		public static ListPanelItem Creator()
		{
			return new Download_ListItem();
		}

		
		/// <summary>
		/// InitializeWidget must run first, because the fonts below replace the ones it set. Each
		/// raw button is then wrapped, the wrapper is appended, and the raw button is removed from
		/// the row, so the wrappers keep the same relative child order. State is assigned last
		/// because changeState dereferences the retry, cancel and download wrappers, which would
		/// still be null before this point.
		/// </summary>
		public Download_ListItem () : base ()
		{
			InitializeWidget();
			title.Font = GlobalSetting.DownloadListTitleFont;
			info.Font = GlobalSetting.DownloadListInfoFont;
			retry_.TextFont = GlobalSetting.ButtonFont;
			cancel_.TextFont = GlobalSetting.ButtonFont;
			download_.TextFont = GlobalSetting.ButtonFont;

			button = new AnimationButton(button_, true);
			AddChildLast(button);
			RemoveChild(button_);
			
			retry = new AnimationButton(retry_, true);
			AddChildLast(retry);
			RemoveChild(retry_);
			
			cancel = new AnimationButton(cancel_, true);
			AddChildLast(cancel);
			RemoveChild(cancel_);
			
			download = new AnimationButton(download_, true);
			AddChildLast(download);
			RemoveChild(download_);
			
			// The full-row button dispatches on the current state. Download and retry both queue
			// the row, and cancel cancels it.
			this.button.ButtonAction += ButtonAction;
			this.download.ButtonAction += DownloadAction;
			this.retry.ButtonAction += DownloadAction;
			this.cancel.ButtonAction += CancelAction;
			
			// None matches no case in changeState, so button visibility stays as the layout left
			// it. changeInfo then writes an empty prefix, two spaces and the null infoText, which
			// gives "  ".
			State = DownloadState.None;
		}
		
		//--------------
		// const & iner
		//--------------
		public enum DownloadState
		{
			/// <summary>
			/// None is the initial state, and neither changeState nor changeInfo has a case for it.
			/// </summary>
			None = 0,
			Normal,
			Queue,
			Downloading,
			Success,
			Failure,
			Cancel
		}
		/// <summary>
		/// The wrappers that replace the raw buttons after construction. All visibility, enabling
		/// and event handling go through these.
		/// </summary>
		AnimationButton button;
		AnimationButton retry;
		AnimationButton cancel;
		AnimationButton download;
		
		//--------------
		// property
		//--------------
		public AnimationButton Button 
		{
			get {
				return button; 
			}
		}
		
		public AnimationButton Retry 
		{
			get {
				return retry; 
			}
		}
		
		public AnimationButton Cancel 
		{
			get {
				return cancel; 
			}
		}
		
		public AnimationButton Download 
		{
			get {
				return download; 
			}
		}
		//-------------
		
		string downloadURL;
		public string DownloadURL
		{
			get { return downloadURL; }
			set { downloadURL = value; }
		}
		
		DownloadState state = DownloadState.None;
		/// <summary>
		/// The order matters: the value is stored first because changeState reads State, and only
		/// then is it mirrored into the scene. The bounds check accepts Index 0..Count-1; for
		/// example, with Count 3, Index 2 passes (3-1 &gt;= 2) and Index 3 is skipped. If the
		/// current scene is not a DownloadFiles, no mirroring happens.
		/// </summary>
		public DownloadState State {
			get {
				return state; 
			}
			set {
				state = value;
				changeState();
				DownloadFiles scene = UISystem.CurrentScene as DownloadFiles;
				if (scene != null && Index >= 0 && scene.listItem.Count -1 >= Index && scene.listItem[Index] != null) {
					scene.listItem[Index].State = value;
				}
			}
		}
		public string Title {
			get { return title.Text; }
			// Returns early on an equal value, so assigning the same title again does not touch
			// the label.
			set {
				if (title.Text == value) {
					return;
				}
				title.Text = value; }
		}
		string infoText;
		/// <summary>
		/// The getter returns the composed label text (state prefix, two spaces, raw text), while
		/// the setter stores only the raw text. Round-trips must therefore read InfoText, as Clone
		/// and Copy do.
		/// </summary>
		public string Info {
			get { return info.Text; }
			set {
				infoText = value;
				changeInfo();
				
			}
		}
		public string InfoText 
		{
			get {
				return infoText;
			}
		}
		public float Progress {
			get {
				return progress.Progress;
			}
			// The equality check means repeated assignments of 1.0 switch to Success only once.
			// Any value of 1.0 or more sets Success; for example, 0.5 -> 1.0 triggers changeState
			// and the Success info prefix.
			set {
				if (progress.Progress == value) {
					return;
				}
				progress.Progress = value;
				if (value >= 1.0f) {
					State = DownloadState.Success;
				}
			}
		}
		/// <summary>
		/// This class only stores the byte counts and copies them in Clone and Copy; nothing here
		/// derives Progress from them.
		/// </summary>
		long totalFileSize;
		public long TotalFileSize {
			get {
				return totalFileSize;
			}
			set {
				if(totalFileSize == value) {
					return;
				}
				totalFileSize = value;
			}
		}
		long currentDownloadSize;
		public long CurrentDownloadSize {
			get {
				return currentDownloadSize;
			}
			set {
				if(currentDownloadSize == value) {
					return;
				}
				currentDownloadSize = value;
			}
		}
		/// <summary>
		/// Builds the info line from the current State plus the raw infoText. For example,
		/// Downloading with infoText "3/10" gives the Downloading string, two spaces, then "3/10".
		/// None gives an empty prefix.
		/// </summary>
		void changeInfo()
		{
			string stateInfo = "";
			switch(State) {
			case DownloadState.Normal:
				stateInfo = UIStringTable.Get(UIStringID.Normal);
				break;
			case DownloadState.Queue:
				stateInfo = UIStringTable.Get(UIStringID.Queue);
				break;
			case DownloadState.Downloading:
				stateInfo = UIStringTable.Get(UIStringID.Downloading);
				break;
			case DownloadState.Success:
				stateInfo = UIStringTable.Get(UIStringID.Success);
				break;
			case DownloadState.Failure:
				stateInfo = UIStringTable.Get(UIStringID.Failure);
				break;
			case DownloadState.Cancel:
				stateInfo = UIStringTable.Get(UIStringID.Cancel);
				break;
			}
			info.Text = stateInfo +"  " + infoText;
		}
		
		/// <summary>
		/// Download's alpha is restored first because Success dims it to 0.6, and leaving Success
		/// would otherwise keep it dimmed. In each handled state exactly one or none of retry,
		/// cancel and download is visible. The progress bar animates only while Downloading.
		/// </summary>
		void changeState() 
		{
			if(download.Alpha < 1.0f) {
				download.Alpha = 1.0f;
			}
			switch(State) {
			case DownloadState.Normal:
				
				retry.Visible = false;
				retry.Enabled = false;
				
				cancel.Visible = false;
				cancel.Enabled = false;
				
				download.Visible = true;
				download.Enabled = true;
				
				if(progress.Style != ProgressBarStyle.Normal) {
					progress.Style = ProgressBarStyle.Normal;
				}
				break;
			case DownloadState.Queue:
				
				retry.Visible = false;
				retry.Enabled = false;
				
				cancel.Visible = true;
				cancel.Enabled = true;
				
				download.Visible = false;
				download.Enabled = false;
				
				if(progress.Style != ProgressBarStyle.Normal) {
					progress.Style = ProgressBarStyle.Normal;
				}
				
				break;
			case DownloadState.Downloading:
				
				retry.Visible = false;
				retry.Enabled = false;
				
				cancel.Visible = true;
				cancel.Enabled = true;
				
				download.Visible = false;
				download.Enabled = false;
				
				if(progress.Style != ProgressBarStyle.Animation) {
					progress.Style = ProgressBarStyle.Animation;
				}
				
				break;
			case DownloadState.Success:
				
				retry.Visible = false;
				retry.Enabled = false;
				
				cancel.Visible = false;
				cancel.Enabled = false;
				
				download.Visible = true;
				download.Enabled = false;
				// Visible but disabled and dimmed. The full-row button still reacts in this state
				// by showing the completion dialog.
				download.Alpha = 0.6f;
				
				if(progress.Style != ProgressBarStyle.Normal) {
					progress.Style = ProgressBarStyle.Normal;
				}
				
				break;
			case DownloadState.Failure:
				
				retry.Visible = true;
				retry.Enabled = true;
				
				cancel.Visible = false;
				cancel.Enabled = false;
				
				download.Visible = false;
				download.Enabled = false;
				
				if(progress.Style != ProgressBarStyle.Normal) {
					progress.Style = ProgressBarStyle.Normal;
				}
				
				break;
			case DownloadState.Cancel:

				retry.Visible = false;
				retry.Enabled = false;
				
				cancel.Visible = false;
				cancel.Enabled = false;
				
				download.Visible = true;
				download.Enabled = true;
				
				if(progress.Style != ProgressBarStyle.Normal) {
					progress.Style = ProgressBarStyle.Normal;
				}
				// Goes through the Progress setter. Zero is below 1.0, so this cannot re-enter
				// Success, and a cancelled row shows an empty bar.
				if(Progress > 0.0f) {
					Progress = 0.0f;
				}
				
				break;
			}
			// Run after the switch so the info prefix reflects the new state.
			changeInfo();
		}
		/// <summary>
		/// The whole-row tap: Normal, Failure and Cancel queue the row, Queue and Downloading
		/// cancel it, Success pops a dialog, and None does nothing.
		/// </summary>
		void ButtonAction(object sender, TouchEventArgs e)
		{
			switch(State) {
			case DownloadState.Normal:
				DownloadAction (sender, e);
				break;
			case DownloadState.Queue:
				CancelAction(sender, e);
				break;
			case DownloadState.Downloading:
				CancelAction(sender, e);
				break;
			case DownloadState.Success:
				PopDialog dialog = new PopDialog();
				dialog.Title.Text = UIStringTable.Get(UIStringID.File_Download_Success);
				dialog.Desc.Text = UIStringTable.Get(UIStringID.File_Download_Success_Desc);
				dialog.Hidden += new EventHandler(dialogHiddenEvent);
				dialog.Show();
				break;
			case DownloadState.Failure:
				DownloadAction(sender, e);
				break;
			case DownloadState.Cancel:
				DownloadAction(sender, e);
				break;
			}
			
		}
		/// <summary>
		/// This requires the current scene to be a DownloadFiles, because the cast throws
		/// otherwise, and Index to be inside scene.listItem. The State setter has already mirrored
		/// Queue, so the explicit copy repeats it. The scene moves from Stop to Queue only; any
		/// other scene state is left unchanged.
		/// </summary>
		void DownloadAction(object sender, TouchEventArgs e)
		{
			DownloadFiles scene = (DownloadFiles)UISystem.CurrentScene;
			
			State = DownloadState.Queue;
			if(scene.listItem[Index] != null) {
				scene.listItem[Index].State = State;
			}
			if(scene.State == DownloadFiles.DownloadState.Stop) {
				scene.State = DownloadFiles.DownloadState.Queue;
			}
		}
		/// <summary>
		/// The sender must be an AnimationButton whose parent is a Download_ListItem, which holds
		/// for the row and cancel wrappers wired in the constructor. The active download is
		/// cancelled only when the scene is in Queue and its current item has this row's Index.
		/// Setting Cancel already resets Progress to 0 when it was positive, so the Progress copied
		/// into listItem is 0 in that case.
		/// </summary>
		void CancelAction(object sender, TouchEventArgs e)
		{
			DownloadFiles scene = (DownloadFiles)UISystem.CurrentScene;
			AnimationButton item = (AnimationButton)sender;
			Download_ListItem listItem = (Download_ListItem)item.Parent;
			
			State = DownloadState.Cancel;
			if(scene.State == DownloadFiles.DownloadState.Queue) {
				if(scene.nowDownloadItem != null&& scene.nowDownloadItem.Index == listItem.Index) {
					scene.CancelDownload(scene.nowDownloadItem, DownloadState.Cancel);
				}
			
				if(scene.listItem[Index] != null) {
					scene.listItem[Index].Progress = Progress;
					scene.listItem[Index].State = State;
				}
			}
		}
		void dialogHiddenEvent(object sender, EventArgs eventArgs) 
		{
			//hiddenEvent is called timing hide (animation) started.
			//draw off and wait animation end, so do dispose otherside.
			var dialog = sender as Dialog;
			dialog.Dispose();
		}
		/// <summary>
		/// Info is set before State: Info's changeInfo first uses the new row's None prefix, then
		/// State rebuilds it with the real one. Progress also comes before State, so a full bar's
		/// automatic Success is overridden by the copied state. A copied Cancel state resets
		/// progress to 0. Orientation and Index are not carried over.
		/// </summary>
		public Download_ListItem Clone ()
		{
			Download_ListItem ret = new Download_ListItem();
			
			ret.Title = Title;
			ret.Info = InfoText;
			ret.Progress = Progress;
			ret.TotalFileSize = TotalFileSize;
			ret.CurrentDownloadSize = CurrentDownloadSize;
			ret.DownloadURL = DownloadURL;
			ret.State = State;
			
			return ret;
		}
		/// <summary>
		/// Same field order as Clone, reading from a Download_ListItemObject, so State's side
		/// effects run last and decide the final buttons, bar style and info prefix.
		/// </summary>
		public void Copy (Download_ListItemObject target)
		{
			this.Title = target.Title;
			this.Info = target.InfoText;
			this.Progress = target.Progress;
			this.TotalFileSize = target.TotalFileSize;
			this.	CurrentDownloadSize = target.CurrentDownloadSize;
			this.DownloadURL = target.DownloadURL;
			this.State = target.State;
		}
		/// <summary>
		/// Same as the other overload, but reads from another row. InfoText is used so the raw text
		/// is copied without the target's state prefix.
		/// </summary>
		public void Copy (Download_ListItem target)
		{
			this.Title = target.Title;
			this.Info = target.InfoText;
			this.Progress = target.Progress;
			this.TotalFileSize = target.TotalFileSize;
			this.	CurrentDownloadSize = target.CurrentDownloadSize;
			this.DownloadURL = target.DownloadURL;
			this.State = target.State;
		}
	}
}
