/*
 * Builds a settings dialog for page alignment, page auto-scaling, a gravity-sensor toggle and a
 * brightness slider, and copies each user change into the static GlobalSetting store.
 * InitializeWidget creates and styles the stock widgets, lays them out through SetWidgetLayout and
 * fills their text through UpdateLanguage. The constructor then swaps the two popup lists and the
 * close button for CustomPopupList and AnimationButton wrappers, overrides fonts and effects, and
 * wires events. The dialog starts hidden; the Showing and Hidden handlers keep Visible in step
 * with showing and hiding, and the close button calls Hide. Change handlers read the new values
 * through the Align, AutoScale, GravitySensor and Brightness properties.
 */
using Sce.Pss.Core;
using Sce.Pss.Core.Environment;
using Sce.Pss.HighLevel.UI;
using System;
using Sce.Pss.Core.Imaging;
using System.Collections.Generic;
using Font = Sce.Pss.Core.Imaging.Font;
using ComicGo.Custom;

namespace ComicGo
{
	/// <summary>
	/// The public properties at the end return the wrapper popup lists rather than the raw
	/// PopupList fields, so callers reach the widgets that remain in the dialog's child list.
	/// </summary>
	public class SettingWindow : Dialog
	{
		private ImageBox titleBg;
		private Label title;
		private Label Label_PageAlign;
		/// <summary>
		/// Built by InitializeWidget and then wrapped by PopupList_PageAlign. After the constructor
		/// runs it is no longer a child of the dialog, yet UpdateLanguage and SetWidgetLayout still
		/// write to it.
		/// </summary>
		private PopupList PopupList_PageAlign_;
		private Label Label_PageAutoScale;
		private PopupList PopupList_AutoScale_;
		private Label Label_GravitySensor;
		private CheckBox CheckBox_GravitySensor;
		private Label Label_BrightnessAdjustment;
		private Slider Slider_BrightnessAdjustment;
		private Label tips;
		/// <summary>
		/// Raw close button from InitializeWidget. The constructor wraps it in the AnimationButton
		/// field close and then removes it from the child list.
		/// </summary>
		private Button close_;
		/// <summary>
		/// The orientation most recently passed to SetWidgetLayout. It is stored only after every
		/// widget has been positioned, and onShowing and onShown switch on it.
		/// </summary>
		private LayoutOrientation _currentLayoutOrientation;
		private AnimationButton close;
		/// <summary>
		/// Wrapper fields stay null until the constructor's wrapping step, so the Align and
		/// AutoScale properties return null before that point.
		/// </summary>
		private CustomPopupList PopupList_AutoScale;
		private CustomPopupList PopupList_PageAlign;

		/// <summary>
		/// The constructor calls this overload, so every new dialog starts with the Horizontal
		/// layout, which is the 960x544 default branch of SetWidgetLayout.
		/// </summary>
		private void InitializeWidget ()
		{
			this.InitializeWidget (LayoutOrientation.Horizontal);
		}

