/*
 * Shows the library screen: it lists the comic archives found in a storage folder, lets the user
 * open, delete or manage them, and switches background themes. Loading the list runs on a worker
 * thread. `UpdateFileList` raises the `Busy` flag and starts `RefreshFileList` asynchronously,
 * which rebuilds `FileList`, `SelectList` and `listItem` under `fileListLock`. `OnUpdate` takes
 * the same lock on the UI side to resize the list panel's section when the file count changes. It
 * also clears `Busy` with a dialog if the flag has been up for about 20 seconds. The list panel
 * then calls `ListItemUpdator` per visible row, which copies each `ComicFile`'s title, page
 * counts, size, dates and cover into the row widget.
 */
using System;

using ICSharpCode.SharpZipLib.Zip;

using Sce.Pss.Core;
using Sce.Pss.Core.Graphics;
using Sce.Pss.Core.Imaging;
using Sce.Pss.Core.Input;
using Sce.Pss.HighLevel.UI;
using	System.Collections.Generic;
using	System.IO;
using	System.Text.RegularExpressions;
using	System.Threading;


namespace ComicGo
{
	public class BookList : Scene
	{	
		
		// public variable in this class
		public List<ComicFile> FileList = new List<ComicFile>();
		
		// private variable in this class
		private List<ImageAsset> listCover = new List<ImageAsset>();
		/// <summary>
		/// Holds the row widget last bound to each index, sized to `FileList.Count` with nulls by
		/// `RefreshFileList` and filled in by `ListItemUpdator`. `Busy` also reads its count to
		/// decide whether touch may be re-enabled.
		/// </summary>
		private List<BookList_ListItem> listItem = new List<BookList_ListItem>();
		/// <summary>
		/// Set to the index of the most recent row passed to `ListItemUpdator`; -1 until the first
		/// row is bound.
		/// </summary>
		private int lastListItem = -1;//control image load from front to back 
		/// <summary>
		/// One flag per entry of `FileList`, reset to all false on each refresh and exposed through
		/// `SelectList`.
		/// </summary>
		private List<bool> selectList = new List<bool>();//Store ListItem isSelected
		private bool startManage = false;//ListItem CheckBox Visible
		//Increase busy lock for wait IO job
		private bool isBusy;
		/// <summary>
		/// Moment the busy state began, stored as a tick count wrapped in a `TimeSpan`, so
		/// `caclBusyTimeout` can subtract it from the current ticks.
		/// </summary>
		private TimeSpan busyTimer;//Create lock for File Information 
		private int busyTimeout = 20000;//20 seconds to timeout
		/// <summary>
		/// `RefreshFileList` swaps the three lists inside this lock, and `OnUpdate` reads
		/// `FileList` and runs the base update inside it too. Without it the panel could bind a row
		/// against a half-built list.
		/// </summary>
		private object fileListLock = new object();//FileList, SelectList & listItem are rebuilt on a worker thread


		
		// The following Widget is added by UI Builder.  You can change the
		// Name, Color, Position, Size, and some other settings in UI Builder.
		// If you find this comment after you edit the code in UI Builder,
		// this is because the code file is out of date and Editor.cs is
		// newly generated for the UI Builder.  Please follow these steps to
		// avoid the unexpected modification while you are editing the code
		// and using UI Builder at the same time. This tool does not provide
		// modification feature and will re-generate as is.
		//   1. Press Ctrl-S in the UI Builder tool window to generate the
		//   Editor.cs based on the timestamp in the scene asset file.
		//   2. Build and run application to see the change you made using
		//   UI Builder.
		//   3. After that, all modifications made to the code in this file
		//   will be lost when UI Builder opens the project next time because
		//   this code file will be generated based on scene asset content.
		#region Widget declarations
		private ImageBox Bg;
		private ListPanel listPanel;
		private	Button transferFiles	;
		private	Button manageFiles	;
		private	Button delete	;
		private	ScrollPanel TitleBar	;
		private	BusyIndicator busyBox	;
		private	Button menu_	;
		private	ScrollPanel noBooks	;
		#endregion
		

		// You can modify the layout by switching orientation at runtime.
		// You can set the default layout orientation in UISceneSetting.cs
		// (UI Builder will not replace UISceneSetting.cs). 
		private LayoutOrientation _currentLayoutOrientation;
		
		// You can open dialog from mainWindow or other objects.So,here define construction.
		private Processing	processingDialog	;
		private	DownloadFiles downloadWindow;
		private	PopDialog popDialog;
		private	PopError popError;//for uncompress
		private AnimationButton menu;//for menu
		private BookList_MenuList menuList;
		
