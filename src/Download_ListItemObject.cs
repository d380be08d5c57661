/*
 * Holds the data for one download entry (URL, title, info text, progress, byte counts and state)
 * apart from the Download_ListItem widget. Copy pulls values in from another such object or from a
 * widget. The Title setter URL-decodes its input, and setting Progress to 1 or more marks the
 * entry as succeeded.
 */
using System;
using Sce.Pss.Core;
using Sce.Pss.Core.Graphics;
using Sce.Pss.Core.Input;
using Sce.Pss.HighLevel.UI;
using System.Web;

namespace ComicGo
{
	public class Download_ListItemObject
	{
	

		Download_ListItem.DownloadState state = Download_ListItem.DownloadState.Normal;
		
		private string downloadURL;
		
		private string title;
		
		private string infoText;
		
		private string info;
		
		private float progress;
		
		int index;
		
		long totalFileSize;
		
		long currentDownloadSize;
		
		public Download_ListItemObject ()
		{
			this.State = Download_ListItem.DownloadState.Normal;
		}
		
		public int Index {
			get {
				return this.index;
			}
			set {
				this.index = value;
			}
		}
		
		public string DownloadURL {
			get {
				return downloadURL;
			}
			set {
				downloadURL = value;
			}
		}

		public Download_ListItem.DownloadState State {
			get {
				return state;
			}
			set {
				state = value;
			}
		}
		
		public string Title {
			get {
				return title;
			}
			set {
				// Decodes URL escapes on every assignment, e.g. "One%20Piece" becomes "One Piece".
				// Copy writes the field directly, so an already decoded title is not decoded a
				// second time.
				title = HttpUtility.UrlDecode(value);
			}
		}
		
		/// <summary>
		/// Info and InfoText read and write the same infoText field; InfoText is the read-only
		/// view.
		/// </summary>
		public string Info {
			get {
				return this.infoText;
			} 
			set {
				this.infoText = value;
			}
		}

		public string InfoText {
			get {
				return this.infoText;
			} 
		}
		
		public float Progress {
			get {
				return progress;
			} 
			set {
				if(progress==value)return;
				progress = value;
				// Only moves State to Success; a later value below 1 leaves State unchanged.
				if(value>=1f) this.State = Download_ListItem.DownloadState.Success;
			} 
		}
		
		public long TotalFileSize {
			get {
				return this.totalFileSize;
			} 
			set {
				if(this.totalFileSize==value)return;
				this.totalFileSize = value;
			} 
		}
		
		public long CurrentDownloadSize {
			get {
				return this.currentDownloadSize;
			} 
			set {
				if(this.currentDownloadSize==value)return;
				this.currentDownloadSize = value;
			} 
		}
		
		/// <summary>
		/// State is copied after Progress, so the target's state wins even if Progress reached 1
		/// and set Success on the way. Index is not copied.
		/// </summary>
		public void Copy(Download_ListItemObject target)
		{
			this.title = target.Title;
			this.Info = target.InfoText;
			this.Progress = target.Progress;
			this.TotalFileSize = target.TotalFileSize;
			this.CurrentDownloadSize = target.CurrentDownloadSize;
			this.DownloadURL = target.DownloadURL;
			this.State = target.State;
		}
		
		public void Copy(Download_ListItem target)
		{
			this.title = target.Title;
			this.Info = target.InfoText;
			this.Progress = target.Progress;
			this.TotalFileSize = target.TotalFileSize;
			this.CurrentDownloadSize = target.CurrentDownloadSize;
			this.DownloadURL = target.DownloadURL;
			this.State = target.State;
		}

	}
}
