/*
 * Fetches an HTML page from a server address the user types, collects its links to zip, rar and
 * epub files into a list, and downloads queued entries one at a time into a temporary folder
 * before moving each finished file into the document folder. The HTTP callback passes the page
 * text to AnalysisFileList on a worker thread, which appends rows under fileListLock. Each frame,
 * OnUpdate rebuilds the list section, runs the busy and download watchdogs, lets CheckQueue start
 * the next queued item and copies item state to visible rows. FileDownloader events drive
 * progress, retries, completion and failure through nowDownloadItem.
 */
using System;
using System.Collections.Generic;
using Sce.Pss.Core;
using Sce.Pss.Core.Input;
using Sce.Pss.Core.Graphics;
using Sce.Pss.Core.Imaging;
using Sce.Pss.HighLevel.UI;
using System.Net;
using System.IO;
using System.Threading;
using System.Web;

using System.Linq;


using System.Text.RegularExpressions;
using SharpCompress;
using SharpCompress.Archives;
using SharpCompress.Common;
using ICSharpCode.SharpZipLib.Zip;

using System.Runtime;
using System.Runtime.InteropServices;
 
namespace ComicGo
{
    /// <summary>
    /// Scene for the file-transfer screen. Apart from the list fetch, everything runs from UI
    /// events or OnUpdate. The list fetch and the downloader report back through callbacks and
    /// flags that OnUpdate reads on its next frame.
    /// </summary>
    public class DownloadFiles : global::Sce.Pss.HighLevel.UI.Scene
    {
	private Panel sceneBackgroundPanel;
        private ListPanel listPanel;
        private ImageBox titleBg;
        private Label title;
        private ImageBox blockBarBg;
        private EditableText InputIP_;
        private Label server;
        private Button actionButton;
        private Label tips;
        private global::Sce.Pss.HighLevel.UI.BusyIndicator busyBox;
        private Button back_;
        private Button getFiles_;
        private LayoutOrientation _currentLayoutOrientation;
 
	/// <summary>
	/// Raw href values of the accepted links, in page order. Index i here matches index i in
	/// SelectList, listItem and listItemState, because AnalysisFileList appends to all four
	/// together.
	/// </summary>
	List<string> FileList = new List<string>();
        /// <summary>
        /// Static, so the selection flags outlive this scene instance. getFileList,
        /// AnalysisFileList and backAction clear them together with the other per-row lists.
        /// </summary>
        private static List<bool> selectList = new List<bool>();
        private static List<string> downloadList = new List<string>();

	/// <summary>
	/// Temporary folder for files still downloading. The constructor creates it or empties it, and
	/// finished files are moved out of it.
	/// </summary>
	string downloadPath = GlobalSetting.DownloadPath;
	/// <summary>
	/// Destination folder for finished downloads. AsyncDownload_Complete checks it for name clashes
	/// before moving a file in.
	/// </summary>
	string documentPath = GlobalSetting.ListPath;

 
	/// <summary>
	/// Address used for the current list, with a scheme added by getFilesAction. It also serves as
	/// the list section title and as the prefix of every DownloadURL.
	/// </summary>
	string httpAddress = "";
	string hostAddress;

	/// <summary>
	/// Scene-wide mode. In Queue, CheckQueue hands out downloads and the row sync methods run. In
	/// Stop, CheckQueue drops nowDownloadItem and the list callback ignores its response.
	/// </summary>
	public enum DownloadState
	{
		Queue,
		Stop
	}

	DownloadState state;
	public DownloadState State{
		get{ return state; }
		set{ state = value; }
	}
	
	/// <summary>
	/// The single active download, or null. CancelDownload, AsyncDownload_Complete,
	/// AsyncDownload_Error and stopDownloader set it back to null, and CheckQueue picks the next
	/// queued row only while it is null.
	/// </summary>
	public Download_ListItemObject nowDownloadItem = null;
	/// <summary>
	/// Starts at -1. stopDownloader reports nowDownloadIndex + 1 as the number of files downloaded.
	/// </summary>
	int nowDownloadIndex = -1;
	/// <summary>
	/// Data objects behind the list rows. The list panel recycles widgets, so ListItemUpdator
	/// copies from here, and each object's Index equals its position.
	/// </summary>
	public List<Download_ListItemObject> listItem = new List<Download_ListItemObject>();
	/// <summary>
	/// Per-row state mirror that CheckQueue writes from, and back into, listItem. It must stay the
	/// same length as listItem.
	/// </summary>
	List<Download_ListItem.DownloadState> listItemState = new List<Download_ListItem.DownloadState>();
	object fileListLock = new object();//FileList & listItem are filled on a worker thread
 

	/// <summary>
	/// Delegate type used only to run AnalysisFileList through BeginInvoke, so the regex scan runs
	/// off the thread that received the response.
	/// </summary>
	private delegate void AsyncAnalysisFileListHandler(string str);
  	IAsyncResult  getFileListIAsyncResult;

	Processing processingDialog;
	PopDialog popDialog;
	PopError popError;
		
	AnimationButton back;
	AnimationButton getFiles;
	Input InputIP;
	FileDownloader AsyncDownloader = null;


	private bool isBusy;
         
        
        /// <summary>
        /// Clears leftover partial files from an earlier session, builds the designer widgets, then
        /// swaps some of them for custom controls. InitializeWidget has to run first, because the
        /// later steps read the designer widgets' fonts, layout and text.
        /// </summary>
        public DownloadFiles()
	{	
		if(!Directory.Exists(downloadPath))
		{
			Directory.CreateDirectory(downloadPath);
		}
		else
		{
			// DeleteDir removes the contents but keeps the folder itself, so downloadPath still
			// exists afterwards.
			DeleteDir(downloadPath);
		}		
            
		// Initializes widget
		InitializeWidget();

		title.Font=GlobalSetting.TitleFont;
		server.Font=GlobalSetting.TextBoldFont;
		getFiles_.TextFont=GlobalSetting.ButtonFont;
		
		//自定義Dialog
		processingDialog = new Processing();
		popDialog = new PopDialog();
		popError = new PopError();
		
		//輸入框
		InputIP = new Input();
		InputIP.X = InputIP_.X;
		InputIP.Y = InputIP_.Y;
		InputIP.Width = InputIP_.Width;
		InputIP.Height = InputIP_.Height;	
		InputIP.DefaultText = InputIP_.DefaultText;		
		InputIP.HorizontalAlignment = InputIP_.HorizontalAlignment;
		InputIP.VerticalAlignment = InputIP_.VerticalAlignment;		
		InputIP.TextInputMode = InputIP_.TextInputMode;
		InputIP.TextTrimming = InputIP_.TextTrimming;
		InputIP.LineBreak = InputIP_.LineBreak;
		InputIP.TextColor = InputIP_.TextColor;
		InputIP.DefaultTextColor = InputIP_.DefaultTextColor;	
		RootWidget.AddChildLast(InputIP);
		RootWidget.RemoveChild(InputIP_);		
		InputIP.Text  = GlobalSetting.ServerAddress;

		// Wraps each designer button in an AnimationButton and puts the wrapper in its place. The
		// ButtonAction handlers below attach to the wrappers, not to back_ or getFiles_.
		back = new AnimationButton(back_, true);
		RootWidget.AddChildLast(back);
		RootWidget.RemoveChild(back_);
		
		getFiles = new AnimationButton(getFiles_, true);
		RootWidget.AddChildLast(getFiles);
		RootWidget.RemoveChild(getFiles_);		
		
		// pop Panel Action
		back.ButtonAction += backAction;
		getFiles.ButtonAction += getFilesAction;
		actionButton.ButtonAction += actionButtonAction;
		processingDialog.button.ButtonAction += processingDialogButtonAction;
		
		//下載檔案列表		
		listPanel.BackgroundColor = new UIColor(0.1f,0.1f,0.1f,0.0f);
		// ListItemUpdator fills each recycled row widget from listItem at the row's index.
		listPanel.SetListItemUpdater(ListItemUpdator);
		
		DragGestureDetector dragDetector = new DragGestureDetector();
		dragDetector.DragStartDetected += ListPanelDragStartEventHandler;
		listPanel.AddGestureDetector(dragDetector);
		// Rows stay untouchable until a list is loaded. The Busy setter turns touch back on once
		// FileList has entries.
		listPanel.TouchResponse = false;

		State = DownloadState.Stop;
		

	}
        
