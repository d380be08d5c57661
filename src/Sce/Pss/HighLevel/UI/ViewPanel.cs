using System;
using System.Collections.Generic;
using Sce.Pss.HighLevel.UI;
using Sce.Pss.HighLevel.GameEngine2D;
using Sce.Pss.Core;
using Sce.Pss.Core.Graphics;
using Sce.Pss.Core.Imaging;
using Sce.Pss.Core.Input;

namespace Sce.Pss.HighLevel.UI
{
    /// <summary>
    /// ViewPanel
    /// </summary>
    public class ViewPanel :ContainerWidget
    {
		/// <summary>
		/// Captured in getSpriteUV; its camera pixel size converts texture pixels into sprite scale
		/// in InitCoordinate.
		/// </summary>
		private Sce.Pss.HighLevel.GameEngine2D.Scene scene;
		/// <summary>
		/// The drawn page; its position is recomputed from the panel's offset whenever the panel
		/// moves.
		/// </summary>
		private SpriteUV body;
		/// <summary>
		/// Black overlay whose alpha is the derived brightness value; it is added last among the
		/// widget's own parts.
		/// </summary>
		private Panel brightnessPanel;
		private Panel panel;
		private ScrollBar scrollBarH;
		private ScrollBar scrollBarV;
		private AnimationState animationState;
		private bool animation;
		/// <summary>
		/// Flick state: flickDistance decays from startFlickDistance, and the panel is moved
		/// relative to startPanelPos by how much has decayed so far.
		/// </summary>
		private Vector2 flickDistance;
		private Vector2 startFlickDistance;
		private Vector2 startPanelPos;
		private float animationElapsedTime;

		private float beforePinchX;
		private float beforePinchY;
		private float firstPinchScale;
		/// <summary>
		/// Pinch scale at the last applied zoom step, so each PinchDetected works on the change
		/// since then; 0 between pinches.
		/// </summary>
		private float lastPinchScale;
		private float beforePinchAngle;

		private ScrollBarVisibility scrollBarVisibility = ScrollBarVisibility.Auto;
		private bool horizontalScroll = true;
		private bool verticalScroll = true;

		private int align = AlignRight;
		private int autoScale;
		/// <summary>
		/// X is used at 0° and 180°, Y at 90° and 270° (see chooseScaleByAngle).
		/// </summary>
		private Vector2 defaultScale = new Vector2(1.0f, 1.0f);

		/// <summary>
		/// Max scale of manual zoom.
		/// </summary>
		public float ManualScaleMax = 1.8f;
		/// <summary>
		/// Min scale of manual zoom.
		/// </summary>
		public float ManualScaleMin = 0.5f;

		/// <summary>
		/// Gets or sets the IsTaped state
		/// </summary>

		bool isTaped;

		/// <summary>
		/// Tick count of the first tap, wrapped in a TimeSpan; the sender and args of that tap are
		/// held until OnUpdate fires them or a second tap turns them into a double tap.
		/// </summary>
		System.TimeSpan tapedTimer;
		object tapSender;
		TapEventArgs tapEventArgs;

		/// <summary>
		/// int taped timer out(millisecond). Default 250(ms).
		/// </summary>
		private int tapedTimeout = 250;

		public bool Taped {
			get { return isTaped; }
			// Setting true stamps tapedTimer with the current ticks and starts the double-tap
			// window; setting false zeroes it. Drag, flick and pinch handlers set false to drop a
			// pending tap.
			set {
				isTaped = value;
				if ( value == true ) {
					Console.WriteLine ("Taped ... start.");
					this.tapedTimer = new TimeSpan (System.DateTime.Now.Ticks);
				} else {
					this.tapedTimer = new TimeSpan (0);
					Console.WriteLine ("Taped ... end.");
				}
			}
		}

		/// <summary>
		/// Returns true once more than tapedTimeout - 1 ms have passed, e.g. with 250: 249.5 ms
		/// gives 250.5 &gt; 250, so true. A zero or negative difference never times out.
		/// </summary>
		private bool caclTapedTimeout(TimeSpan before, TimeSpan now) {
			TimeSpan ts;
			ts = now.Subtract (before);
			if (ts.TotalMilliseconds > 0) {
				if (ts.TotalMilliseconds + 1 > tapedTimeout) {
					Console.WriteLine ("Taped TimeOut!");
					return true;
				}
			}
			return false;
		}


		/// <summary>
		/// Tap Event : EventHandler&lt;TapEventArgs&gt;[]
		/// </summary>
		public event EventHandler<TapEventArgs> TapEventHandler;

		/// <summary>
		/// Raised from OnUpdate only after the double-tap window has passed without a second tap.
		/// </summary>
		public void OnTapEvent(object sender, TapEventArgs eventArgs) {
			if (TapEventHandler != null) {
				TapEventHandler (sender, eventArgs);
			}
		}

		/// <summary>
		/// Gets or sets the IsDragging state
		/// </summary>
		private bool isDragging;
		private bool IsDragging {
			get { return this.isDragging; }
			// Setting true restamps dragTimer, so every drag event or stick move extends the drag.
			// Setting false refreshes scroll bar visibility, which in Scrolling mode hides the
			// bars shown while moving.
			set {
				isDragging = value;
				if ( value == true ) {
				Console.WriteLine ("body.x:{0} y:{1}", body.Position.X, body.Position.Y);
					dragTimer = new TimeSpan (System.DateTime.Now.Ticks);
				} else {
					this.UpdateScrollBarVisible ();
				}
			}
		}
		/// <summary>
		/// OnUpdate clears IsDragging once more than dragTimeOut ms pass without a new drag event
		/// or stick move.
		/// </summary>
		private TimeSpan dragTimer;
		/// <summary>
		/// int dragging timer out(millisecond). Default 500(ms).
		/// </summary>
		private int dragTimeOut = 500;


		/// <summary>
		/// Gets or sets the align.
		/// </summary>
		public int Align {
			get {
				return this.align;
			}
			// Only a real change re-lays out, with the position reset to the aligned corner.
			// Values other than AlignLeft are laid out as right-aligned by calPanelPos and
			// calBodyPos.
			set {
				if (this.align == value)
					return;

				this.align = value;
				InitCoordinate (this.Angle, true);
			}
		}

		private const int AlignLeft  = 0;
		private const int AlignRight = 1;

		/// <summary>
		/// Gets or sets the AutoScale.
		/// </summary>
		/// <value>The auto scale.</value>
		public int AutoScale {
			get { return this.autoScale; }
			// DefaultScale must be set before InitCoordinate, because its setter also overwrites
			// the scale field that InitCoordinate uses.
			set {
				if (this.autoScale == value)
					return;

				this.autoScale = value;
				this.DefaultScale = calDefaultScale( this.AutoScale, this.Width, this.Height );
				InitCoordinate (this.Angle, true);
			}
		}