		/// <summary>
		/// The steps run in a fixed order: create, style, attach, set effects, lay out, then set
		/// text. UpdateLanguage comes last because it writes to labels and lists that must already
		/// exist.
		/// </summary>
		private void InitializeWidget (LayoutOrientation orientation)
		{
			// create widgets
			this.titleBg = new ImageBox ();
			this.titleBg.Name = "titleBg";
			this.title = new Label ();
			this.title.Name = "title";
			this.Label_PageAlign = new Label ();
			this.Label_PageAlign.Name = "Label_PageAlign";
			this.PopupList_PageAlign_ = new PopupList ();
			this.PopupList_PageAlign_.Name = "PopupList_PageAlign_";
			this.Label_PageAutoScale = new Label ();
			this.Label_PageAutoScale.Name = "Label_PageAutoScale";
			this.PopupList_AutoScale_ = new PopupList ();
			this.PopupList_AutoScale_.Name = "PopupList_AutoScale_";
			this.Label_GravitySensor = new Label ();
			this.Label_GravitySensor.Name = "Label_GravitySensor";
			this.CheckBox_GravitySensor = new CheckBox ();
			this.CheckBox_GravitySensor.Name = "CheckBox_GravitySensor";
			this.Label_BrightnessAdjustment = new Label ();
			this.Label_BrightnessAdjustment.Name = "Label_BrightnessAdjustment";
			this.Slider_BrightnessAdjustment = new Slider ();
			this.Slider_BrightnessAdjustment.Name = "Slider_BrightnessAdjustment";
			this.tips = new Label ();
			this.tips.Name = "tips";
			this.close_ = new Button ();
			this.close_.Name = "close_";
			
			// set property of widgets
			this.titleBg.Image = new ImageAsset("/Application/assets/TitleBg.png");
			// Nine-patch scaling lets the title strip stretch to the 960-wide layout without
			// distorting the image's border rows and columns.
			this.titleBg.ImageScaleType = ImageScaleType.NinePatch;
			this.titleBg.NinePatchMargin = new NinePatchMargin(1, 20, 1, 1);
			this.title.TextColor = new UIColor(1.0f, 1.0f, 1.0f, 1.0f);
			this.title.Font = new Font(FontAlias.System, 26, FontStyle.Regular);
			this.title.LineBreak = LineBreak.Character;
			this.title.HorizontalAlignment = HorizontalAlignment.Center;
			this.Label_PageAlign.TextColor = new UIColor(1.0f, 1.0f, 1.0f, 1.0f);
			this.Label_PageAlign.Font = new Font(FontAlias.System, 25, FontStyle.Regular);
			this.Label_PageAlign.LineBreak = LineBreak.Character;
			this.PopupList_PageAlign_.TextColor = new UIColor(1.0f, 1.0f, 1.0f, 1.0f);
			this.PopupList_PageAlign_.Font = new Font(FontAlias.System, 25, FontStyle.Regular);
			this.Label_PageAutoScale.TextColor = new UIColor(1.0f, 1.0f, 1.0f, 1.0f);
			this.Label_PageAutoScale.Font = new Font(FontAlias.System, 25, FontStyle.Regular);
			this.Label_PageAutoScale.LineBreak = LineBreak.Character;
			this.PopupList_AutoScale_.TextColor = new UIColor(1.0f, 1.0f, 1.0f, 1.0f);
			this.PopupList_AutoScale_.Font = new Font(FontAlias.System, 25, FontStyle.Regular);
			this.Label_GravitySensor.TextColor = new UIColor(1.0f, 1.0f, 1.0f, 1.0f);
			this.Label_GravitySensor.Font = new Font(FontAlias.System, 25, FontStyle.Regular);
			this.Label_GravitySensor.LineBreak = LineBreak.Character;
			// The checkbox starts checked. Its state reaches GlobalSetting only when
			// CheckedChanged fires.
			this.CheckBox_GravitySensor.Checked = true;
			this.Label_BrightnessAdjustment.TextColor = new UIColor(1.0f, 1.0f, 1.0f, 1.0f);
			this.Label_BrightnessAdjustment.Font = new Font(FontAlias.System, 25, FontStyle.Regular);
			this.Label_BrightnessAdjustment.LineBreak = LineBreak.Character;
			// Range 1 to 100 with Step 1 makes the slider move in whole units. It starts at the
			// minimum, 1.
			this.Slider_BrightnessAdjustment.MinValue = 1.0f;
			this.Slider_BrightnessAdjustment.MaxValue = 100.0f;
			this.Slider_BrightnessAdjustment.Value = 1.0f;
			this.Slider_BrightnessAdjustment.Step = 1.0f;
			this.tips.TextColor = new UIColor(1.0f, 1.0f, 1.0f, 1.0f);
			this.tips.Font = new Font(FontAlias.System, 20, FontStyle.Regular);
			this.tips.LineBreak = LineBreak.Character;
			this.tips.HorizontalAlignment = HorizontalAlignment.Center;
			// The Custom style makes the button draw the normal and pressed images supplied below
			// instead of the default skin.
			this.close_.Style = ButtonStyle.Custom;
			CustomButtonImageSettings close_CustomImage = new CustomButtonImageSettings();
			close_CustomImage.BackgroundNormalImage = new ImageAsset("/Application/assets/Close_1.png");
			close_CustomImage.BackgroundPressedImage = new ImageAsset("/Application/assets/Close_2.png");
			// No disabled image is given, so only the normal and pressed states have artwork.
			close_CustomImage.BackgroundDisabledImage = null;
			close_CustomImage.BackgroundNinePatchMargin = new NinePatchMargin(1, 1, 1, 1);
			this.close_.CustomImage = close_CustomImage;
			this.BackgroundStyle = DialogBackgroundStyle.Custom;
			this.CustomBackgroundImage = null;
			this.CustomBackgroundNinePatchMargin = new NinePatchMargin(34, 34, 34, 34);
			// RGBA components run from 0 to 1. This is a dark blue at roughly 90 percent opacity,
			// so the reader view shows faintly through the dialog.
			this.CustomBackgroundColor = new UIColor(0.078431375f, 0.09019608f, 0.2f, 0.8980392f);
			// add child widgets to root widget
			this.AddChildLast (this.titleBg);
			this.AddChildLast (this.title);
			this.AddChildLast (this.Label_PageAlign);
			this.AddChildLast (this.PopupList_PageAlign_);
			this.AddChildLast (this.Label_PageAutoScale);
			this.AddChildLast (this.PopupList_AutoScale_);
			this.AddChildLast (this.Label_GravitySensor);
			this.AddChildLast (this.CheckBox_GravitySensor);
			this.AddChildLast (this.Label_BrightnessAdjustment);
			this.AddChildLast (this.Slider_BrightnessAdjustment);
			this.AddChildLast (this.tips);
			this.AddChildLast (this.close_);
			// Both effects set here are overwritten in the constructor with 200.0f linear slide
			// effects.
			this.ShowEffect = new SlideInEffect() { 
				MoveDirection = FourWayDirection.Up
			};
			this.HideEffect = new TiltDropEffect();

			// set layout for portrait (or fixed-aspect-ratio) design
			this.SetWidgetLayout (orientation);
			
			// update all text and images
			UpdateLanguage ();
		}

