using System;
using System.IO;
using System.Net;
using System.Threading;
using System.Web;

namespace ComicGo
{
	/// <summary>
	/// Downloads one URL on a background thread into a folder, under the URL-decoded file name.
	/// The events are raised on that thread; none is raised once Cancel has been called.
	/// </summary>
	public class FileDownloader
	{
		private volatile bool canceled = false;
		private volatile HttpWebRequest request = null;
		private string downloadingURL;
		private Exception error;

		public event DownloadProgressHandler ProgressChanged;
		public event EventHandler DownloadComplete;
		public event EventHandler DownloadError;

		public string DownloadingURL
		{
			get { return downloadingURL; }
		}

		/// <summary>
		/// Set before DownloadError is raised.
		/// </summary>
		public Exception Error
		{
			get { return error; }
		}

		public void Download(string url, string folder)
		{
			downloadingURL = url;
			string file = folder + Path.GetFileName(HttpUtility.UrlDecode(url));

			Thread thread = new Thread(() => run(url, file));
			thread.IsBackground = true;
			thread.Start();
		}

		/// <summary>
		/// Does not wait for the download thread: it only marks the download canceled and aborts
		/// the request, so a blocked read ends.
		/// </summary>
		public void Cancel()
		{
			canceled = true;
			HttpWebRequest req = request;
			if(req != null)
			{
				try
				{
					req.Abort();
				}
				catch(Exception)
				{
				}
			}
		}

		private void run(string url, string file)
		{
			try
			{
				HttpWebRequest req = (HttpWebRequest)WebRequest.Create(url);
				request = req;
				if(canceled) return;

				using(WebResponse response = req.GetResponse())
				using(Stream input = response.GetResponseStream())
				using(FileStream output = new FileStream(file, FileMode.Create, FileAccess.Write, FileShare.ReadWrite | FileShare.Delete))
				{
					long total = response.ContentLength;
					long current = 0;
					byte[] buffer = new byte[65536];
					int read;
					while((read = input.Read(buffer, 0, buffer.Length)) > 0)
					{
						if(canceled) return;
						output.Write(buffer, 0, read);
						current += read;

						DownloadProgressHandler progress = ProgressChanged;
						if(!canceled && progress != null)
						{
							progress(this, new DownloadEventArgs(total, current));
						}
					}
					if(total >= 0 && current < total)
					{
						throw new IOException("Download incomplete: " + current + " of " + total + " bytes.");
					}
				}
			}
			catch(Exception e)
			{
				if(canceled) return;
				error = e;
				EventHandler handler = DownloadError;
				if(handler != null)
				{
					handler(this, EventArgs.Empty);
				}
				return;
			}

			// The file is closed here, so the handler can move it.
			EventHandler complete = DownloadComplete;
			if(!canceled && complete != null)
			{
				complete(this, EventArgs.Empty);
			}
		}
	}
}