		/// <summary>
		/// Fit variants only shrink a texture larger than the view; Full variants also enlarge
		/// (forceScale). The R variants measure the view against texture height instead of width.
		/// </summary>
		private const int AutoScaleNone  = 0;
		private const int AutoScaleFit   = 1;
		private const int AutoScaleFull  = 3;
		private const int AutoScaleFitR  = 2;
		private const int AutoScaleFullR = 4;

		/// <summary>
		/// Gets or sets the IsPinch state
		/// </summary>
		private bool IsPinch = false;
		/// <summary>
		/// Gets or sets the ManualScale
		/// </summary>
		public float ManualScale;

		/// <summary>
		/// Gets or sets the default scale.
		/// </summary>
		public Vector2 DefaultScale {
			get {
				return this.defaultScale;
			}
			set {
				// Also resets scale to the default for the current angle by writing the field,
				// which bypasses the Scale setter and its layout; callers run InitCoordinate
				// afterwards.
				this.defaultScale = value;
				this.scale = chooseScaleByAngle(this.Angle);
			}
		}

		/// <summary>
		/// Chooses the scale by angle.
		/// </summary>
		/// <param name="angle">Angle.</param>
		public float ChooseScaleByAngle(float angle) {
			return chooseScaleByAngle(angle);
		}

		/// <summary>
		/// Chooses the scale by angle.
		/// </summary>
		/// <param name="angle">Angle.</param>
		private float chooseScaleByAngle(float angle) {
			// Uses exact float equality, so any angle not exactly ANGLE0 or ANGLE180 takes the Y
			// component.
			float s = 1.0f;
			if (angle == ViewPanel.ANGLE0 || angle == ViewPanel.ANGLE180) {
				s = this.defaultScale.X;
			} else {
				s = this.defaultScale.Y;
			}
			return s;
		}

		/// <summary>
		/// Calculates the size of the default scale.
		/// </summary>
		/// <returns>The default scale.</returns>
		/// <param name="autoScale">Auto scale.</param>
		/// <param name="width">Width.</param>
		/// <param name="height">Height.</param>
		private Vector2 calDefaultScale(int autoScale,float width,float height){
			// texture size
			float textureWidth = body.TextureInfo.TextureSizef.X;
			float textureHeight = body.TextureInfo.TextureSizef.Y;

			// save scale (defalut)
			Vector2 tDefaultScale = new Vector2(1.0f,1.0f);

			// AutoScaleNone and any unknown value leave (1, 1). Example for a 960-wide view: a
			// 1200-wide texture gives X = 0.8 under both Fit and Full; an 800-wide texture gives
			// 1.0 under Fit but 1.2 under Full.
			switch (autoScale) {
			case AutoScaleFit:
				tDefaultScale.X = AdjustSize (width, textureWidth,false);
				tDefaultScale.Y = AdjustSize (height, textureWidth,false);
				break;
			case AutoScaleFitR:
				tDefaultScale.X = AdjustSize (height, textureHeight,false);
				tDefaultScale.Y = AdjustSize (width, textureHeight,false);
				break;
			case AutoScaleFull:
				tDefaultScale.X = AdjustSize (width, textureWidth,true);
				tDefaultScale.Y = AdjustSize (height, textureWidth,true);
				break;
			case AutoScaleFullR:
				tDefaultScale.X = AdjustSize (height, textureHeight,true);
				tDefaultScale.Y = AdjustSize (width, textureHeight,true);
				break;
			}

			return tDefaultScale;
		}

		/// <summary>
		/// Adjusts the size.
		/// </summary>
		/// <returns>The size.</returns>
		/// <param name="spcSize">max size of orgSize</param>
		/// <param name="orgSize">base size</param>
		/// <param name="forceScale">toggle: true = get small image to big size.   false = never augment image size.</param>
		public float AdjustSize (float spcSize, float orgSize ,bool forceScale)
		{
			float s = 1.0f;

			// when is big then canvus then scale it.
			// s < 1.0
			if (orgSize > spcSize || forceScale) {
				s = spcSize / orgSize;
			}
			Console.WriteLine ("AdjustSize:" + s);

			return s;
		}

		/// <summary>
		/// Gets or sets the scale.
		/// </summary>
		/// <value>The scale.</value>
		public float Scale {
			get {
				return scale;
			}
			// Any change re-lays out with the position reset, so callers that want a particular
			// scroll offset, such as DoubleTapEvent, set the panel position after assigning Scale.
			set {
				if (this.scale == value)
					return;

				this.scale = value;
				InitCoordinate (this.Angle, true);
			}
		}

		private float scale = 1.0f;

		//----- Add@20140502
		/// <summary>
		/// Gets or sets the brightness.
		/// </summary>
		/// <value>The brightness.</value>
		public float Brightness {
			get {
				return this.brightness;
			}
			set {
				// Turns a 0–100 setting into overlay alpha as (100 - value) / 100 / 1.1: 100 gives
				// 0 (no dimming), 50 gives about 0.45, 0 gives about 0.91. A result above 1 or at
				// or below -1 becomes 0, e.g. -20 gives 1.09, so 0. The getter returns this alpha,
				// not the value that was set.
				float temp = (100 - value) / 100.0f;
				temp = temp / 1.1f;

				if (temp > 1.0f || temp <= -1.0f) {
					temp = 0.0f;
				}
				
				this.brightness = temp;
				
				this.brightnessPanel.BackgroundColor = new UIColor (
					0.0f, 0.0f, 0.0f, this.brightness);
			}
		}

		private float brightness = 1.0f;

		/// <summary>
		/// Gets or sets the angle.
		/// </summary>
		/// <value>The angle.</value>
		/// <remarks>
		/// Angle Values must be settinged 0 , 90 , 180 , 270.
		/// </remarks>
		public float Angle {
			get {
				return angle;
			}
			set {
				// Converts radians to quarter turns plus one and truncates, e.g. ANGLE90 gives 90
				// / 90 + 1 = 2. A value just under a quarter turn truncates down, e.g. 89.99°
				// selects ANGLE0. Negative angles and angles of 360° or more hit default and leave
				// the angle unchanged.
				float rad = Sce.Pss.HighLevel.GameEngine2D.Base.Math.Rad2Deg (value) / 90.0f + 1.0f;
				switch (((int)rad)) {
				case 1:
					angle = ANGLE0 ;
					break;
				case 2:
					angle = ANGLE90 ;
					break;
				case 3:
					angle = ANGLE180 ;
					break;
				case 4:
					angle = ANGLE270;
					break;
				default:
					return;
				}

				// Choosing a new orientation discards any manual zoom and returns to that
				// orientation's default scale.
				scale = chooseScaleByAngle (this.Angle);

				InitCoordinate (angle, true);
			}
		}

		private float angle = ANGLE0;