		/// <summary>
		/// Only LayoutOrientation.Vertical selects the 544x960 branch. Any other value, Horizontal
		/// included, falls to the default 960x544 branch. It can be called again later to relayout
		/// the existing widgets.
		/// </summary>
		public void SetWidgetLayout (LayoutOrientation orientation)
		{
			switch (orientation) {
			case LayoutOrientation.Vertical:
				this.SetPosition (0.0f, 0.0f);
				this.SetSize (544.0f, 960.0f);
				this.Anchors = Anchors.None;
				
				this.titleBg.SetPosition (0.0f, 0.0f);
				this.titleBg.SetSize (200.0f, 200.0f);
				this.titleBg.Anchors = Anchors.Top | Anchors.Height | Anchors.Left | Anchors.Width;
				this.titleBg.Visible = true;
				this.title.SetPosition (164.0f, 30.0f);
				this.title.SetSize (214.0f, 36.0f);
				this.title.Anchors = Anchors.Top | Anchors.Height | Anchors.Left | Anchors.Width;
				this.title.Visible = true;
				this.Label_PageAlign.SetPosition (99.0f, 88.0f);
				this.Label_PageAlign.SetSize (214.0f, 36.0f);
				this.Label_PageAlign.Anchors = Anchors.Top | Anchors.Height | Anchors.Left | Anchors.Width;
				this.Label_PageAlign.Visible = true;
				this.PopupList_PageAlign_.SetPosition (424.0f, 80.0f);
				this.PopupList_PageAlign_.SetSize (360.0f, 56.0f);
				this.PopupList_PageAlign_.Anchors = Anchors.Top | Anchors.Height | Anchors.Left | Anchors.Width;
				this.PopupList_PageAlign_.Visible = true;
				this.Label_PageAutoScale.SetPosition (99.0f, 88.0f);
				this.Label_PageAutoScale.SetSize (214.0f, 36.0f);
				this.Label_PageAutoScale.Anchors = Anchors.Top | Anchors.Height | Anchors.Left | Anchors.Width;
				this.Label_PageAutoScale.Visible = true;
				this.PopupList_AutoScale_.SetPosition (424.0f, 80.0f);
				this.PopupList_AutoScale_.SetSize (360.0f, 56.0f);
				this.PopupList_AutoScale_.Anchors = Anchors.Top | Anchors.Height | Anchors.Left | Anchors.Width;
				this.PopupList_AutoScale_.Visible = true;
				this.Label_GravitySensor.SetPosition (99.0f, 267.0f);
				this.Label_GravitySensor.SetSize (214.0f, 36.0f);
				this.Label_GravitySensor.Anchors = Anchors.Top | Anchors.Height | Anchors.Left | Anchors.Width;
				this.Label_GravitySensor.Visible = true;
				this.CheckBox_GravitySensor.SetPosition (727.0f, 267.0f);
				this.CheckBox_GravitySensor.SetSize (56.0f, 56.0f);
				this.CheckBox_GravitySensor.Anchors = Anchors.Top | Anchors.Height | Anchors.Left | Anchors.Width;
				this.CheckBox_GravitySensor.Visible = true;
				this.Label_BrightnessAdjustment.SetPosition (99.0f, 267.0f);
				this.Label_BrightnessAdjustment.SetSize (214.0f, 36.0f);
				this.Label_BrightnessAdjustment.Anchors = Anchors.Top | Anchors.Height | Anchors.Left | Anchors.Width;
				this.Label_BrightnessAdjustment.Visible = true;
				this.Slider_BrightnessAdjustment.SetPosition (128.0f, 396.0f);
				this.Slider_BrightnessAdjustment.SetSize (362.0f, 58.0f);
				this.Slider_BrightnessAdjustment.Anchors = Anchors.Top | Anchors.Height | Anchors.Left | Anchors.Width;
				this.Slider_BrightnessAdjustment.Visible = true;
				this.tips.SetPosition (385.0f, 314.0f);
				this.tips.SetSize (214.0f, 36.0f);
				this.tips.Anchors = Anchors.Top | Anchors.Height | Anchors.Left | Anchors.Width;
				this.tips.Visible = true;
				this.close_.SetPosition (-29.0f, 14.0f);
				this.close_.SetSize (214.0f, 56.0f);
				this.close_.Anchors = Anchors.Top | Anchors.Height | Anchors.Left | Anchors.Width;
				this.close_.Visible = true;
				break;
		
			default:
				this.SetPosition (0.0f, 0.0f);
				this.SetSize (960.0f, 544.0f);
				this.Anchors = Anchors.None;
				
				this.titleBg.SetPosition (0.0f, 0.0f);
				this.titleBg.SetSize (960.0f, 54.0f);
				this.titleBg.Anchors = Anchors.Top | Anchors.Height | Anchors.Left | Anchors.Width;
				this.titleBg.Visible = true;
				this.title.SetPosition (343.0f, 5.0f);
				this.title.SetSize (273.0f, 43.0f);
				this.title.Anchors = Anchors.Top | Anchors.Height | Anchors.Left | Anchors.Width;
				this.title.Visible = true;
				this.Label_PageAlign.SetPosition (137.0f, 107.0f);
				this.Label_PageAlign.SetSize (269.0f, 36.0f);
				this.Label_PageAlign.Anchors = Anchors.Top | Anchors.Height | Anchors.Left | Anchors.Width;
				this.Label_PageAlign.Visible = true;
				this.PopupList_PageAlign_.SetPosition (455.0f, 97.0f);
				this.PopupList_PageAlign_.SetSize (366.0f, 56.0f);
				this.PopupList_PageAlign_.Anchors = Anchors.Top | Anchors.Height | Anchors.Left | Anchors.Width;
				this.PopupList_PageAlign_.Visible = true;
				this.Label_PageAutoScale.SetPosition (137.0f, 178.0f);
				this.Label_PageAutoScale.SetSize (268.0f, 36.0f);
				this.Label_PageAutoScale.Anchors = Anchors.Top | Anchors.Height | Anchors.Left | Anchors.Width;
				this.Label_PageAutoScale.Visible = true;
				this.PopupList_AutoScale_.SetPosition (456.0f, 170.0f);
				this.PopupList_AutoScale_.SetSize (366.0f, 56.0f);
				this.PopupList_AutoScale_.Anchors = Anchors.Top | Anchors.Height | Anchors.Left | Anchors.Width;
				this.PopupList_AutoScale_.Visible = true;
				this.Label_GravitySensor.SetPosition (137.0f, 251.0f);
				this.Label_GravitySensor.SetSize (268.0f, 36.0f);
				this.Label_GravitySensor.Anchors = Anchors.Top | Anchors.Height | Anchors.Left | Anchors.Width;
				this.Label_GravitySensor.Visible = true;
				this.CheckBox_GravitySensor.SetPosition (766.0f, 241.0f);
				this.CheckBox_GravitySensor.SetSize (56.0f, 56.0f);
				this.CheckBox_GravitySensor.Anchors = Anchors.Top | Anchors.Height | Anchors.Left | Anchors.Width;
				this.CheckBox_GravitySensor.Visible = true;
				this.Label_BrightnessAdjustment.SetPosition (137.0f, 331.0f);
				this.Label_BrightnessAdjustment.SetSize (269.0f, 36.0f);
				this.Label_BrightnessAdjustment.Anchors = Anchors.Top | Anchors.Height | Anchors.Left | Anchors.Width;
				this.Label_BrightnessAdjustment.Visible = true;
				this.Slider_BrightnessAdjustment.SetPosition (166.0f, 388.0f);
				this.Slider_BrightnessAdjustment.SetSize (620.0f, 58.0f);
				this.Slider_BrightnessAdjustment.Anchors = Anchors.Top | Anchors.Height | Anchors.Left | Anchors.Width;
				this.Slider_BrightnessAdjustment.Visible = true;
				this.tips.SetPosition (166.0f, 467.0f);
				this.tips.SetSize (620.0f, 55.0f);
				this.tips.Anchors = Anchors.Top | Anchors.Height | Anchors.Left | Anchors.Width;
				this.tips.Visible = true;
				this.close_.SetPosition (6.0f, 0.0f);
				this.close_.SetSize (51.0f, 52.0f);
				this.close_.Anchors = Anchors.Top | Anchors.Height | Anchors.Left | Anchors.Width;
				this.close_.Visible = true;
				break;
		
			}
			
			// Recorded after the switch so the stored orientation always matches the layout just
			// applied.
			this._currentLayoutOrientation = orientation;
		}

