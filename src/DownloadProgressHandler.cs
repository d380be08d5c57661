/*
 * Declares the handler type for download progress, which FileDownloader raises with the total and
 * current byte counts.
 */
using Sce.Pss.Core;
using Sce.Pss.Core.Graphics;
using Sce.Pss.Core.Imaging;
using Sce.Pss.Core.Input;
using Sce.Pss.HighLevel.UI;
using Sce.Pss.HighLevel.GameEngine2D;
using Sce.Pss.HighLevel.GameEngine2D.Base;

namespace ComicGo
{
	public delegate void DownloadProgressHandler(object sender, DownloadEventArgs e);
}
