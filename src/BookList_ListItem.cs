/*
 * Builds one row of the book list: a cover image, title, info and page labels, a progress bar, a
 * row-wide button and a delete button. It lays them out for portrait or landscape, then swaps the
 * two plain buttons for AnimationButton wrappers. The list creates rows through Creator, and
 * callers fill them through Title, Info, Cover, ReadPage and TotalPage, which update the labels,
 * image and progress bar. StartManage switches the row into a manage mode that fades the delete
 * button in and hides the page count and progress. Touch handlers look up the row's Index in the
 * current BookList scene to open or delete that comic.
 */
using System;
using Sce.Pss.HighLevel.UI;
using System.IO;
using Sce.Pss.Core.Imaging;
using Sce.Pss.Core.Graphics;
using Sce.Pss.HighLevel.GameEngine2D.Base;
using Sce.Pss.HighLevel.GameEngine2D;

namespace ComicGo
{
    public class BookList_ListItem : ListPanelItem
    {
        /// <summary>
        /// A single placeholder image shared by every row, so Cover, ChangeCover and Dispose each
        /// compare against it and never dispose or unload it.
        /// </summary>
        public static ImageAsset NoCover = new ImageAsset(ComicFile.NoCover, true);

        private ImageBox selectedBg;
        private ImageBox cover;
        private Label title;
        private Label info;
        private Label page;
        private ProgressBar readProgress;
        /// <summary>
        /// The buttons built with the layout; the constructor wraps each one in an AnimationButton
        /// and removes it from the item's own children.
        /// </summary>
        private Button button_;
        private Button delete_;
        /// <summary>
        /// Remembers the last layout applied, so the effect methods can branch on orientation.
        /// </summary>
        private LayoutOrientation _currentLayoutOrientation;
        /// <summary>
        /// Set to true in the constructor and to false in Dispose; nothing in this class reads it.
        /// </summary>
        public bool Enable;
        private void InitializeWidget()
        {
            InitializeWidget(LayoutOrientation.Horizontal);
        }
        /// <summary>
        /// Creates every child before anything touches them, because SetWidgetLayout and
        /// UpdateLanguage at the end dereference each field. The AddChildLast calls fix the
        /// children's order within the item.
        /// </summary>
        private void InitializeWidget(LayoutOrientation orientation)
        {
            selectedBg = new ImageBox();
            selectedBg.Name = "selectedBg";
            cover = new ImageBox();
            cover.Name = "cover";
            title = new Label();
            title.Name = "title";
            info = new Label();
            info.Name = "info";
            page = new Label();
            page.Name = "page";
            readProgress = new ProgressBar();
            readProgress.Name = "readProgress";
            button_ = new Button();
            button_.Name = "button_";
            delete_ = new Button();
            delete_.Name = "delete_";
            selectedBg.Image = new ImageAsset(@"/Application/assets/BL_List_1.png");
            selectedBg.ImageScaleType = ImageScaleType.NinePatch;
            selectedBg.NinePatchMargin = new NinePatchMargin(0, 40, 0, 40);
            cover.ImageScaleType = ImageScaleType.AspectOutside;
            title.TextColor = new UIColor(1.000000f, 1.000000f, 1.000000f, 1.000000f);
            title.Font = new Font(FontAlias.System, 26, FontStyle.Bold);
            title.LineBreak = LineBreak.Character;
            info.TextColor = new UIColor(1.000000f, 1.000000f, 1.000000f, 0.498039f);
            info.Font = new Font(FontAlias.System, 16, FontStyle.Regular);
            info.LineBreak = LineBreak.Character;
            page.TextColor = new UIColor(1.000000f, 1.000000f, 1.000000f, 1.000000f);
            page.Font = new Font(FontAlias.System, 18, FontStyle.Bold);
            page.LineBreak = LineBreak.Character;
            page.HorizontalAlignment = HorizontalAlignment.Center;
            button_.TextColor = new UIColor(0.000000f, 0.000000f, 0.000000f, 1.000000f);
            button_.TextFont = new Font(FontAlias.System, 25, FontStyle.Regular);
            button_.Style = ButtonStyle.Custom;
            // The row button shows blank.png normally and BL_List_2.png while pressed, so the row
            // only highlights under a touch; it has no disabled image.
            CustomButtonImageSettings button_CustomImage = new CustomButtonImageSettings();
            button_CustomImage.BackgroundNormalImage = new ImageAsset(@"/Application/assets/blank.png");
            button_CustomImage.BackgroundPressedImage = new ImageAsset(@"/Application/assets/BL_List_2.png");
            button_CustomImage.BackgroundDisabledImage = null;
            button_CustomImage.BackgroundNinePatchMargin = new NinePatchMargin(400, 40, 400, 40);
            button_.CustomImage = button_CustomImage;
            delete_.TextColor = new UIColor(1.000000f, 1.000000f, 1.000000f, 1.000000f);
            delete_.TextFont = new Font(FontAlias.System, 24, FontStyle.Regular);
            delete_.Style = ButtonStyle.Custom;
            CustomButtonImageSettings delete_CustomImage = new CustomButtonImageSettings();
            delete_CustomImage.BackgroundNormalImage = new ImageAsset(@"/Application/assets/RedButton_1.png");
            delete_CustomImage.BackgroundPressedImage = new ImageAsset(@"/Application/assets/RedButton_2.png");
            delete_CustomImage.BackgroundDisabledImage = new ImageAsset(@"/Application/assets/RedButton_1.png");
            delete_CustomImage.BackgroundNinePatchMargin = new NinePatchMargin(40, 22, 40, 22);
            delete_.CustomImage = delete_CustomImage;
            // Alpha 0 leaves the item itself fully transparent, so only selectedBg and the pressed
            // button image show behind the content.
            this.BackgroundColor = new UIColor(0.000000f, 0.000000f, 0.000000f, 0.000000f);
            this.AddChildLast(selectedBg);
            this.AddChildLast(cover);
            this.AddChildLast(title);
            this.AddChildLast(info);
            this.AddChildLast(page);
            this.AddChildLast(readProgress);
            this.AddChildLast(button_);
            this.AddChildLast(delete_);
            SetWidgetLayout(orientation);
            UpdateLanguage();
        }
        /// <summary>
        /// Vertical gets the portrait layout, and every other orientation falls to the default
        /// landscape branch. Both branches reset size, position, anchors and visibility for all
        /// children, then store the orientation.
        /// </summary>
        public void SetWidgetLayout(LayoutOrientation orientation)
        {
            switch(orientation)
            {
                case LayoutOrientation.Vertical:
                {
                    /* @productive Set layout for portrait. */
                    SetSize(80.000000f, 960.000000f);
                    Anchors = Anchors.None;
                    selectedBg.SetPosition(247.000000f, -132.000000f);
                    selectedBg.SetSize(200.000000f, 200.000000f);
                    selectedBg.Anchors = Anchors.Top | Anchors.Height | Anchors.Left | Anchors.Width;
                    selectedBg.Visible = true;
                    cover.SetPosition(0.000000f, 0.000000f);
                    cover.SetSize(200.000000f, 200.000000f);
                    cover.Anchors = Anchors.Top | Anchors.Height | Anchors.Left | Anchors.Width;
                    cover.Visible = true;
                    title.SetPosition(115.000000f, 11.000000f);
                    title.SetSize(214.000000f, 36.000000f);
                    title.Anchors = Anchors.Top | Anchors.Height | Anchors.Left | Anchors.Width;
                    title.Visible = true;
                    info.SetPosition(121.000000f, 47.000000f);
                    info.SetSize(214.000000f, 36.000000f);
                    info.Anchors = Anchors.Top | Anchors.Height | Anchors.Left | Anchors.Width;
                    info.Visible = true;
                    page.SetPosition(706.000000f, -75.000000f);
                    page.SetSize(214.000000f, 36.000000f);
                    page.Anchors = Anchors.Top | Anchors.Height | Anchors.Left | Anchors.Width;
                    page.Visible = true;
                    readProgress.SetPosition(543.000000f, 52.000000f);
                    readProgress.SetSize(362.000000f, 16.000000f);
                    readProgress.Anchors = Anchors.Top | Anchors.Height | Anchors.Left | Anchors.Width;
                    readProgress.Visible = true;
                    button_.SetPosition(345.000000f, 0.000000f);
                    button_.SetSize(214.000000f, 56.000000f);
                    button_.Anchors = Anchors.Top | Anchors.Height | Anchors.Left | Anchors.Width;
                    button_.Visible = true;
            		delete_.SetPosition(713f, 12f);
                    delete_.SetSize(214.000000f, 56.000000f);
                    delete_.Anchors = Anchors.Top | Anchors.Height | Anchors.Left | Anchors.Width;
                    delete_.Visible = true;
                    break;
                }
                default:
                {
                    /* @productive Set layout for landscape. */
                    SetSize(960.000000f, 100.000000f);
                    Anchors = Anchors.None;
                    selectedBg.SetPosition(0.000000f, 0.000000f);
                    selectedBg.SetSize(960.000000f, 100.000000f);
                    selectedBg.Anchors = Anchors.Top | Anchors.Height | Anchors.Left | Anchors.Width;
                    selectedBg.Visible = true;
                    cover.SetPosition(26.000000f, 5.000000f);
                    cover.SetSize(68.000000f, 90.000000f);
                    cover.Anchors = Anchors.Top | Anchors.Height | Anchors.Left | Anchors.Width;
                    cover.Visible = true;
                    title.SetPosition(105.000000f, 16.000000f);
                    title.SetSize(684.000000f, 32.000000f);
                    title.Anchors = Anchors.Top | Anchors.Height | Anchors.Left | Anchors.Width;
                    title.Visible = true;
                    info.SetPosition(105.000000f, 58.000000f);
                    info.SetSize(684.000000f, 24.000000f);
                    info.Anchors = Anchors.Top | Anchors.Height | Anchors.Left | Anchors.Width;
                    info.Visible = true;
                    page.SetPosition(807.000000f, 20.000000f);
                    page.SetSize(110.000000f, 28.000000f);
                    page.Anchors = Anchors.Top | Anchors.Height | Anchors.Left | Anchors.Width;
                    page.Visible = true;
                    readProgress.SetPosition(807.000000f, 62.000000f);
                    readProgress.SetSize(110.000000f, 16.000000f);
                    readProgress.Anchors = Anchors.Top | Anchors.Height | Anchors.Left | Anchors.Width;
                    readProgress.Visible = true;
                    button_.SetPosition(0.000000f, 0.000000f);
                    button_.SetSize(960.000000f, 100.000000f);
                    button_.Anchors = Anchors.Top | Anchors.Height | Anchors.Left | Anchors.Width;
                    button_.Visible = true;
                    // The delete button spans x 788 to 940, overlapping the page and progress
                    // column at 807 to 917. This is why StartManage hides page and readProgress
                    // whenever it shows delete.
                    delete_.SetPosition(788.000000f, 16.000000f);
                    delete_.SetSize(152.000000f, 68.000000f);
                    // Anchored right with no Left flag, so the button keeps its distance from the
                    // row's right edge. It starts hidden, and the fade effects bring it in.
                    delete_.Anchors = Anchors.Height | Anchors.Right | Anchors.Width;
                    delete_.Visible = false;
                    break;
                }
            }
            _currentLayoutOrientation = orientation;
        }
        
        
        /// <summary>
        /// Title, info and page get placeholder text here, which the Title, Info, ReadPage and
        /// TotalPage setters later overwrite. Only the delete caption comes from the string table.
        /// </summary>
        public void UpdateLanguage()
        {
            title.Text = "label"; /* @productive Localize text property. */
            info.Text = "info"; /* @productive Localize text property. */
            page.Text = "label"; /* @productive Localize text property. */
            delete_.Text = UIStringTable.Get(UIStringID.Delete);
        }
        /// <summary>
        /// Both orientation branches are empty, so calling this or StartDefaultEffect currently
        /// changes nothing.
        /// </summary>
        public void InitializeDefaultEffect()
        {
            switch(_currentLayoutOrientation)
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
            switch(_currentLayoutOrientation)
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
        private ComicFile comicFile;
        private CheckBox check;
        /// <summary>
        /// Factory returning a fresh row for code that builds ListPanel items on demand; each call
        /// runs the full constructor.
        /// </summary>
        public static ListPanelItem Creator()
        {
            return new BookList_ListItem();
        }

        /// <summary>
        /// Wrappers that replace button_ and delete_ as the item's touch targets, and the two fades
        /// that show and hide the delete wrapper.
        /// </summary>
        private AnimationButton button;
        private AnimationButton delete;
        private FadeInEffect btnEffectIn;
        private FadeOutEffect btnEffectOut;

        /// <summary>
        /// Backing field for StartManage; it starts false, and the constructor relies on that.
        /// </summary>
        bool startManage;
        float margin = 5;

        public BookList_ListItem () {
            InitializeWidget();
            // startManage is already false, so the setter returns at once. It must do so, because
            // delete and both effects are not created until further down and the setter would
            // dereference them.
            StartManage = false;
            // Replaces the fonts set in InitializeWidget with the app-wide fonts from
            // GlobalSetting.
            title.Font = GlobalSetting.ListTitleFont;
            info.Font = GlobalSetting.ListInfoFont;
            delete_.TextFont = GlobalSetting.ButtonFont;
            cover.Image = NoCover;
            Enable = true;
            // Each wrapper is added to the item and its original button is removed. The wrapper
            // becomes the child whose Parent the touch handlers cast back to this row.
            button = new AnimationButton(button_, true);
            this.AddChildLast(button);
            button.ButtonAction += ButtonAction;
            this.RemoveChild(button_);

            delete = new AnimationButton(delete_, false);
            this.AddChildLast(delete);
            delete.ButtonAction += DeleteAction;
            this.RemoveChild(delete_);

            // Both fades act on the delete wrapper with the same 500 duration and ease-out curve,
            // so showing and hiding mirror each other.
            btnEffectIn = new FadeInEffect(delete, 500f, FadeInEffectInterpolator.EaseOutQuad);
            btnEffectOut = new FadeOutEffect(delete, 500f, FadeOutEffectInterpolator.EaseOutQuad);
        }

        public bool StartManage {
            get {
                return startManage;
            }
            // Setting the current value returns early and does not restart a fade. Otherwise it
            // enables delete only in manage mode and hides page and progress while managing. It
            // stops the opposite fade before starting the new one, so the two never run on the
            // button together.
            set {
                if (startManage == value)
                {
                    return;
                }
                startManage = value;
                delete.Enabled = value;
                page.Visible = !value;
                readProgress.Visible = !value;
                if (value)
                {
                    if (btnEffectOut.Playing)
                    {
                        btnEffectOut.Stop();
                    }
                    btnEffectIn.Start();
                }
                else
                {
                    if (btnEffectIn.Playing)
                    {
                        btnEffectIn.Stop();
                    }
                    btnEffectOut.Start();
                }
            }
        }

        /// <summary>
        /// Exposes the wrappers so the owning list can reach the row's buttons.
        /// </summary>
        public AnimationButton Button
        {
            get { return button; }
        }

        public AnimationButton Delete
        {
            get { return delete; }
        }

        public ImageAsset Cover {
            get {
                return cover.Image;
            }
            // Disposes the image being replaced unless it is the shared NoCover, so the row owns
            // any other image assigned to it. An image must not be used elsewhere after another
            // replaces it.
            set {
                if (cover.Image != NoCover)
                {
                    cover.Image.Dispose();
                }
                cover.Image = value;
            }
        }

        public string Title {
            get {
                return title.Text;
            }
            set {
                title.Text = value;
            }
        }

        public string Info {
            get {
                return info.Text;
            }
            set {
                // Skips assignment when the text is unchanged.
                if (info.Text == value)
                {
                    return;
                }
                info.Text = value;
            }
        }

        int readPage;
        public int ReadPage {
            get {
                return readPage;
            }
            // Rebuilds the read/total text and the progress bar from both page fields. A repeated
            // value returns early without touching the widgets.
            set {
                if (readPage == value)
                {
                    return;
                }
                readPage = value;
                page.Text = ReadPage + "/" + TotalPage;
                // Dividing by TotalPage/100 and then by 100 gives ReadPage/TotalPage as a
                // fraction: read 25 of 200 gives 25 / 2 = 12.5, then 0.125.
                readProgress.Progress = (float)ReadPage / (TotalPage / 100f) / 100f;
                // A negative totalPage marks an unknown page count. It overwrites the text and
                // progress just computed with the string-table label and 0.
                if (totalPage < 0) {
                    page.Text = UIStringTable.Get(UIStringID.unknow);
                    readProgress.Progress = 0;
                }
            }
        }

        int totalPage;
        public int TotalPage {
            get {
                return totalPage;
            }
            // Uses the same formula as ReadPage, so either setter refreshes the display from both
            // fields, and the order callers set them in does not change the final result. With
            // total -1, the row shows the unknown label and an empty bar.
            set {
                if (totalPage == value)
                {
                    return;
                }
                totalPage = value;
                page.Text = ReadPage + "/" + TotalPage;
                readProgress.Progress = (float)ReadPage / (TotalPage / 100f) / 100f;
                if (totalPage < 0) {
                    page.Text = UIStringTable.Get(UIStringID.Unknow);
                    readProgress.Progress = 0;
                }
            }
        }

		/// <summary>
		/// 利用图片更换封面
		/// </summary>
		/// <param name='filepath'>
		/// 文件路径
		/// </param>
        public void ChangeCover(string filepath)
        {
            // A missing file leaves the current cover untouched.
            if (!File.Exists(filepath))
            {
                return;
            }

            // Disposes the old cover unless it is the shared placeholder.
            if (cover.Image != NoCover)
            {
                cover.Image.Dispose();
            }
            // Suppresses finalization of the old image object, then forces a generation-0
            // collection and waits for pending finalizers before the new image is loaded.
            GC.SuppressFinalize(cover.Image);
            GC.Collect(0);
            GC.WaitForPendingFinalizers();

            // If loading fails, the cover falls back to NoCover, so the row does not keep showing
            // the image disposed above.
            try
            {
                cover.Image = new ImageAsset(filepath, false);
            }
            catch (Exception)
            {
                Console.WriteLine("ChangeCover Err");
                cover.Image = NoCover;
            }
        }

        void clearAllCover()
        {
        }


        /// <summary>
        /// Assumes the current scene is a BookList and that the sender's Parent is this row type;
        /// anything else throws on the casts. Taps are ignored in manage mode. Otherwise the row's
        /// Index picks the ComicFile from the scene's FileList, and that comic is opened.
        /// </summary>
        void ButtonAction (object sender, TouchEventArgs e) {
            BookList bookList = (BookList)UISystem.CurrentScene;
            AnimationButton clickedButton = (AnimationButton)sender;
            BookList_ListItem thisListItem = (BookList_ListItem)clickedButton.Parent;

            if (thisListItem.StartManage)
            {
                return;
            }

            ComicFile clickedFh = bookList.FileList[thisListItem.Index];
            
            bookList.OpenBook(clickedFh);
        }

		/// <summary>
		/// Deletes the file at this row's Index under GlobalSetting.ListPath, then refreshes the
		/// scene's list so rows are rebound to the new file list. Unlike ButtonAction it does not
		/// check StartManage itself; delete.Enabled follows StartManage.
		/// </summary>
		void DeleteAction(object sender, TouchEventArgs e) {
            BookList bookList = (BookList) UISystem.CurrentScene;
            AnimationButton clickedButton = (AnimationButton) sender;
            BookList_ListItem thisListItem = (BookList_ListItem)clickedButton.Parent;
            bookList.DeleteFiles(bookList.FileList[thisListItem.Index], GlobalSetting.ListPath);
            bookList.RefreshFileList();
        }

        /// <summary>
        /// Clears Enable, then removes the cover from the image cache unless it is the shared
        /// placeholder, so other rows keep NoCover. Next it disposes the cover, labels, progress
        /// bar and both wrapper buttons, suppresses this object's finalizer, releases the item
        /// through DisposeSelf, and ends with a generation-0 collection.
        /// </summary>
        public void Dispose()
        {
            Enable = false;
            Console.WriteLine("------------------------\nBookList_ListItem Dispose()");
            if (cover.Image != NoCover)
            {
                cover.Image.UnloadFromCache();
            }
            cover.Dispose();
            selectedBg.Dispose();
            title.Dispose();
            info.Dispose();
            page.Dispose();
            readProgress.Dispose();
            button.Dispose();
            delete.Dispose();
            GC.SuppressFinalize(this);
            DisposeSelf();
            GC.Collect(0);
        }

    }
}
