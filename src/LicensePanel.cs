/*
 * Provides the content placed inside the About dialog's license scroll panel: a single ImageBox
 * showing the license image on a transparent, clipped panel. The constructor always builds the
 * landscape layout, where panel and image are both 483 by 852, the size AboutWindow gives the
 * scroll panel's content area. SetWidgetLayout can switch to a portrait size and records the
 * orientation used.
 */
using Sce.Pss.Core;
using Sce.Pss.HighLevel.UI;

namespace ComicGo
{
	public class LicensePanel : Panel
	{
		private Sce.Pss.HighLevel.UI.ImageBox image;
		
		/// <summary>
		/// Written by SetWidgetLayout and read by InitializeDefaultEffect and StartDefaultEffect.
		/// </summary>
		private LayoutOrientation _currentLayoutOrientation = LayoutOrientation.Landscape;
		
        private void InitializeWidget ()
        {
						this.InitializeWidget(LayoutOrientation.Landscape);
				}
        private void InitializeWidget (LayoutOrientation orientation)
        {
            this.image = new Sce.Pss.HighLevel.UI.ImageBox ();
            this.image.Name = "image";
            this.image.Image = new Sce.Pss.HighLevel.UI.ImageAsset ("/Application/assets/License.png");
            // Alpha is 0, so the grey never shows and the panel is transparent behind the image.
            this.BackgroundColor = new UIColor (0.6f, 0.6f, 0.6f, 0f);
            // Limits drawing of children to the panel's own bounds.
            this.Clip = true;

            this.AddChildLast (this.image);
            this.SetWidgetLayout (orientation);
            this.UpdateLanguage ();
        }
        /// <summary>
        /// Any orientation other than Portrait gets the landscape sizes. In portrait the panel
        /// becomes 1000 by 483 and the image 200 by 200.
        /// </summary>
        public void SetWidgetLayout (LayoutOrientation orientation)
        {
            switch (orientation) {
            case LayoutOrientation.Portrait:
                this.SetSize (1000f, 483f);
                this.Anchors = Anchors.None;
                {
                    this.image.SetPosition (0f, 0f);
                    this.image.SetSize (200f, 200f);
                    this.image.Anchors = (Anchors.Top | Anchors.Height | Anchors.Left | Anchors.Width);
                    this.image.Visible = true;
                }
                break;
            default:
                this.SetSize (483f, 852f);
                this.Anchors = Anchors.None;
                {
                    this.image.SetPosition (0f, 0f);
                    this.image.SetSize (483f, 852f);
                    this.image.Anchors = (Anchors.Top | Anchors.Height | Anchors.Left | Anchors.Width);
                    this.image.Visible = true;
                }
                break;
            }
            this._currentLayoutOrientation = orientation;
        }
        public void UpdateLanguage ()
        {
        }
        public void InitializeDefaultEffect ()
        {
            {
                switch (this._currentLayoutOrientation) {
                case LayoutOrientation.Portrait:
                    break;
                default:
                    break;
                }
            }
        }
        public void StartDefaultEffect ()
        {
            {
                switch (this._currentLayoutOrientation) {
                case LayoutOrientation.Portrait:
                    break;
                default:
                    break;
                }
            }
        }
        /// <summary>
        /// Always builds the landscape layout through the parameterless InitializeWidget.
        /// </summary>
        public LicensePanel ()
        {
            this.InitializeWidget ();
        }
	}
}
