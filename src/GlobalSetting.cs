/*
 * Keeps the reader's settings in one lazily created instance whose fields mirror keys under a
 * single root element in an XML settings file. The constructor reads every key through XmlHelper,
 * parses and checks them, and falls back to writing a default file when the file is missing, a
 * value does not parse, or reading throws. The static properties reach that instance through
 * Instance, which builds it on first use, and each setter writes its key to the file before
 * updating the field. Static field initializers also load the shared fonts and sounds and define
 * folder paths, so the first use of the type creates all of them.
 */
using System;
using System.IO;
using System.Collections;
using SharpCompress.Archives;

using Sce.Pss.Core;
using Sce.Pss.Core.Audio;
using Sce.Pss.Core.Environment;
using Sce.Pss.Core.Graphics;
using Sce.Pss.Core.Imaging;
using Sce.Pss.Core.Input;

namespace ComicGo
{
	public class GlobalSetting
	{
		// SETTING
		private int align;
		private int autoScale;
		private bool gravitySensor;
		private int brightness;
		private int lastAngle;
		private string theme;
		private string serverAddress;
		/// <summary>
		/// Shared by every rebuild path. createDefaultSettingFile calls it before writing, so the
		/// fields hold these values even when writing the file fails.
		/// </summary>
		private void loadDefaultSetting()
		{
			this.align = 1;
			this.autoScale = 2;
			this.gravitySensor = true;
			this.brightness = 100;
			this.lastAngle = 0;
			this.theme = "";
			this.serverAddress = "";
			Console.WriteLine("GlobalSetting ... loadDefaultSetting OK");
		}
		/// <summary>
		/// Builds the instance on the first static property access, which also reads or creates the
		/// settings file at that moment.
		/// </summary>
		private static GlobalSetting Instance {
			get {
				if(instance == null)
				{
					Console.WriteLine("GlobalSetting Instance New!");
					instance = new GlobalSetting();
				}
				return instance;
			}
		}
		/// <summary>
		/// Always replaces any existing instance with a fresh one, re-reading the file and
		/// discarding in-memory values.
		/// </summary>
		public static void Init()
		{
			instance = new GlobalSetting();
		}
		
		/// <summary>
		/// All fonts below load from this one collection file and differ only in size and style.
		/// </summary>
		private static string FontPath = "/Application/font/wqy-microhei.ttc";
		
		public static Font PageBarFont 		= new Font(FontPath, 28, FontStyle.Bold);
		public static Font MenuFont			= new Font(FontPath, 28, FontStyle.Bold);
		public static Font ListTitleFont	= new Font(FontPath, 30, FontStyle.Regular);
		public static Font ListInfoFont		= new Font(FontPath, 20, FontStyle.Bold);
		public static Font DownloadListTitleFont	= new Font(FontPath, 30, FontStyle.Regular);
		public static Font DownloadListInfoFont		= new Font(FontPath, 22, FontStyle.Regular);
		public static Font TitleFont 		= new Font(FontPath, 32, FontStyle.Bold);
		public static Font ButtonFont 		= new Font(FontPath, 27, FontStyle.Bold);
		public static Font TextFont 		= new Font(FontPath, 24, FontStyle.Regular);
		public static Font TextBoldFont 	= new Font(FontPath, 24, FontStyle.Bold);
		public static Font ItemTitleFont 	= new Font(FontPath, 25, FontStyle.Regular);
		public static Font PopupListFont	= new Font(FontPath, 25, FontStyle.Regular);
		public static Font InputFont		= new Font(FontPath, 26, FontStyle.Regular);
		public static Font DialogFont 		= new Font(FontPath, 28, FontStyle.Regular);
		public static Font DialogDetailFont = new Font(FontPath, 16, FontStyle.Regular);
		public static Font TipsFont			= new Font(FontPath, 20, FontStyle.Regular);
		public static Font NoBooksFont		= new Font(FontPath, 25, FontStyle.Bold);
			
