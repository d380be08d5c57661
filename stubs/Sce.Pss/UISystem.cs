// Stand-in for the SDK's UI toolkit (Sce.Pss.HighLevel.UI), part 2: the UI system's frame
// (touches, effects, transitions, scene update), scenes, dialogs and the scrolling panels.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using Sce.Pss.Core;
using Sce.Pss.Core.Graphics;
using Sce.Pss.Core.Input;

namespace Sce.Pss.HighLevel.UI
{
	/// <summary>
	/// Update runs one UI frame under the Sync lock. Each touch goes to the widget hit at its Down,
	/// inside the topmost dialog while one is open. Touch events are raised on that widget and on
	/// ancestors that hook child touches, and their gesture detectors are fed. Effects,
	/// transitions, the scene and the dialogs are then advanced by the milliseconds since the last
	/// call. Scenes, dialogs and panels keep their state, and nothing is drawn.
	/// </summary>
	public static class UISystem
	{
		/// <summary>Held for a whole UI frame; the program also touches widgets from worker threads.</summary>
		internal static readonly object Sync = new object();
		internal const float ScreenWidth = 960, ScreenHeight = 544;
		internal static readonly List<Dialog> Dialogs = new List<Dialog>();
		internal static readonly List<Effect> Effects = new List<Effect>();
		internal static readonly List<Transition> Transitions = new List<Transition>();
		static readonly Dictionary<int, Widget> captured = new Dictionary<int, Widget>();
		static readonly Stopwatch clock = Stopwatch.StartNew();
		static double lastUpdate = -16;

		public static Scene CurrentScene { get; private set; }
		public static GraphicsContext GraphicsContext { get; private set; }
		public static GamePadData GamePadData { get; private set; }
		public static MotionData MotionData { get; private set; }

		public static void Initialize(GraphicsContext graphics) { GraphicsContext = graphics; }

		public static void SetScene(Scene scene) { SetScene(scene, scene.Transition); }

		public static void SetScene(Scene scene, Transition transition)
		{
			lock (Sync) {
				CurrentScene = scene;
				scene.RaiseShowing();
				if (transition == null) {
					scene.RaiseShown();
					return;
				}
				transition.Begin(scene);
			}
		}

		public static void Update(List<TouchData> touches, ref GamePadData gamePadData, ref MotionData motionData)
		{
			lock (Sync) {
				GamePadData = gamePadData;
				MotionData = motionData;
				double now = clock.Elapsed.TotalMilliseconds;
				float elapsed = (float)(now - lastUpdate);
				lastUpdate = now;
				foreach (var touch in touches)
					Dispatch(touch);
				foreach (var effect in Effects.ToArray())
					effect.Advance(elapsed);
				foreach (var transition in Transitions.ToArray())
					transition.Advance(elapsed);
				if (CurrentScene != null)
					CurrentScene.Update(elapsed);
				foreach (var dialog in Dialogs.ToArray())
					dialog.Update(elapsed);
			}
		}

		/// <summary>
		/// Draws nothing in this stub, unlike the SDK, which renders the scene and the dialogs.
		/// </summary>
		public static void Render() { }

		/// <summary>A finger goes to the widget under it at Down (the topmost open dialog's only, while one is open).</summary>
		static void Dispatch(TouchData data)
		{
			var position = new Vector2(data.X, data.Y);
			Widget target;
			if (data.Status == TouchStatus.Down) {
				Widget top = Dialogs.Count > 0 ? Dialogs[Dialogs.Count - 1] : (Widget)CurrentScene?.RootWidget;
				target = top?.HitTest(position);
				if (target == null) return;
				captured[data.ID] = target;
			} else if (!captured.TryGetValue(data.ID, out target)) {
				return;
			}
			var type = data.Status == TouchStatus.Down ? TouchEventType.Down : data.Status == TouchStatus.Up ? TouchEventType.Up : TouchEventType.Move;
			if (type == TouchEventType.Up) captured.Remove(data.ID);
			var touch = new TouchEvent { Type = type, FingerID = data.ID, WorldPosition = position, LocalPosition = position - target.AbsolutePosition, Time = clock.Elapsed.TotalMilliseconds };
			var args = new TouchEventArgs(new TouchEventCollection { touch });
			target.OnTouch(touch);
			var owners = new List<Widget> { target };
			for (var w = target.Parent; w != null; w = w.Parent)
				if (w.HookChildTouchEvent) owners.Add(w);
			foreach (var owner in owners)
				owner.RaiseTouch(args);
			var fed = new HashSet<GestureDetector>();
			foreach (var owner in owners)
				foreach (var detector in owner.detectors.ToArray())
					if (fed.Add(detector)) detector.Feed(touch, owner);
		}
	}