		// You can modify this method to create different widget layout.
		// By default, it will create widget layout based on design size
		// and is decided by UI Builder setting. 
		private void InitializeWidget()
		{
			InitializeWidget(LayoutOrientation.Horizontal);
		}
		
		// position
		private void InitializeWidget(LayoutOrientation orientation)
		{	
			Bg = new ImageBox();
			Bg.Name = "Bg";
			listPanel = new ListPanel();
			listPanel.Name = "listPanel";
			transferFiles 	= new	Button	();	
			transferFiles.Name = "transferFiles";
			manageFiles 	= new	Button	();	
			manageFiles.Name = "manageFiles";
			delete 	= new	Button	();	
			delete.Name = "delete";
			TitleBar 	= new	ScrollPanel	();	
			TitleBar.Name = "TitleBar";
			busyBox 	= new	BusyIndicator	(true);	
			busyBox.Name = "busyBox";
			menu_ 	= new	Button	();	
			menu_.Name = "menu_";
			noBooks 	= new	ScrollPanel	();	
			noBooks.Name = "noBooks";

			Bg.Image = new ImageAsset ("/Application/assets/Bg.png");
			Bg.ImageScaleType = ImageScaleType.AspectOutside;
			
			listPanel.ScrollBarVisibility = ScrollBarVisibility.ScrollingVisible;
			listPanel.ShowSection = false;
			listPanel.SetListItemCreator (BookList_ListItem.Creator);
			
			transferFiles.TextColor = new	UIColor	(0.0f	,	0.0f	,	0.0f	,	1.0f	);
			transferFiles.TextFont = new	Font	(FontAlias.System	,	25	,	FontStyle.Regular	);
			manageFiles.TextColor = new	UIColor	(0.0f	,	0.0f	,	0.0f	,	1.0f	);
			manageFiles.TextFont = new	Font	(FontAlias.System	,	25	,	FontStyle.Regular	);
			delete.TextColor = new	UIColor	(0.0f	,	0.0f	,	0.0f	,	1.0f	);
			delete.TextFont = new	Font	(FontAlias.System	,	20	,	FontStyle.Regular	);
			TitleBar.HorizontalScroll = false;
			TitleBar.VerticalScroll = false;
			TitleBar.ScrollBarVisibility = ScrollBarVisibility.Invisible;
	
			TitleBar.PanelWidth = 960.0f	;
			TitleBar.PanelHeight = 54.0f	;
			TitleBar.PanelX = 0.0f	;
			TitleBar.PanelY = 0.0f	;
			
			TitleBar.AddChildLast (new BookList_TitleBar ());
			
			menu_.TextColor = new	UIColor	(0.0f	,	0.0f	,	0.0f	,	1.0f	);
			menu_.TextFont = new	Font	(FontAlias.System	,	25	,	FontStyle.Regular	);
			menu_.Style = ButtonStyle.Custom;
			CustomButtonImageSettings	menuImages	= new	CustomButtonImageSettings	();
			menuImages.BackgroundNormalImage = new ImageAsset	("/Application/assets/Menu_1.png")	;
			menuImages.BackgroundPressedImage = new ImageAsset	("/Application/assets/Menu_2.png")	;
			menuImages.BackgroundDisabledImage = null	;
			menuImages.BackgroundNinePatchMargin = new	NinePatchMargin	(0 , 0 , 0 , 0);
			menu_.CustomImage = menuImages;
			
			noBooks.HorizontalScroll = true;
			noBooks.VerticalScroll = true;
			noBooks.ScrollBarVisibility = ScrollBarVisibility.Invisible;
	
			noBooks.PanelWidth = 700.0f	;
			noBooks.PanelHeight = 72.0f	;
			noBooks.PanelX = 0.0f	;
			noBooks.PanelY = 0.0f	;
			
			noBooks.AddChildLast (new NoBooksTip ());
			
			base.RootWidget.AddChildLast (Bg);
			base.RootWidget.AddChildLast (listPanel);
			base.RootWidget.AddChildLast (transferFiles);
			base.RootWidget.AddChildLast (manageFiles);
			base.RootWidget.AddChildLast (delete);
			base.RootWidget.AddChildLast (TitleBar);
			base.RootWidget.AddChildLast (busyBox);
			base.RootWidget.AddChildLast (menu_);
			base.RootWidget.AddChildLast (noBooks);

			this.Transition = new CrossFadeTransition();
			
			this.Showing += new EventHandler(onShowing);
			this.Shown += new EventHandler(onShown);
			
			SetWidgetLayout(orientation);
			UpdateLanguage();
		}
		