	/// <summary>
	/// When a drag starts on the list, calls ResetButton on every row's main button and on its
	/// enabled Retry, Cancel and Download buttons. A touch that becomes a scroll then leaves no row
	/// button in a half-pressed state.
	/// </summary>
	private void ListPanelDragStartEventHandler(object sender, DragEventArgs e)
	{
		foreach (Widget widget in listPanel.Children) 
		{
			if(widget is Download_ListItem)
			{
				var item = (Download_ListItem)widget;
				item.Button.ResetButton();
				if(item.Retry.Enabled)
					item.Retry.ResetButton();
				if(item.Cancel.Enabled)
					item.Cancel.ResetButton();
				if(item.Download.Enabled)
					item.Download.ResetButton();
			}
		}
	}

	/// <summary>
	/// Ignored while a fetch is in flight. Refused with a dialog while a download is active,
	/// because getFileList clears the lists the active item belongs to.
	/// </summary>
	private void getFilesAction (object sender, global::Sce.Pss.HighLevel.UI.TouchEventArgs e) {
		if(Busy)return;
		if(nowDownloadItem != null){
			popDialog.Title.Text = UIStringTable.Get(UIStringID.Attention);
			popDialog.Desc.Text =UIStringTable.Get(UIStringID.Downloading_refresh_list);	
			popDialog.Show();		
			return ;
		}

		// An empty field, or one holding only the scheme, is rejected before any request is built.
		if(string.IsNullOrEmpty(InputIP.Text) || InputIP.Text == "http://"){
			popDialog.Title.Text = UIStringTable.Get(UIStringID.Server_Address);
			popDialog.Desc.Text =UIStringTable.Get(UIStringID.Please_input_correct_adress);	
			popDialog.Show();
		}else{
			httpAddress = InputIP.Text;
			if(!Regex.IsMatch(httpAddress,@"^(http)+:*(S*)?$") && !httpAddress.Contains("http:") && !httpAddress.Contains("Http:")){
			    httpAddress = "http://" + httpAddress;
			}
			getFileList();		
		}
	}
	
	
	/// <summary>
	/// Shared with the list callback, backAction and the busy watchdog. Setting it to null only
	/// drops this reference.
	/// </summary>
	HttpWebRequest request;
	
	
	
	/// <summary>
	/// Start time of the current busy period. OnUpdate compares it with the current time against
	/// busyTimeout, which is 6000 ms.
	/// </summary>
	TimeSpan busyTimer;	
	int busyTimeout=6000;
	bool isTimeout=false;

	/// <summary>
	/// Reset by StartDownload, RetryDownload and each progress event. Once 45000 ms pass with none
	/// of these, OnUpdate treats the download as stalled.
	/// </summary>
	TimeSpan downloadTimer;
	int downloadTimeout=45000;
	/// <summary>
	/// Retry budget for one download. CheckQueue and progress events refill DownloadErrorRetry to
	/// this value, and each retry takes one.
	/// </summary>
	int DownloadErrorRetryMax = 3;
	
	/// <summary>
	/// Entering busy records busyTimer, shows the spinner and blocks row touches. Leaving busy
	/// hides the spinner and re-enables touches only when FileList has entries. Assigning the
	/// current value returns early, so busyTimer is not restarted by repeated sets.
	/// </summary>
	public bool Busy
	{
		get { return isBusy;}
		set 
		{
			if(Busy == value)return;
			
			isBusy=value;
			if(isBusy)
			{
				busyTimer = new TimeSpan(DateTime.Now.Ticks);
				busyBox.Visible=true;
				listPanel.TouchResponse = false;
			}
			else
			{
				busyBox.Visible=false;
				if(FileList.Count > 0)
				listPanel.TouchResponse = true;
			}
		}
	}

	public bool DownloadTimeout
	{
		get { return isTimeout;}
		set 
		{
			isTimeout=value;
		}
	}
	
	/// <summary>
	/// Compares the elapsed milliseconds with busyTimeout. For example, before at 0 ms and now at
	/// 6001 ms gives true, and 6000 ms gives false because the comparison is strict.
	/// </summary>
	private bool caclBusyTimeout(TimeSpan before,TimeSpan now)
	{
		if((now.Subtract(before).TotalMilliseconds)>busyTimeout)
		{
			Console.WriteLine("Busy TimeOut!");
			return true;
		}	
		return false;
	}

	/// <summary>
	/// Same strict test against downloadTimeout. A timer set 45001 ms ago counts as timed out.
	/// </summary>
	private bool caclDownloadTimeout(TimeSpan before,TimeSpan now)
	{
		if((now.Subtract(before).TotalMilliseconds)>downloadTimeout)
		{
			Console.WriteLine("Download TimeOut!");
			return true;
		}	
		return false;
	}
	/// <summary>
	/// Arms the 45 s stall check in OnUpdate. StartDownload sets it, and cancel, error, complete
	/// and the popup path clear it.
	/// </summary>
	bool monitorDownloadTimeout = false;
	public bool MonitorDownloadTimeout
	{
		set{ 
			monitorDownloadTimeout = value;
		}
		get{ return monitorDownloadTimeout; }
	}
	int downloadErrorRetry = 0;
	/// <summary>
	/// The setter logs each new value, so each retry and refill shows in the console.
	/// </summary>
	public int DownloadErrorRetry
	{
		set{ 
			downloadErrorRetry = value;
			Console.WriteLine("#### DownloadTimeoutRetry:"+value);
		}
		get{ return downloadErrorRetry; }
	}


	
	/// <summary>
	/// Resets all per-row lists and the list section to zero rows, sets State to Stop, and starts
	/// an asynchronous GET whose result arrives in getFileListCallback. Busy is set first, so the
	/// watchdog covers the whole request.
	/// </summary>
	public  void getFileList()
	{
		Busy = true;		
		FileList.Clear();
		SelectList.Clear();		
		listItem.Clear();
		listItemState.Clear();

		GC.Collect(0);
		listPanel.Sections = new ListSectionCollection {
			new ListSection(httpAddress, FileList.Count),
			
		};                	
		
		State = DownloadState.Stop;
		
		try  
		{  
		    var uri = new Uri(httpAddress);  
		    Console.WriteLine("Uri:"+uri);  
		    request = (HttpWebRequest)WebRequest.Create(uri);  
		    request.KeepAlive = true;
		    request.AllowAutoRedirect = true;
		    // Besides this 8000 ms request timeout, the busy watchdog in OnUpdate ends the wait
		    // after 6000 ms. After that, a late callback finds Busy false and discards its
		    // response.
		    request.Timeout = 8000;
		    getFileListIAsyncResult = request.BeginGetResponse(new AsyncCallback(getFileListCallback),request); 
		}  
		catch (Exception e)  
		{  
		    // Reached when building the Uri or the request throws, for example on malformed input.
		    // The error text is shown and busy mode ends.
		    if(request != null)
		    {
			request = null;
		    }
		    popError.Title.Text = UIStringTable.Get(UIStringID.File_List_Failer);
		    popError.Desc.Text = UIStringTable.Get(UIStringID.Can_not_get_file_list_form_server);
		    popError.Detail.Text = UIStringTable.Get(UIStringID.ErrorDetail)+e;
			
		    popError.Show();
		    Busy = false;	
		}  
	      
	}
	
	
	//HTTP Get File List Callback function	
	private void getFileListCallback(IAsyncResult ar)  
	{
		// Runs on a callback thread. If busy mode was already cleared by timeout or by leaving the
		// scene, or the scene is in Queue state, the response is only closed and nothing is
		// parsed.
		HttpWebRequest request = (HttpWebRequest)ar.AsyncState;
		if(Busy==false || State == DownloadState.Queue)
		{
		    if(request != null)
		    {
			try { request.EndGetResponse(ar).Close(); } catch (Exception) { }
			request = null;
		    }
			return;
		}
		HttpWebResponse response = null;
	     	
		HttpStatusCode statusCode = HttpStatusCode.OK;

		Stream rstr;
		StreamReader sr;
		string str ="";
		
		try  
		{  
		    response = (HttpWebResponse)request.EndGetResponse(ar);   
		    statusCode = response.StatusCode;
		    
		    rstr = response.GetResponseStream();
		    sr = new StreamReader(rstr);
		    
		    // Reads the whole page into one string before closing the stream. The later scan needs
		    // the complete HTML.
		    str = sr.ReadToEnd();		    
		    sr.Close();
		    rstr.Close();
		    response.Close();
		    
		    // A status other than OK shows the status code in the dialog and ends busy mode
		    // without parsing.
		    if(statusCode!=HttpStatusCode.OK)
		    {
			response.Close();
			popDialog.Title.Text = UIStringTable.Get(UIStringID.File_List_Failer);
			popDialog.Desc.Text =UIStringTable.Get(UIStringID.Can_not_get_file_list_form_server)+"\n"+UIStringTable.Get(UIStringID.ErrorDetail)+statusCode;								
			popDialog.Show();	
			
			Busy = false;
			return;  
		    }			
		}  
		catch (Exception we)  
		{  
		    if(response != null) response.Close();
		    popDialog.Title.Text = UIStringTable.Get(UIStringID.Connect_Failure);
		    popDialog.Desc.Text =UIStringTable.Get(UIStringID.Cant_connect_server)+"\n"+UIStringTable.Get(UIStringID.ErrorDetail)+we.Message;								
		    popDialog.Show();	
		    
		    Busy = false;  
		    return;  
		}  

		Console.WriteLine("AsyncAnalysisFileListHandler()");  
		// Hands the page text to AnalysisFileList through the delegate's BeginInvoke. Parsing then
		// does not run on the response thread, and AnalysisFileListComplete only logs when it
		// ends.
		AsyncAnalysisFileListHandler updater = new AsyncAnalysisFileListHandler(AnalysisFileList);  
		updater.BeginInvoke(str,new AsyncCallback(AnalysisFileListComplete),new object());  
	}
	