	public class Scene
	{
		public RootWidget RootWidget { get; private set; } = new RootWidget();
		public string Title { get; set; }
		public float DesignWidth { get; set; } = UISystem.ScreenWidth;
		public float DesignHeight { get; set; } = UISystem.ScreenHeight;
		public Transition Transition { get; set; }
		public event EventHandler Showing;
		public event EventHandler Shown;

		protected virtual void OnShowing() { Showing?.Invoke(this, EventArgs.Empty); }
		protected virtual void OnShown() { Shown?.Invoke(this, EventArgs.Empty); }
		protected virtual void OnUpdate(float elapsedTime) { RootWidget.Update(elapsedTime); }

		internal void RaiseShowing() { OnShowing(); }
		internal void RaiseShown() { OnShown(); }
		internal void Update(float elapsedTime) { OnUpdate(elapsedTime); }
	}


	/// <summary>Laid over the scene, centred on the screen; touches go to the topmost open one.</summary>
	public class Dialog : ContainerWidget
	{
		public Effect ShowEffect { get; set; }
		public Effect HideEffect { get; set; }
		public DialogBackgroundStyle BackgroundStyle { get; set; }
		public ImageAsset CustomBackgroundImage { get; set; }
		public NinePatchMargin CustomBackgroundNinePatchMargin { get; set; }
		public UIColor CustomBackgroundColor { get; set; }
		public UIColor BackgroundFilterColor { get; set; }
		public event EventHandler Showing;
		public event EventHandler Shown;
		public event EventHandler Hidden;

		public Dialog() { }
		/// <summary>
		/// Both widgets are ignored in this stub, whereas the SDK's dialog takes them as its
		/// content and title.
		/// </summary>
		public Dialog(ContainerWidget contentWidget, ContainerWidget titleWidget) { }

		public void Show()
		{
			lock (UISystem.Sync) {
				X = (UISystem.ScreenWidth - Width) / 2;
				Y = (UISystem.ScreenHeight - Height) / 2;
				if (HideEffect != null) HideEffect.Stop();
				UISystem.Dialogs.Remove(this);
				UISystem.Dialogs.Add(this);
				Showing?.Invoke(this, EventArgs.Empty);
				Run(ShowEffect, () => Shown?.Invoke(this, EventArgs.Empty));
			}
		}

		public void Hide()
		{
			lock (UISystem.Sync) {
				if (ShowEffect != null) ShowEffect.Stop();
				Run(HideEffect, () => {
					Hidden?.Invoke(this, EventArgs.Empty);
					UISystem.Dialogs.Remove(this);
				});
			}
		}

		void Run(Effect effect, Action done)
		{
			if (effect == null) {
				done();
				return;
			}
			if (effect.Widget == null) effect.Widget = this;
			effect.Start();
			effect.Done = done;
		}

		protected override void DisposeSelf()
		{
			lock (UISystem.Sync) UISystem.Dialogs.Remove(this);
		}
	}

	public delegate ListPanelItem ListItemCreator();
	public delegate void ListItemUpdater(ListPanelItem item);

	public class ListSection
	{
		public string Title { get; private set; }
		public int ItemCount { get; private set; }
		public ListSection(string title, int itemCount) { Title = title; ItemCount = itemCount; }
	}

	public class ListSectionCollection : IEnumerable<ListSection>
	{
		readonly List<ListSection> sections = new List<ListSection>();
		public void Add(ListSection section) { sections.Add(section); }
		public int AllItemCount { get { return sections.Sum(s => s.ItemCount); } }
		public IEnumerator<ListSection> GetEnumerator() { return sections.GetEnumerator(); }
		IEnumerator IEnumerable.GetEnumerator() { return GetEnumerator(); }
	}

	public class ListPanelItem : Panel
	{
		public int Index { get; internal set; } = -1;
	}