		/// <summary>
		/// The vertical branch uses a 544x960 design size. The default branch is the 960x544
		/// landscape layout that `InitializeWidget` requests, and in it the transfer, manage and
		/// delete buttons and the busy indicator start hidden. Records the orientation so the
		/// showing and shown handlers can branch on it.
		/// </summary>
		public void SetWidgetLayout(LayoutOrientation orientation)
		{
			switch (orientation) {
				case LayoutOrientation.Vertical:
					// Application design size
					base.DesignWidth = 544.0f;
					base.DesignHeight = 960.0f;
					// Widget properties
					Bg.SetPosition(147.0f, -35.0f);
					Bg.SetSize(200.0f, 200.0f);
					Bg.Anchors = Anchors.Top | Anchors.Height | Anchors.Left | Anchors.Width;
					Bg.Visible = true;
					listPanel.SetPosition(52.0f, 96.0f);
					listPanel.SetSize(854.0f, 400.0f);
					listPanel.Anchors = Anchors.Top | Anchors.Height | Anchors.Left | Anchors.Width;
					listPanel.Visible = true;
					transferFiles.SetPosition(700.0f, 0.0f);
					transferFiles.SetSize(214.0f, 56.0f);
					transferFiles.Anchors = Anchors.Top | Anchors.Height | Anchors.Left | Anchors.Width;
					transferFiles.Visible = true;
					manageFiles.SetPosition(700.0f, 0.0f);
					manageFiles.SetSize(214.0f, 56.0f);
					manageFiles.Anchors = Anchors.Top | Anchors.Height | Anchors.Left | Anchors.Width;
					manageFiles.Visible = true;
					delete.SetPosition(700.0f, 0.0f);
					delete.SetSize(214.0f, 56.0f);
					delete.Anchors = Anchors.Top | Anchors.Height | Anchors.Left | Anchors.Width;
					delete.Visible = true;
					TitleBar.SetPosition(278.0f, 117.0f);
					TitleBar.SetSize(100.0f, 50.0f);
					TitleBar.Anchors = Anchors.Top | Anchors.Height | Anchors.Left | Anchors.Width;
					TitleBar.Visible = true;
					busyBox.SetPosition(442.0f, 238.0f);
					busyBox.SetSize(48.0f, 48.0f);
					busyBox.Anchors = Anchors.Top | Anchors.Height | Anchors.Left | Anchors.Width;
					busyBox.Visible = true;
					menu_.SetPosition(687.0f, 418.0f);
					menu_.SetSize(214.0f, 56.0f);
					menu_.Anchors = Anchors.Top | Anchors.Height | Anchors.Left | Anchors.Width;
					menu_.Visible = true;
					noBooks.SetPosition(275.0f, 334.0f);
					noBooks.SetSize(100.0f, 50.0f);
					noBooks.Anchors = Anchors.Top | Anchors.Height | Anchors.Left | Anchors.Width;
					noBooks.Visible = true;
					break;
				default:
					// Application design size
					base.DesignWidth = 960.0f;
					base.DesignHeight = 544.0f;
					// Widget properties
					Bg.SetPosition(0.0f, 0.0f);
					Bg.SetSize(960.0f, 544.0f);
					Bg.Anchors = Anchors.Bottom | Anchors.Height | Anchors.Right | Anchors.Width;
					Bg.Visible = true;
					listPanel.SetPosition(0.0f, 51.0f);
					listPanel.SetSize(960.0f, 493.0f);
					listPanel.Anchors = Anchors.Top | Anchors.Height | Anchors.Width;
					listPanel.Visible = true;
					transferFiles.SetPosition(820.0f, 11.0f);
					transferFiles.SetSize(130.0f, 56.0f);
					transferFiles.Anchors = Anchors.Top | Anchors.Height | Anchors.Right | Anchors.Width;
					transferFiles.Visible = false;
					manageFiles.SetPosition(677.0f, 11.0f);
					manageFiles.SetSize(130.0f, 56.0f);
					manageFiles.Anchors = Anchors.Top | Anchors.Height | Anchors.Right | Anchors.Width;
					manageFiles.Visible = false;
					delete.SetPosition(569.0f, 11.0f);
					delete.SetSize(86.0f, 56.0f);
					delete.Anchors = Anchors.Top | Anchors.Height | Anchors.Right | Anchors.Width;
					delete.Visible = false;
					TitleBar.SetPosition(0.0f, 0.0f);
					TitleBar.SetSize(960.0f, 54.0f);
					TitleBar.Anchors = Anchors.Top | Anchors.Height | Anchors.Left | Anchors.Width;
					TitleBar.Visible = true;
					busyBox.SetPosition(442.0f, 238.0f);
					busyBox.SetSize(48.0f, 48.0f);
					busyBox.Anchors = Anchors.Top | Anchors.Height | Anchors.Left | Anchors.Width;
					busyBox.Visible = false;
					menu_.SetPosition(868.0f, 462.0f);
					menu_.SetSize(92.0f, 82.0f);
					menu_.Anchors = Anchors.Top | Anchors.Height | Anchors.Left | Anchors.Width;
					menu_.Visible = true;
					noBooks.SetPosition(130.0f, 211.0f);
					noBooks.SetSize(700.0f, 72.0f);
					noBooks.Anchors = Anchors.Top | Anchors.Height | Anchors.Left | Anchors.Width;
					noBooks.Visible = true;
					break;
			}
			_currentLayoutOrientation = orientation;
		}

