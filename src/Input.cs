/*
 * A text field drawn over the InputBg image: a panel holding the background image with an
 * EditableText on top. Setting Width or Height resizes the panel and both children together. The
 * other properties pass straight through to the EditableText.
 */
using Sce.Pss.Core.Imaging;
using Sce.Pss.HighLevel.UI;

namespace ComicGo
{
	/// <summary>
	/// The server-address field that takes the place of an EditableText: the text drawn on the
	/// InputBg image. A tap on it lets the user type.
	/// </summary>
	public class Input : Panel
	{
		ImageBox bg;
		EditableText text;

		public Input()
		{
			bg = new ImageBox();
			bg.Name = "bg";
			bg.Image = new ImageAsset("/Application/assets/InputBg.png");
			text = new EditableText();
			text.Name = "text";
			// The font always comes from GlobalSetting, since this class has no Font property.
			text.Font = GlobalSetting.InputFont;
			AddChildLast(bg);
			AddChildLast(text);
		}

		public override float Width
		{
			get { return base.Width; }
			// bg and text follow the panel's size only through these setters; Height works the
			// same way.
			set { base.Width = value; bg.Width = value; text.Width = value; }
		}

		public override float Height
		{
			get { return base.Height; }
			set { base.Height = value; bg.Height = value; text.Height = value; }
		}

		public string Text
		{
			get { return text.Text; }
			set { text.Text = value; }
		}

		public string DefaultText
		{
			get { return text.DefaultText; }
			set { text.DefaultText = value; }
		}

		public HorizontalAlignment HorizontalAlignment
		{
			get { return text.HorizontalAlignment; }
			set { text.HorizontalAlignment = value; }
		}

		public VerticalAlignment VerticalAlignment
		{
			get { return text.VerticalAlignment; }
			set { text.VerticalAlignment = value; }
		}

		public TextInputMode TextInputMode
		{
			get { return text.TextInputMode; }
			set { text.TextInputMode = value; }
		}

		public TextTrimming TextTrimming
		{
			get { return text.TextTrimming; }
			set { text.TextTrimming = value; }
		}

		public LineBreak LineBreak
		{
			get { return text.LineBreak; }
			set { text.LineBreak = value; }
		}

		public UIColor TextColor
		{
			get { return text.TextColor; }
			set { text.TextColor = value; }
		}

		public UIColor DefaultTextColor
		{
			get { return text.DefaultTextColor; }
			set { text.DefaultTextColor = value; }
		}
	}
}