		/// <summary>
		/// Gets or sets the width.
		/// </summary>
		/// <value>The width.</value>
		public override float Width {
			get{
				return base.Width ;
			}
			set {
				// A resize re-clamps the panel and rebuilds the scroll bars, but does not
				// recompute DefaultScale.
				base.Width = value;
				this.UpdateView();
			}
		}

		/// <summary>
		/// Gets or sets the height.
		/// </summary>
		/// <value>The height.</value>
		public override float Height {
			get{
				return base.Height ;
			}
			set {
				base.Height = value;
				this.UpdateView();
			}
		}

		/// <summary>
		/// Gets or sets the X value of the position of panel.
		/// </summary>
		/// <value>The panel X.</value>
		public float PanelX {
			get {
				return this.panel.X;
			}
			set {
				// Does nothing unless the panel is wider than the view. Otherwise it clamps to
				// [Width - panel.Width, 0], writes that value to the sprite X through calBodyX, and
				// moves the scroll bar.
				if (this.Width < this.panel.Width) {
					float tPanelX = Clamp (value, this.Width - this.panel.Width, 0);

					this.panel.X = tPanelX;
					this.body.Position = new Vector2 (calBodyX(tPanelX) ,this.body.Position.Y);

					this.scrollBarH.BarPosition = -this.panel.X;
				}
			}
		}

		/// <summary>
		/// Gets or sets the Y value of the position of panel.
		/// </summary>
		/// <value>The panel Y.</value>
		public float PanelY {
			get {
				return this.panel.Y;
			}
			set {
				// Same as PanelX, but only when the panel is taller than the view, and the sprite
				// Y goes through calBodyY.
				if (this.Height < this.panel.Height) {
					float tPanelY = Clamp (value , this.Height - this.panel.Height, 0 );

					this.panel.Y = tPanelY;
					this.body.Position = new Vector2 (this.body.Position.X ,calBodyY(tPanelY));

					this.scrollBarV.BarPosition = - this.panel.Y;
				}
			}
		}

		/// <summary>
		/// Gets or sets the X value of the position of panel.
		/// </summary>
		/// <value>The panel X.</value>
		private float panelX {
			get {
				return this.panel.X;
			}
			// No clamping or size check, unlike PanelX; callers clamp before assigning. The sprite
			// X comes from calBodyX.
			set {
				this.panel.X = value;
				body.Position = new Vector2 (calBodyX(value), body.Position.Y);
			}
		}

		/// <summary>
		/// Gets or sets the Y value of the position of panel.
		/// </summary>
		/// <value>The panel Y.</value>
		private float panelY {
			get {
				return this.panel.Y;
			}
			set {
				this.panel.Y = value;
				body.Position = new Vector2 (body.Position.X, calBodyY(value));
			}
		}

		/// <summary>
		/// Calculates the body x position.
		/// </summary>
		/// <returns>not float.</returns>
		/// <param name="newX">New x.</param>
		private float calBodyX(float newX){
			// Turns a panel X into a sprite X for the current orientation. At 0° they are equal;
			// at 90°/270° the sprite is moved right by the scaled texture height; at 180° by the
			// scaled texture width. Any other angle gives 0.
			float tBodyX = 0.0f;
			float width = body.TextureInfo.TextureSizef.X;
			float height = body.TextureInfo.TextureSizef.Y;

			if(angle == ANGLE0){
				//push down to panel bottom
				tBodyX = newX + 0 * this.Scale;
			}else if(angle == ANGLE90 || angle == ANGLE270){
				// move left width = body.TextureInfo.TextureSizef.Y
				tBodyX = newX + height * this.Scale;
			}else if(angle == ANGLE180){
				// move left from x = 0
				tBodyX = newX + width * this.Scale;
			}

			return tBodyX;
		}

		/// <summary>
		/// Calculates the body y position.
		/// </summary>
		/// <returns>not float.</returns>
		/// <param name="newY">New y.</param>
		private float calBodyY(float newY){
			float tBodyY;
			float width = body.TextureInfo.TextureSizef.X;
			float height = body.TextureInfo.TextureSizef.Y;

			//push down to panel bottom
			if(angle == ANGLE0){
				// Panel Y is negated because the two coordinate systems run opposite ways
				// vertically. Example at 0°: panel Y -100, texture height 1000, Scale 0.5 gives
				// 100 - 500 = -400.
				tBodyY = -newY + -height * this.Scale;
			}else if(angle == ANGLE90 || angle == ANGLE270){
				// move left width = body.TextureInfo.TextureSizef.X
				tBodyY = -newY + -width * this.Scale;
			}else if(angle == ANGLE180){
				tBodyY = -newY;
			}else{
				tBodyY = 0.0f;
			}

			return tBodyY;
		}

		/// <summary>
		/// Calculates the body position.
		/// </summary>
		/// <returns>not float.</returns>
		/// <param name="panel">Panel.</param>
		/// <param name="angle">Angle.</param>
		/// <param name="width">Width.</param>
		/// <param name="height">Height.</param>
		private Vector2 calBodyPos(Panel panel, float angle, float width, float height, int align) {
			// Initial sprite position when the layout is reset; width and height are the view
			// size. A corner is first picked from align and angle. Then each axis where the panel
			// is smaller than the view is centered instead, e.g. view 960 and panel 600 at 0°
			// gives X = 180.
			Vector2 s = new Vector2 ();

			if ( align == ViewPanel.AlignLeft) {
				if (angle == ANGLE0) {
					//push down to panel bottom
					s.X = 0.0f;
					s.Y = -panel.Height;
				} else if (angle == ANGLE90 || angle == ANGLE270) {
					// move left width = body.TextureInfo.TextureSizef.Y
					s.X = panel.Width;
					s.Y = -height;
				} else if (angle == ANGLE180) {
					// move left from x = 0
					s.X = width;
					s.Y = height - this.Height;
				}
			}else{ // align == ViewPanel.AlignRight
				if (angle == ANGLE0) {
					//push down to panel bottom
					s.X = width - panel.Width;
					s.Y = -panel.Height;
				} else if (angle == ANGLE90 || angle == ANGLE270) {
					// move left width = body.TextureInfo.TextureSizef.Y
					s.X = panel.Width;
					s.Y = -panel.Height;
				} else if (angle == ANGLE180) {
					// move left from x = 0
					s.X = panel.Width;
					s.Y = panel.Height - height;
				}
			}

			//s X or Y = 0, when panel size is less then width or height.
			if (panel.Width < width) {
				if (angle == ANGLE0 || angle == ANGLE270) {
					s.X = -((panel.Width - width) / 2.0f); 
				} else {
					s.X = (width - panel.Width) / 2.0f + panel.Width;
				}				
			}
			if (panel.Height < height) {
				if (angle == ANGLE0 || angle == ANGLE270) {
					s.Y = -((height - panel.Height) / 2.0f + panel.Height);
				} else {
					s.Y = -((height - panel.Height) / 2.0f + panel.Height);
				}
			}

			Console.WriteLine ("panel.Width:" + panel.Width);
			Console.WriteLine ("width:" + width);

			Console.WriteLine ("panel.Height:" + panel.Height);
			Console.WriteLine ("height:" + height);

			Console.WriteLine ("X:" + panel.Height);
			Console.WriteLine ("Y:" + height);

			return s;
		}