	/// <summary>
	/// Scans every anchor tag in the page and keeps hrefs whose last dot-separated part is zip, rar
	/// or epub in any letter case. Each kept href becomes one row across the four parallel lists,
	/// under fileListLock, so OnUpdate never sees a half-added row. The section rebuild in OnUpdate
	/// then shows the new rows.
	/// </summary>
	private void AnalysisFileList(string str)
	{
		if(Busy==false)return;
		Console.WriteLine("AnalysisFileList()");
		// Group 1 captures the href value, whether double-quoted, single-quoted or bare, and its
		// first character must fall in the listed class. Group 2 captures the link text. The text
		// is unused here.
		Regex r = new Regex(@"<a\s+([^>]*\s*)?href\s*=\s*(?:""(?<1>[/\a-z0-9_][^""]*)""|'(?<1>[/\a-z0-9_][^']*)'|(?<1>[/\a-z0-9_]\S*))(\s[^>]*)?>(?<2>.*?)</a>"
					,RegexOptions.Compiled |RegexOptions.Singleline| RegexOptions.IgnoreCase);
		 
		for (Match m = r.Match(str); m.Success; m = m.NextMatch()) 
		{  
			// Busy is re-checked for every match. If a timeout or backAction cleared it mid-scan,
			// the rows added so far are wiped and the scan stops.
			if(Busy==false)
			{
				lock (fileListLock) {
					FileList.Clear();
					SelectList.Clear();		
					listItem.Clear();
					listItemState.Clear();
				}
				GC.Collect(0);
				return;
			}
			 try  
			{  
				string addr = m.Groups[1].ToString();
				
				string FileType ="";
				string [] tmp = addr.Split('.');
				if(tmp.Length<1){
					continue;
				} 
				// The extension is the text after the last dot. For example, an href ending in
				// vol1.ZIP gives ZIP, which the case-insensitive test accepts, while index.html
				// gives html, which is skipped.
				FileType = tmp[tmp.Length-1];
		         	if(Regex.IsMatch(FileType,@"^(zip|rar|epub)$",System.Text.RegularExpressions.RegexOptions.IgnoreCase )){
					Console.WriteLine(addr+" Check!");
					lock (fileListLock) {
						FileList.Add(addr);

						SelectList.Add(false);
						listItem.Add(new Download_ListItemObject());
						listItemState.Add(Download_ListItem.DownloadState.Normal);	


						// The new object's Index is its list position, which CheckQueue and the
						// row sync methods use to reach listItemState and the matching widget.
						var newItem = listItem[listItem.Count-1];
						newItem.Index = listItem.Count-1;
						newItem.Title = FileList[listItem.Count-1];
						newItem.Info = "";
						newItem.Progress = 0.0f;
						newItem.TotalFileSize  = 0;
						newItem.CurrentDownloadSize = 0;
						// The download URL is httpAddress, a slash, then the raw href as found in
						// the page.
						newItem.DownloadURL = httpAddress+"/"+FileList[listItem.Count-1];
						newItem.State = listItemState[listItem.Count-1];	
					}
				}	
			}  
			catch(Exception e)  
			{  
				Console.WriteLine("AnalysisFileList() Err:"+e);
				Busy = false;				
			}  

		}  

		// If There Are No File Show PopDialog
		if(this.FileList.Count < 1)
		{
			listPanel.TouchResponse = false;

			popDialog.Title.Text = UIStringTable.Get(UIStringID.File_List_Failer);
			popDialog.Desc.Text = UIStringTable.Get(UIStringID.File_list_not_find);		
			popDialog.Show();
			
			Busy = false;	
			listPanel.TouchResponse = false;
		}
		else
		{
			GlobalSetting.ServerAddress = InputIP.Text.Replace("http://","");

		}
		// Clearing Busy here re-enables row touches through the setter when FileList has entries.
		Busy = false;
			
	}
	
	private void AnalysisFileListComplete(IAsyncResult result){
	    Console.WriteLine("AnalysisFileListComplete()");
	    Console.WriteLine("Filelist:"+FileList.Count);
	}
	
	protected override void OnShowing() { 
		base.OnShowing();
	}
	
        /// <summary>
        /// Called by the list panel for each row widget it shows. The bounds check covers rows that
        /// the section still counts after FileList was cleared.
        /// </summary>
        void ListItemUpdator (ListPanelItem item)
        {
            if (item is Download_ListItem) {
		if(item.Index>=FileList.Count)return;

                var lItem = item as Download_ListItem;
	 	lItem.Copy( listItem[item.Index]);
            }
        }
			
        protected override void OnUpdate (float elapsedTime) {

		// The worker thread grows FileList outside the UI loop. Rebuilding the section whenever
		// its item count differs is what makes newly parsed rows appear, and the lock keeps the
		// count from changing mid-rebuild.
		lock (fileListLock) {
			if(listPanel.Sections != null)
			{
				if(FileList.Count != listPanel.Sections.AllItemCount){
					listPanel.Sections = new ListSectionCollection {
						new ListSection(httpAddress, FileList.Count),
						
					};                	
				} 
			}
		}


		if(Busy==true)
		{	
			// While busy, each frame sleeps 20 ms on the update thread before testing the 6000 ms
			// busy timeout.
			Thread.Sleep(20);
			if(caclBusyTimeout(busyTimer,new TimeSpan(DateTime.Now.Ticks)))
			{
				Busy = false;																		
				// A busy timeout with retries left and an active download retries it. Otherwise it
				// is treated as an unanswered list request, and a server-not-responding dialog
				// appears.
				if(downloadErrorRetry > 0 && nowDownloadItem != null)
				{
					RetryDownload();
				}
				else
				{
					if(request != null){
						request = null;
						Console.WriteLine("caclBusyTimeout request = null ");
					}
					popDialog.Title.Text = UIStringTable.Get(UIStringID.File_List_Failer);
					popDialog.Desc.Text = UIStringTable.Get(UIStringID.Server_not_response);		
					popDialog.Show();
					Console.WriteLine("caclBusyTimeout popDialog.Show() ");
				}
			}
		}


		// Download callbacks only fill popError and raise showPopError. The popup is shown here,
		// during the scene update.
		if(showPopError && popError!=null)
		{
			MonitorDownloadTimeout = false;
			showPopError = false;
			popError.Show();
		}

		// Check Download TimeOut
		if(nowDownloadItem!=null)
		{
			if(MonitorDownloadTimeout)
			{
				// Fires when no progress arrived for 45000 ms. With retries left the download
				// restarts; once DownloadErrorRetry reaches 0 the row is marked Failure and a
				// separate PopError is shown, which dialogHiddenEvent disposes when hidden.
				if(caclDownloadTimeout(downloadTimer,new TimeSpan(DateTime.Now.Ticks)))
				{				
					if(downloadErrorRetry > 0 )
					{
						RetryDownload();
					}
					else
					{
						DownloadTimeout = true;
						MonitorDownloadTimeout = false;
						var pop= new PopError();
						pop.Title.Text = UIStringTable.Get(UIStringID.File_Download_Failed);
						pop.Desc.Text = nowDownloadItem.Title+UIStringTable.Get(UIStringID.Download_Failed);
						pop.Detail.Text = UIStringTable.Get(UIStringID.ErrorDetail)+UIStringTable.Get(UIStringID.Download_TimeOut);
						pop.Hidden += dialogHiddenEvent;
						pop.Show();

						CancelDownload(nowDownloadItem,Download_ListItem.DownloadState.Failure);
					}
				}
			}
		}
		
		// Order matters: CheckQueue may start a download first, then row widgets pick up new
		// states. base.OnUpdate runs under the lock so ListItemUpdator never reads listItem while
		// the worker thread is appending to it.
		CheckQueue();
		UpdateListPanelItem();		
		lock (fileListLock) {
			base.OnUpdate (elapsedTime);
		}
		 

	}
	/// <summary>
	/// Copies only InfoText and State from each data object to its visible widget, and only in
	/// Queue state while not busy. Full data, including progress, is copied for the active row by
	/// UpdateNowDownloadItem.
	/// </summary>
	public void UpdateListPanelItem(){
		if(Busy)return;
		if(State != DownloadState.Queue)return;
		if(listItem==null)return;
		if(listItem.Count<1)return;
		foreach (Widget widget in listPanel.Children) 
		{
			if(widget is Download_ListItem)
			{
				var item = (Download_ListItem)widget;
				try{
				    if(listItem[item.Index]!=null)
				    {
					if(item.InfoText != listItem[item.Index].InfoText)
					{
						item.Info = listItem[item.Index].InfoText;
					}
					
					if(item.State != listItem[item.Index].State)
						item.State = listItem[item.Index].State;					
				    }	
				}
				catch(Exception e)
				{
					Console.WriteLine("UpdateListPanelItem Err:"+e);
				}
			}
		}
	}
	/// <summary>
	/// Finds the visible widget whose Index matches the active item and copies the whole object
	/// into it. If that row is scrolled out of view, nothing is updated until ListItemUpdator fills
	/// it.
	/// </summary>
	public void UpdateNowDownloadItem(){
		if(Busy)return;
		if(State != DownloadState.Queue)return;
		if(nowDownloadItem==null)return;
		foreach (Widget widget in listPanel.Children) 
		{
			try{
				if(widget is Download_ListItem)
				{
					var item = (Download_ListItem)widget;
					if(item.Index == nowDownloadItem.Index){
							item.Copy(nowDownloadItem);
							return;
					}	
				}
			}
			catch(Exception e)
			{
				Console.WriteLine("UpdateListPanelItem Err:"+e);
				return;
			}
		}
	}