		public void UpdateLanguage()
		{
			transferFiles.Text = "Transfer";
			manageFiles.Text = "Manage";
			delete.Text = "Delete";
			this.Title = "BookList";
		}

		// Event handler of Scene when you use default scene setting
		// (UISceneSetting.cs).
		private void onShowing(object sender, EventArgs e)
		{
			// Both branches hide the no-books tip so that `onShown` can fade it back in after the
			// transition.
			switch (_currentLayoutOrientation) {
				case LayoutOrientation.Vertical:
				noBooks.Visible = false;
					break;
				
				default:
				noBooks.Visible = false;
					break;
			}
		}

		private void onShown(object sender, EventArgs e)
		{
			switch (_currentLayoutOrientation) {
				case LayoutOrientation.Vertical:
					FadeInEffect fadeInEffect = new FadeInEffect();
					fadeInEffect.Widget = noBooks;
					fadeInEffect.Start();
					break;
				
				default:
					FadeInEffect fadeInEffect1 = new FadeInEffect();
					fadeInEffect1.Widget = noBooks;
					fadeInEffect1.Start();
					break;
			}
		}
		
		#region Busy Lock
		
		/// <summary>
		/// Turning busy on restarts the timeout clock, shows the indicator and blocks touches on
		/// the list. Turning it off re-enables touches only when at least one row slot exists, so
		/// an empty library stays untouchable.
		/// </summary>
		public bool Busy{
			get{ return isBusy;}
			set{ 
				isBusy=value;
				Console.WriteLine("#########"+DateTime.Now.Ticks+"  Busy:"+value);
				if (isBusy == true){
					busyTimer = new TimeSpan(DateTime.Now.Ticks);
					busyBox.Visible = true;
					listPanel.TouchResponse = false;
				}
				else{
					busyBox.Visible = false;
					if(listItem.Count > 0){
						listPanel.TouchResponse = true;  
					}
				}
			}
		}
		
		//All Busy Process MUST be call this method to caclate timeout.
		private bool caclBusyTimeout(TimeSpan before,TimeSpan now){
			// A zero or negative span, as when the clock reads earlier than the start, counts as
			// not timed out. The +1 makes the check fire once more than 19999 ms have passed:
			// 19999.5 ms gives 20000.5 > 20000 and returns true.
			TimeSpan lapsedTime = now.Subtract(before) ;//calc
			if (lapsedTime.TotalMilliseconds <= 0){
				return false;
			}
			if((lapsedTime.TotalMilliseconds+1)>busyTimeout){
				Console.WriteLine("Busy TimeOut!");
				return true;
			}else{
			return false;
			}
			
		} 
		#endregion
		//UI Code
		
		public BookList()	
		{
			// The widget tree must exist before `Busy` is assigned, because its setter touches
			// `busyBox` and `listPanel`.
			Console.WriteLine("BookList 1");
			System.GC.Collect(0);			
			InitializeWidget();
			Busy = false;
			noBooks.Visible = false;
			delete.Visible = false;
			popDialog = new PopDialog();
			popError = new PopError();
			//RootWidget Action
			RootWidget.KeyEventReceived += sceneKeyAction;
			//alpha & update list item
			listPanel.BackgroundColor = new UIColor(0.1f, 0.1f, 0.1f, 0.0f);
			// Each time the panel needs a row filled, it calls back into `ListItemUpdator`.
			listPanel.SetListItemUpdater(ListItemUpdator);
			//Drag List Event
			DragGestureDetector gestureDetector = new DragGestureDetector();
			// Starting a drag on the list releases any row button or delete button still held in
			// its pressed look.
			gestureDetector.DragStartDetected += ListPanelDragStartEventHandler;
			listPanel.AddGestureDetector(gestureDetector);
			
			Console.WriteLine("BookList 2");
			// menu animation if add child to rootwidget, the animation will not work, add menu_ to menuList instead
			menu = new AnimationButton(menu_, true);
			RootWidget.AddChildLast(menu);
			menu.ButtonAction += menuAction;
			RootWidget.RemoveChild(menu_);
			menuList = new BookList_MenuList(false);
			RootWidget.InsertChildBefore(menuList, menu);
			Console.WriteLine("BookList 3");
			// A saved theme replaces the default background only if its file exists and loads with
			// a non-zero size. If loading throws, the built-in default theme image is used
			// instead.
			if (!String.IsNullOrEmpty(GlobalSetting.Theme))
			{
				String Theme = GlobalSetting.ThemePath + GlobalSetting.Theme;
				if (File.Exists(Theme))
				{
					try
					{
						ImageAsset imageAsset = new ImageAsset(Theme, false);
						if (imageAsset.Height > 0 || imageAsset.Width > 0)
						{
							Bg.Image.Dispose();
							Bg.Image = imageAsset;
						}
					}
					catch (Exception ex)
					{
						Console.WriteLine("Load Theme Err:" + ex);
						Bg.Image = new ImageAsset(GlobalSetting.ThemeDefault, true);
					}
				} 
			}
			Console.WriteLine("BookList 4");
		}
	
