// Stand-in for the SDK's UI toolkit (Sce.Pss.HighLevel.UI), part 1: the widget tree, plain
// widget state, touch dispatch and the screen print. It draws nothing.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using Sce.Pss.Core;
using Sce.Pss.Core.Imaging;

namespace Sce.Pss.HighLevel.UI
{
	[Flags]
	public enum Anchors { None = 0, Top = 1, Bottom = 2, Height = 4, Left = 8, Right = 16, Width = 32 }
	public enum LayoutOrientation { Horizontal, Vertical, Landscape, Portrait }
	public enum ImageScaleType { Stretch, Center, AspectInside, AspectOutside, NinePatch, FitWithRatio }
	public enum ScrollBarVisibility { Always, Auto, None, Scrolling, ScrollingVisible, ScrollableVisible, Invisible, FadeOut }
	public enum ScrollBarOrientation { Horizontal, Vertical }
	public enum LineBreak { Character, Word, Clip }
	public enum HorizontalAlignment { Left, Center, Right }
	public enum VerticalAlignment { Top, Middle, Bottom }
	public enum TextTrimming { None, Character, Word, EllipsisCharacter }
	public enum TextInputMode { Normal, Password }
	public enum ButtonStyle { Default, Custom }
	public enum ProgressBarStyle { Normal, Animation }
	public enum DialogBackgroundStyle { Default, Custom }
	public enum KeyType { None, Back, Enter }

	public struct UIColor
	{
		public float R, G, B, A;
		public UIColor(float r, float g, float b, float a) { R = r; G = g; B = b; A = a; }
	}

	public struct NinePatchMargin
	{
		public int Left, Top, Right, Bottom;
		public NinePatchMargin(int left, int top, int right, int bottom) { Left = left; Top = top; Right = right; Bottom = bottom; }
	}

	public class KeyEventArgs : EventArgs
	{
		public KeyType KeyType { get; set; }
	}

	public class Widget : IDisposable
	{
		internal readonly List<Widget> kids = new List<Widget>();
		internal List<GestureDetector> detectors = new List<GestureDetector>();

		public string Name { get; set; }
		public float X { get; set; }
		public float Y { get; set; }
		float width, height;
		public virtual float Width { get { return width; } set { width = value; } }
		public virtual float Height { get { return height; } set { height = value; } }
		public bool Visible { get; set; } = true;
		public float Alpha { get; set; } = 1.0f;
		public Anchors Anchors { get; set; }
		public Widget Parent { get; internal set; }
		public bool TouchResponse { get; set; } = true;
		public bool PriorityHit { get; set; }
		public bool HookChildTouchEvent { get; set; }
		public bool Clip { get; set; }
		public UIColor BackgroundColor { get; set; }
		internal bool Disposed;

		public event EventHandler<TouchEventArgs> TouchEventReceived;
		public event EventHandler<KeyEventArgs> KeyEventReceived;

		public virtual IEnumerable<Widget> Children { get { lock (UISystem.Sync) return kids.ToArray(); } }

		public void SetPosition(float x, float y) { X = x; Y = y; }
		public void SetSize(float width, float height) { Width = width; Height = height; }
		public void AddGestureDetector(GestureDetector detector) { detectors.Add(detector); }

		public void Dispose() { Disposed = true; DisposeSelf(); }
		protected virtual void DisposeSelf() { }
		protected void ResetState(bool includeChildren) { }

		protected virtual void OnUpdate(float elapsedTime)
		{
			Widget[] list;
			lock (UISystem.Sync) list = kids.ToArray();
			foreach (var child in list)
				child.OnUpdate(elapsedTime);
		}
		internal void Update(float elapsedTime) { OnUpdate(elapsedTime); }

		internal void Attach(int index, Widget child)
		{
			lock (UISystem.Sync) {
				if (child.Parent != null) child.Parent.kids.Remove(child);
				kids.Insert(index < 0 ? kids.Count : index, child);
				child.Parent = this;
			}
		}
		internal void Detach(Widget child)
		{
			lock (UISystem.Sync) {
				if (kids.Remove(child)) child.Parent = null;
			}
		}

		/// <summary>Where this widget lays out its children (scrolling panels move them).</summary>
		internal virtual Vector2 ChildOffset(Widget child) { return Vector2.Zero; }

