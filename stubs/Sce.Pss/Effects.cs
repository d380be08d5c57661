// Stand-in for the SDK's UI toolkit (Sce.Pss.HighLevel.UI), part 3: effects, scene transitions,
// touch events and gesture detectors. Effects and transitions run over their time in frames and
// apply their final state at the end.
using System;
using System.Collections;
using System.Collections.Generic;
using Sce.Pss.Core;

namespace Sce.Pss.HighLevel.UI
{
	/// <summary>
	/// Effects and transitions advance by the milliseconds that UISystem.Update passes each frame.
	/// An effect applies a linear fraction of its change. At its end it leaves the list, raises
	/// EffectStopped and then runs any Done callback a dialog gave it. Touches reach the gesture
	/// detectors through Feed, which updates the fingers still down before each detector decides on
	/// a tap, drag, flick or pinch.
	/// </summary>
	public enum FourWayDirection { Up, Down, Left, Right }
	public enum MoveEffectInterpolator { Linear, Acceleration, EaseOutQuad }
	public enum FadeInEffectInterpolator { Linear, EaseOutQuad }
	public enum FadeOutEffectInterpolator { Linear, EaseOutQuad }
	public enum SlideInEffectInterpolator { Linear, DecelerateSine }
	public enum SlideOutEffectInterpolator { Linear, AccelerateSine }
	public enum SlideTransitionInterpolator { Linear, Overshoot }
	public enum MoveTarget { CurrentScene, NextScene }

	public abstract class Effect
	{
		float elapsed;
		internal Action Done;
		public Widget Widget { get; set; }
		public float Time { get; set; } = 300;
		public bool Playing { get; private set; }
		public event EventHandler<EventArgs> EffectStopped;

		public void Start()
		{
			lock (UISystem.Sync) {
				elapsed = 0;
				Done = null;
				Playing = true;
				if (!UISystem.Effects.Contains(this)) UISystem.Effects.Add(this);
				if (Widget != null) OnStart();
			}
		}

		/// <summary>Ends the effect where it is, raising nothing.</summary>
		public void Stop()
		{
			lock (UISystem.Sync) {
				Playing = false;
				Done = null;
				UISystem.Effects.Remove(this);
			}
		}

		internal void Advance(float elapsedTime)
		{
			elapsed += elapsedTime;
			// t grows linearly with elapsed time and no effect reads its interpolator, so the
			// eased and overshooting curves of the SDK's effects are not reproduced in this stub.
			float t = Time <= 0 ? 1 : System.Math.Min(1, elapsed / Time);
			if (Widget != null) Apply(t);
			if (t < 1) return;
			Playing = false;
			UISystem.Effects.Remove(this);
			EffectStopped?.Invoke(this, EventArgs.Empty);
			var done = Done;
			Done = null;
			done?.Invoke();
		}

		protected virtual void OnStart() { }
		protected virtual void Apply(float t) { }
	}

	public class FadeInEffect : Effect
	{
		public FadeInEffect() { }
		public FadeInEffect(Widget widget, float time, FadeInEffectInterpolator interpolator) { Widget = widget; Time = time; }
		protected override void OnStart() { Widget.Visible = true; Widget.Alpha = 0; }
		protected override void Apply(float t) { Widget.Alpha = t; }
	}

	public class FadeOutEffect : Effect
	{
		float from;
		public FadeOutEffect() { }
		public FadeOutEffect(Widget widget, float time, FadeOutEffectInterpolator interpolator) { Widget = widget; Time = time; }
		protected override void OnStart() { from = Widget.Alpha; }
		protected override void Apply(float t) { Widget.Alpha = from * (1 - t); }
	}

	public class MoveEffect : Effect
	{
		float toX, toY;
		Vector2 from;
		public MoveEffect(Widget widget, float time, float x, float y, MoveEffectInterpolator interpolator) { Widget = widget; Time = time; toX = x; toY = y; }
		protected override void OnStart() { from = new Vector2(Widget.X, Widget.Y); }
		protected override void Apply(float t) { Widget.SetPosition(from.X + (toX - from.X) * t, from.Y + (toY - from.Y) * t); }
	}

	/// <summary>Shows its widget at the start and leaves it at its place at the end.</summary>
	public class SlideInEffect : Effect
	{
		Vector2 place;
		public FourWayDirection MoveDirection { get; set; }
		public SlideInEffect() { }
		public SlideInEffect(Widget widget, float time, FourWayDirection direction, SlideInEffectInterpolator interpolator) { Widget = widget; Time = time; MoveDirection = direction; }
		protected override void OnStart() { Widget.Visible = true; place = new Vector2(Widget.X, Widget.Y); }
		/// <summary>
		/// Unlike the SDK's slide-in, the widget does not travel in from an edge in this stub: it
		/// stays where it is and is set back there at the end, and MoveDirection is unused.
		/// </summary>
		protected override void Apply(float t) { if (t >= 1) Widget.SetPosition(place.X, place.Y); }
	}

