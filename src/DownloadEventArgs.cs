/*
 * Carries download progress to handlers, built from byte counts, a state text, or a percent plus
 * state; fields a constructor skips stay 0 or null.
 */
using System;

namespace ComicGo
{
	public class DownloadEventArgs : EventArgs
	{
		private int percentDone;
		private String downloadState;
		private long totalFileSize;
		private long currentFileSize;

		public long TotalFileSize
		{
			get { return totalFileSize; }
			set { totalFileSize = value; }
		}
		public long CurrentFileSize
		{
			get { return currentFileSize; }
			set { currentFileSize = value; }
		}

		public DownloadEventArgs(long totalFileSize, long currentFileSize)
		{
			this.totalFileSize = totalFileSize;
			this.currentFileSize = currentFileSize;
			// Divides in double so the ratio isn't truncated before scaling: 1023 of 2048 bytes
			// gives 49.95, which the int cast truncates to 49.
			this.percentDone = (int)((double)currentFileSize / totalFileSize * 100);
		}

		public DownloadEventArgs(String state)
		{
			this.downloadState = state;
		}

		public DownloadEventArgs(int percentDone, String state)
		{
			this.percentDone = percentDone;
			this.downloadState = state;
		}

		public int PercentDone
		{
			get { return percentDone; }
		}

		public string DownloadState
		{
			get { return downloadState; }
		}
	}
}