		private	void ListPanelDragStartEventHandler (object sender , DragEventArgs e)
		{
			// Only rows of type `BookList_ListItem` are reset. The delete button is reset only
			// while it is enabled.
			foreach(Widget w in listPanel.Children){
				if (w is BookList_ListItem){
					BookList_ListItem item=(BookList_ListItem)w;
					if (item!=null){
						item.Button.ResetButton();
						if(item.Delete.Enabled)
						{
							item.Delete.ResetButton();
						}
					}
				}
					
			}
		}

		/// <summary>
		/// Runs at most one refresh at a time. It returns at once while busy, and otherwise raises
		/// `Busy` before handing `RefreshFileList` to a delegate's `BeginInvoke`, which runs it off
		/// the UI thread. `RefreshFileListComplete` receives the delegate back through
		/// `AsyncState`.
		/// </summary>
		public void UpdateFileList()
		{
			if (Busy == true) {
				return;
			}	
			Busy = true;
			AsyncRefreshFileListHandler refreshHandler = new AsyncRefreshFileListHandler(RefreshFileList);
			refreshHandler.BeginInvoke(new AsyncCallback(RefreshFileListComplete), refreshHandler);
		}
		
		//switch to download page
			private	void transferFilesAction (object sender , TouchEventArgs e)
		{
			// Scene changes are refused during a refresh so that no new scene is shown while the
			// worker is still filling the lists.
			if (Busy == true)
			{
				return;
			}
			DownloadFiles downloadScene = new DownloadFiles();
			UISystem.SetScene(downloadScene);
		}

		//Manage File
		public	bool StartManage 
		{
			get{
				return startManage ;
			}
			set {
				// Assigning the current value does nothing. A real change asks the panel to update
				// its items, which re-runs `ListItemUpdator` and pushes the new mode into every
				// row.
				if (value==startManage)
				{
					return;
				}
				startManage = value;
				
				listPanel.UpdateItems();
			}
		}
			private	void manageFilesAction (object sender , TouchEventArgs e)
		{
			if (Busy == true)
			{
				return;
			}
			StartManage = !StartManage;
		}
		
		//single delete action
		public void DeleteAction(int fileIndex){
			// `fileIndex` is a row index into `FileList`, as bound by `ListItemUpdator`. After the
			// delete the whole list is reloaded from disk rather than edited in place.
			if (Busy == true)
			{
				return;
			}
			DeleteFiles(FileList[fileIndex], GlobalSetting.ListPath);
			UpdateFileList();
		}
		
		
		//menu
			private	void menuAction (object sender , TouchEventArgs e)
		{
			if (Busy == true)
			{
				// While busy the menu does not open; a dialog explains why instead.
				popDialog.Title.Text = UIStringTable.Get(UIStringID.Attention);
				popDialog.Desc.Text = UIStringTable.Get(UIStringID.BookList_Busy);
				popDialog.Show();
				return;
			}
			// The same button toggles the menu list between shown and hidden.
			if (menuList.Visible)
			{
				menuList.Hide();
			}
			else
			{
				menuList.Show();
			}

		}
		
		/// <summary>
		/// Only `IOException` is caught and logged; `path` is used only in that log line.
		/// </summary>
		public void DeleteFiles(ComicFile file, string path)
		{
			try
			{
				file.Delete();
			}
			catch (IOException ex)
			{
				System.Console.WriteLine("File Err:" + path+file +" "+ ex.Message);
			}
		}
		
		public void DeleteFiles( List<ComicFile> files, string path)
		{
			if (files.Count < 0)
			{
				return;
			}
			// Each file is deleted in its own try block, so one failure is logged and the loop
			// goes on to the next file.
			for (int i = 0; i < files.Count; i++)
			{
				try
				{
					files[i].Delete();
				}
				catch (IOException ex)
				{
					Console.WriteLine("File Err:" + path+files[i] +" "+ ex.Message);
				}
			}
		}
	