	/// <summary>
	/// Hands out downloads one at a time in list order. A row already in Downloading becomes
	/// nowDownloadItem. The first Queue row starts only when nothing is active. For example, states
	/// Success, Queue, Queue with no active item start row 1; row 2 waits until completion or
	/// failure clears nowDownloadItem, and starts on a later frame.
	/// </summary>
	public void CheckQueue()
	{
		bool isDownloading = false;
		
		try{		
			if(State == DownloadState.Queue)
			{	
				foreach(Download_ListItemObject item in listItem)
				{
					if(nowDownloadItem != null)
					{
						isDownloading = true;
					}
					else
					{
						isDownloading = false;
					}

					// listItemState mirrors each row's state, and the write-back below copies it
					// into the object. A row promoted to Downloading keeps that state because its
					// mirror is updated too.
					listItemState[item.Index] = item.State;
					switch(item.State)
					{
						case Download_ListItem.DownloadState.Downloading:
							if(!isDownloading)
								isDownloading = true;

							if(nowDownloadItem!=item)
								nowDownloadItem = item;
							break;

						case Download_ListItem.DownloadState.Queue:
							if(!isDownloading && nowDownloadItem == null)
							{								
								nowDownloadItem = item;	
								nowDownloadItem.State = Download_ListItem.DownloadState.Downloading;	
								listItemState[item.Index] = item.State;								
								isDownloading = true;

								// Each newly started download gets the full retry budget,
								// DownloadErrorRetryMax, which is 3.
								DownloadErrorRetry = DownloadErrorRetryMax;
								StartDownload(item);
							}
							break;
							
					}
					listItem[item.Index].State = listItemState[item.Index];
				}
			}
			else
			{
				// Outside Queue state the active reference is dropped without cancelling
				// AsyncDownloader.
				if(nowDownloadItem != null)
				{
					nowDownloadItem = null;
				}
			}
		}
		catch(Exception e)
		{
			Console.WriteLine("CheckQueue() Err:"+e);
		}


	}

	
	
        /// <summary>
        /// Leaving is refused while a download is active. Otherwise per-row data and busy mode are
        /// cleared, visible dialogs disposed, and the scene replaced by BookList with a downward
        /// slide. CloseEventHandler then refreshes the book list once the transition stops.
        /// </summary>
        private void backAction (object sender, global::Sce.Pss.HighLevel.UI.TouchEventArgs eventArgs) {
		if(nowDownloadItem!=null){
			popDialog.Title.Text = UIStringTable.Get(UIStringID.Attention);
			popDialog.Desc.Text =UIStringTable.Get(UIStringID.Downloading_close_window);	
			popDialog.Show();
			return ;
		}		

		if(request != null){
		    request = null;
		}

		Busy = false;
		FileList.Clear();
		SelectList.Clear();		
		listItem.Clear();
		listItemState.Clear();
		GC.Collect(0);
		
		State = DownloadState.Stop;
        	
		if(popDialog.Visible)popDialog.Dispose();
		if(popError.Visible)popError.Dispose();

		Console.WriteLine("backAction()");
		var scene = new BookList();
		Console.WriteLine("1");
		SlideTransition tran = new SlideTransition();
		Console.WriteLine("2");
		tran.Interpolator = SlideTransitionInterpolator.Overshoot;
		tran.MoveDirection = FourWayDirection.Down;
		tran.MoveTarget = MoveTarget.NextScene;
		
		
		tran.TransitionStopped += CloseEventHandler;

		Console.WriteLine("3");
		UISystem.SetScene(scene, tran);
		
		
		// Drops these images from the asset cache after switching scenes.
		ImageAsset.UnloadFromCache("/Application/assets/TitleBg.png");
		ImageAsset.UnloadFromCache("/Application/assets/BlockBarBg.png");		
		ImageAsset.UnloadFromCache("/Application/assets/InputBg.png");
		ImageAsset.UnloadFromCache("/Application/assets/BL_List_1.png");
		ImageAsset.UnloadFromCache("/Application/assets/BL_List_2.png");
		ImageAsset.UnloadFromCache("/Application/assets/RedButton_1.png");
		ImageAsset.UnloadFromCache("/Application/assets/RedButton_2.png");
		
		UISystem.Render();	
		Console.WriteLine("4");
	
	}
	private void CloseEventHandler(object sender, EventArgs e)
	{
		// Runs after the slide transition ends, when the current scene is the BookList created in
		// backAction, so the cast matches.
		var bookList = (BookList)UISystem.CurrentScene;
		Console.WriteLine("CloseEventHandler()");
		bookList.UpdateFileList();
	}
	private void actionButtonAction (object sender, global::Sce.Pss.HighLevel.UI.TouchEventArgs eventArgs) {
	}
	
	private void processingDialogButtonAction (object sender, global::Sce.Pss.HighLevel.UI.TouchEventArgs eventArgs) {

	}



	/// <summary>
	/// Arms the 45 s stall timer, marks the item Downloading and shows it, then replaces any
	/// running downloader with a fresh one wired to this scene's progress, error and completion
	/// handlers. A leftover file with the same name in downloadPath is deleted first, so the new
	/// download does not meet a stale partial file.
	/// </summary>
	public void StartDownload(Download_ListItemObject item)
	{
		DownloadTimeout = false;
		MonitorDownloadTimeout = true;
		downloadTimer = new TimeSpan(DateTime.Now.Ticks);

		if(nowDownloadItem == null) nowDownloadItem = item;
		nowDownloadItem.State = Download_ListItem.DownloadState.Downloading;
		UpdateNowDownloadItem();
		Console.WriteLine(">> Start Download:"+item.Index);

		if(AsyncDownloader != null)
		{
			Console.WriteLine("AsyncDownloader != null  :"+AsyncDownloader.DownloadingURL);
			AsyncDownloader.Cancel();
			AsyncDownloader = null;
		}

		AsyncDownloader = new FileDownloader();
		AsyncDownloader.DownloadError += AsyncDownload_Error;
		AsyncDownloader.DownloadComplete += AsyncDownload_Complete;
		AsyncDownloader.ProgressChanged += AsyncDownload_Progress;
		
		string filename = System.IO.Path.GetFileName(nowDownloadItem.Title);
		if(System.IO.File.Exists(downloadPath+filename))
		{
			System.IO.File.Delete(downloadPath+filename);
		}
		AsyncDownloader.Download(item.DownloadURL,downloadPath);

	}