	public class SlideOutEffect : Effect
	{
		public FourWayDirection MoveDirection { get; set; }
		/// <summary>
		/// Neither moves nor hides its widget in this stub; it only waits out its time.
		/// </summary>
		public SlideOutEffect(Widget widget, float time, FourWayDirection direction, SlideOutEffectInterpolator interpolator) { Widget = widget; Time = time; MoveDirection = direction; }
	}

	public class BunjeeJumpEffect : Effect
	{
		/// <summary>
		/// Only makes the widget visible in this stub, with no bouncing motion.
		/// </summary>
		protected override void OnStart() { Widget.Visible = true; }
	}

	public class TiltDropEffect : Effect { }

	public abstract class Transition
	{
		float elapsed;
		Scene next;
		public float Time { get; set; } = 300;
		public event EventHandler TransitionStopped;

		internal void Begin(Scene scene)
		{
			next = scene;
			elapsed = 0;
			if (!UISystem.Transitions.Contains(this)) UISystem.Transitions.Add(this);
		}

		/// <summary>
		/// No animation between scenes is played in this stub: the new scene is already current,
		/// and only its Shown waits until Time has passed.
		/// </summary>
		internal void Advance(float elapsedTime)
		{
			elapsed += elapsedTime;
			if (elapsed < Time) return;
			UISystem.Transitions.Remove(this);
			TransitionStopped?.Invoke(this, EventArgs.Empty);
			next.RaiseShown();
		}
	}

	public class CrossFadeTransition : Transition
	{
		public CrossFadeTransition() { }
		public CrossFadeTransition(float time) { Time = time; }
	}

	public class PushTransition : Transition { }

	public class SlideTransition : Transition
	{
		public SlideTransitionInterpolator Interpolator { get; set; }
		public FourWayDirection MoveDirection { get; set; }
		public MoveTarget MoveTarget { get; set; }
	}

	public enum TouchEventType { None, Down, Up, Move, Enter, Leave, Commit, Cancel, Change }

	public class TouchEvent
	{
		public TouchEventType Type { get; internal set; }
		public int FingerID { get; internal set; }
		public Vector2 WorldPosition { get; internal set; }
		public Vector2 LocalPosition { get; internal set; }
		internal double Time;
	}

	public class TouchEventCollection : IEnumerable<TouchEvent>
	{
		readonly List<TouchEvent> events = new List<TouchEvent>();
		public bool Forward { get; set; }
		public TouchEvent PrimaryTouchEvent { get { return events.Count > 0 ? events[0] : new TouchEvent(); } }
		public void Add(TouchEvent touch) { events.Add(touch); }
		public IEnumerator<TouchEvent> GetEnumerator() { return events.GetEnumerator(); }
		IEnumerator IEnumerable.GetEnumerator() { return GetEnumerator(); }
	}

	public class TouchEventArgs : EventArgs
	{
		public TouchEventCollection TouchEvents { get; private set; }
		public TouchEventArgs(TouchEventCollection touchEvents) { TouchEvents = touchEvents; }
	}

	public class TapEventArgs : EventArgs
	{
		public Widget Source { get; private set; }
		public Vector2 WorldPosition { get; private set; }
		public Vector2 LocalPosition { get; private set; }
		public TapEventArgs(Widget source, Vector2 worldPosition, Vector2 localPosition) { Source = source; WorldPosition = worldPosition; LocalPosition = localPosition; }
	}

	public class DoubleTapEventArgs : TapEventArgs
	{
		public DoubleTapEventArgs(Widget source, Vector2 worldPosition, Vector2 localPosition) : base(source, worldPosition, localPosition) { }
	}

	public class DragEventArgs : EventArgs
	{
		/// <summary>The move since the previous drag event.</summary>
		public Vector2 Distance { get; internal set; }
	}

	public class FlickEventArgs : EventArgs
	{
		/// <summary>Pixels a second, from the finger's down to its release.</summary>
		public Vector2 Speed { get; internal set; }
	}

	public class PinchEventArgs : EventArgs
	{
		/// <summary>Finger distance over the distance when the pinch started.</summary>
		public float Scale { get; internal set; }
	}