		/// <summary>
		/// Rebuilds every caption and both popup lists from UIStringTable, so it can be rerun after
		/// the language changes. Because it clears and refills the lists and then sets
		/// SelectedIndex, each call also resets both selections to their defaults.
		/// </summary>
		public void UpdateLanguage ()
		{
			this.title.Text = UIStringTable.Get(UIStringID.Setting);
			this.Label_PageAlign.Text = UIStringTable.Get(UIStringID.Page_Align);
			this.PopupList_PageAlign_.ListTitle = UIStringTable.Get(UIStringID.Page_Align);

			this.PopupList_PageAlign_.ListItems.Clear();
			this.PopupList_PageAlign_.ListItems.AddRange( new string[]{
						UIStringTable.Get(UIStringID.Left),
						UIStringTable.Get(UIStringID.Right)
				} );
			// Items are added in the order Left, Right, so index 1 selects Right.
			this.PopupList_PageAlign_.SelectedIndex = 1;
			this.Label_PageAutoScale.Text = UIStringTable.Get(UIStringID.Page_Auto_Scale);
			this.PopupList_AutoScale_.ListTitle = UIStringTable.Get(UIStringID.Page_Auto_Scale);
			this.PopupList_AutoScale_.ListItems.Clear();
			this.PopupList_AutoScale_.ListItems.AddRange( new string[]{
						UIStringTable.Get(UIStringID.Not_Scale),
						UIStringTable.Get(UIStringID.Width_Scale),
						UIStringTable.Get(UIStringID.Height_Scale),
			            UIStringTable.Get(UIStringID.Width_Scale_Force),
			            UIStringTable.Get(UIStringID.Height_Scale_Force)
				} );
			// Index 2 of the five items added above is the Height_Scale entry.
			this.PopupList_AutoScale_.SelectedIndex = 2;
			this.Label_GravitySensor.Text = UIStringTable.Get(UIStringID.Gravity_Sensor);
			this.Label_BrightnessAdjustment.Text = UIStringTable.Get(UIStringID.Brightness_Adju);
			this.tips.Text = UIStringTable.Get(UIStringID.Setting_Tips);
		}