	/// <summary>
	/// Marks the item with stat, which is Cancel unless given, deletes its partial file and, in the
	/// finally block, resets progress, stops the downloader and clears nowDownloadItem. The
	/// download timeout path passes Failure instead. CheckQueue can start the next queued row on
	/// the next frame.
	/// </summary>
	public void CancelDownload(Download_ListItemObject item,Download_ListItem.DownloadState stat = Download_ListItem.DownloadState.Cancel)
	{
		Console.WriteLine(">> Cancel Download:"+item.Index);

		MonitorDownloadTimeout = false;
		item.State = stat;

		if(nowDownloadItem.Index == item.Index)
		{
			UpdateNowDownloadItem();
		}else
		{
			UpdateListPanelItem();
		}

		// The file name comes from the URL-decoded download URL, matching how the error and
		// completion handlers name the temporary file.
		string filename = System.IO.Path.GetFileName((HttpUtility.UrlDecode(item.DownloadURL)));		
		
		try{
			if(System.IO.File.Exists(downloadPath+filename))
			{
				System.IO.File.Delete(downloadPath+filename);
			}				
		}
		finally
		{
			item.Progress = 0;
			if(AsyncDownloader != null)
			{
				AsyncDownloader.Cancel();
			}
			AsyncDownloader = null;
			nowDownloadItem = null;
		}
	}

	/// <summary>
	/// Each call spends one retry and restarts the current item from scratch. With
	/// DownloadErrorRetry at 3, callers that require a value above 0 allow retries at 3, 2 and 1;
	/// at 0 they report failure instead.
	/// </summary>
	public void RetryDownload()
	{
		if(DownloadErrorRetry < 0)
			return;
		DownloadErrorRetry -=1;
		DownloadTimeout = false;
		downloadTimer = new TimeSpan(DateTime.Now.Ticks);

		if(AsyncDownloader != null)
		{
			AsyncDownloader.Cancel();
		}
		AsyncDownloader = null;
		if(nowDownloadItem != null)
			StartDownload(nowDownloadItem);


	}
	
	/// <summary>
	/// Progress from the downloader. If nothing is active any more, the downloader is stopped. A
	/// report with an unchanged byte count is ignored. Otherwise the stall timer restarts and the
	/// retry budget is refilled, so the 3 retries cover each stall, not the whole file.
	/// </summary>
	void AsyncDownload_Progress(object sender,DownloadEventArgs e)
	{
	    if(nowDownloadItem==null)
	    {
		if(AsyncDownloader != null)
			AsyncDownloader.Cancel();
		AsyncDownloader = null;

		nowDownloadItem = null;
		MonitorDownloadTimeout = false;
		return;
	    }
	    
		if(nowDownloadItem.CurrentDownloadSize == e.CurrentFileSize)
		{
			return;
		}

	    GC.Collect(0);
	    downloadTimer = new TimeSpan(DateTime.Now.Ticks);
	    if(downloadErrorRetry < DownloadErrorRetryMax)
    	    	DownloadErrorRetry = DownloadErrorRetryMax;

	    nowDownloadItem.Progress = e.PercentDone/100f;
	    nowDownloadItem.CurrentDownloadSize = e.CurrentFileSize;
	    nowDownloadItem.TotalFileSize = e.TotalFileSize;
	    // Sizes are shown in mebibytes as floats. For example, 1572864 of 10485760 bytes gives
	    // [1.5M/10M].
	    nowDownloadItem.Info = "["+(float)e.CurrentFileSize/1024/1024+"M/"+(float)e.TotalFileSize/1024/1024+"M]";

		UpdateNowDownloadItem();
	}
	/// <summary>
	/// With retries left, the error restarts the download through RetryDownload. Otherwise the row
	/// becomes Failure, the active item is released, the error popup is queued for OnUpdate, and
	/// the partial file is deleted.
	/// </summary>
	private void AsyncDownload_Error(object sender,EventArgs e)
	{
		FileDownloader _AsyncDownload = (FileDownloader)sender;
		MonitorDownloadTimeout = false;
		if(nowDownloadItem==null){
			Console.WriteLine("AsyncDownload_Error  nowDownloadItem == null");
			AsyncDownloader = null;
			nowDownloadItem = null;
			return ;
		}
		Console.WriteLine("AsyncDownload_Error  nowDownloadItem != null");

		if(downloadErrorRetry > 0 )
		{
			RetryDownload();
			return ;
		}

		_AsyncDownload.Cancel();
		nowDownloadItem.State = Download_ListItem.DownloadState.Failure;
		UpdateNowDownloadItem();
		// The exception and file name are read before AsyncDownloader and nowDownloadItem are
		// cleared, since the popup text needs them.
		Exception _exception = _AsyncDownload.Error;
		string filename = System.IO.Path.GetFileName(HttpUtility.UrlDecode(_AsyncDownload.DownloadingURL));
			
		AsyncDownloader = null;
		nowDownloadItem = null;

		popError.Title.Text = UIStringTable.Get(UIStringID.File_Download_Failed);
		popError.Desc.Text = filename+UIStringTable.Get(UIStringID.Download_Failed);
		popError.Detail.Text = UIStringTable.Get(UIStringID.ErrorDetail)+_exception;
		showPopError = true;
		try
		{
			//刪除檔案
				if(System.IO.File.Exists(downloadPath+filename ))
					System.IO.File.Delete(downloadPath+filename );
				Console.WriteLine("delete temp file:"+downloadPath+filename );
		}
		catch(Exception)
		{
			
		}	
	}

	bool showPopError = false;
	/// <summary>
	/// Moves the finished file from downloadPath to documentPath and marks the row Success. A
	/// failed move, or a missing temporary file, marks it Failure. In every branch that had an
	/// active item, the downloader is stopped and nowDownloadItem cleared so the queue can advance.
	/// </summary>
	void AsyncDownload_Complete(object sender,EventArgs e)
	{	   
	   
		MonitorDownloadTimeout = false;
		if(nowDownloadItem==null)
		{
			AsyncDownloader = null;
			nowDownloadItem = null;
			return ;
		}
		string filename = System.IO.Path.GetFileName(HttpUtility.UrlDecode(AsyncDownloader.DownloadingURL));
		
		string fileTmp = downloadPath+filename;
		string docFilename=filename;

		if(System.IO.File.Exists(fileTmp))
		{
			// On a name clash, an underscore and a 5-character code go before the extension, and
			// new codes are drawn until the name is free. For example, book.zip could become
			// book_KQ3A7.zip.
			if(System.IO.File.Exists(documentPath+filename))
			{
			    do{
				string randCode = GenerateCheckCode(5);
				docFilename = Path.GetFileNameWithoutExtension(filename)+"_"+randCode+Path.GetExtension(filename);	 
			    }while(System.IO.File.Exists(documentPath+docFilename));
			}

			docFilename = documentPath+docFilename;
			
			try
			{
				System.IO.File.Move(fileTmp,docFilename);
				nowDownloadItem.State = Download_ListItem.DownloadState.Success;
			}
			catch(Exception we)
			{
				nowDownloadItem.State = Download_ListItem.DownloadState.Failure;

				popError.Title.Text = UIStringTable.Get(UIStringID.File_Download_Failed);
				popError.Desc.Text = filename+UIStringTable.Get(UIStringID.Download_Failed);
				popError.Detail.Text = UIStringTable.Get(UIStringID.ErrorDetail)+we;
				showPopError = true;
			}
			finally
			{
				UpdateNowDownloadItem();
				if(AsyncDownloader != null)
				{
					AsyncDownloader.Cancel();
				}
				AsyncDownloader = null;
	
				nowDownloadItem = null;
			}
					

		}
		else
		{
			nowDownloadItem.State = Download_ListItem.DownloadState.Failure;
			UpdateNowDownloadItem();
			if(AsyncDownloader != null)
			{
				AsyncDownloader.Cancel();
			}
			AsyncDownloader = null;
			nowDownloadItem = null;
		}
		
	}
	
	/// <summary>
	/// Stops the downloader and deletes its partial file, using the URL captured before the
	/// reference is dropped. It then sets processingDialog's final text from nowDownloadIndex.
	/// </summary>
	public void stopDownloader()
	{

		string url = AsyncDownloader != null ? AsyncDownloader.DownloadingURL : null;
		if(AsyncDownloader != null)
		{
			AsyncDownloader.Cancel();
		}	
		AsyncDownloader = null;
		nowDownloadItem = null;
		
		try{
			string filename = System.IO.Path.GetFileName(HttpUtility.UrlDecode(url));		
			if(System.IO.File.Exists(downloadPath+filename))
			{
				System.IO.File.Delete(downloadPath+filename);
			}				
		}
		finally
		{
			processingDialog.Progress = 1.0f;
			// The count shown is nowDownloadIndex + 1. For example, index 2 reports 3 files, and
			// with the initial -1 the count is 0, which switches to the no-file message.
			processingDialog.text = "Only "+(nowDownloadIndex+1)+" File Download Complate!";
			
			if(nowDownloadIndex+1<1)
				processingDialog.text = "No File Been Downloaded!";

			processingDialog.buttonText = "OK";
		}

	}



