using Sce.Pss.Core;
using Sce.Pss.Core.Graphics;
using Sce.Pss.Core.Input;
using Sce.Pss.HighLevel.GameEngine2D;
using Sce.Pss.HighLevel.GameEngine2D.Base;
using Sce.Pss.HighLevel.UI;


namespace ComicGo
{
	public partial class HelpPanel : Panel
	{
		public HelpPanel (string bgfile)
		{
			this.InitializeWidget ();
			filepath = bgfile;
		}

		
		/// <summary>
		/// OnUpdate is called once in a frame before it is rendered.
		/// Game logic can be written here.
		/// You do not have to override this method necessarily.
		/// </summary>
		/// <param name="elapsedTime">
		/// Elapsed time since the previous frame.
		/// </param>
		protected override void OnUpdate (float elapsedTime)
		{
			if(bg.Image == null){
				bg.Image = new ImageAsset (filepath, true);
			}
	
			base.OnUpdate (elapsedTime);
		}
		
	}
}
