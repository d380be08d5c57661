/*
 * Wraps a button in a panel with a pressed-image overlay. The overlay shows at full opacity on
 * touch down and fades out over 1.6 seconds after a release or cancel. The panel handles touches
 * itself: Down and Commit put it in Pressed. An Up while Pressed plays a sound and raises
 * ButtonAction, and then the State setter starts the fade and drops back to Normal. Enabled gates
 * all touch handling, and the look can be copied from an existing Button through the constructor
 * or the Button property.
 */
using System;
using System.Linq;
using Sce.Pss.HighLevel.UI;
using Sce.Pss.Core;
using Sce.Pss.Core.Imaging;
using Sce.Pss.Core.Audio;

namespace ComicGo
{
	public class AnimationButton:Panel
	{
		/// <summary>
		/// Up lasts only briefly while enabled: the State setter turns a change from Pressed to Up
		/// into Normal, so Up is kept only when disabled or when the previous state was not
		/// Pressed.
		/// </summary>
		public enum ButtonState {
			Up,    // up state
			Normal,   // neutral
			Pressed,  // down(pressed) state
			Disabled  // disabled;cannot be touched
		}

		Button button;
		ImageBox animationImage;
		LayoutOrientation _currentLayoutOrientation;
		FadeOutEffect animationEffect;
		PushTransition transition;
		int stat;
		ButtonState state;

		public event EventHandler<TouchEventArgs> ButtonAction;

        /// <summary>
        /// Created once in the constructor and replayed on every release that completes a press.
        /// </summary>
        SoundPlayer soundPlayer;

        bool enabled=true;

		public AnimationButton(Button target = null, bool visible = true)
		{
			this.Visible = visible;
			
			//
			// Perform creation and initialization of this widget's children. 
			//
			InitializeWidget();
            
			// If a target button object is given, use its parameters. 
			if (target != null) {
				Width = target.Width;
				Height = target.Height;
				X = target.X;
				Y = target.Y;
				// Goes through the Button setter, which also clones the target's pressed
				// background texture as the overlay image, so the target needs a custom image with
				// a pressed background set.
				this.Button = target;
			}
            
            
            // Setup for animation

			animationImage.Alpha = 0.0f;

			// Effect to be used when the animation finishes; fade out
			animationEffect = new FadeOutEffect();
			animationEffect.Time = 1600; // (msec.)
			// The overlay was just made fully transparent, so nothing shows until the first touch
			// down sets its Alpha to 1.
			animationEffect.Widget = animationImage; // effect target object

			transition = new PushTransition();

			// Hook the event that is raised when an animation effect finishes.
			animationEffect.EffectStopped+= effectOutStopped;

			//
			// Enable touch input response events.
			//
			PriorityHit = true;
			// Lets this panel receive touches aimed at its children, so presses on the inner
			// button reach touchEventReceived.
			HookChildTouchEvent = true;
			TouchResponse = true;
			TouchEventReceived += touchEventReceived;

            soundPlayer = GlobalSetting.SoundIn.CreatePlayer();
        }

		//
		// Generic Initializers
		//

		void InitializeWidget() {
            InitializeWidget (LayoutOrientation.Horizontal);
        }

		/// <summary>
		/// InitializeWidget must run before the Button setter, since that setter writes into the
		/// two children created here. UpdateLanguage runs last and sets a fixed label, which a
		/// constructor target then replaces.
		/// </summary>
		void InitializeWidget(LayoutOrientation orientation) {
			
			// Create Widget
			button = new Button();
			button.Name = "button";

			animationImage = new ImageBox();
			animationImage.Name = "animationImage";

			//
			// Parameter Settings
			//
			button.TextColor = new UIColor (0f, 0f, 0f, 1.0f);
			button.TextFont = new Font(FontAlias.System, 25, FontStyle.Regular);
			button.Style = ButtonStyle.Custom;
			CustomButtonImageSettings customImageSettings = new CustomButtonImageSettings ();
			customImageSettings.BackgroundNormalImage = null;
			customImageSettings.BackgroundPressedImage = null;
			customImageSettings.BackgroundDisabledImage = null;
			customImageSettings.BackgroundNinePatchMargin = new NinePatchMargin (42, 27, 42, 27);
			button.CustomImage = customImageSettings;

			animationImage.ImageScaleType = ImageScaleType.FitWithRatio;
			animationImage.NinePatchMargin = new NinePatchMargin(0, 0, 0, 0);

			this.BackgroundColor = new UIColor (0.6f, 0.6f, 0.6f, 0f);

			// Clipping keeps the overlay inside the panel when the overlay is larger, as in the
			// vertical layout's 200 by 200 image inside a 60 by 100 panel.
			Clip = true;

			//
			// Nesting
			//

			AddChildLast(button);
			// Added after the button, so the overlay draws on top of it.
			AddChildLast(animationImage);

			// Setup Layout
			SetWidgetLayout(orientation);

			// Setup localized text
			UpdateLanguage();
		}