		/// <summary>
		/// Calculates the panel position.
		/// </summary>
		/// <returns>not float.</returns>
		/// <param name="panel">Panel.</param>
		/// <param name="angle">Angle.</param>
		/// <param name="width">Width.</param>
		/// <param name="height">Height.</param>
		private Vector2 calPanelPos(Panel panel, float angle, float width, float height, int align) {
			// Initial panel offset for the given align; width and height are the view size.
			// ANGLE270 matches no branch and gives (0, 0). Right align at 0° gives X = 960 - 1500
			// = -540 for a 1500-wide panel in a 960-wide view, so the page's right edge is shown.
			Vector2 s = new Vector2 ();

			if ( align == ViewPanel.AlignLeft) {
				if (angle == ANGLE0) {
					// from node's bottom
					s.X = 0.0f;
					s.Y = 0.0f;
				}
				if (angle == ANGLE90) {
					// from top
					s.X = 0.0f;
					s.Y = height - panel.Height;
				}
				if (angle == ANGLE180) {
					s.X = width - panel.Width;
					s.Y = height - panel.Height;
				}
			} else {// align == ViewPanel.AlignRight
				if (angle == ANGLE0) {
					// from node's bottom
					s.X = width - panel.Width;
					s.Y = 0.0f;
				}
				if (angle == ANGLE90) {
					// from top
					s.X = 0.0f;
					s.Y = 0.0f;
				}
				if (angle == ANGLE180) {
					s.X = width - panel.Width;
					s.Y = height - panel.Height;
				}
			}

			return s;
		}

		/// <summary>
		/// Calculates the size of the panel.
		/// </summary>
		/// <returns>The panel size.</returns>
		/// <param name="angle">Angle.</param>
		/// <param name="width">Width.</param>
		/// <param name="height">Height.</param>
		private Vector2 calPanelSize(float angle, float width, float height) {
			// Scaled texture size, with sides swapped for quarter turns, e.g. 800×1200 at Scale
			// 0.8 and 90° gives 960×640.
			Vector2 s = new Vector2();

			s.X = width * Scale;
			s.Y = height * Scale;

			if (angle == ANGLE90 || angle == ANGLE270) {
				s.X = height * Scale;
				s.Y = width * Scale;
			}

			return s;
		}

		// 0, 90, 180, 270 degree.
		public static float ANGLE0 = Sce.Pss.HighLevel.GameEngine2D.Base.Math.Deg2Rad(0);
		/// <summary>
		/// These radian values are what every exact angle comparison in the class is checked
		/// against.
		/// </summary>
		public static float ANGLE90 = Sce.Pss.HighLevel.GameEngine2D.Base.Math.Deg2Rad(90);
		public static float ANGLE180 = Sce.Pss.HighLevel.GameEngine2D.Base.Math.Deg2Rad(180);
		public static float ANGLE270 = Sce.Pss.HighLevel.GameEngine2D.Base.Math.Deg2Rad(270);

		/// <summary>
		/// Inits the coordinate.
		/// </summary>
		/// <param name="angle">Angle.</param>
		/// <param name="resetPosition">true = reset the panel and body position.</param>
		private void InitCoordinate(float angle, bool resetPosition = true) {
			// Stops any flick first, so OnUpdate doesn't keep moving the panel from a start
			// position that no longer matches the new layout.
			if (this.animation == true) {
				this.flickDistance = Vector2.Zero;
				this.animation = false;
			}

			// A zero pivot makes the sprite rotate about its origin; calBodyX/calBodyY add the
			// offsets that rotation needs.
			body.Pivot = new Vector2(0f, 0f);
			// Texture size × camera pixel size × Scale makes the sprite's world size equal the
			// scaled texture pixels, matching the panel size set below.
			body.Scale = body.TextureInfo.TextureSizef * scene.Camera.GetPixelSize() * Scale;
			body.Angle = angle;

			float width = body.TextureInfo.TextureSizef.X;
			float height = body.TextureInfo.TextureSizef.Y;

			Vector2 t = calPanelSize(angle , width , height);

			panel.SetSize (t.X, t.Y);

			// With resetPosition false (the pinch path) the panel keeps its offset, and the caller
			// re-clamps it and syncs the sprite.
			if (resetPosition) {
				Vector2 pos = calPanelPos (panel, angle , this.Width, this.Height,this.Align);
				Console.WriteLine ("## panelPos:" + this.Width);

				panel.SetPosition (pos.X, pos.Y);

				body.Position = calBodyPos (panel, angle , this.Width, this.Height,this.Align);
			}

			// resetView
			UpdateScrollBarPos();
			UpdateScrollBarVisible();
			if (resetPosition) {
				UpdateView();
			}
		}

		/// <summary>
		/// Gets or sets the width of the panel.
		/// </summary>
		/// <value>The width of the panel.</value>
		public float PanelWidth {
			get {
				return this.panel.Width;
			}
			set {
				// The value is multiplied by Scale, so it is taken in unscaled texture units; the
				// next InitCoordinate overwrites it from calPanelSize.
				this.panel.Width = value * Scale;
				UpdateView();
			}
		}

		/// <summary>
		/// Gets or sets the height of the panel.
		/// </summary>
		/// <value>The height of the panel.</value>
		public float PanelHeight {
			get {
				return this.panel.Height;
			}
			set {
				this.panel.Height = value * Scale;
				UpdateView();
			}
		}

		/// <summary>
		/// Gets or sets the color of the panel.
		/// </summary>
		/// <value>The color of the panel.</value>
		public UIColor PanelColor {
			get {
				return this.panel.BackgroundColor;
			}
			set {
				this.panel.BackgroundColor = value;
			}
		}

		/// <summary>
		/// Gets or sets the scroll bar visibility.
		/// </summary>
		/// <value>The scroll bar visibility.</value>
		public ScrollBarVisibility ScrollBarVisibility {
			get {
				return this.scrollBarVisibility;
			}
			set {
				this.scrollBarVisibility = value;
				this.UpdateScrollBarVisible();
			}
		}

		/// <summary>
		/// Gets or sets a value indicating whether this <see cref="ViewPanel"/> horizontal scroll.
		/// </summary>
		/// <value><c>true</c> if horizontal scroll; otherwise, <c>false</c>.</value>
		public bool HorizontalScroll {
			get {
				return this.horizontalScroll;
			}
			set {
				this.horizontalScroll = value;
				this.UpdateScrollBarVisible();
			}
		}

