/*
 * Event argument types for a custom popup list. One carries the previous and new selected index of
 * a selection change, and the other carries no data and only signals that the list's items
 * changed.
 */
using System;
using Sce.Pss.Core;
using Sce.Pss.Core.Graphics;
using Sce.Pss.Core.Imaging;
using Sce.Pss.Core.Input;
using Sce.Pss.HighLevel.UI;

namespace ComicGo.Custom
{
	public class CustomPopupSelectionChangedEventArgs : EventArgs
	{
		private int oldIndex;
		private int newIndex;		
		
		public int OldIndex
		{
			get
			{
				return oldIndex;
			}
		}		
		
		public int NewIndex
		{
			get
			{
				return newIndex;
			}
		}

		/// <summary>
		/// Both indices are stored as given, with no range check.
		/// </summary>
		public CustomPopupSelectionChangedEventArgs(int oldIndex,int newIndex)
		{
			this.oldIndex = oldIndex;
			this.newIndex = newIndex;
		}		
	}	
	
	public class CustomPopupListItemsChangedEventArgs : EventArgs
	{
		
		public CustomPopupListItemsChangedEventArgs()
		{
		}
	}		
}
