/*
 * Shows a progress dialog made of a status label, an animated progress bar and a Stop button. The
 * constructor builds the widgets, lays them out for horizontal orientation and sets default
 * English text. It then wires Stop to hide the dialog and swaps both fonts for
 * GlobalSetting.DialogFont. SetWidgetLayout places the children for the given orientation and
 * records it in _currentLayoutOrientation, which onShowing and onShown switch on. Callers use the
 * properties to read and write the label text, button text and bar progress.
 */
using System;
using Sce.Pss.HighLevel;
using Sce.Pss.HighLevel.UI;
using Sce.Pss.HighLevel.GameEngine2D;
using Sce.Pss.HighLevel.GameEngine2D.Base;
using Sce.Pss.Core.Graphics;
using Sce.Pss.Core;
using Sce.Pss.Core.Imaging;
using Sce.Pss.Core.Environment;
using Sce.Pss.Core.Input;

namespace ComicGo
{
	public class Processing : Dialog
	{
		
		private Sce.Pss.HighLevel.UI.Label NoteText;
		private Sce.Pss.HighLevel.UI.ProgressBar Bar;
		private Sce.Pss.HighLevel.UI.Button stop;
		
		private Sce.Pss.HighLevel.UI.LayoutOrientation _currentLayoutOrientation;
		
		private DownloadFiles TargetScene;

		private void InitializeWidget()
		{
			InitializeWidget(Sce.Pss.HighLevel.UI.LayoutOrientation.Horizontal);
		}

		private void InitializeWidget(Sce.Pss.HighLevel.UI.LayoutOrientation orientation)
		{
			NoteText = new Sce.Pss.HighLevel.UI.Label();
			NoteText.Name = "NoteText";
			Bar = new Sce.Pss.HighLevel.UI.ProgressBar();
			Bar.Name = "Bar";
			stop = new Sce.Pss.HighLevel.UI.Button();
			stop.Name = "stop";
			
			// init properties
			NoteText.TextColor = new Sce.Pss.HighLevel.UI.UIColor(1f, 1f, 1f, 1f);
			NoteText.Font = new Sce.Pss.Core.Imaging.Font(Sce.Pss.Core.Imaging.FontAlias.System, 20, Sce.Pss.Core.Imaging.FontStyle.Regular);
			NoteText.LineBreak = Sce.Pss.HighLevel.UI.LineBreak.Character;
			NoteText.HorizontalAlignment = Sce.Pss.HighLevel.UI.HorizontalAlignment.Center;
			NoteText.VerticalAlignment = Sce.Pss.HighLevel.UI.VerticalAlignment.Top;

			Bar.Style = Sce.Pss.HighLevel.UI.ProgressBarStyle.Animation;

			stop.TextColor = new Sce.Pss.HighLevel.UI.UIColor(0f, 0f, 0f, 1f);
			stop.TextFont = new Sce.Pss.Core.Imaging.Font(Sce.Pss.Core.Imaging.FontAlias.System, 25, Sce.Pss.Core.Imaging.FontStyle.Regular);

			// White at about 90% opacity, drawn as the filter behind the dialog.
			this.BackgroundFilterColor = new Sce.Pss.HighLevel.UI.UIColor(1f, 1f, 1f, 0.8980392f);

			// root widgets
			this.AddChildLast(NoteText);
			this.AddChildLast(Bar);
			this.AddChildLast(stop);

			// These effects play when the dialog is shown and hidden, including the hide started
			// by the Stop button.
			ShowEffect = new Sce.Pss.HighLevel.UI.BunjeeJumpEffect();
			HideEffect = new Sce.Pss.HighLevel.UI.TiltDropEffect();

			// Layout has to come after the three widgets are created, because it sets their
			// positions and sizes.
			SetWidgetLayout(orientation);

			// UpdateLanguage writes fixed strings, so a later call overwrites any text set through
			// the text or buttonText properties.
			UpdateLanguage();
		}