		private void onShowing (object sender, EventArgs e)
		{
			switch (this._currentLayoutOrientation) {
			case LayoutOrientation.Vertical:
				break;
			case LayoutOrientation.Horizontal:
				break;
			}
		}

		private void onShown (object sender, EventArgs e)
		{
			switch (this._currentLayoutOrientation) {
			case LayoutOrientation.Vertical:
				break;
			case LayoutOrientation.Horizontal:
				break;
			}
		}

		/// <summary>
		/// The constructor depends on order. InitializeWidget must build the raw widgets before
		/// they can be wrapped, and the events below subscribe through properties that return the
		/// wrapper fields, which are null until the wrapping step.
		/// </summary>
		public SettingWindow() : base(null, null)
		{
			InitializeWidget();
			
			
			
			// Each swap follows the same three steps: build the wrapper around the raw widget,
			// append the wrapper as a child, then remove the raw widget so only the wrapper stays
			// in the dialog.
			PopupList_AutoScale = new  CustomPopupList (PopupList_AutoScale_);
			this.AddChildLast(PopupList_AutoScale);
			this.RemoveChild(PopupList_AutoScale_);
			PopupList_PageAlign = new  CustomPopupList (PopupList_PageAlign_);
			this.AddChildLast(PopupList_PageAlign);
			this.RemoveChild(PopupList_PageAlign_);
			
			// The close button is wrapped the same way. Its clicks arrive through the wrapper's
			// ButtonAction event rather than through the raw Button.
			close = new  AnimationButton (close_, true);
			this.AddChildLast(close);
			this.RemoveChild(close_);
						
			
			
			// These shared fonts replace the per-widget fonts created in InitializeWidget, so
			// GlobalSetting controls the final typography.
			title.Font = GlobalSetting.TitleFont;
			this.Label_PageAlign.Font = GlobalSetting.ItemTitleFont;
			this.Label_PageAutoScale.Font = GlobalSetting.ItemTitleFont;
			this.Label_GravitySensor.Font = GlobalSetting.ItemTitleFont;
			this.Label_BrightnessAdjustment.Font = GlobalSetting.ItemTitleFont;
			// Fonts for the lists go on the wrappers, since the raw PopupList widgets are no
			// longer children.
			PopupList_PageAlign.Font = GlobalSetting.PopupListFont;
			PopupList_AutoScale.Font = GlobalSetting.PopupListFont;
			tips.Font = GlobalSetting.TipsFont;
						
			
			
			// The dialog starts invisible. showingEvent sets Visible back to true when showing
			// begins, and hiddenEvent clears it again.
			Visible = false;
			this.titleBg.Alpha = 0.9f;
			
			
			// Both effects are built for this dialog with 200.0f and linear interpolation. The
			// dialog slides in upward and slides out downward.
			ShowEffect = new  SlideInEffect(this, 200.0f, FourWayDirection.Up, SlideInEffectInterpolator.Linear);
			HideEffect = new SlideOutEffect(this, 200.0f, FourWayDirection.Down, SlideOutEffectInterpolator.Linear);
			
			this.Showing += new  EventHandler (this.showingEvent);
			this.Hidden += new  EventHandler (this.hiddenEvent);
			
			
			// Each handler writes the new value straight into GlobalSetting. Nothing in this class
			// stores a separate copy of the settings.
			this.Align.SelectionChanged +=  new  EventHandler<CustomPopupSelectionChangedEventArgs> (this.alignSelectionChanged);
			this.AutoScale.SelectionChanged +=  new  EventHandler<CustomPopupSelectionChangedEventArgs> (this.autoScaleSelectionChanged);
			this.GravitySensor.CheckedChanged +=  new  EventHandler<TouchEventArgs> (this.gravitySensorCheckedChanged);
			// Subscribed to ValueChanging, so GlobalSetting.Brightness is updated each time the
			// slider raises that event.
			this.Brightness.ValueChanging +=  new  EventHandler<SliderValueChangeEventArgs> (this.brightnessValueChanged);
			
			this.close.ButtonAction +=  new  EventHandler<TouchEventArgs> (this.closeAction);
		}