		public static Sound SoundOut = new Sound("/Application/sound/out.wav");
		public static Sound SoundIn  = new Sound("/Application/sound/in.wav");
		
		/// <summary>
		/// Every read and write in this class addresses this one file by an XPath that starts with
		/// the root node name.
		/// </summary>
		private static string SettingFile 	= "/Application/Setting.xml";
		private static string RootNode 		= "GlobalSetting";
		private static string ItemNode		= "OptionItem";
		private static string Encode		= "utf-8";
		private static string NameSpaceURI	= "http://www.settings.example";
		
		/// <summary>
		/// Each path ends with a slash, so a file name can be appended directly.
		/// </summary>
		public static string ListPath		= "/Application/Document/";
		public static string CachePath		= "/Application/Cache/";
		public static string DownloadPath	= "/Application/Download/";
		
		public static string ThemePath		= "/Application/assets/Theme/";
		public static string ThemeDefault	= "/Application/assets/Bg.png";
		
		/// <summary>
		/// Filled by Instance and replaced by Init; declared after the path fields, so those are
		/// already set when it is initialized.
		/// </summary>
		private static GlobalSetting instance = null;
		
		private Hashtable htAttributes	= new Hashtable();
		private Hashtable htSubNodes	= new Hashtable();
		public GlobalSetting()
		{
			Console.WriteLine("GlobalSetting ... NEW");
			// A missing file is not an error: defaults are written and the constructor stops
			// without reading anything.
			if(!File.Exists(GlobalSetting.SettingFile))
			{
				Console.WriteLine("GlobalSetting ... Don't Exists");
				createDefaultSettingFile(GlobalSetting.SettingFile);
				return;
			}
			
			try
			{
				Console.WriteLine("GlobalSetting ... reading...");
				// Starts true and turns false as soon as any required key is absent or any numeric
				// or boolean value fails to parse.
				bool checkindex = true;
				string _Align			= XMLHelper.XmlHelper.ReadXmlKey(GlobalSetting.SettingFile, "/"+RootNode+"/Align");
				string _AutoScale		= XMLHelper.XmlHelper.ReadXmlKey(GlobalSetting.SettingFile, "/"+RootNode+"/AutoScale");
				string _GravitySensor	= XMLHelper.XmlHelper.ReadXmlKey(GlobalSetting.SettingFile, "/"+RootNode+"/GravitySensor");
				string _Brightness		= XMLHelper.XmlHelper.ReadXmlKey(GlobalSetting.SettingFile, "/"+RootNode+"/Brightness");
				string _LastAngle		= XMLHelper.XmlHelper.ReadXmlKey(GlobalSetting.SettingFile, "/"+RootNode+"/LastAngle");
				string _Theme			= XMLHelper.XmlHelper.ReadXmlKey(GlobalSetting.SettingFile, "/"+RootNode+"/Theme");
				string _ServerAddress	= XMLHelper.XmlHelper.ReadXmlKey(GlobalSetting.SettingFile, "/"+RootNode+"/ServerAddress");
				
				// Only four keys are checked for null here. A null LastAngle fails its TryParse
				// below, while Theme and ServerAddress may stay null and are stored as they are.
				if(	_Align == null || _AutoScale == null || _GravitySensor == null || _Brightness == null)
				{
					checkindex = false;
				}
								
				// TryParse comes before the && so every parse runs even after an earlier failure.
				// For example, Align "abc" sets align to 0 and checkindex to false, yet AutoScale
				// is still parsed.
				checkindex = int.TryParse(_Align, out this.align) && checkindex;
				checkindex = int.TryParse(_AutoScale, out this.autoScale) && checkindex;
				checkindex = bool.TryParse(_GravitySensor,out this.gravitySensor) && checkindex;
				checkindex = int.TryParse(_Brightness, out this.brightness) && checkindex;
				checkindex = int.TryParse(_LastAngle, out this.lastAngle) && checkindex;
				this.theme = _Theme;
				this.serverAddress = _ServerAddress;
				Console.WriteLine("GlobalSetting ... reading align:"+_Align);
				Console.WriteLine("GlobalSetting ... reading autoScale:"+_AutoScale);
				Console.WriteLine("GlobalSetting ... reading gravitySensor:"+_GravitySensor);
				Console.WriteLine("GlobalSetting ... reading brightness"+_Brightness);
				Console.WriteLine("GlobalSetting ... reading theme"+_Theme);
				Console.WriteLine("GlobalSetting ... reading serverAddress"+_ServerAddress);
				
				// Any failure rebuilds the whole file and resets every field to its default,
				// including values that parsed correctly.
				if(!checkindex)
				{
					Console.WriteLine("GlobalSetting ... reading No Match! ReBuild");
					createDefaultSettingFile(GlobalSetting.SettingFile);
				}
				
				Console.WriteLine("GlobalSetting ... reading Complate!");
			}
			catch(Exception e)
			{
				Console.WriteLine("GlobalSetting ... Read Err:"+e.Message);
				
				// The broken file is removed before rebuilding, so a file that made reading throw
				// is not left in place.
				if(File.Exists(GlobalSetting.SettingFile))
				{
					File.Delete(GlobalSetting.SettingFile);
				}
				createDefaultSettingFile(GlobalSetting.SettingFile);
			}
		}
		/// <summary>
		/// Exceptions are logged and swallowed, so a constructor calling this always finishes with
		/// default fields, whether or not the file was written.
		/// </summary>
		private void createDefaultSettingFile(string fileName)
		{
			try
			{
				loadDefaultSetting();
				Console.WriteLine("## createDefaultSettingFile ... Start");
				// The nodes are inserted only when the empty document was created, so a false
				// result leaves just the in-memory defaults.
				bool result = XMLHelper.XmlHelper.CreateXmlDocument(fileName, GlobalSetting.RootNode, GlobalSetting.Encode, GlobalSetting.NameSpaceURI);
				Console.WriteLine("## createDefaultSettingFile ... result:"+result);
				if(result)
				{
					// Key names here must match the XPaths used by the constructor and the
					// property setters, or later reads return null and trigger another rebuild.
					XMLHelper.XmlHelper.InsertNode(fileName, ("/"+GlobalSetting.RootNode), "Align", this.align.ToString());
					XMLHelper.XmlHelper.InsertNode(fileName, ("/"+GlobalSetting.RootNode), "AutoScale", this.autoScale.ToString());
					XMLHelper.XmlHelper.InsertNode(fileName, ("/"+GlobalSetting.RootNode), "GravitySensor", this.gravitySensor.ToString());
					XMLHelper.XmlHelper.InsertNode(fileName, ("/"+GlobalSetting.RootNode), "Brightness", this.brightness.ToString());
					XMLHelper.XmlHelper.InsertNode(fileName, ("/"+GlobalSetting.RootNode), "LastAngle", this.lastAngle.ToString());
					XMLHelper.XmlHelper.InsertNode(fileName, ("/"+GlobalSetting.RootNode), "Theme", this.theme);
					XMLHelper.XmlHelper.InsertNode(fileName, ("/"+GlobalSetting.RootNode), "ServerAddress", this.serverAddress);
					Console.WriteLine("## createDefaultSettingFile ... Done!");
				}
			}
			catch(Exception e)
			{
				Console.WriteLine("createDefaultSettingFile ... Err:"+e.Message);
			}
		}
		