		//refresh file list
		public	void RefreshFileList (){
			// Sets `Busy` again and restarts the timer, so this method also works when called
			// directly rather than through `UpdateFileList`.
			Busy=true;
			noBooks.Visible = false;
			busyTimer = new TimeSpan(DateTime.Now.Ticks);
			ListSectionCollection sections = new ListSectionCollection();
			// The section is sized from the old count here. `OnUpdate` corrects it once the new
			// `FileList` is in place.
			sections.Add(new ListSection("/Document", FileList.Count));
			listPanel.Sections = sections;
			
			// Creates the storage folder on first use so that `GetFileList` can enumerate it.
			if (!Directory.Exists (GlobalSetting.ListPath) ) {
				Directory.CreateDirectory (GlobalSetting.ListPath);
			}
			
			
			lock (fileListLock) {
				if(FileList.Count > 0){
					FileList.Clear();
				}
				
				if(SelectList.Count > 0){
					SelectList.Clear();
				}
				
				// A new `FileList` is built, then `SelectList` gets one false flag and `listItem`
				// one null slot per file. This keeps all three the same length, which
				// `ListItemUpdator` relies on when it indexes `listItem` by row.
				List<bool> templist = new List<bool>();
				FileList = GetFileList (GlobalSetting.ListPath);
				listItem.Clear();
				for (int i = 0 ; i < FileList.Count ; i++) {
					templist.Add(false);
					
					listItem.Add(null);
				}
				SelectList = templist;
			}
			Console.WriteLine("RefreshFileList");
			Busy=false;

			// The no-books tip appears only after a scan that found nothing.
			if (FileList.Count <1 ) {
				noBooks.Visible = true;
			}
		}
		
		/// <summary>
		/// `EndInvoke` rethrows any exception raised inside `RefreshFileList`. Catching it here
		/// clears `Busy`, which the failed refresh would otherwise leave set until the timeout.
		/// </summary>
		private void RefreshFileListComplete(IAsyncResult result)
		{
			try {
				((AsyncRefreshFileListHandler)result.AsyncState).EndInvoke(result);
			} catch (Exception ex) {
				Console.WriteLine("RefreshFileList Err:" + ex);
				Busy = false;
			}
		}
		
		public List<bool> SelectList{
			get{return selectList;}
			set{ selectList = value;}
		}
		
		private delegate	void AsyncRefreshFileListHandler	();
		
		//Scene Actions
		protected override void OnShowing()
		{
			base.OnShowing();
			// Only when not busy does the menu button get moved down and right by its own size. It
			// then slides back to where it was over 800 ms with an ease-out curve, while fading in
			// linearly over the same time.
			if (Busy == false) {
				System.GC.Collect(0);
				float width = menu.Width;
				float height = menu.Height;
				menu.X += width;
				menu.Y += height;
				MoveEffect moveEffect = new MoveEffect(menu, 800.0f, menu.X - width, menu.Y - height, MoveEffectInterpolator.EaseOutQuad);
				moveEffect.Start();
				FadeInEffect fadeEffect = new FadeInEffect(menu, 800.0f, FadeInEffectInterpolator.Linear);
				fadeEffect.Start();
			}
		}
		
		protected override void OnShown()
		{	
			// Every time the scene is shown, the list is re-read from disk.
			UpdateFileList ();
		}
		
		//alpha & update list item
		public	void ListItemUpdator(ListPanelItem item){
			if (item is BookList_ListItem)
			{
				// Indices at or past `FileList.Count` are rows left over from an older, longer
				// list; they are recorded but left unfilled.
				lastListItem = item.Index;
				if (item.Index >= FileList.Count)
				{
					return;
				}
				BookList_ListItem BookItem = item as BookList_ListItem;
				listItem[item.Index] = BookItem;
				if (item.Index >= FileList.Count)
				{
					return;
				}
				
				BookItem.Title = FileList[item.Index].Name;
			// A book without a stored name shows its file name without the extension.
			if (string.IsNullOrEmpty(BookItem.Title)) {
				BookItem.Title = Path.GetFileNameWithoutExtension(FileList[item.Index].FileName);
			}
				BookItem.TotalPage = FileList[item.Index].PageCount;
				// The read-page value is set only when it is above zero, so a row keeps its own
				// read page for books never opened.
				if (FileList[item.Index].LastReadPage > 0){
					BookItem.ReadPage = FileList[item.Index].LastReadPage;
				}

				//Convert DateTime for File infomation
				string created = String.Format("{0:yyyy-MM-dd}", FileList[item.Index].CreatedTime);
				string lastRead = String.Format("{0:yyyy-MM-dd HH:mm}", FileList[item.Index].LastReadTime);
				
			
				// Bytes are converted to mebibytes and shown with two decimals; 5,242,880 bytes
				// gives "5.00MB". Upload and last-read dates use fixed formats such as 2020-01-31
				// and 2020-01-31 14:05.
				double sizeMB = FileList[item.Index].FileSize / 1024.0 / 1024.0;
				
				//Book detail information
				String info = UIStringTable.Get(UIStringID.Size) + ":" + sizeMB.ToString("0.00") + "MB" 
					+ " / " + UIStringTable.Get(UIStringID.Upload_Date) + ":" +created
					+ " / " + UIStringTable.Get(UIStringID.Last_Read_Date) + ":" + lastRead;
				
				BookItem.Info = info;
				BookItem.ChangeCover(FileList[item.Index].Cover);
				BookItem.StartManage = this.StartManage;
			}
		}
		