		public void SetWidgetLayout(LayoutOrientation orientation) {
			if (orientation == LayoutOrientation.Vertical) {
				// Size setting
				this.SetSize(60.0f, 100.0f);
				this.Anchors = Anchors.None;

				// Button Widget Setting
				button.SetPosition(-8.0f, 0f);
				button.SetSize(214.0f, 56.0f);
				button.Anchors = Anchors.Top | Anchors.Left | Anchors.Right | Anchors.Bottom;
				button.Visible = true;

				// Animation Widget Setting
				animationImage.SetPosition(0.0f, 0f);
				animationImage.SetSize(200.0f, 200.0f);
				animationImage.Anchors = Anchors.Top | Anchors.Left | Anchors.Right | Anchors.Bottom;
				animationImage.Visible = true;
			} else {
				// Size setting
				this.SetSize(100.0f, 60.0f);
				this.Anchors = Anchors.None;

				// Button Widget Setting
				button.SetPosition(0f, 0f);
				button.SetSize(100.0f, 60.0f);
				button.Anchors = Anchors.Top | Anchors.Left | Anchors.Right | Anchors.Bottom;
				button.Visible = true;

				// Animation Widget Setting
				animationImage.SetPosition(0f, 0f);
				animationImage.SetSize(100.0f, 60.0f);
				animationImage.Anchors = Anchors.Top | Anchors.Left | Anchors.Right | Anchors.Bottom;
				animationImage.Visible = true;
			}
			// Set Current Orientation
			_currentLayoutOrientation = orientation;
		}

        public void UpdateLanguage() {
			// update Button text
			button.Text = "Button";
		}

        public void InitializeDefaultEffect()
        {

            switch (_currentLayoutOrientation)
            {
                case LayoutOrientation.Vertical:
                    { 
                        break;
                    }
                default:
                    { 
                        break;
                    }
            }
        }

        public void StartDefaultEffect()
        {
            switch (_currentLayoutOrientation)
            {
                case LayoutOrientation.Vertical:
                    {
                        break;
                    }
                default:
                    {
                        break;
                    }
            }
        }
        
        public bool Enabled
        {
            get
            {
                return enabled;
            }
            set
            {
                // Repeated assignments are ignored. Otherwise the value is mirrored to the inner
                // button, and touchEventReceived reads it to drop all input while disabled.
                if (enabled == value)
                {
                    return;
                }
                enabled = value;
                button.Enabled = value;
            }
        }

        public ButtonState State {
			get { return state; }
			set {
				if (state == value) {
					return;
				}


				// Reads the old state before it is overwritten. A change from Pressed to Up always
				// starts the fade. When enabled, it then recurses with Normal, which passes both
				// checks and stores Normal, so Up is not kept; when disabled, Up is stored.
				if (State == ButtonState.Pressed) {
					if (value == ButtonState.Up) {
						// When the state is Pressed and it is going to transition to Up ......

						// Start fade out animation effect
						animationEffect.Start ();

                        // Change visual state of AnimationButton from the Pressed state to the Normal state
                        if (Enabled)
                        {
                            State = ButtonState.Normal;
                            return;
                        }
					}
				}

				// Update.
				state = value;
			}
		}