		// ALIGN
		public static int Align{
			get{
				return Instance.align;
			}
			set{
				// Skipping unchanged values avoids a file write. The same pattern is used by every
				// setter below.
				if(Instance.align == value) return;
				try
				{
					// The file is written before the field changes, so a failed write leaves the
					// old in-memory value and the file in agreement.
					XMLHelper.XmlHelper.WriteXmlKey(GlobalSetting.SettingFile, "/"+RootNode+"/Align", value.ToString());
					Instance.align = value;
					Console.WriteLine("GlobalSetting::Align:"+value);
				}
				catch(Exception e)
				{
					Console.WriteLine("GlobalSetting::Align ... Err:"+e.Message);
				}
			}
		}
		
		// AUTO SCALE
		public static int AutoScale{
			get{
				return Instance.autoScale;
			}
			set{
				if(Instance.autoScale == value) return;
				try
				{
					XMLHelper.XmlHelper.WriteXmlKey(GlobalSetting.SettingFile, "/"+RootNode+"/AutoScale", value.ToString());
					Instance.autoScale = value;
					Console.WriteLine("GlobalSetting::AutoScale:"+value);
				}
				catch(Exception e)
				{
					Console.WriteLine("GlobalSetting::AutoScale ... Err:"+e.Message);
				}
			}
		}
		
