using System;
using Sce.Pss.Core;
using Sce.Pss.Core.Environment;
using Sce.Pss.HighLevel.UI;
using System.IO;


namespace ComicGo
{
	
	public class Splash :  Scene
	{
		private delegate void AsyncCreateFileListHandler();
		
		private ImageBox bg;
		
		private ImageBox intro;
		
		private ImageBox imageBoxCopyright;
		
		private LayoutOrientation _currentLayoutOrientation;
        private void InitializeWidget ()
        {
					this.InitializeWidget(LayoutOrientation.Landscape);
		}
        private void InitializeWidget (LayoutOrientation orientation)
        {
            this.bg = new ImageBox ();
            this.bg.Name = "bg";
            this.intro = new ImageBox ();
            this.intro.Name = "intro";
            this.imageBoxCopyright = new ImageBox ();
            this.imageBoxCopyright.Name = "ImageBox_2";

			bg.Image = new Sce.Pss.HighLevel.UI.ImageAsset ("/Application/assets/SplashBG.png");
            imageBoxCopyright.Image = new Sce.Pss.HighLevel.UI.ImageAsset ("/Application/assets/SplashCopyright.png");
            this.RootWidget.AddChildLast (this.bg);
            this.RootWidget.AddChildLast (this.intro);
						this.RootWidget.AddChildLast (this.imageBoxCopyright);

			SetWidgetLayout (orientation);
            UpdateLanguage ();
        }
        public void SetWidgetLayout (LayoutOrientation orientation)
        {
            switch (orientation) {
            case LayoutOrientation.Portrait:
				this.DesignWidth = 544f;
				this.DesignHeight = 960f;
                {
					this.bg.SetPosition (0f, 0f);
					this.bg.SetSize (200f, 200f);
					this.bg.Anchors = (Anchors.Top | Anchors.Height | Anchors.Left | Anchors.Width);
					this.bg.Visible = true;
                }
                {
					this.intro.SetPosition (308f, -12f);
                    this.intro.SetSize (200f, 200f);
                    this.intro.Anchors = (Anchors.Top | Anchors.Height | Anchors.Left | Anchors.Width);
                    this.intro.Visible = true;
                }
                {
                    this.imageBoxCopyright.SetPosition (486f, 371f);
                    this.imageBoxCopyright.SetSize (200f, 200f);
                    this.imageBoxCopyright.Anchors = (Anchors.Top | Anchors.Height | Anchors.Left | Anchors.Width);
                    this.imageBoxCopyright.Visible = true;
                }
                break;
            default:
                this.DesignWidth = 960f;
				this.DesignHeight = 544f;
                {
					this.bg.SetPosition (0f, 0f);
					this.bg.SetSize (960f, 544f);
					this.bg.Anchors = (Anchors.Top | Anchors.Height | Anchors.Left | Anchors.Width);
					this.bg.Visible = true;
                }
                {
					this.intro.SetPosition (0f, 108f);
                    this.intro.SetSize (450f, 300f);
                    this.intro.Anchors = (Anchors.Top | Anchors.Height | Anchors.Left | Anchors.Width);
                    this.intro.Visible = true;
                }
                {
                    this.imageBoxCopyright.SetPosition (0f, 510f);
                    this.imageBoxCopyright.SetSize (960f, 34f);
                    this.imageBoxCopyright.Anchors = (Anchors.Top | Anchors.Height | Anchors.Left | Anchors.Width);
                    this.imageBoxCopyright.Visible = true;
                }
                break;
            }
			this._currentLayoutOrientation = orientation;
		}

        public void UpdateLanguage ()
		{
			this.Title = "Welcome";
        }
        private void onShowing (object sender, EventArgs e)
        {
        }

        private void onShown (object sender, EventArgs e)
        {
        }
		
		public Splash()
		{
			// Builds all widgets first because intro must exist when its image is assigned below.
			InitializeWidget ();
			LanguageChinese = CheckLanguageChinese();
			string language = "";
			if (LanguageChinese) {
				language = "_CN";
			}
			// The path gets a "_CN" suffix for Chinese, giving SplashIntro_CN.png; OnUpdate
			// rebuilds the same path to unload it from the cache.
			intro.Image = new Sce.Pss.HighLevel.UI.ImageAsset ("/Application/assets/SplashIntro" + language + ".png",false);
			
			// The 800 ms slide-in is only configured here. OnShown starts it, and
			// effectEventHandler runs when it stops.
			effect = new SlideInEffect();
			effect.Widget = intro;
			effect.Time = 800;
			effect.MoveDirection = FourWayDirection.Right;
			effect.EffectStopped += effectEventHandler;
		}

