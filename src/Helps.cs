/*
 * Builds a help scene of seven image pages in a page panel and picks Chinese or default image
 * paths from the system language. The pad or a swipe moves between pages. Cross or the close
 * button opens BookList and releases this scene's images and widgets. Each frame, every page
 * except the current one has its background image unloaded, and HelpPanel reloads its image
 * whenever it finds it null. Showing the scene creates a first-use marker file.
 */
using System;
using System.Threading;
using Sce.Pss.Core;
using Sce.Pss.Core.Graphics;
using Sce.Pss.Core.Input;
using Sce.Pss.HighLevel.GameEngine2D;
using Sce.Pss.HighLevel.GameEngine2D.Base;
using Sce.Pss.HighLevel.UI;
using System.IO;
using System.Xml.Serialization;
using System.Security.Cryptography;
using System.Web.Services;
using System.Web;
using System.Xml.XPath;

namespace ComicGo
{
	public partial class Helps : Sce.Pss.HighLevel.UI.Scene
	{
		/// <summary>
		/// Inclusive highest page index: the loops use &lt;=, so 6 gives pages Help0 to Help6.
		/// </summary>
		int lastPageIndex = 6;
		

		public Helps ()
		{
			this.InitializeWidget ();
			this.Transition = new CrossFadeTransition (200);
			this.Shown += new EventHandler (shownEvent);

			// The designer's close_ button is swapped in the root widget for this AnimationButton
			// built from it.
			close = new AnimationButton (close_, true);
			this.RootWidget.AddChildLast (close);
			this.RootWidget.RemoveChild (close_);
			close.ButtonAction += new EventHandler<TouchEventArgs>(closeAction);

			// Must run before the page loop, because getPanelURL reads LanguageChinese.
			LanguageChinese = CheckLanguageChinese();
			
			for (int i = 0; i <= lastPageIndex; i++) {
				pagePanel.AddPage (new HelpPanel (getPanelURL (i)));
			}
			
			if (LanguageChinese) {
				tips.Image = new ImageAsset ("/Application/assets/Help/HelpNextPage_CN.png");
			} else {
				tips.Image = new ImageAsset ("/Application/assets/Help/HelpNextPage.png");
			}
		}
		private void closeAction (object sender, TouchEventArgs eventArgs)
		{	
			OpenFileList();
		}
		private void shownEvent (object sender, EventArgs eventArgs)
		{
			try
			{
				// The marker file is created only if absent; an I/O error is logged and not
				// rethrown.
				if(!File.Exists("/Application/FirstUse")){
					File.Create("/Application/FirstUse").Close();
				}
			}catch(Exception e){
				Console.WriteLine( "Helps Create FirstUse Err:" + e.ToString());
			}
		}
		public void OpenFileList ()
		{
			BookList scene = new BookList ();
			UISystem.SetScene (scene);
			Console.WriteLine ("Help GC!");
			try{
				string language = "";
				if(LanguageChinese){
					language = "_CN";
				}
				
				// Covers the same seven paths that were used to build the pages.
				for (int i = 0; i <= lastPageIndex; i++) {
					ImageAsset.UnloadFromCache (getPanelURL (i));
					if(pagePanel.GetPage (i) != null){
						((HelpPanel)pagePanel.GetPage (i)).Dispose();
					}
				}
				
				ImageAsset.UnloadFromCache ("/Application/assets/Help/HelpNextPage"+language+".png");
				ImageAsset.UnloadFromCache ("/Application/assets/Help/HelpClose_1.png");
				ImageAsset.UnloadFromCache ("/Application/assets/Help/HelpClose_2.png");
				
				pagePanel.Dispose();

				bg.Image.UnloadFromCache();
				bg.Dispose();
				close.Dispose();
				tips.Dispose();
				
				bg = null;
				pagePanel = null;
				close = null;
				tips = null;
			
				GC.Collect (0);
				GC.WaitForPendingFinalizers ();
			Director.Instance.Render ();
			UISystem.Render ();
			}catch(Exception ex){
				Console.WriteLine(ex);
			}
			
		}
		
		protected override void OnUpdate (float elapsedTime)
		{
			GamePadData pad = UISystem.GamePadData;

			
			GamePadButtons pressed = pad.ButtonsDown;
			
			// Right or R moves forward; with seven pages, index 6 gives 7, which fails the
			// PageCount - 1 check, so the last page stays.
			if ((pressed & (GamePadButtons.Right|GamePadButtons.R)) != 0) {
				int index = pagePanel.CurrentPageIndex + 1;
				if(index <= pagePanel.PageCount - 1)pagePanel.ScrollTo(index, true);
			}
			
			if ((pressed & (GamePadButtons.Left|GamePadButtons.L)) != 0) {
				int index = pagePanel.CurrentPageIndex - 1;
				if(index >= 0)pagePanel.ScrollTo (index, true);
			}
			
			if ((pressed & GamePadButtons.Cross) != 0) {
				// OpenFileList sets pagePanel to null, so the per-frame work below is skipped
				// after leaving.
				OpenFileList();
			}
			
			base.OnUpdate (elapsedTime);
			
			Thread.Sleep(21);
			
			if(pagePanel != null){
				// The next-page hint is shown only while page 0 is current.
				if(tips != null && pagePanel.CurrentPageIndex > 0){
					tips.Visible = false;
				}else{
					tips.Visible = true;
				}
				// Unloads each page's image except the current one's.
				for (int i = 0; i < pagePanel.PageCount; i++) {
					if(i != pagePanel.CurrentPageIndex){
						HelpPanel hp = (HelpPanel)pagePanel.GetPage(i);
						if(hp.BG.Image != null){
							hp.BG.Image.UnloadFromCache();
							hp.BG.Image.Dispose();
							hp.BG.Image = null;
						}
					}
				}
				GC.Collect(0);
				GC.WaitForPendingFinalizers ();
			}
		}
		
		private string getPanelURL(int index){
			string language = "";
			if(LanguageChinese){
				language = "_CN";
			}
			// For example, index 2 with Chinese gives /Application/assets/Help/Help2_CN.png.
			return "/Application/assets/Help/Help"+index+language+".png";
		}
		
		/// <summary>
		/// True only for the system language codes zh-Hant and zh-Hans.
		/// </summary>
		public bool CheckLanguageChinese(){
			string language = Sce.Pss.Core.Environment.SystemParameters.Language;
			switch(language){
				case "zh-Hant":
					return true;
				case "zh-Hans":
					return true;
			}
			return false;
		}
	}
}