		// GRAVITY SENSOR
		public static bool GravitySensor{
			get{
				return Instance.gravitySensor;
			}
			set{
				if(Instance.gravitySensor == value) return;
				try
				{
					XMLHelper.XmlHelper.WriteXmlKey(GlobalSetting.SettingFile, "/"+RootNode+"/GravitySensor", value.ToString());
					Instance.gravitySensor = value;
					Console.WriteLine("GlobalSetting::GravitySensor:"+value);
				}
				catch(Exception e)
				{
					Console.WriteLine("GlobalSetting::GravitySensor ... Err:"+e.Message);
				}
			}
		}
		
		// BRIGHTNESS
		public static int Brightness{
			get{
				return Instance.brightness;
			}
			set{
				if(Instance.brightness == value) return;
				try
				{
					// Like the other setters it updates the field only after the write succeeds,
					// but it logs nothing on success.
					XMLHelper.XmlHelper.WriteXmlKey(GlobalSetting.SettingFile, "/"+RootNode+"/Brightness", value.ToString());
					Instance.brightness = value;
				}
				catch(Exception e)
				{
					Console.WriteLine("GlobalSetting::Brightness ... Err:"+e.Message);
				}
			}
		}
		
		// LAST ANGLE
		public static int LastAngle{
			get{
				return Instance.lastAngle;
			}
			set{
				if(Instance.lastAngle == value) return;
				try
				{
					XMLHelper.XmlHelper.WriteXmlKey(GlobalSetting.SettingFile, "/"+RootNode+"/LastAngle", value.ToString());
					Instance.lastAngle = value;
					Console.WriteLine("GlobalSetting::LastAngle:"+value);
				}
				catch(Exception e)
				{
					Console.WriteLine("GlobalSetting::LastAngle ... Err:"+e.Message);
				}
			}
		}
		
		// THEME
		public static string Theme{
			get{
				return Instance.theme;
			}
			set{
				if(Instance.theme == value) return;
				try
				{
					// A null value throws at ToString. The catch logs it, so null cannot be stored
					// through this setter and the field keeps its old value.
					XMLHelper.XmlHelper.WriteXmlKey(GlobalSetting.SettingFile, "/"+RootNode+"/Theme", (value).ToString());
					Instance.theme = value;
					Console.WriteLine("GlobalSetting::Theme:"+value);
				}
				catch(Exception e)
				{
					Console.WriteLine("GlobalSetting::Theme ... Err:"+e.Message);
				}
			}
		}
		
		// Server address
		public static string ServerAddress{
			get{
				return Instance.serverAddress;
			}
			set{
				if(Instance.serverAddress == value) return;
				try
				{
					// A null value is handled as in Theme: it throws, is logged, and leaves the
					// field unchanged.
					XMLHelper.XmlHelper.WriteXmlKey(GlobalSetting.SettingFile, "/"+RootNode+"/ServerAddress", (value).ToString());
					Instance.serverAddress = value;
					Console.WriteLine("GlobalSetting::ServerAddress:"+value);
				}
				catch(Exception e)
				{
					Console.WriteLine("GlobalSetting::ServerAddress ... Err:"+e.Message);
				}
			}
		}
	}
}