		/// <summary>
		/// The guard writes Visible only when it is false, so repeated Showing events leave it
		/// untouched.
		/// </summary>
		private void showingEvent (object sender, EventArgs eventArgs)
		{
			if (!Visible) {
				Visible = true;
			}
		}

		/// <summary>
		/// Restores the hidden state set in the constructor once the hide sequence ends.
		/// </summary>
		private void hiddenEvent (object sender, EventArgs eventArgs)
		{
			Visible = false;
		}

		/// <summary>
		/// Hide starts the slide-out HideEffect. The Hidden event that follows runs hiddenEvent.
		/// </summary>
		private void closeAction (object sender, TouchEventArgs eventArgs)
		{
			this.Hide ();
		}

		private void alignSelectionChanged (object sender, EventArgs eventArgs)
		{
			// The stored value is the raw list index: 0 for Left and 1 for Right, in the order
			// UpdateLanguage adds them.
			GlobalSetting.Align = Align.SelectedIndex;
		}

		private void autoScaleSelectionChanged (object sender, EventArgs eventArgs)
		{
			// Stores an index from 0 to 4 in UpdateLanguage's order. For example, 3 is the
			// Width_Scale_Force entry.
			GlobalSetting.AutoScale = AutoScale.SelectedIndex;
		}

		private void gravitySensorCheckedChanged (object sender, TouchEventArgs eventArgs)
		{
			GlobalSetting.GravitySensor = GravitySensor.Checked;
		}

		private void brightnessValueChanged (object sender, SliderValueChangeEventArgs eventArgs)
		{
			// The cast truncates toward zero. With whole-unit steps from 1 to 100, a slider value
			// of 37.0 is stored as 37.
			GlobalSetting.Brightness = (int)Brightness.Value;
		}

		/// <summary>
		/// Returns the CustomPopupList wrapper, not PopupList_PageAlign_, so SelectedIndex and
		/// SelectionChanged come from the widget the user actually touches.
		/// </summary>
		public CustomPopupList Align {
			get {
				return PopupList_PageAlign;
			}
		}

		public CustomPopupList AutoScale {
			get {
				return PopupList_AutoScale;
			}
		}
		
		public CheckBox GravitySensor {
			get {
				return CheckBox_GravitySensor;
			}
		}
		
		public Slider Brightness {
			get {
				return Slider_BrightnessAdjustment;
			}
		}
	}
}