		public Button Button {
			get { 
				return button; 
			}
			set {
				// Customized Image
				button.Text = value.Text;
				button.TextColor = value.TextColor;
				button.TextFont = value.TextFont;
				button.Style = value.Style;
				button.CustomImage = value.CustomImage;
			
				// Image Size Fix
				button.Width = value.Width;
				button.Height = value.Height;
				// Reads back through the getter after CustomImage was copied, so the overlay uses
				// the target's pressed background and also takes its nine-patch margin.
				animationImage.Image = new ImageAsset(Button.CustomImage.BackgroundPressedImage.CloneTexture());
				animationImage.Width = value.Width;
				animationImage.Height = value.Height;
				animationImage.ImageScaleType = ImageScaleType.FitWithRatio;
				animationImage.NinePatchMargin = Button.CustomImage.BackgroundNinePatchMargin;
			}
		}

        public Font TextFont {
            get {
                return button.TextFont;
            }
            set {
                if (button.TextFont == value) {
                    return;
                }

                button.TextFont = value;
            }
        }
        public HorizontalAlignment HorizontalAlignment {
            get {
                return button.HorizontalAlignment;
            }
            set {
                if (button.HorizontalAlignment == value) {
                    return;
                }
                
                button.HorizontalAlignment = value;
            }
        }
        public VerticalAlignment VerticalAlignment {
            get {
                return button.VerticalAlignment;
            }
            set {
                if (button.VerticalAlignment == value) {
                    return;
                }
                
                button.VerticalAlignment = value;
            }
        }

        public string Text {
            get {
                return button.Text;
            }
            set {
                if (button.Text == value) {
                    return;
                }
                
                button.Text = value;
            }
        }

		void effectOutStopped(object sender, EventArgs eventArgs)
		{
			// ended effect(animation)
			stat = 0;
		}

		//
		// Handling Events
		//

        public void ResetButton() {
            // Follows the Cancel path: a press in progress fades out, and the state returns to
            // Normal only while enabled.
            if (State == ButtonState.Pressed) {
				animationEffect.Start();
		    }
	        
            if(Enabled) {
                State = ButtonState.Normal;
            }
        }


		/// <summary>
		/// Down or Commit marks Pressed, stops any running fade, shows the overlay at full opacity
		/// and returns without forwarding. Up completes a press only if the state is still Pressed,
		/// and Cancel fades and resets. Up, Cancel and Move set Forward; other types return without
		/// it.
		/// </summary>
		void touchEventReceived(object sender, TouchEventArgs eventArgs)
		{
			if (!Enabled)
			{
				return;
			}

			var touchEventCollection = eventArgs.TouchEvents;
			var primaryTouchEvent = touchEventCollection.PrimaryTouchEvent;

			switch(primaryTouchEvent.Type) {
			case TouchEventType.Up:
				if (State == ButtonState.Pressed)
				{
                    // Sound and ButtonAction run before State changes, so handlers still see
                    // Pressed.
                    soundPlayer.Play();

                    if (ButtonAction != null)
                    {
                        ButtonAction(this, new TouchEventArgs(touchEventCollection));
                    }
                }
                // Runs even without a prior press. From Pressed it ends as Normal through the
                // setter; from any other state Up is stored.
                State = ButtonState.Up;
				
				break;

			case TouchEventType.Down:
				State = ButtonState.Pressed;
				if (animationEffect.Playing) {
					animationEffect.Stop ();
				}
				animationImage.Alpha = 1.0f;
				return;

			case TouchEventType.Commit:
				State = ButtonState.Pressed;
				if (animationEffect.Playing) {
					animationEffect.Stop ();
				}
				animationImage.Alpha = 1.0f;
				
				return;

			case TouchEventType.Cancel:
				if (State == ButtonState.Pressed) {
					animationEffect.Start ();
				}
				State = ButtonState.Normal;
				break;

			case TouchEventType.Move:
				break;

			default:
				return;
			}

			eventArgs.TouchEvents.Forward = true;
		}

		protected override void OnUpdate(float elapsedTime)
		{
			// Call the parent's Update method. This also updates all its children.
			base.OnUpdate(elapsedTime);
		}


	}

}
