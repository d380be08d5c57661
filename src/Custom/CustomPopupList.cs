using System;
using Sce.Pss.Core.Imaging;
using Sce.Pss.HighLevel.UI;

namespace ComicGo.Custom
{
	/// <summary>
	/// A popup list made from a PopupList the way AnimationButton is made from a Button: it takes
	/// the given list's place, size, title, items, selected index, colours and font, and a tap on it
	/// opens the items to pick from.
	/// </summary>
	public class CustomPopupList : Panel
	{
		PopupList list;

		public event EventHandler<CustomPopupSelectionChangedEventArgs> SelectionChanged;

		public CustomPopupList(PopupList target)
		{
			list = new PopupList();
			list.Name = target.Name;
			list.SetSize(target.Width, target.Height);
			list.ListTitle = target.ListTitle;
			list.ListItems.AddRange(target.ListItems);
			list.SelectedIndex = target.SelectedIndex;
			list.TextColor = target.TextColor;
			list.Font = target.Font;
			list.SelectionChanged += selectionChanged;

			SetPosition(target.X, target.Y);
			SetSize(target.Width, target.Height);
			Anchors = target.Anchors;
			Visible = target.Visible;
			AddChildLast(list);
		}

		public Font Font
		{
			set { list.Font = value; }
		}

		public int SelectedIndex
		{
			get { return list.SelectedIndex; }
			set { list.SelectedIndex = value; }
		}

		void selectionChanged(object sender, PopupSelectionChangedEventArgs e)
		{
			if (SelectionChanged != null)
			{
				SelectionChanged(this, new CustomPopupSelectionChangedEventArgs(e.OldIndex, e.NewIndex));
			}
		}
	}
}