		/// <summary>
		/// Gets or sets a value indicating whether this <see cref="ViewPanel"/> vertical scroll.
		/// </summary>
		/// <value><c>true</c> if vertical scroll; otherwise, <c>false</c>.</value>
		public bool VerticalScroll {
			get {
				return this.verticalScroll;
			}
			set {
				this.verticalScroll = value;
				this.UpdateScrollBarVisible();
			}
		}

		/// <summary>
		/// Gets the children.
		/// </summary>
		/// <value>The children.</value>
		public override IEnumerable<Widget> Children {
			get {
				// Exposes only the panel's children, so the scroll bars and the brightness overlay
				// stay out of the public child list.
				return this.panel.Children;
			}
		}

		private enum AnimationState
		{
			None,
			Drag,
			Flick
		}

		/// <summary>
		/// Gets the sprite body from the current scene.
		/// </summary>
		private void getSpriteUV() {
			// The GameEngine2D scene must already be current and have a SpriteUV as its first
			// child; otherwise construction throws.
			this.scene = Sce.Pss.HighLevel.GameEngine2D.Director.Instance.CurrentScene;
			if (!(this.scene.Children[0] is SpriteUV)) {
				throw new Exception ("Can't find scene.body");
			}
			Console.WriteLine ("find SpriteUV");
			this.body = (SpriteUV)this.scene.Children[0];
		}

		/// <summary>
		/// Initializes a new instance of the <see cref="ViewPanel"/> class.
		/// </summary>
		public ViewPanel()
		{
			// Must run first, because the texture, layout and Dispose code all use body.
			this.getSpriteUV ();

			//panel
			this.panel = new Panel() ;
			this.panel.Clip = true;
			// Uses base.AddChildLast because this class's AddChild overrides route children into
			// the panel.
			base.AddChildLast(this.panel);
			this.panel.Visible = true;
			// Fully transparent so the sprite drawn by the scene shows through.
			this.panel.BackgroundColor = new UIColor(0.0f, 0.0f, 0.0f, 0.0f);

			//scroll bar
			this.scrollBarH = new ScrollBar(ScrollBarOrientation.Horizontal);
			this.scrollBarV = new ScrollBar(ScrollBarOrientation.Vertical);

			base.AddChildLast(this.scrollBarH);
			base.AddChildLast(this.scrollBarV);

			//state
			this.animationState = AnimationState.None;

			//view
			Clip = true;
			// Lets this widget's gesture detectors receive touches that land on children inside
			// the panel.
			HookChildTouchEvent = true;

			//gesture event
			DragGestureDetector dragDetector = new DragGestureDetector();
			dragDetector.DragDetected += DragEventHandler;
			this.AddGestureDetector(dragDetector);

			FlickGestureDetector flickDetector = new FlickGestureDetector();
			flickDetector.FlickDetected += FlickEventHandler;
			this.AddGestureDetector(flickDetector);

			TapGestureDetector tapDetector = new TapGestureDetector ();
			tapDetector.TapDetected += TapEvent;
			this.AddGestureDetector(tapDetector);

			PinchGestureDetector pinchDetector = new PinchGestureDetector ();
			pinchDetector.PinchDetected += PinchEventHandler;
			pinchDetector.PinchStartDetected += PinchStartEventHandler;
			pinchDetector.PinchEndDetected += PinchEndEventHandler;
			this.AddGestureDetector(pinchDetector);

			// Runs after the scroll bars exist; UpdateView returns early while either is null.
			UpdateView();

			//Create Panel for Brightness.
			this.brightnessPanel = new Panel();
			// Covers the whole design-size screen, not just this widget, and is added after the
			// panel and scroll bars.
			this.brightnessPanel.Width = UISystem.CurrentScene.DesignWidth;
			this.brightnessPanel.Height = UISystem.CurrentScene.DesignHeight;	
			this.brightnessPanel.BackgroundColor = new UIColor (0.0f, 0.0f, 0.0f, 0.0f);
			base.AddChildLast(this.brightnessPanel);

			//init Brightness
			this.Brightness = ComicGo.GlobalSetting.Brightness;
			Console.WriteLine("ViewPanel load GlobalSetting");

			Console.WriteLine ("ViewPanel OK");
		}

		/// <summary>
		/// Diposes the texture
		/// </summary>
		public void Dispose(){
			// Frees the page texture and its TextureInfo; the widgets and the sprite itself are
			// left in place.
			if(this.body.TextureInfo != null ){
				if( this.body.TextureInfo.Texture != null){
					this.body.TextureInfo.Texture.Dispose();
				}
				this.body.TextureInfo.Dispose();
			}
			System.GC.Collect (0);
		}

		/// <summary>
		/// reset sprite body image texture and coordinate.
		/// </summary>
		/// <param name="image">Image.</param>
		/// <param name="align">Align.</param>
		/// <param name="autoScale">Auto scale.</param>
		/// <param name="lastAngle">Last angle.</param>
		public void UpdateTexture(Image image,int align,int autoScale,float lastAngle){
			Texture2D texture = null;

			Console.WriteLine("UpdateTexture()");

			// The old texture is released before a new TextureInfo replaces it, so the previous
			// page's GPU memory is freed first.
			if(this.body.TextureInfo != null ){
				if( this.body.TextureInfo.Texture != null){
					this.body.TextureInfo.Texture.Dispose();
				}
				this.body.TextureInfo.Dispose();
				this.body.Cleanup ();
			}

			//base sprite's body reset
			this.body.TextureInfo = new Sce.Pss.HighLevel.GameEngine2D.Base.TextureInfo();

			//sprite texture 
			ImageAsset imageAsset = new ImageAsset(image,PixelFormat.Rgba);
			Console.WriteLine("UpdateTexture() ImageAsset");

			Console.WriteLine("imageSize.w:{0}  h:{1}", image.Size.Width, image.Size.Height);
			Console.WriteLine("imageAsset.w:{0}  h:{1}", imageAsset.Width, imageAsset.Height);
			// The texture is cloned out of the asset before the asset is unloaded and disposed.
			// The caller's image is disposed here too and must not be used after this call.
			texture = imageAsset.CloneTexture ();
			imageAsset.UnloadFromCache();
			imageAsset.Dispose();
			image.Dispose();
			System.GC.Collect (0);

			Console.WriteLine("UpdateTexture CloneTexture() ... OK!");
			this.body.TextureInfo = new Sce.Pss.HighLevel.GameEngine2D.Base.TextureInfo(texture);

			//set other parameters.
			this.align = align;
			this.angle = lastAngle;
			this.autoScale = autoScale;
			this.DefaultScale = calDefaultScale( this.AutoScale, this.Width, this.Height);
			InitCoordinate (this.Angle, true);

			Console.WriteLine("UpdateTexture() angle:{0}",this.angle);
		}

		/// <summary>
		/// Adds the child first.
		/// </summary>
		/// <param name="child">Child.</param>
		public override void AddChildFirst(Widget child)
		{
			this.panel.AddChildFirst(child);
		}