		internal Vector2 AbsolutePosition {
			get {
				var p = new Vector2(X, Y);
				if (Parent != null) p = p + Parent.AbsolutePosition + Parent.ChildOffset(this);
				return p;
			}
		}

		internal bool Contains(Vector2 point)
		{
			var a = AbsolutePosition;
			return point.X >= a.X && point.Y >= a.Y && point.X < a.X + Width && point.Y < a.Y + Height;
		}

		/// <summary>The text, value or image the screen print shows for this widget.</summary>
		internal virtual string Describe() { return ""; }

		/// <summary>A widget's own reaction to a touch it is the target of (buttons, boxes ...).</summary>
		internal virtual void OnTouch(TouchEvent touch) { }

		internal void RaiseTouch(TouchEventArgs args) { TouchEventReceived?.Invoke(this, args); }

		/// <summary>The deepest visible widget under the point that takes touches.</summary>
		internal Widget HitTest(Vector2 point)
		{
			if (!Visible || !TouchResponse || Disposed) return null;
			bool inside = Contains(point);
			if (!inside && Clip) return null;
			Widget[] list;
			lock (UISystem.Sync) list = kids.ToArray();
			for (int i = list.Length - 1; i >= 0; i--) {
				var hit = list[i].HitTest(point);
				if (hit != null) return PriorityHit ? this : hit;
			}
			return inside ? this : null;
		}

		internal void Print(StringBuilder output, int depth)
		{
			if (!Visible || Disposed) return;
			var a = AbsolutePosition;
			output.Append("screen> ").Append(' ', depth * 2).Append(GetType().Name);
			if (!string.IsNullOrEmpty(Name)) output.Append(' ').Append(Name);
			string text = Describe();
			if (text.Length > 0) output.Append(' ').Append(text);
			output.AppendFormat(" [{0:0},{1:0} {2:0}x{3:0}]", a.X, a.Y, Width, Height);
			if (Alpha < 1.0f) output.AppendFormat(" alpha={0:0.00}", Alpha);
			output.Append('\n');
			Widget[] list;
			lock (UISystem.Sync) list = kids.ToArray();
			foreach (var child in list)
				child.Print(output, depth + 1);
		}

		internal static string Quote(string text) { return "\"" + (text ?? "").Replace("\n", "\\n") + "\""; }
		internal static string ImageText(ImageAsset image) { return image == null ? "" : " img=" + image.Path; }
	}

	public class ContainerWidget : Widget
	{
		public virtual void AddChildFirst(Widget child) { Attach(0, child); }
		public virtual void AddChildLast(Widget child) { Attach(-1, child); }
		public virtual void InsertChildBefore(Widget child, Widget nextChild) { Attach(kids.IndexOf(nextChild), child); }
		public virtual void InsertChildAfter(Widget child, Widget prevChild) { Attach(kids.IndexOf(prevChild) + 1, child); }
		public virtual void RemoveChild(Widget child) { Detach(child); }
	}

	public class Panel : ContainerWidget { }

	public class RootWidget : ContainerWidget
	{
		public RootWidget() { Width = UISystem.ScreenWidth; Height = UISystem.ScreenHeight; }
	}

	public class ImageBox : Widget
	{
		public ImageAsset Image { get; set; }
		public ImageScaleType ImageScaleType { get; set; }
		public NinePatchMargin NinePatchMargin { get; set; }
		public ImageBox() { TouchResponse = false; }
		internal override string Describe() { return ImageText(Image).Trim(); }
	}

	public class Label : Widget
	{
		public string Text { get; set; } = "";
		public UIColor TextColor { get; set; }
		public Font Font { get; set; }
		public LineBreak LineBreak { get; set; }
		public TextTrimming TextTrimming { get; set; }
		public HorizontalAlignment HorizontalAlignment { get; set; }
		public VerticalAlignment VerticalAlignment { get; set; }
		public Label() { TouchResponse = false; }
		internal override string Describe() { return Quote(Text); }
	}

	public class ProgressBar : Widget
	{
		public float Progress { get; set; }
		public ProgressBarStyle Style { get; set; }
		public ProgressBar() { TouchResponse = false; }
		internal override string Describe() { return string.Format("progress={0:0.00}", Progress); }
	}