		//reset list panel & Screen Busy Mode
		protected override void OnUpdate(float elapsedTime)
		{
			lock (fileListLock) {
				// On the UI thread, a section whose item count differs from `FileList` is replaced
				// with a new one of the right size. This is how rows appear after the worker
				// thread swaps in a new list.
				if(listPanel.Sections!=null &&   FileList.Count != listPanel.Sections.AllItemCount){
					ListSectionCollection sections = new ListSectionCollection();
					sections.Add(new ListSection("/Document", FileList.Count));
					listPanel.Sections = sections;
				}
				base.OnUpdate(elapsedTime);
			}
			// While busy, each frame sleeps 33 ms and checks the timeout. Once more than 19999 ms
			// have passed, `Busy` is cleared and a timeout dialog is shown.
			if (Busy == true)
			{
				Thread.Sleep(33);
				if (caclBusyTimeout(busyTimer, new TimeSpan(DateTime.Now.Ticks)))
				{
					Busy = false;
					popDialog.Title.Text = UIStringTable.Get(UIStringID.Attention);
					popDialog.Desc.Text = UIStringTable.Get(UIStringID.BookList_Busy_Timeout);
					popDialog.Show();
				}
			}
		}
		
		//log key events
		private void sceneKeyAction(object sender, KeyEventArgs eventArgs)
		{
			Console.WriteLine("eventArgs.KeyType: " + eventArgs.KeyType);
			// The Back key is only logged; the scene stays open.
			if (eventArgs.KeyType == KeyType.Back)
			{
				Console.WriteLine("Close self!");
			}
		}

		//Switch To Open book 
		public void OpenBook(ComicFile book){
			// The reader scene is set first, then the book's last-read time is stamped. Afterwards
			// the static `Dispose` drops this screen's cached images.
			BookView bookReadView = new BookView(book);
			UISystem.SetScene(bookReadView);
			book.LastReadTime = DateTime.Now;
			Dispose();
		}
		
		//clean memory -- empty images & GC
		public static void Dispose()
		{
			// Static, so it frees assets by path and touches no instance state. The list covers
			// the default background, the current theme file and the title bar, menu, row and
			// no-books images. Then it runs a generation-0 collection and waits for pending
			// finalizers.
			Console.WriteLine("BOOKLIST Dispose()");
			
			//close theme
			ImageAsset.UnloadFromCache("/Application/assets/Bg.png");
			
			ImageAsset.UnloadFromCache(GlobalSetting.ThemePath + GlobalSetting.Theme);
			
			ImageAsset.UnloadFromCache("/Application/assets/BL_TitleBar.png");
			ImageAsset.UnloadFromCache("/Application/assets/BL_Logo.png");
			ImageAsset.UnloadFromCache("/Application/assets/Menu_1.png");
			ImageAsset.UnloadFromCache("/Application/assets/Menu_2.png");
			ImageAsset.UnloadFromCache("/Application/assets/MenuListBg.png");
			ImageAsset.UnloadFromCache("/Application/assets/MenuListTop_1.png");
			ImageAsset.UnloadFromCache("/Application/assets/MenuListTop_2.png");
			
			ImageAsset.UnloadFromCache("/Application/assets/BL_List_1.png");
			ImageAsset.UnloadFromCache("/Application/assets/BL_List_2.png");
			ImageAsset.UnloadFromCache("/Application/assets/RedButton_1.png");
			ImageAsset.UnloadFromCache("/Application/assets/RedButton_2.png");
			
			ImageAsset.UnloadFromCache("/Application/assets/NoBooksTipBg.png");
			
			
			System.GC.Collect(0);
			System.GC.WaitForPendingFinalizers();
		}
		