		/// <summary>
		/// Adds the child last.
		/// </summary>
		/// <param name="child">Child.</param>
		public override void AddChildLast(Widget child)
		{
			this.panel.AddChildLast(child);
		}

		/// <summary>
		/// Inserts the child before.
		/// </summary>
		/// <param name="child">Child.</param>
		/// <param name="nextChild">Next child.</param>
		public override void InsertChildBefore(Widget child, Widget nextChild)
		{
			this.panel.InsertChildBefore(child, nextChild);
		}

		/// <summary>
		/// Inserts the child after.
		/// </summary>
		/// <param name="child">Child.</param>
		/// <param name="prevChild">Previous child.</param>
		public override void InsertChildAfter(Widget child, Widget prevChild)
		{
			this.panel.InsertChildAfter(child, prevChild);
		}

		/// <summary>
		/// Remoes the child.
		/// </summary>
		/// <param name="child">Child.</param>
		public override void RemoveChild(Widget child)
		{
			this.panel.RemoveChild(child);
		}

		/// <summary>
		/// The panel must exceed the view by more than this to count as scrollable, e.g. a
		/// 960.5-wide panel in a 960-wide view is not scrollable.
		/// </summary>
		private const float toleranceSizeAsScrollable = 0.999f;

		/// <summary>
		/// Updates the view.
		/// </summary>
		private void UpdateView()
        {
			// Width/Height setters and the constructor can call this before the scroll bars exist.
			if(this.scrollBarH == null || this.scrollBarV == null)
				return;

            // When the panel is narrower than the view, the bar spans the view. Otherwise the
            // panel X is clamped into [Width - panel.Width, 0]; this writes the panel only, not
            // the sprite.
            if (this.Width > this.PanelWidth)
            {
				this.PanelX = 0;
                
                this.scrollBarH.Length = this.Width;
            }
            else
            {
				this.panel.X = FMath.Clamp(this.panel.X, this.Width - this.panel.Width, 0);
                
                this.scrollBarH.Length = this.panel.Width;
            }
            // The bars sit along the bottom and right edges, each shortened by the other's
            // thickness; BarLength is the visible extent and Length the content extent.
            this.scrollBarH.Y = this.Height - this.scrollBarH.Height;
			this.scrollBarH.Width = this.Width - this.scrollBarV.Width;
			this.scrollBarH.BarLength = this.Width;

            if (this.Height > this.PanelHeight)
            {
				this.PanelY = 0;
                this.scrollBarV.Length = this.Height;
            }
            else
            {
				this.panel.Y = FMath.Clamp(this.panel.Y, this.Height - this.panel.Height, 0);
                this.scrollBarV.Length = this.panel.Height;
            }
            this.scrollBarV.X = this.Width - this.scrollBarV.Width;
			this.scrollBarV.Height = this.Height - this.scrollBarH.Height;
			this.scrollBarV.BarLength = this.Height;

            this.UpdateScrollBarPos();
            this.UpdateScrollBarVisible();
        }

		/// <summary>
		/// Updates the position of the scroll bar.
		/// </summary>
		private void UpdateScrollBarPos()
		{
			// Bar position is the negated panel offset, e.g. panel X -240 puts the horizontal bar
			// at 240.
			this.scrollBarH.BarPosition = -this.panel.X;
			this.scrollBarV.BarPosition = -this.panel.Y;
		}

		/// <summary>
		/// Updates the visible of the scroll bar.
		/// </summary>
		private void UpdateScrollBarVisible()
		{
			// Always follows the scroll flags even when nothing can scroll. Scrolling hides both
			// bars here; the drag, flick and stick paths show them while content moves.
			switch (this.scrollBarVisibility)
			{
			///Show anytime
			case ScrollBarVisibility.Always:
				this.scrollBarH.Visible = HorizontalScroll;
				this.scrollBarV.Visible = VerticalScroll;
				break;
			///Show when able to scroll
			case ScrollBarVisibility.Auto:
				this.scrollBarH.Visible = isHorizontalScrollable();
				this.scrollBarV.Visible = isVerticalScrollable();
				break;
			///Never
			case ScrollBarVisibility.None:
			case ScrollBarVisibility.Scrolling:
				this.scrollBarH.Visible = false;
				this.scrollBarV.Visible = false;
				break;
			}
		}

		/// <summary>
		/// Move By GamePad AnalogRight.
		/// </summary>
		public void GamePadAnalogMove(Vector2 position){

			// Stick input counts as a drag, so IsDragging's timer keeps restarting while the stick
			// is held and stops any flick.
			this.IsDragging = true;

			if (animation == true) {
				animation = false;
			}

			if (this.ScrollBarVisibility == ScrollBarVisibility.Scrolling) {
				this.scrollBarH.Visible = isHorizontalScrollable();
				this.scrollBarV.Visible = isVerticalScrollable();
			}

			if( isHorizontalScrollable() ){
				// Moves by stick × GamePadMoveSpeed per call, e.g. a full deflection passed in as
				// -1 shifts the panel 8 px per frame, then clamps and syncs the sprite.
				this.panel.X = this.panel.X + (position.X * GamePadMoveSpeed);
				panelX = Clamp(this.panel.X, this.Width - this.panel.Width, 0);
			}
			if( isVerticalScrollable() ){
				this.panel.Y = this.panel.Y + (position.Y * GamePadMoveSpeed);
				panelY = Clamp(this.panel.Y, this.Height - this.panel.Height, 0);
			}
			UpdateScrollBarPos();
		}

		/// <summary>
		/// Gamepads move spped.
		/// </summary>
		public float GamePadMoveSpeed = 8.0f;