	public class BusyIndicator : Widget
	{
		/// <summary>
		/// autoStart is ignored in this stub. The indicator never animates, unlike the SDK's, which
		/// starts on its own when autoStart is true.
		/// </summary>
		public BusyIndicator(bool autoStart) { TouchResponse = false; }
	}

	public class ScrollBar : Widget
	{
		public float Length { get; set; }
		public float BarLength { get; set; }
		public float BarPosition { get; set; }
		public ScrollBar(ScrollBarOrientation orientation)
		{
			TouchResponse = false;
			if (orientation == ScrollBarOrientation.Horizontal) Height = 10; else Width = 10;
		}
	}

	public class CustomButtonImageSettings
	{
		public ImageAsset BackgroundNormalImage { get; set; }
		public ImageAsset BackgroundPressedImage { get; set; }
		public ImageAsset BackgroundDisabledImage { get; set; }
		public NinePatchMargin BackgroundNinePatchMargin { get; set; }
	}

	public class Button : Widget
	{
		public string Text { get; set; } = "";
		public UIColor TextColor { get; set; }
		public Font TextFont { get; set; }
		public ButtonStyle Style { get; set; }
		public CustomButtonImageSettings CustomImage { get; set; }
		public HorizontalAlignment HorizontalAlignment { get; set; } = HorizontalAlignment.Center;
		public VerticalAlignment VerticalAlignment { get; set; } = VerticalAlignment.Middle;
		public bool Enabled { get; set; } = true;
		public event EventHandler<TouchEventArgs> ButtonAction;

		bool pressed;
		internal override void OnTouch(TouchEvent touch)
		{
			if (touch.Type == TouchEventType.Down) pressed = true;
			if (touch.Type != TouchEventType.Up) return;
			bool tapped = pressed && Enabled && Contains(touch.WorldPosition);
			pressed = false;
			if (tapped) ButtonAction?.Invoke(this, new TouchEventArgs(new TouchEventCollection { touch }));
		}
		internal override string Describe()
		{
			var image = CustomImage == null ? null : CustomImage.BackgroundNormalImage;
			return Quote(Text) + (Enabled ? "" : " disabled") + ImageText(image);
		}
	}

	public class CheckBox : Widget
	{
		public bool Checked { get; set; }
		public event EventHandler<TouchEventArgs> CheckedChanged;
		internal override void OnTouch(TouchEvent touch)
		{
			if (touch.Type != TouchEventType.Up || !Contains(touch.WorldPosition)) return;
			Checked = !Checked;
			CheckedChanged?.Invoke(this, new TouchEventArgs(new TouchEventCollection { touch }));
		}
		internal override string Describe() { return "checked=" + Checked; }
	}

	public class SliderValueChangeEventArgs : EventArgs
	{
		public float Value { get; private set; }
		public SliderValueChangeEventArgs(float value) { Value = value; }
	}

	public class Slider : Widget
	{
		public float MinValue { get; set; }
		public float MaxValue { get; set; } = 1;
		public float Step { get; set; }
		float value;
		public float Value { get { return value; } set { this.value = FMath.Clamp(value, MinValue, MaxValue); } }
		public event EventHandler<SliderValueChangeEventArgs> ValueChanging;
		public event EventHandler<SliderValueChangeEventArgs> ValueChanged;

		internal override void OnTouch(TouchEvent touch)
		{
			float ratio = FMath.Clamp((touch.WorldPosition.X - AbsolutePosition.X) / Width, 0, 1);
			float v = MinValue + ratio * (MaxValue - MinValue);
			if (Step > 0) v = MinValue + (float)System.Math.Round((v - MinValue) / Step) * Step;
			Value = v;
			if (touch.Type == TouchEventType.Up)
				ValueChanged?.Invoke(this, new SliderValueChangeEventArgs(Value));
			else
				ValueChanging?.Invoke(this, new SliderValueChangeEventArgs(Value));
		}
		internal override string Describe() { return string.Format("value={0} ({1}..{2})", Value, MinValue, MaxValue); }
	}