		/// <summary>
		///  Switch Theme
		///  </summary>
		public void SwitchTheme()
		{
			// Themes cycle Purple, Blue, Cyanine, then back to Purple. Any other value, empty
			// included, becomes Purple.
			switch(GlobalSetting.Theme){
				case "Purple.png":
				GlobalSetting.Theme="Blue.png";
				break;
				case "Blue.png":
				GlobalSetting.Theme="Cyanine.png";
				break;
				case "Cyanine.png":
				GlobalSetting.Theme="Purple.png";
				break;
				default:
				GlobalSetting.Theme="Purple.png";
				break;
				
			}
			
			String Theme = GlobalSetting.ThemePath + GlobalSetting.Theme;
			if (File.Exists(Theme))
			{
				try
				{
					ImageAsset imageAsset = new ImageAsset(Theme, false);
					// The old background is unloaded from the cache and disposed only after the
					// new image has loaded with a non-zero size. If loading fails, the default
					// theme image is used instead.
					if (imageAsset.Height > 0 || imageAsset.Width > 0)
					{
						Bg.Image.UnloadFromCache();
						Bg.Image.Dispose();
						Bg.Image = imageAsset;
					}
				}
				catch (Exception ex)
				{
					Console.WriteLine("Load Theme Err:" + ex);
					Bg.Image = new ImageAsset(GlobalSetting.ThemeDefault, true);
				}
			}
		}
		

		
		//split name & return 
		//BookList Filter the croped book name
		private string GetFileName(string name){

			// Reduces a full path to file name plus a cleaned extension. Everything before the
			// last dot becomes the base name, stripped of any folder part after the last backslash
			// or slash. The extension keeps characters after that dot only while each is a
			// printable non-space ASCII character matching the letter-or-digit pattern. For
			// example "/Docs/Book.zip (1)" becomes "Book.zip", because the space stops the scan.
			string Name = "";
			string shortName1= "";
			string shortName2=".";
			int length = name.Length;
			int leftindex = name.LastIndexOf(".");
			char[] chlist = name.ToCharArray();
			// With no dot, `leftindex` is -1, so the base name stays empty and the whole name
			// becomes the extension: "README" turns into ".README".
			for (int i = 0; i < leftindex; i++) {
				shortName1 = shortName1 + chlist[i];
			}

			for (int j = leftindex + 1; j < length; j++){	
				if (Regex.IsMatch (chlist[j].ToString(), "[^\\x21-\\x7E]", RegexOptions.IgnoreCase) ||
					!Regex.IsMatch (chlist[j].ToString(), "^[a-z]|[A-Z]|[0-9]", RegexOptions.IgnoreCase)){
					break;
				}
				shortName2 = shortName2 + chlist[j];
			}			
			if (shortName1.LastIndexOf ("\\") > -1) {
				shortName1 = shortName1.Substring (shortName1.LastIndexOf ("\\") + 1);
			}
			
			if (shortName1.LastIndexOf ("/") > -1) {
				shortName1 = shortName1.Substring (shortName1.LastIndexOf ("/") + 1);
			}
			Name = shortName1 + shortName2;
				
			return Name;
		
		}
				//BookList Filter File only zip|rar|7z|epub|ini
		public List<ComicFile> GetFileList (string path)
		{
			// Keeps only entries whose cleaned extension is .zip, .rar, .7z, .epub or .ini,
			// ignoring case. Each survivor becomes a `ComicFile` built from the bare file name,
			// and is added only if its `Exists` is true.
			List<ComicFile> comicFile = new List<ComicFile> ();
			string[] entries = Directory.GetFileSystemEntries (path);
			bool isExist = false;
			foreach (string e in entries) {
				string temp = GetFileName (e);
				int Lindex = temp.LastIndexOf (".");
				string rightlist = temp.Substring (Lindex);
				
				if (Regex.IsMatch (rightlist, "^(.zip|.rar|.7z|.epub|.ini)$", RegexOptions.IgnoreCase)) {
					isExist = false;
					
					for (int index = 0; index < comicFile.Count; ++index) {
						// A ".ini" entry is compared by its name minus ".ini", so "Book.zip.ini"
						// matches an already-listed "Book.zip" and is skipped. It is skipped only
						// when that book came earlier in the directory listing; otherwise it gets
						// its own `ComicFile`.
						if (Path.GetFileName(comicFile[index].FileName) == (rightlist == ".ini" ? Path.GetFileNameWithoutExtension(temp) : temp)){
							isExist = true;
							break;
						}
					}
					
					if ( isExist == false ) {
								ComicFile cf = new ComicFile (temp);
								if (cf.Exists == true) {
									comicFile.Add (cf);
								}
					}					
				}
			}
			return comicFile;
		}
		

	}
}