		public void SetWidgetLayout(Sce.Pss.HighLevel.UI.LayoutOrientation orientation)
		{
			// Any value other than Vertical falls to the default branch and gets the 500 by 220
			// horizontal layout.
			switch(orientation)
			{
			case Sce.Pss.HighLevel.UI.LayoutOrientation.Vertical:
				// dialog
				this.SetPosition(0.0f, 0.0f);
				this.SetSize(120.0f, 300.0f);
				this.Anchors = Sce.Pss.HighLevel.UI.Anchors.None;
				// NoteText
				NoteText.SetPosition(36.0f, 36.0f);
				NoteText.SetSize(214.0f, 36.0f);
				NoteText.Anchors = Sce.Pss.HighLevel.UI.Anchors.Top | Sce.Pss.HighLevel.UI.Anchors.Height | Sce.Pss.HighLevel.UI.Anchors.Left | Sce.Pss.HighLevel.UI.Anchors.Width;
				NoteText.Visible = true;
				// Bar
				Bar.SetPosition(-48.0f, 92.0f);
				Bar.SetSize(362.0f, 16.0f);
				Bar.Anchors = Sce.Pss.HighLevel.UI.Anchors.Top | Sce.Pss.HighLevel.UI.Anchors.Height | Sce.Pss.HighLevel.UI.Anchors.Left | Sce.Pss.HighLevel.UI.Anchors.Width;
				Bar.Visible = true;
				// stop
				stop.SetPosition(127.0f, 64.0f);
				stop.SetSize(214.0f, 56.0f);
				stop.Anchors = Sce.Pss.HighLevel.UI.Anchors.Top | Sce.Pss.HighLevel.UI.Anchors.Height | Sce.Pss.HighLevel.UI.Anchors.Left | Sce.Pss.HighLevel.UI.Anchors.Width;
				stop.Visible = true;
				break;
			default: // Sce.Pss.HighLevel.UI.LayoutOrientation.Horizontal
				// dialog
				this.SetPosition(0.0f, 0.0f);
				this.SetSize(500.0f, 220.0f);
				this.Anchors = Sce.Pss.HighLevel.UI.Anchors.None;
				// NoteText
				NoteText.SetPosition(76.0f, 65.0f);
				NoteText.SetSize(362.0f, 71.0f);
				// Here the label and bar leave Left out of their anchors, while the stop button
				// keeps it.
				NoteText.Anchors = Sce.Pss.HighLevel.UI.Anchors.Top | Sce.Pss.HighLevel.UI.Anchors.Height | Sce.Pss.HighLevel.UI.Anchors.Width;
				NoteText.Visible = true;
				// Bar
				Bar.SetPosition(76.0f, 45.0f);
				Bar.SetSize(362.0f, 16.0f);
				Bar.Anchors = Sce.Pss.HighLevel.UI.Anchors.Top | Sce.Pss.HighLevel.UI.Anchors.Height | Sce.Pss.HighLevel.UI.Anchors.Width;
				Bar.Visible = true;
				// stop
				stop.SetPosition(136.0f, 139.0f);
				stop.SetSize(214.0f, 56.0f);
				stop.Anchors = Sce.Pss.HighLevel.UI.Anchors.Top | Sce.Pss.HighLevel.UI.Anchors.Height | Sce.Pss.HighLevel.UI.Anchors.Left | Sce.Pss.HighLevel.UI.Anchors.Width;
				stop.Visible = true;
				break;
			}

			// Stored only after the children are placed, so onShowing and onShown see the layout
			// that is actually applied.
			_currentLayoutOrientation = orientation;
		}
		
		public void UpdateLanguage()
		{
			NoteText.Text = "Processing...";
			stop.Text = "Stop";
		}

		/// <summary>
		/// Both branches are empty, so this handler does nothing whatever the current orientation.
		/// </summary>
		private void onShowing(object sender, EventArgs e)
		{
			switch(_currentLayoutOrientation)
			{
			case Sce.Pss.HighLevel.UI.LayoutOrientation.Vertical:
				break;
			default:
				break;
			}
		}

		/// <summary>
		/// Like onShowing, each branch is empty and nothing happens after the dialog appears.
		/// </summary>
		private void onShown(object sender, EventArgs e)
		{
			switch(_currentLayoutOrientation)
			{
			case Sce.Pss.HighLevel.UI.LayoutOrientation.Vertical:
				break;
			default:
				break;
			}
		}
		
		public Processing()
		{
			InitializeWidget();
			this.stop.ButtonAction += stopAction;
			// Runs after InitializeWidget, so the shared dialog font replaces the 20- and 25-point
			// system fonts set there.
			stop.TextFont = GlobalSetting.DialogFont;
			NoteText.Font = GlobalSetting.DialogFont;
		}
		
		private void stopAction(object sender, TouchEventArgs eventArgs)
		{
			// Pressing Stop only hides the dialog; this handler cancels nothing and sends no other
			// signal.
			Hide();
		}
#region Public attributes
			
		/// <summary>
		/// The setter only swaps the field. The widget already added as a child, and its Stop
		/// handler, stay as they were.
		/// </summary>
		public Sce.Pss.HighLevel.UI.Button button
		{
			get
			{
				return this.stop;
			}
			set
			{
				this.stop = value;
			}
		}	
		public String buttonText 
		{
			get
			{
				return this.stop.Text;
			}
			set
			{
				this.stop.Text = value;
			}
		}
		
		/// <summary>
		/// The value goes straight to Bar.Progress with no clamping or checks here.
		/// </summary>
		public float Progress
		{
			set
			{
				this.Bar.Progress = value;
			}
			get 
			{
				return this.Bar.Progress;
			}
		}
		
		public Sce.Pss.HighLevel.UI.ProgressBar bar
		{
			get
			{
				return this.Bar;
			}
		}
		
		/// <summary>
		/// Writing this replaces the "Processing..." note until UpdateLanguage runs again.
		/// </summary>
		public String text
		{
			get
			{
				return this.NoteText.Text;
			}
			set
			{
				this.NoteText.Text = value;
			}
		}
		
#endregion
	}
}