		#region EventHandler
		protected override void OnUpdate(float elapsedTime)
        {
			// for Taped
			if (this.Taped == true && this.IsPinch == false) {
				if (caclTapedTimeout (this.tapedTimer, new TimeSpan (System.DateTime.Now.Ticks)) == true) {
					OnTapEvent (this.tapSender, this.tapEventArgs);
					this.Taped = false;
				}
			}


            base.OnUpdate(elapsedTime);

			//----- Add@20140509
			GamePadData gpd = UISystem.GamePadData;
			// A dead zone of 0.2 on either axis; the right stick wins over the left, and both are
			// negated so the content moves opposite to the panel offset.
			if (gpd.AnalogRightX > 0.2f || gpd.AnalogRightX < -0.2f
				|| gpd.AnalogRightY > 0.2f || gpd.AnalogRightY < -0.2f) {
				GamePadAnalogMove (new Vector2 (-gpd.AnalogRightX, -gpd.AnalogRightY));
			} else if (gpd.AnalogLeftX > 0.2f || gpd.AnalogLeftX < -0.2f
				|| gpd.AnalogLeftY > 0.2f || gpd.AnalogLeftY < -0.2f) {

				GamePadAnalogMove (new Vector2 (-gpd.AnalogLeftX, -gpd.AnalogLeftY));
			}

			// for IsDragging
			if (IsPinch == false && IsDragging == true) {
				TimeSpan tNow = new TimeSpan (System.DateTime.Now.Ticks);
				TimeSpan tUpdate = tNow.Subtract (this.dragTimer);

				if (tUpdate.TotalMilliseconds > this.dragTimeOut) {
					this.IsDragging = false;
				}
			}

			if (this.animation == false)
			{
				this.flickDistance = Vector2.Zero;
				return;
			}

			// The flick ends when both components fall below 0.5; UpdateView then re-clamps and
			// rebuilds the scroll bars.
			if (System.Math.Abs(this.flickDistance.X) < 0.5f && System.Math.Abs(this.flickDistance.Y) < 0.5f)
			{
				this.flickDistance = Vector2.Zero;
				this.animationState = AnimationState.None;
				this.animation = false;
				this.UpdateView();
				return;
			}

			animationElapsedTime += elapsedTime;
			// flickDistance decays exponentially with accumulated elapsed time. The panel offset
			// is start + (start - current) / 0.09, so total travel approaches startFlickDistance /
			// 0.09, e.g. 30 gives about 333 px.
			float t = (float) System.Math.Exp(-animationElapsedTime * 0.005398920271545649);
			this.flickDistance = this.startFlickDistance * t;

			if (System.Math.Abs(this.flickDistance.X) > 0.5f)
			{
				// Each axis moves only while its own remaining distance is above 0.5; panelX
				// clamps it and moves the sprite.
				this.panel.X = this.startPanelPos.X + (this.startFlickDistance.X - this.flickDistance.X) / 0.09f;
                this.panelX = FMath.Clamp(this.panel.X, this.Width - this.panel.Width, 0);
			}
			if (System.Math.Abs(this.flickDistance.Y) > 0.5f)
			{
				this.panel.Y = this.startPanelPos.Y + (this.startFlickDistance.Y - this.flickDistance.Y) / 0.09f;
                this.panelY = FMath.Clamp(this.panel.Y, this.Height - this.panel.Height, 0);
			}
			this.UpdateScrollBarPos();
        }

		private void DragEventHandler(object sender, DragEventArgs e)
		{
			// Pinch owns the gesture; drags are ignored until PinchEndEventHandler clears IsPinch.
			if (this.IsPinch == true) {
				return;
			}

			// A drag cancels a pending tap so it doesn't fire a single tap afterwards.
			if (this.Taped == true) {
				this.Taped = false;
			}

			this.IsDragging = true;

			//----- Add@20140510
			base.ResetState(false);

            // Catching a flick in progress stops it where it is.
            if (this.animation == true)
            {
				this.flickDistance = Vector2.Zero;
                this.animation = false;
            }
            this.animationState = AnimationState.Drag;

			if (this.ScrollBarVisibility == ScrollBarVisibility.Scrolling) {
				this.scrollBarH.Visible = isHorizontalScrollable();
				this.scrollBarV.Visible = isVerticalScrollable();
			}

			// An axis moves only if content overflows on it; the raw add is then clamped and
			// copied to the sprite through panelX/panelY.
			if( isHorizontalScrollable() ){
				panel.X = panel.X + e.Distance.X;
				panelX = Clamp(panel.X, this.Width - panel.Width, 0);
			}
			if( isVerticalScrollable() ){
				panel.Y = panel.Y + e.Distance.Y;
				panelY = Clamp(panel.Y, this.Height - panel.Height, 0);
			}
			this.UpdateScrollBarPos();
		}

		private void FlickEventHandler(object sender, FlickEventArgs e)
        {
			if (this.IsPinch == true) {
				return;
			}

			if (this.Taped == true) {
				this.Taped = false;
			}

			base.ResetState(false);

			this.animationState = AnimationState.Flick;

			if (this.ScrollBarVisibility == ScrollBarVisibility.Scrolling) {
				this.scrollBarH.Visible = isHorizontalScrollable();
				this.scrollBarV.Visible = isVerticalScrollable();
			}

			// Only scrollable axes get a distance; e.Speed × 0.03 is the starting value that
			// OnUpdate decays.
			if (isHorizontalScrollable())
			{
				this.flickDistance.X = e.Speed.X * 0.03f;
			}
			if (isVerticalScrollable())
			{
				this.flickDistance.Y = e.Speed.Y * 0.03f;
			}

			// Snapshot the starting distance and panel offset, which the easing in OnUpdate is
			// computed against.
			this.startFlickDistance = this.flickDistance;
			this.startPanelPos.X = this.panel.X;
			this.startPanelPos.Y = this.panel.Y;

			this.animationElapsedTime = 0;
			this.animation = true;
        }

		private void TapEvent(object sender, TapEventArgs eventArgs)
		{
			// The first tap is stored and the window opens. A second tap while still pending
			// becomes a double tap. A tap after OnUpdate has fired the first starts a new pending
			// tap.
			if (this.Taped == false) {
				this.tapSender = sender;
				this.tapEventArgs = eventArgs;
				this.Taped = true;
			} else {
				Console.WriteLine ("--> Taped x2");
				this.Taped = false;
				this.DoubleTapEvent (sender, new DoubleTapEventArgs (eventArgs.Source, eventArgs.WorldPosition, eventArgs.LocalPosition));
			}
			Console.WriteLine("TapEventHandler");
		}

		private void DoubleTapEvent(object sender, DoubleTapEventArgs e){
			//kill Eventargs
			this.tapSender = null;
			this.tapEventArgs = null;

			Console.WriteLine ("--> DoubleTapEvent");

			// double taped ok.
			float defalutScale = this.ChooseScaleByAngle (this.Angle);
			float orgPanelX ;
			float orgPanelY ;
			Vector2 position = e.WorldPosition;
			Console.WriteLine("position.x:{0}  y:{1}",position.X ,position.Y);

			// Toggles between the default scale and default × ManualScaleMax by exact equality, so
			// after a pinch any non-default scale returns to the default.
			if (this.Scale == defalutScale) {
				orgPanelX = this.panel.X * ManualScaleMax;
				orgPanelY = this.panel.Y * ManualScaleMax;

				this.Scale = defalutScale * ManualScaleMax;

				if (this.isHorizontalScrollable ()) {
					// Assigning Scale reset the position, so this places the touched point at the
					// view center. Example: Width 960, old X -100, touch X 300, max 1.8 gives -180
					// + 480 - 540 = -240, and content point 400 × 1.8 = 720 lands at 720 - 240 =
					// 480.
					this.panel.X = this.Width / 2.0f - position.X * ManualScaleMax + orgPanelX;
					Console.WriteLine ("##==> orgX:{0} newX:{1}", orgPanelX / ManualScaleMax ,this.panel.X);
					this.panelX = Clamp (this.panel.X, this.Width - this.panel.Width, 0);
				}
				if (this.isVerticalScrollable ()) {
					this.panel.Y = this.Height / 2.0f - position.Y * ManualScaleMax + orgPanelY;
					Console.WriteLine ("##==> orgY:{0} newY:{1}", orgPanelY / ManualScaleMax ,this.panel.Y);
					this.panelY = Clamp (this.panel.Y, this.Height - this.panel.Height, 0);
				}
			} else {
				// The zoom-out mirror of the branch above: offsets and the touch point are divided
				// by ManualScaleMax instead of multiplied.
				orgPanelX = this.panel.X / ManualScaleMax ;
				orgPanelY = this.panel.Y / ManualScaleMax;

				this.Scale = defalutScale;

				if (this.isHorizontalScrollable ()) {
					this.panel.X = this.Width / 2.0f - position.X / ManualScaleMax + orgPanelX;
					this.panelX = Clamp (this.panel.X, this.Width - this.panel.Width, 0);
				}
				if (this.isVerticalScrollable ()) {
					this.panel.Y = this.Height / 2.0f - position.Y / ManualScaleMax + orgPanelY;
					this.panelY = Clamp (this.panel.Y, this.Height - this.panel.Height, 0);
				}
			}
		}