	public static List<bool> SelectList
	{
		get { return selectList;}
		set { selectList = value;}

	}
	public static List<string> DownloadList  
	{
		get { return downloadList;}
		set { downloadList = value;}
	}

	/// <summary>
	/// Disposes the dialog once hidden. OnUpdate attaches it to the one-off PopError it creates for
	/// a download timeout.
	/// </summary>
	private void dialogHiddenEvent(object sender, EventArgs eventArgs)
	{
		Dialog m = sender as Dialog; 
		m.Dispose(); 
	}
		
	/// <summary>
	/// Builds codeCount characters from a Random seeded with the current tick count. Positions up
	/// to codeCount % 2 are always uppercase letters, and later positions are a digit when the
	/// drawn number is even and a letter when odd. For 5, positions 0 and 1 are letters and
	/// positions 2 to 4 are mixed.
	/// </summary>
	private string GenerateCheckCode(int codeCount,int _rep = 0)
	{
		int rep = _rep;
		string str = string.Empty;
		long time = DateTime.Now.Ticks + rep;
		rep++;
		Random random = new Random((int) (time & 0xffffffffL) | ((int) (time >> rep)));
		for (int i = 0; i < codeCount; i++)
		{
			char next;
			int t = random.Next();
			if (i <= (codeCount % 2))
			{
				next = (char) (0x41 + ((ushort) (t % 26)));
			}
			else if ((t % 2) == 0)
			{
				next = (char) (0x30 + ((ushort) (t % 10)));
			}
			else
			{
				next = (char) (0x41 + ((ushort) (t % 26)));
			}
			str = str + next.ToString();
		}
		return str;
	}


	/// <summary>
	/// Deletes every file and subfolder inside strPath but not strPath itself. Each path is rebuilt
	/// by appending the bare name to strPath, so strPath must end with a directory separator. It
	/// returns false after logging any exception, and true otherwise, including when the folder
	/// does not exist.
	/// </summary>
	public bool DeleteDir(string strPath)
	{
	  try{
		  strPath = strPath.Trim();
		  if (Directory.Exists(strPath))
		  {
			  string[] dirs = Directory.GetDirectories(strPath);
			  string[] files = Directory.GetFiles(strPath);
		
			  foreach (string fl in files)
			  {
				File.Delete(strPath+System.IO.Path.GetFileName(fl));

			  }
			  foreach (string dir in dirs)
			  {
				Directory.Delete(strPath+System.IO.Path.GetFileName(dir),true);
			  }
	          
		  }
	  }		
	  catch(Exception e)
	  {
			Console.WriteLine("DeleteDir Err:"+e);	
			return false;		  
	  }
	  return true;
	}
	/// <summary>
	/// 獲取文件名
	/// </summary>
	private string GetFileName(string name)
	{
		// Keeps the part before the last dot, then rebuilds the extension from following
		// characters until one is non-printable or not a letter or digit, and finally drops any
		// leading folder path.
		string str = "";
		string FileName = "";
		string Tp = ".";


		int count=name.Length;
		int p = name.LastIndexOf(".");
		char[] Filechar = name.ToCharArray();

		for(int i=0;i<p;i++)
		{
			FileName += Filechar[i];
		}

		// For example, dir/book.zip?x=1 gives dir/book and .zip, stopping at the question mark,
		// and the result is book.zip.
		for(int i=p+1;i<count;i++)
		{
			if(Regex.IsMatch(Filechar[i].ToString(),@"[^\x21-\x7E]",RegexOptions.IgnoreCase ))
			{
			    break;
			}
			else
			{
				if(Regex.IsMatch(Filechar[i].ToString(),@"^[a-z]|[A-Z]|[0-9]",RegexOptions.IgnoreCase ))
				{
					Tp += Filechar[i];
				}
				else
				{
					break;
				}
			}
		}

		if(FileName.LastIndexOf("\\")>-1)
		{
			FileName = FileName.Substring(FileName.LastIndexOf("\\")+1);
		}
		if(FileName.LastIndexOf("/")>-1)
		{
			FileName = FileName.Substring(FileName.LastIndexOf("/")+1);
		}

		str = FileName+Tp;
		return str;
	}
    /// <summary>
    /// The scene is always built in landscape layout.
    /// </summary>
    private void InitializeWidget()
    {
        InitializeWidget(LayoutOrientation.Landscape); 
    }
 
    /// <summary>
    /// Creates the designer widgets, sets their fonts, colours and button images, and adds them to
    /// RootWidget in drawing order, background panel first. It then applies layout and text.
    /// UpdateLanguage must run here, before the constructor copies InputIP_'s DefaultText to
    /// InputIP.
    /// </summary>
    private void InitializeWidget(LayoutOrientation orientation)
    {
        // Create all widgets
        sceneBackgroundPanel = new global::Sce.Pss.HighLevel.UI.Panel();
        sceneBackgroundPanel.Name = "sceneBackgroundPanel";
        listPanel = new global::Sce.Pss.HighLevel.UI.ListPanel();
        listPanel.Name = "listPanel";
        titleBg = new global::Sce.Pss.HighLevel.UI.ImageBox();
        titleBg.Name = "titleBg";
        title = new global::Sce.Pss.HighLevel.UI.Label();
        title.Name = "title";
        blockBarBg = new global::Sce.Pss.HighLevel.UI.ImageBox();
        blockBarBg.Name = "blockBarBg";
        InputIP_ = new global::Sce.Pss.HighLevel.UI.EditableText();
        InputIP_.Name = "InputIP_";
        server = new global::Sce.Pss.HighLevel.UI.Label();
        server.Name = "server";
        actionButton = new global::Sce.Pss.HighLevel.UI.Button();
        actionButton.Name = "actionButton";
        tips = new global::Sce.Pss.HighLevel.UI.Label();
        tips.Name = "tips";
        busyBox = new global::Sce.Pss.HighLevel.UI.BusyIndicator(true);
        busyBox.Name = "busyBox";
        back_ = new global::Sce.Pss.HighLevel.UI.Button();
        back_.Name = "back_";
        getFiles_ = new global::Sce.Pss.HighLevel.UI.Button();
        getFiles_.Name = "getFiles_";
        // Set Scene properties
        listPanel.ScrollBarVisibility = global::Sce.Pss.HighLevel.UI.ScrollBarVisibility.FadeOut;
        listPanel.ShowSection = false;
        // Row widgets are built by Download_ListItem.Creator. Their contents come from
        // ListItemUpdator.
        listPanel.SetListItemCreator (new ListItemCreator(Download_ListItem.Creator));
        titleBg.Image = new global::Sce.Pss.HighLevel.UI.ImageAsset("/Application/assets/TitleBg.png");
        titleBg.ImageScaleType = global::Sce.Pss.HighLevel.UI.ImageScaleType.NinePatch;
        titleBg.NinePatchMargin = new NinePatchMargin(1, 20, 1, 1);
        title.TextColor = new UIColor(1.000000f, 1.000000f, 1.000000f, 1.000000f);
        title.Font = new global::Sce.Pss.Core.Imaging.Font(global::Sce.Pss.Core.Imaging.FontAlias.System, 26, global::Sce.Pss.Core.Imaging.FontStyle.Bold);
        title.LineBreak = global::Sce.Pss.HighLevel.UI.LineBreak.Clip;
        title.HorizontalAlignment = global::Sce.Pss.HighLevel.UI.HorizontalAlignment.Center;
        blockBarBg.Image = new global::Sce.Pss.HighLevel.UI.ImageAsset("/Application/assets/BlockBarBg.png");
        blockBarBg.ImageScaleType = global::Sce.Pss.HighLevel.UI.ImageScaleType.NinePatch;
        blockBarBg.NinePatchMargin = new NinePatchMargin(1, 1, 1, 1);
        InputIP_.TextColor = new UIColor(0.113725f, 0.121569f, 0.219608f, 1.000000f);
        InputIP_.Font = new global::Sce.Pss.Core.Imaging.Font(global::Sce.Pss.Core.Imaging.FontAlias.System, 25, global::Sce.Pss.Core.Imaging.FontStyle.Regular);
        InputIP_.LineBreak = global::Sce.Pss.HighLevel.UI.LineBreak.Clip;
        server.TextColor = new UIColor(1.000000f, 1.000000f, 1.000000f, 1.000000f);
        server.Font = new global::Sce.Pss.Core.Imaging.Font(global::Sce.Pss.Core.Imaging.FontAlias.System, 20, global::Sce.Pss.Core.Imaging.FontStyle.Regular);
        server.LineBreak = global::Sce.Pss.HighLevel.UI.LineBreak.Clip;
        actionButton.TextColor = new UIColor(0.000000f, 0.000000f, 0.000000f, 1.000000f);
        actionButton.TextFont = new global::Sce.Pss.Core.Imaging.Font(global::Sce.Pss.Core.Imaging.FontAlias.System, 22, global::Sce.Pss.Core.Imaging.FontStyle.Regular);
        tips.TextColor = new UIColor(1.000000f, 1.000000f, 1.000000f, 0.298039f);
        tips.Font = new global::Sce.Pss.Core.Imaging.Font(global::Sce.Pss.Core.Imaging.FontAlias.System, 14, global::Sce.Pss.Core.Imaging.FontStyle.Regular);
        tips.LineBreak = global::Sce.Pss.HighLevel.UI.LineBreak.Clip;
        tips.HorizontalAlignment = global::Sce.Pss.HighLevel.UI.HorizontalAlignment.Right;
        back_.Style = global::Sce.Pss.HighLevel.UI.ButtonStyle.Custom;
        back_.CustomImage = new global::Sce.Pss.HighLevel.UI.CustomButtonImageSettings() {
            BackgroundNormalImage = new global::Sce.Pss.HighLevel.UI.ImageAsset("/Application/assets/Close_1.png"),
            BackgroundPressedImage = new global::Sce.Pss.HighLevel.UI.ImageAsset("/Application/assets/Close_2.png"),
            // No image found: Please select one from Resources.
            BackgroundDisabledImage = null,
            BackgroundNinePatchMargin = new NinePatchMargin(1, 1, 1, 1)};
        getFiles_.TextColor = new UIColor(1.000000f, 1.000000f, 1.000000f, 1.000000f);
        getFiles_.TextFont = new global::Sce.Pss.Core.Imaging.Font(global::Sce.Pss.Core.Imaging.FontAlias.System, 25, global::Sce.Pss.Core.Imaging.FontStyle.Regular);
        getFiles_.Style = global::Sce.Pss.HighLevel.UI.ButtonStyle.Custom;
        getFiles_.CustomImage = new global::Sce.Pss.HighLevel.UI.CustomButtonImageSettings() {
            BackgroundNormalImage = new global::Sce.Pss.HighLevel.UI.ImageAsset("/Application/assets/Button_1.png"),
            BackgroundPressedImage = new global::Sce.Pss.HighLevel.UI.ImageAsset("/Application/assets/Button_2.png"),
            BackgroundDisabledImage = new global::Sce.Pss.HighLevel.UI.ImageAsset("/Application/assets/Button_1.png"),
            BackgroundNinePatchMargin = new NinePatchMargin(42, 27, 42, 27)};
        // Add background panel
		sceneBackgroundPanel.BackgroundColor = new UIColor(0.117647f, 0.145098f, 0.305882f, 1.000000f);
		this.RootWidget.AddChildLast(sceneBackgroundPanel); 
        // Add components to Scene
        this.RootWidget.AddChildLast(listPanel);
        this.RootWidget.AddChildLast(titleBg);
        this.RootWidget.AddChildLast(title);
        this.RootWidget.AddChildLast(blockBarBg);
        this.RootWidget.AddChildLast(InputIP_);
        this.RootWidget.AddChildLast(server);
        this.RootWidget.AddChildLast(actionButton);
        this.RootWidget.AddChildLast(tips);
        this.RootWidget.AddChildLast(busyBox);
        this.RootWidget.AddChildLast(back_);
        this.RootWidget.AddChildLast(getFiles_);
        // Add behavior to Scene
		
		this.Transition = new PushTransition();

        SetWidgetLayout(orientation);
        UpdateLanguage();
	
	}
    