		/// <summary>
		/// Set once the intro effect stops and cleared before the scene switch, so the switch in
		/// OnUpdate happens only once.
		/// </summary>
		private bool Busy = false;
		public TimeSpan busyTimer;
		private int busyTimeout = 1000;
		
		/// <summary>
		/// Returns true once more than busyTimeout - 1 ms has passed since before. With the 1000 ms
		/// timeout, 999.5 ms gives 1000.5 &gt; 1000 and returns true, while 998 ms gives 999 and
		/// returns false. A zero or negative difference, as when the clock moves backwards, returns
		/// false and keeps waiting.
		/// </summary>
		private bool caclBusyTimeout(TimeSpan before, TimeSpan now)
		{
			TimeSpan subtractSpecificTime = now.Subtract(before);
			if(subtractSpecificTime.TotalMilliseconds <= 0)
			{
				return false;
			}
			if(subtractSpecificTime.TotalMilliseconds+1 > busyTimeout)
			{
				Console.WriteLine("Busy TimeOut!");
				return true;
			}
			else
			{
				return false;
			}
		}
		
		protected override void OnShowing ()
		{
			base.OnShowing ();
		}
		
		bool FirstUse;
		
		protected override void  OnShown ()
		{
			// A missing marker file means first use, which later sends the app to the Helps scene
			// instead of BookList.
			if (File.Exists("/Application/FirstUse")) {
				FirstUse = false;
			} else {
				FirstUse = true;
			}
			
			effect.Start();
		}
		
		SlideInEffect effect;
		
		void effectEventHandler (object sender, EventArgs eventArgs)
        {
			Busy = true;
			// Stores the current time's tick count as a TimeSpan so OnUpdate can subtract two
			// readings.
			busyTimer = new TimeSpan(DateTime.Now.Ticks);
		}
		
		private BookList BookListScene;
		
		private Helps HelpsScene;
		
		protected override void OnUpdate(float elapsedTime)
		{
			base.OnUpdate(elapsedTime);
			if(Busy)
			{
				var timerNow = new TimeSpan(DateTime.Now.Ticks);
				if(caclBusyTimeout(busyTimer,timerNow))
				{
					Console.WriteLine("Switch Scene.");
					// Cleared before switching so later frames of this scene don't repeat the
					// switch.
					Busy = false;
					
					
					// Global settings are initialised before either next scene is constructed.
					GlobalSetting.Init();
					
					if(FirstUse)
					{
						HelpsScene = new Helps();
						UISystem.SetScene(HelpsScene);
					}
					else
					{
						GC.Collect(0);
						
						BookListScene = new BookList();
						UISystem.SetScene(BookListScene);
					}
					
					// Rebuilds the suffix the same way as the constructor, so the unloaded path
					// matches the one that was loaded.
					string language = "";
					if (LanguageChinese) {
						language = "_CN";
					}
					ImageAsset.UnloadFromCache("/Application/assets/SplashBG.png");
					ImageAsset.UnloadFromCache("/Application/assets/SplashCopyright.png");
					ImageAsset.UnloadFromCache("/Application/assets/SplashIntro" + language + ".png");
					
					// The splash widgets are disposed only after the new scene is set, so they are
					// no longer on screen when released.
					bg.Dispose();
					intro.Dispose();
					imageBoxCopyright.Dispose();
					
					GC.Collect(0);
					
					GC.WaitForPendingFinalizers();
				}
			}
		}
		
		/// <summary>
		/// Matches only the exact tags zh-Hant and zh-Hans. Any other value of
		/// SystemParameters.Language, including other Chinese tags, returns false and selects the
		/// default intro image.
		/// </summary>
		public bool CheckLanguageChinese()
		{
			string langString =  SystemParameters.Language;
			
			switch (langString) {
                	case "zh-Hant":
	                    return true;
	                case "zh-Hans":
	                    return true;
                default:
                    break;
            }
			return false;
		}
		
		private bool LanguageChinese;
	}
}