	/// <summary>Sees the touches of the widget it is attached to (and of its children when that widget hooks them).</summary>
	public abstract class GestureDetector
	{
		internal readonly Dictionary<int, Vector2> fingers = new Dictionary<int, Vector2>();
		internal void Feed(TouchEvent touch, Widget owner)
		{
			if (touch.Type == TouchEventType.Up) fingers.Remove(touch.FingerID);
			else fingers[touch.FingerID] = touch.WorldPosition;
			OnTouch(touch, owner);
		}
		internal abstract void OnTouch(TouchEvent touch, Widget owner);
	}

	public class TapGestureDetector : GestureDetector
	{
		TouchEvent down;
		bool cancelled;
		public event EventHandler<TapEventArgs> TapDetected;
		internal override void OnTouch(TouchEvent touch, Widget owner)
		{
			if (fingers.Count > 1) cancelled = true;
			if (touch.Type == TouchEventType.Down && fingers.Count == 1) { down = touch; cancelled = false; }
			if (down == null || touch.FingerID != down.FingerID) return;
			if ((touch.WorldPosition - down.WorldPosition).Length() > 20) cancelled = true;
			if (touch.Type != TouchEventType.Up) return;
			if (!cancelled && touch.Time - down.Time < 1000)
				TapDetected?.Invoke(this, new TapEventArgs(owner, touch.WorldPosition, touch.WorldPosition - owner.AbsolutePosition));
			down = null;
		}
	}

	public class DragGestureDetector : GestureDetector
	{
		Vector2 start, last;
		bool tracking, dragging;
		public event EventHandler<DragEventArgs> DragStartDetected;
		public event EventHandler<DragEventArgs> DragDetected;
		public event EventHandler<DragEventArgs> DragEndDetected;
		internal override void OnTouch(TouchEvent touch, Widget owner)
		{
			if (touch.Type == TouchEventType.Down) { tracking = fingers.Count == 1; dragging = false; start = last = touch.WorldPosition; return; }
			if (fingers.Count > 1) tracking = false;
			if (!tracking) return;
			if (!dragging && (touch.WorldPosition - start).Length() > 10) {
				dragging = true;
				DragStartDetected?.Invoke(this, new DragEventArgs());
			}
			if (dragging) {
				DragDetected?.Invoke(this, new DragEventArgs { Distance = touch.WorldPosition - last });
				last = touch.WorldPosition;
			}
			if (touch.Type == TouchEventType.Up) {
				if (dragging) DragEndDetected?.Invoke(this, new DragEventArgs());
				tracking = dragging = false;
			}
		}
	}

	public class FlickGestureDetector : GestureDetector
	{
		TouchEvent start;
		public event EventHandler<FlickEventArgs> FlickDetected;
		/// <summary>A drag whose average speed, from the finger's down to its release, is over 500 pixels a second.</summary>
		internal override void OnTouch(TouchEvent touch, Widget owner)
		{
			if (touch.Type == TouchEventType.Down) { start = fingers.Count == 1 ? touch : null; return; }
			if (start == null || fingers.Count > 1 || touch.FingerID != start.FingerID) { start = null; return; }
			if (touch.Type == TouchEventType.Up) {
				var speed = (touch.WorldPosition - start.WorldPosition) * (float)(1000 / System.Math.Max(1, touch.Time - start.Time));
				if ((touch.WorldPosition - start.WorldPosition).Length() > 20 && speed.Length() > 500)
					FlickDetected?.Invoke(this, new FlickEventArgs { Speed = speed });
				start = null;
			}
		}
	}

	public class PinchGestureDetector : GestureDetector
	{
		float startDistance;
		bool pinching;
		public event EventHandler<PinchEventArgs> PinchStartDetected;
		public event EventHandler<PinchEventArgs> PinchDetected;
		public event EventHandler<PinchEventArgs> PinchEndDetected;

		float Distance()
		{
			var points = new List<Vector2>(fingers.Values);
			return (points[0] - points[1]).Length();
		}

		internal override void OnTouch(TouchEvent touch, Widget owner)
		{
			if (!pinching && fingers.Count == 2) {
				pinching = true;
				startDistance = System.Math.Max(1, Distance());
				PinchStartDetected?.Invoke(this, new PinchEventArgs { Scale = 1 });
			} else if (pinching && fingers.Count == 2 && touch.Type == TouchEventType.Move) {
				PinchDetected?.Invoke(this, new PinchEventArgs { Scale = Distance() / startDistance });
			} else if (pinching && fingers.Count < 2) {
				pinching = false;
				PinchEndDetected?.Invoke(this, new PinchEventArgs { Scale = 1 });
			}
		}
	}
}