    /// <summary>
    /// Positions every designer widget for the given orientation on a 544 by 960 or 960 by 544
    /// design canvas, and records the orientation for onShowing and onShown. In landscape, the
    /// spinner starts hidden until Busy shows it, and actionButton stays hidden.
    /// </summary>
    public void SetWidgetLayout(LayoutOrientation orientation)
    {
        if (orientation == LayoutOrientation.Portrait) {
            this.DesignWidth = 544.000000f;
            this.DesignHeight = 960.000000f;
            // sceneBackgroundPanel - @Portrait
            sceneBackgroundPanel.SetPosition(0.000000f, 0.000000f);
            sceneBackgroundPanel.SetSize(544.000000f, 960.000000f);
            sceneBackgroundPanel.Anchors = global::Sce.Pss.HighLevel.UI.Anchors.Left | global::Sce.Pss.HighLevel.UI.Anchors.Top | global::Sce.Pss.HighLevel.UI.Anchors.Right | global::Sce.Pss.HighLevel.UI.Anchors.Bottom;
            sceneBackgroundPanel.Visible = true;
            // listPanel - @Portrait
            listPanel.SetPosition(52.000000f, 96.000000f);
            listPanel.SetSize(854.000000f, 400.000000f);
            listPanel.Anchors = global::Sce.Pss.HighLevel.UI.Anchors.Top | global::Sce.Pss.HighLevel.UI.Anchors.Height | global::Sce.Pss.HighLevel.UI.Anchors.Left | global::Sce.Pss.HighLevel.UI.Anchors.Width;
            listPanel.Visible = true;
            // titleBg - @Portrait
            titleBg.SetPosition(0.000000f, 0.000000f);
            titleBg.SetSize(200.000000f, 200.000000f);
            titleBg.Anchors = global::Sce.Pss.HighLevel.UI.Anchors.Top | global::Sce.Pss.HighLevel.UI.Anchors.Height | global::Sce.Pss.HighLevel.UI.Anchors.Left | global::Sce.Pss.HighLevel.UI.Anchors.Width;
            titleBg.Visible = true;
            // title - @Portrait
            title.SetPosition(164.000000f, 30.000000f);
            title.SetSize(214.000000f, 36.000000f);
            title.Anchors = global::Sce.Pss.HighLevel.UI.Anchors.Top | global::Sce.Pss.HighLevel.UI.Anchors.Height | global::Sce.Pss.HighLevel.UI.Anchors.Left | global::Sce.Pss.HighLevel.UI.Anchors.Width;
            title.Visible = true;
            // blockBarBg - @Portrait
            blockBarBg.SetPosition(80.000000f, 237.000000f);
            blockBarBg.SetSize(200.000000f, 200.000000f);
            blockBarBg.Anchors = global::Sce.Pss.HighLevel.UI.Anchors.Top | global::Sce.Pss.HighLevel.UI.Anchors.Height | global::Sce.Pss.HighLevel.UI.Anchors.Left | global::Sce.Pss.HighLevel.UI.Anchors.Width;
            blockBarBg.Visible = true;
            // InputIP_ - @Portrait
            InputIP_.SetPosition(-10.000000f, 11.000000f);
            InputIP_.SetSize(360.000000f, 56.000000f);
            InputIP_.Anchors = global::Sce.Pss.HighLevel.UI.Anchors.Top | global::Sce.Pss.HighLevel.UI.Anchors.Height | global::Sce.Pss.HighLevel.UI.Anchors.Left | global::Sce.Pss.HighLevel.UI.Anchors.Width;
            InputIP_.Visible = true;
            // server - @Portrait
            server.SetPosition(-40.000000f, 12.000000f);
            server.SetSize(214.000000f, 36.000000f);
            server.Anchors = global::Sce.Pss.HighLevel.UI.Anchors.Top | global::Sce.Pss.HighLevel.UI.Anchors.Height | global::Sce.Pss.HighLevel.UI.Anchors.Left | global::Sce.Pss.HighLevel.UI.Anchors.Width;
            server.Visible = true;
            // actionButton - @Portrait
            actionButton.SetPosition(735.000000f, 479.000000f);
            actionButton.SetSize(214.000000f, 56.000000f);
            actionButton.Anchors = global::Sce.Pss.HighLevel.UI.Anchors.Top | global::Sce.Pss.HighLevel.UI.Anchors.Height | global::Sce.Pss.HighLevel.UI.Anchors.Left | global::Sce.Pss.HighLevel.UI.Anchors.Width;
            actionButton.Visible = true;
            // tips - @Portrait
            tips.SetPosition(400.000000f, 487.000000f);
            tips.SetSize(214.000000f, 36.000000f);
            tips.Anchors = global::Sce.Pss.HighLevel.UI.Anchors.Top | global::Sce.Pss.HighLevel.UI.Anchors.Height | global::Sce.Pss.HighLevel.UI.Anchors.Left | global::Sce.Pss.HighLevel.UI.Anchors.Width;
            tips.Visible = true;
            // busyBox - @Portrait
            busyBox.SetPosition(447.000000f, 226.000000f);
            busyBox.SetSize(48.000000f, 48.000000f);
            busyBox.Anchors = global::Sce.Pss.HighLevel.UI.Anchors.Top | global::Sce.Pss.HighLevel.UI.Anchors.Height | global::Sce.Pss.HighLevel.UI.Anchors.Left | global::Sce.Pss.HighLevel.UI.Anchors.Width;
            busyBox.Visible = true;
            // back_ - @Portrait
            back_.SetPosition(-29.000000f, 14.000000f);
            back_.SetSize(214.000000f, 56.000000f);
            back_.Anchors = global::Sce.Pss.HighLevel.UI.Anchors.Top | global::Sce.Pss.HighLevel.UI.Anchors.Height | global::Sce.Pss.HighLevel.UI.Anchors.Left | global::Sce.Pss.HighLevel.UI.Anchors.Width;
            back_.Visible = true;
            // getFiles_ - @Portrait
            getFiles_.SetPosition(176.000000f, 131.000000f);
            getFiles_.SetSize(214.000000f, 56.000000f);
            getFiles_.Anchors = global::Sce.Pss.HighLevel.UI.Anchors.Top | global::Sce.Pss.HighLevel.UI.Anchors.Height | global::Sce.Pss.HighLevel.UI.Anchors.Left | global::Sce.Pss.HighLevel.UI.Anchors.Width;
            getFiles_.Visible = true;
        } else {
            this.DesignWidth = 960.000000f;
            this.DesignHeight = 544.000000f;
            // sceneBackgroundPanel - @Landscape
            sceneBackgroundPanel.SetPosition(0.000000f, 0.000000f);
            sceneBackgroundPanel.SetSize(960.000000f, 544.000000f);
            sceneBackgroundPanel.Anchors = global::Sce.Pss.HighLevel.UI.Anchors.Left | global::Sce.Pss.HighLevel.UI.Anchors.Top | global::Sce.Pss.HighLevel.UI.Anchors.Right | global::Sce.Pss.HighLevel.UI.Anchors.Bottom;
            sceneBackgroundPanel.Visible = true;
            // listPanel - @Landscape
            listPanel.SetPosition(0.000000f, 54.000000f);
            listPanel.SetSize(960.000000f, 426.000000f);
            listPanel.Anchors = global::Sce.Pss.HighLevel.UI.Anchors.Top | global::Sce.Pss.HighLevel.UI.Anchors.Height | global::Sce.Pss.HighLevel.UI.Anchors.Width;
            listPanel.Visible = true;
            // titleBg - @Landscape
            titleBg.SetPosition(0.000000f, 0.000000f);
            titleBg.SetSize(960.000000f, 54.000000f);
            titleBg.Anchors = global::Sce.Pss.HighLevel.UI.Anchors.Top | global::Sce.Pss.HighLevel.UI.Anchors.Height | global::Sce.Pss.HighLevel.UI.Anchors.Left | global::Sce.Pss.HighLevel.UI.Anchors.Width;
            titleBg.Visible = true;
            // title - @Landscape
            title.SetPosition(343.000000f, 5.000000f);
            title.SetSize(273.000000f, 43.000000f);
            title.Anchors = global::Sce.Pss.HighLevel.UI.Anchors.Top | global::Sce.Pss.HighLevel.UI.Anchors.Height | global::Sce.Pss.HighLevel.UI.Anchors.Left | global::Sce.Pss.HighLevel.UI.Anchors.Width;
            title.Visible = true;
            // blockBarBg - @Landscape
            blockBarBg.SetPosition(0.000000f, 470.000000f);
            blockBarBg.SetSize(960.000000f, 74.000000f);
            blockBarBg.Anchors = global::Sce.Pss.HighLevel.UI.Anchors.Top | global::Sce.Pss.HighLevel.UI.Anchors.Height | global::Sce.Pss.HighLevel.UI.Anchors.Left | global::Sce.Pss.HighLevel.UI.Anchors.Width;
            blockBarBg.Visible = true;
            // InputIP_ - @Landscape
            InputIP_.SetPosition(106.000000f, 486.000000f);
            InputIP_.SetSize(650.000000f, 51.000000f);
            InputIP_.Anchors = global::Sce.Pss.HighLevel.UI.Anchors.Top | global::Sce.Pss.HighLevel.UI.Anchors.Height | global::Sce.Pss.HighLevel.UI.Anchors.Left | global::Sce.Pss.HighLevel.UI.Anchors.Width;
            InputIP_.Visible = true;
            // server - @Landscape
            server.SetPosition(9.000000f, 491.000000f);
            server.SetSize(97.000000f, 40.000000f);
            server.Anchors = global::Sce.Pss.HighLevel.UI.Anchors.Top | global::Sce.Pss.HighLevel.UI.Anchors.Height | global::Sce.Pss.HighLevel.UI.Anchors.Left | global::Sce.Pss.HighLevel.UI.Anchors.Width;
            server.Visible = true;
            // actionButton - @Landscape
            actionButton.SetPosition(731.000000f, 404.000000f);
            actionButton.SetSize(214.000000f, 56.000000f);
            actionButton.Anchors = global::Sce.Pss.HighLevel.UI.Anchors.Top | global::Sce.Pss.HighLevel.UI.Anchors.Height | global::Sce.Pss.HighLevel.UI.Anchors.Left | global::Sce.Pss.HighLevel.UI.Anchors.Width;
            actionButton.Visible = false;
            // tips - @Landscape
            tips.SetPosition(767.000000f, 16.000000f);
            tips.SetSize(182.000000f, 30.000000f);
            tips.Anchors = global::Sce.Pss.HighLevel.UI.Anchors.Top | global::Sce.Pss.HighLevel.UI.Anchors.Height | global::Sce.Pss.HighLevel.UI.Anchors.Left | global::Sce.Pss.HighLevel.UI.Anchors.Width;
            tips.Visible = true;
            // busyBox - @Landscape
            busyBox.SetPosition(456.000000f, 231.000000f);
            busyBox.SetSize(48.000000f, 48.000000f);
            busyBox.Anchors = global::Sce.Pss.HighLevel.UI.Anchors.Top | global::Sce.Pss.HighLevel.UI.Anchors.Height | global::Sce.Pss.HighLevel.UI.Anchors.Left | global::Sce.Pss.HighLevel.UI.Anchors.Width;
            // Busy becomes the only thing that shows the spinner, by setting its Visible.
            busyBox.Visible = false;
            // back_ - @Landscape
            back_.SetPosition(6.000000f, 0.000000f);
            back_.SetSize(51.000000f, 52.000000f);
            back_.Anchors = global::Sce.Pss.HighLevel.UI.Anchors.Top | global::Sce.Pss.HighLevel.UI.Anchors.Height | global::Sce.Pss.HighLevel.UI.Anchors.Left | global::Sce.Pss.HighLevel.UI.Anchors.Width;
            back_.Visible = true;
            // getFiles_ - @Landscape
            getFiles_.SetPosition(763.000000f, 479.000000f);
            getFiles_.SetSize(190.000000f, 66.000000f);
            getFiles_.Anchors = global::Sce.Pss.HighLevel.UI.Anchors.Top | global::Sce.Pss.HighLevel.UI.Anchors.Height | global::Sce.Pss.HighLevel.UI.Anchors.Left | global::Sce.Pss.HighLevel.UI.Anchors.Width;
            getFiles_.Visible = true;
        }
        _currentLayoutOrientation = orientation;
    }
    
    /// <summary>
    /// Fills the title, labels and button captions from UIStringTable. The supported-format tip is
    /// fixed text.
    /// </summary>
    public void UpdateLanguage()
    {
	title.Text = UIStringTable.Get(UIStringID.File_Transfer);
	InputIP_.DefaultText = UIStringTable.Get(UIStringID.Enter_server_address);
	server.Text = UIStringTable.Get(UIStringID.Server_Address);	
	actionButton.Text = UIStringTable.Get(UIStringID.Download);
	tips.Text = "* ZIP/RAR/EPUB Supported";		
	getFiles_.Text = UIStringTable.Get(UIStringID.Get_File_List);	
    }
 
    private void onShowing(object sender, EventArgs e)
    {
        // The switch has only a default case, so the recorded orientation changes nothing here.
        switch (this._currentLayoutOrientation) 
        {
            default:
                break;
        }
    }
 
    private void onShown(object sender, EventArgs e)
    {
        // As in onShowing, only the default case exists and it does nothing.
        switch (this._currentLayoutOrientation) 
        {
            default:
                break;
        }
    }
}
}