		private Vector2 firstPinchPosition = new Vector2(0,0);

		private void PinchEventHandler(object sender, PinchEventArgs e)
		{
			// Also raises IsPinch here in case the first pinch event comes before or without
			// PinchStart, and drops any drag or pending tap.
			if (this.IsPinch == false) {
				this.IsPinch = true;

				if (this.IsDragging == true) {
					this.IsDragging = false;
				}

				if (this.Taped == true) {
					this.Taped = false;
				}
			}

			if (e.Scale == lastPinchScale) {
				return;
			}

			//scale max
			float defalutScale = 1.0f;
			float newScale;
			float orgScale = this.Scale;
			float touchR ;

			// The change in pinch scale is damped by 0.9, e.g. last 1.0 and now 1.2 gives touchR
			// 1.18; now 0.8 gives 0.82.
			if (e.Scale < lastPinchScale) {
				touchR = 1.0f - (lastPinchScale - e.Scale) * 0.9f;
			} else {
				touchR = 1.0f + (e.Scale - lastPinchScale) * 0.9f;
			}

			newScale = orgScale * touchR;

			if (newScale >= defalutScale * ManualScaleMax) {
				if (this.Scale == newScale) {
					return;
				}
				// Writes the field so the Scale setter's position reset is skipped; the axes are
				// then clamped, or centered if they no longer overflow.
				this.scale = defalutScale * ManualScaleMax;
				this.InitCoordinate (this.Angle, false);

				if (this.isHorizontalScrollable ()) {
					this.panelX = Clamp (this.panel.X, this.Width - this.panel.Width, 0);
				} else {
					this.panel.X = (this.Width - this.panel.Width) / 2.0f;
					this.panelX = this.panel.X;
				}
				if (this.isVerticalScrollable ()) {
					this.panelY = Clamp (this.panel.Y, this.Height - this.panel.Height, 0);
				} else {
					this.panel.Y = (this.Height - this.panel.Height) / 2.0f;
					this.panelY = this.panel.Y;
				}
			} else if (newScale <= defalutScale * ManualScaleMin) {
				//min default
				this.scale = defalutScale * ManualScaleMin;
				this.InitCoordinate (this.Angle, false);

				if (!this.isHorizontalScrollable ()) {
					this.panel.X = (this.Width - this.panel.Width) / 2.0f ;
					this.panelX = this.panel.X;
				}

				if (!this.isVerticalScrollable ()) {
					this.panel.Y = (this.Height - this.panel.Height) / 2.0f ;
					this.panelY = this.panel.Y;
				}
			} else {
				if (this.Scale == newScale) {
					return;
				}
				// lastPinchScale is advanced only here, so after hitting a limit the next step is
				// still measured from the last accepted scale.
				this.scale = newScale;
				this.InitCoordinate (this.Angle, false);

				this.lastPinchScale = e.Scale;

				if (this.isHorizontalScrollable ()) {
					// Zooms about the view center: X' = W/2 - W/2·r + X·r. Example: W 960, X -200,
					// r 1.1 gives -268; content point 680 × 1.1 = 748 stays at 480.
					this.panel.X = this.Width / 2.0f - this.Width / 2.0f * touchR + this.panel.X * touchR;
					this.panelX = Clamp (this.panel.X, this.Width - this.panel.Width, 0);
				} else {
					this.panel.X = (this.Width - this.panel.Width) / 2.0f;
					this.panelX = this.panel.X;
				}
				if (this.isVerticalScrollable ()) {
					this.panel.Y = this.Height / 2.0f - this.Height / 2.0f * touchR + this.panel.Y * touchR;
					this.panelY = Clamp (this.panel.Y, this.Height - this.panel.Height, 0);
				} else {
					this.panel.Y = (this.Height - this.panel.Height) / 2.0f;
					this.panelY = this.panel.Y;
				}
			}
		}

		private void PinchAngle(float angle){
			//not used ...
		}

		private void PinchStartEventHandler(object sender, PinchEventArgs e)
		{
			// Sets the baseline scale that the first PinchDetected measures against.
			this.IsPinch = true;

			if (this.IsDragging == true) {
				this.IsDragging = false;
			}

			if (this.Taped == true) {
				this.Taped = false;
			}

			this.lastPinchScale = e.Scale;
		}

		private void PinchEndEventHandler(object sender, PinchEventArgs e)
		{
			// Centers any axis that no longer overflows after the zoom.
			if (!this.isHorizontalScrollable ()) {
				this.panel.X = (this.Width - this.panel.Width) / 2.0f;
				this.panelX = this.panel.X;
			}

			if (!this.isVerticalScrollable ()) {
				this.panel.Y = (this.Height - this.panel.Height) / 2.0f;
				this.panelY = this.panel.Y;
			}

			// Clearing IsPinch lets drags, flicks and pending taps work again; lastPinchScale goes
			// to 0 until the next start.
			this.IsPinch = false;

			Console.WriteLine ("Pinch End!");

			this.lastPinchScale = 0.0f;
		}
		#endregion

        private bool isHorizontalScrollable()
        {
            // Needs the flag and a panel wider than the view by more than the tolerance.
            return this.HorizontalScroll && (this.Width < this.PanelWidth - toleranceSizeAsScrollable);
        }

        private bool isVerticalScrollable()
        {
            return this.VerticalScroll && (this.Height < this.PanelHeight - toleranceSizeAsScrollable);
        }

        private static float Clamp(float value, float minValue, float maxValue)
        {
            // Max is tested first. When minValue exceeds maxValue, as when the panel is smaller
            // than the view, e.g. min 100, max 0: 50 gives 0 and -5 gives 100.
            if (value.CompareTo(maxValue) > 0) return maxValue;
            if (value.CompareTo(minValue) < 0) return minValue;
            return value;
        }
    }
}