	/// <summary>Makes its items on the UI thread from Sections, stacked top-down; dragging scrolls it.</summary>
	public class ListPanel : ContainerWidget
	{
		ListItemCreator creator;
		ListItemUpdater updater;
		ListSectionCollection sections;
		bool rebuild;
		float scroll;

		/// <summary>
		/// Stored only in this stub: no section headers are made, and the items of all sections are
		/// stacked as one list.
		/// </summary>
		public bool ShowSection { get; set; }
		public ScrollBarVisibility ScrollBarVisibility { get; set; }
		public ListSectionCollection Sections {
			get { return sections; }
			set { lock (UISystem.Sync) { sections = value; rebuild = true; } }
		}

		public ListPanel()
		{
			HookChildTouchEvent = true;
			Clip = true;
			var drag = new DragGestureDetector();
			drag.DragDetected += (s, e) => Scroll(scroll - e.Distance.Y);
			AddGestureDetector(drag);
		}

		public void SetListItemCreator(ListItemCreator creator) { this.creator = creator; }
		public void SetListItemUpdater(ListItemUpdater updater) { this.updater = updater; }

		public void UpdateItems()
		{
			if (updater == null) return;
			foreach (ListPanelItem item in Children)
				updater(item);
		}

		protected override void OnUpdate(float elapsedTime)
		{
			if (rebuild) {
				rebuild = false;
				foreach (var old in Children) Detach(old);
				float y = 0;
				int count = sections == null ? 0 : sections.AllItemCount;
				for (int i = 0; i < count && creator != null; i++) {
					var item = creator();
					item.Index = i;
					item.SetPosition(0, y);
					y += item.Height;
					Attach(-1, item);
					if (updater != null) updater(item);
				}
				Scroll(scroll);
			}
			base.OnUpdate(elapsedTime);
		}

		void Scroll(float value)
		{
			float content = kids.Sum(k => k.Height);
			scroll = FMath.Clamp(value, 0, System.Math.Max(0, content - Height));
		}

		internal override Vector2 ChildOffset(Widget child) { return new Vector2(0, -scroll); }
	}

	public class ScrollPanel : ContainerWidget
	{
		public bool HorizontalScroll { get; set; }
		public bool VerticalScroll { get; set; }
		public ScrollBarVisibility ScrollBarVisibility { get; set; }
		public float PanelWidth { get; set; }
		public float PanelHeight { get; set; }
		public float PanelX { get; set; }
		public float PanelY { get; set; }
		/// <summary>
		/// No drag detector is added, so touches do not scroll this panel as they do the SDK's;
		/// only PanelX and PanelY shift the children.
		/// </summary>
		public ScrollPanel() { HookChildTouchEvent = true; Clip = true; }
		internal override Vector2 ChildOffset(Widget child) { return new Vector2(PanelX, PanelY); }
	}

	/// <summary>Pages side by side; ScrollTo and a horizontal flick change the current page.</summary>
	public class PagePanel : ContainerWidget
	{
		public int CurrentPageIndex { get; private set; }
		public int PageCount { get { return kids.Count; } }

		public PagePanel()
		{
			HookChildTouchEvent = true;
			Clip = true;
			var flick = new FlickGestureDetector();
			flick.FlickDetected += (s, e) => {
				if (System.Math.Abs(e.Speed.X) > System.Math.Abs(e.Speed.Y))
					ScrollTo(CurrentPageIndex + (e.Speed.X < 0 ? 1 : -1), true);
			};
			AddGestureDetector(flick);
		}

		public void AddPage(Widget page) { page.SetPosition(kids.Count * Width, 0); Attach(-1, page); }
		public Widget GetPage(int index) { return index >= 0 && index < kids.Count ? kids[index] : null; }
		/// <summary>
		/// withAnimation is ignored in this stub, so the page switches at once with no sliding.
		/// </summary>
		public void ScrollTo(int index, bool withAnimation)
		{
			if (index >= 0 && index < PageCount) CurrentPageIndex = index;
		}
		internal override Vector2 ChildOffset(Widget child) { return new Vector2(-CurrentPageIndex * Width, 0); }
		internal override string Describe() { return "page=" + CurrentPageIndex + "/" + PageCount; }
	}
}
