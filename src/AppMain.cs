/*
 * Starts the app and runs its frame loop forever: it creates a 960x544 graphics context, starts a
 * GameEngine2D Director on a scene with a placeholder sprite, sets the UI language, and shows a
 * Splash UI scene. Each frame then drives both the Director scene and the UI system. The public
 * static fields are shared state that other classes can read or set.
 */
using System;
using System.Collections.Generic;
using Sce.Pss.Core;
using Sce.Pss.Core.Environment;
using Sce.Pss.Core.Graphics;
using Sce.Pss.Core.Input;
using Sce.Pss.Core.Imaging;
using Sce.Pss.HighLevel.GameEngine2D;
using Sce.Pss.HighLevel.GameEngine2D.Base;
using Sce.Pss.HighLevel.UI;
using Scene = Sce.Pss.HighLevel.GameEngine2D.Scene;


namespace ComicGo
{
	public class AppMain
	{
		static bool loop = true;
		public static bool Busy = false;
		static int busyTimeout = 60;
		
		private static GamePadData gamePadData;
		
		private static GraphicsContext graphics;
	
		public static int imageMaxWidth = 960;
		public static int imageMaxHeight = 544;
		public static int maxWidth = 960;
		public static int maxHeight = 544;
		public static int sceneWidth = 960;
		public static int sceneHeight = 544;
		/// <summary>
		/// Built once from sceneWidth and sceneHeight when the class is initialized, so later
		/// changes to those fields do not change it.
		/// </summary>
		private static Vector2 screenSize = new Vector2(sceneWidth,sceneHeight);
		private static BookList bookListScene;
		public static List<String> pageIndex;
		public static int nowPage;
		public static int pageCount;


		#region SetSence
		
		Scene scene;
		Texture2D texture;
		
		private static SpriteUV body;
		#endregion SetSence
		
		[STAThread]
		public static void Main (string[] args)
		{
			#region SetSence
			
			graphics = new GraphicsContext (sceneWidth,sceneHeight, PixelFormat.Rgba, PixelFormat.Depth16, MultiSampleMode.Msaa2x);
			Director.Initialize     (500, 400, graphics);
			
			
			// Sets the default clear color.
			// This color is automatically set again whenever you swap buffers.

			Director.Instance.GL.Context.SetClearColor (0, 0, 0, 255);
			
			// Creates a new scene.
			Scene scene = new Scene();
			
			// Creates a new 2D camera.
			Camera2D camera = scene.Camera as Camera2D;
			
			// Sets the view.
			// (The allowed width for the font is calculated from this.)
			camera.SetViewFromHeightAndCenter(screenSize.Y, new Vector2(screenSize.X / 2.0f, -screenSize.Y / 2.0f));

			// Runs the scene.
			Director.Instance.RunWithScene(scene, true);
			
			// Demonstrates sprite drawing with the simple cocos2d style.
			// Sprite drawing in PlayStation(R)Suite RC2 is based on SpriteUV.
			float scale = 1.0f;
			body = new SpriteUV(new TextureInfo(new Texture2D(10, 10, false, PixelFormat.Alpha))); // Genarate dummy
			scene.AddChild(body);
			// With a 10-pixel texture and scale 1, Y becomes -10, which lowers the sprite by its
			// own height in a view that spans y from 0 down to -544.
			body.Position = new Vector2(0.0f, -body.TextureInfo.TextureSizef.Y * scale);
			
			#endregion SetSence
			
			CheckLanguage();
			
			UISystem.Initialize(graphics);
			Splash splash = new Splash();
			UISystem.SetScene(splash);
			// Each frame runs events, then Director update and render, then UI update and render,
			// and only then one buffer swap, so the UI is drawn over the 2D scene.
			while(true)
			{
				SystemEvents.CheckEvents();
				//update screen
				Director.Instance.Update	();
				Director.Instance.Render	();
				
				var touches = Touch.GetData(0);
				var motion = Motion.GetData(0);
				GamePadData data = GamePad.GetData(0);
				UISystem.Update(touches, ref data, ref motion);
				UISystem.Render();
				Director.Instance.GL.Context.SwapBuffers();
				
				Director.Instance.PostSwap  ();
			}
		}
		/// <summary>
		/// Matches the system language string exactly. "zh-Hant" selects Traditional Chinese and
		/// "zh-Hans" selects Simplified Chinese. Any other value, such as "ja-JP" or "zh-Hant-TW",
		/// falls back to English.
		/// </summary>
		public static void CheckLanguage(){
			string language = Sce.Pss.Core.Environment.SystemParameters.Language;
			switch (language) {
			case "zh-Hant":
				UIStringTable.UILanguage = UILanguage.Traditional_Chinese;
				break;
			case "zh-Hans":
				UIStringTable.UILanguage = UILanguage.Simplified_chinese;
				break;
			default:
				UIStringTable.UILanguage = UILanguage.English;
				break;
			}
		}
		/// <summary>
		/// Writes the event args and then the cast exception to the console.
		/// </summary>
		static void CurrentDomain_UnhandledException(object sender, UnhandledExceptionEventArgs e)
		{ 
			Exception ex = (Exception)e.ExceptionObject;
			Console.WriteLine("UnhandledException: " + "Err:" + e);
			Console.WriteLine("UnhandledException: " + ex);
		}
	}
}