	public class EditableText : Widget
	{
		public string Text { get; set; } = "";
		public string DefaultText { get; set; } = "";
		public UIColor TextColor { get; set; }
		public UIColor DefaultTextColor { get; set; }
		public Font Font { get; set; }
		public LineBreak LineBreak { get; set; }
		public TextTrimming TextTrimming { get; set; }
		public TextInputMode TextInputMode { get; set; }
		public HorizontalAlignment HorizontalAlignment { get; set; }
		public VerticalAlignment VerticalAlignment { get; set; }

		/// <summary>A tap opens the on-screen keyboard: the script's next `type` line becomes the text.</summary>
		internal override void OnTouch(TouchEvent touch)
		{
			if (touch.Type == TouchEventType.Up && Contains(touch.WorldPosition)) Host.Keyboard = this;
		}
		internal override string Describe() { return Quote(Text) + (Text.Length == 0 ? " default=" + Quote(DefaultText) : ""); }
	}

	public class PopupSelectionChangedEventArgs : EventArgs
	{
		public int OldIndex { get; private set; }
		public int NewIndex { get; private set; }
		public PopupSelectionChangedEventArgs(int oldIndex, int newIndex) { OldIndex = oldIndex; NewIndex = newIndex; }
	}

	public class PopupList : Widget
	{
		public string ListTitle { get; set; }
		public List<string> ListItems { get; private set; } = new List<string>();
		public int SelectedIndex { get; set; }
		public UIColor TextColor { get; set; }
		public Font Font { get; set; }
		public event EventHandler<PopupSelectionChangedEventArgs> SelectionChanged;

		/// <summary>A tap opens a modal list of the items; a tap on one selects it.</summary>
		internal override void OnTouch(TouchEvent touch)
		{
			if (touch.Type != TouchEventType.Up || !Contains(touch.WorldPosition)) return;
			var list = new Dialog { Name = "popupList" };
			list.SetSize(400, 60 + 60 * ListItems.Count);
			list.AddChildLast(new Label { Name = "listTitle", Text = ListTitle, Width = 400, Height = 50 });
			for (int i = 0; i < ListItems.Count; i++) {
				int index = i;
				var item = new Button { Name = "item" + i, Text = ListItems[i], X = 0, Y = 60 + 60 * i, Width = 400, Height = 60 };
				item.ButtonAction += (s, e) => {
					list.Hide();
					int old = SelectedIndex;
					SelectedIndex = index;
					SelectionChanged?.Invoke(this, new PopupSelectionChangedEventArgs(old, index));
				};
				list.AddChildLast(item);
			}
			list.Show();
		}
		internal override string Describe()
		{
			return Quote(SelectedIndex >= 0 && SelectedIndex < ListItems.Count ? ListItems[SelectedIndex] : "");
		}
	}

	public class ImageAsset : IDisposable
	{
		public string Path { get; private set; }
		public int Width { get; private set; }
		public int Height { get; private set; }

		/// <summary>Reads the image file's size; a missing file throws.</summary>
		public ImageAsset(string path, bool cache = true)
		{
			Path = path;
			// Only the file's size is read. No pixels are decoded or cached here and the cache
			// argument is ignored, whereas the SDK's ImageAsset loads the image for drawing.
			var size = Sce.Pss.Core.Imaging.Image.ReadSize(System.IO.File.ReadAllBytes(path));
			Width = size.Width; Height = size.Height;
		}
		public ImageAsset(Sce.Pss.Core.Imaging.Image image, Sce.Pss.Core.Graphics.PixelFormat format)
		{
			Path = "(image)"; Width = image.Size.Width; Height = image.Size.Height;
		}
		public ImageAsset(Sce.Pss.Core.Graphics.Texture2D texture)
		{
			Path = "(texture)"; Width = texture.Width; Height = texture.Height;
		}
		public Sce.Pss.Core.Graphics.Texture2D CloneTexture()
		{
			// The texture has the asset's size but no image data, unlike the SDK, whose copy
			// carries the asset's pixels.
			return new Sce.Pss.Core.Graphics.Texture2D(Width, Height, false, Sce.Pss.Core.Graphics.PixelFormat.Rgba);
		}
		/// <summary>
		/// The cache methods and Dispose do nothing in this stub, since no image data is ever held.
		/// </summary>
		public void UnloadFromCache() { }
		public static void UnloadFromCache(string path) { }
		public void Dispose() { }
	}
}
