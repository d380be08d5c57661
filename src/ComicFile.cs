/*
 * Manages one comic archive in the list folder together with an INI setting file and a cache
 * folder that share its base name. The constructor resolves the three paths, accepting either the
 * archive name or its setting name. It then deletes everything if neither archive nor setting
 * exists, or gives a new archive a random serial name and a fresh setting, and finally loads the
 * stored values. UpdatePageList fills the FILELIST section from the archive's entry list, and
 * loadFileSetting reads it back. getPage uses that 1-based list to extract and decode one page,
 * saving the first page as the cover. The LastReadTime and LastReadPage setters write to the
 * setting file at once.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using SharpCompress.Common;
using SharpCompress.Writers;
using System.IO;
namespace ComicGo {
    public class ComicFile {
        /// <summary>
        /// Set to true by getPage while it extracts and decodes a page, and reset in its finally
        /// block.
        /// </summary>
        private bool isBusy = false;
        private int busyTimeout = 30;
        private bool fileExist;
        private bool settingExist;
        private bool cacheExist;
        private bool useCache;
        private string name = "";
        private string fileName = "";
        private string fileExt = "";
        private string settingFileName = "";
        private string settingFileExt = ".ini";
        private string cacheFolderName = "";
        private DateTime createdTime;
        private DateTime lastReadTime;
        private int fileSize;
        /// <summary>
        /// Length of the random serial that buildRelatedFiles gives a newly seen archive.
        /// </summary>
        private int randomCodeLength = 22;
        /// <summary>
        /// Upper bound on the FILELIST keys loadFileSetting probes; keys run from 1 to 99998.
        /// </summary>
        private int maxPageCount = 99999;
        private string fileserial = "";
        /// <summary>
        /// -1 means the archive's entries have not been listed yet; 0 means no entries were found.
        /// </summary>
        private int pageCount = -1;
        private List<string> pageList = new List<string>();
        private int lastReadPage = 1;
        /// <summary>
        /// getPage rejects any page wider or taller than these limits before decoding it.
        /// </summary>
        private int imageMaxWidth = 2000;
        private int imageMaxHeight = 2000;
        private int coverMaxWidth = 800;
        private int coverMaxHeight = 800;
        private static string noCover = "/Application/assets/NoCover_s.png";

        public ComicFile(string _fileName) {
            // The prefixes are joined with no separator. For "a.zip" this gives the setting
            // ListPath + "a.zip.ini" and the cache folder CachePath + "a/".
            fileName = GlobalSetting.ListPath + _fileName;
            fileExt = Path.GetExtension(_fileName);
            settingFileName = GlobalSetting.ListPath + _fileName + settingFileExt;
            cacheFolderName = GlobalSetting.CachePath + Path.GetFileNameWithoutExtension(_fileName) + "/";
            // When the name given is the setting file itself, such as "a.zip.ini", the paths are
            // rebuilt from the archive name inside it.
            if (fileExt == settingFileExt) {
                //如果使用setting檔名
                loadSettingASFile();
            }

            //確認檔案是否存在
            checkRelatedExist();

            //如果壓縮檔跟設定檔都不存在
            if (!FileExist && !SettingExist) {
                //刪除相關檔
                Delete();
                // Nothing is left to load once every related file has been removed.
                return;
            }

            //只有壓縮檔存在設定檔不存在
            if (FileExist && !SettingExist) {
                // A setting file is built only for an archive that has none; this also renames the
                // archive to its serial.
                buildRelatedFiles();
            }
            //全部存在時，讀入設定檔
            loadFileSetting();

        }

        //如果使用setting檔名，就解析出壓縮檔與設定檔名稱
        private void loadSettingASFile() {

            // Path.GetFileNameWithoutExtension also drops the folder, so for ListPath +
            // "a.zip.ini" this yields "a.zip", and archiveExt becomes ".zip".
            string fileNameWithExtenssion = Path.GetFileNameWithoutExtension(fileName);
            string archiveExt = Path.GetExtension(fileNameWithExtenssion);
            string realFilename = fileNameWithExtenssion;

            //修正為原始檔名
            fileName = GlobalSetting.ListPath + realFilename;
            fileExt = Path.GetExtension(realFilename);
            settingFileName = GlobalSetting.ListPath + realFilename + settingFileExt;
            cacheFolderName = GlobalSetting.CachePath + Path.GetFileNameWithoutExtension(realFilename) + "/";


            //如果是Setting檔則讀出原始檔名
            if (string.IsNullOrEmpty(archiveExt) || !File.Exists(GlobalSetting.ListPath + realFilename)) {
                //檔名錯誤則會導致無法判斷original檔
                System.Console.WriteLine((SettingFileName + " don't exists!"));

                //刪除相關檔
                Delete();
            }

        }

        //確認是否存在
        private void checkRelatedExist() {

            // Makes sure the cache root exists, so later cache folder creation only needs one
            // level.
            if (!Directory.Exists(GlobalSetting.CachePath)) {
                Directory.CreateDirectory(GlobalSetting.CachePath);
            }

            //壓縮檔是否存在
            if (File.Exists(FileName)) {
                fileExist = true;
            } else {
                fileExist = false;
            }

            //設定檔是否存在
            if (File.Exists(SettingFileName)) {
                settingExist = true;
            } else {
                settingExist = false;
            }

            //快取資料夾是否存在
            if (Directory.Exists(CacheFolderName)) {
                cacheExist = true;
            } else {
                cacheExist = false;
            }

        }

        //如果存在壓縮檔或是壓縮檔不存在但設定檔與快取資料夾存在
        public bool Exists {
            get {
                // True when the archive is present, or when it is gone but both its setting file
                // and cache folder remain.
                if (
                        fileExist ||
                        (!fileExist && settingExist && CacheExist)
                    ) {
                    return true;
                }
                return false;
            }
        }

        public string Name {
            get {
                return name;
            }

        }
        //fullname
        public string FileName {
            get {
                return fileName;
            }
        }
        //settingFileName
        public string SettingFileName {
            get {
                return settingFileName;
            }
        }

        //CacheFolderName
        public string CacheFolderName {
            get {
                return cacheFolderName;
            }
        }

        //建立相關配置檔案
        private void buildRelatedFiles() {

            //隨機數
            string _fileserial = null;
            // Draws serials until no setting file named after one exists; only the setting name is
            // checked.
            while (_fileserial == null) {
                _fileserial = GenerateCheckCode(randomCodeLength);
                Console.WriteLine("randomCode:" + _fileserial);
                if (File.Exists(GlobalSetting.ListPath + _fileserial + settingFileExt)) {
                    _fileserial = null;
                }
            }

            //重新命名並建立相關檔給下次使用
            string _newFileName = GlobalSetting.ListPath + _fileserial + fileExt;
            string _oldFileName = FileName;
            Console.WriteLine("Org.FileName:{0} SettingFileName:{1}", FileName, SettingFileName);
            // The archive is renamed to serial plus its original extension. Name keeps the
            // original base name so it can be shown to the user.
            File.Move(_oldFileName, _newFileName);

            name = Path.GetFileNameWithoutExtension(_oldFileName);
            fileName = _newFileName;
            // Every related path now follows the serial, for example ListPath + serial +
            // ".zip.ini".
            settingFileName = FileName + settingFileExt;
            cacheFolderName = GlobalSetting.CachePath + Path.GetFileNameWithoutExtension(_newFileName) + "/";

            // Existence is re-read because the paths changed; a setting or cache folder for the
            // serial may already be there.
            checkRelatedExist();

            Console.WriteLine("FileName:{0} SettingFileName:{1}", FileName, SettingFileName);

            //建立設定檔
            if (!SettingExist) {
                // The file is created empty before INIFile opens it.
                File.Create(SettingFileName).Close();
            }

            //setting基本內容
            FileInfo fileInfo = new FileInfo(FileName);
            ComicGo.Setting.INIFile ini = new ComicGo.Setting.INIFile(SettingFileName, true);
            ini.SetValue("INFO", "Name", name);
            ini.SetValue("INFO", "CreatedTime", fileInfo.CreationTime);
            ini.SetValue("INFO", "LastReadTime", "0");
            ini.SetValue("INFO", "FileSize", (double)fileInfo.Length);
            // -1 marks the entry list as not built, so a later UpdatePageList call is expected to
            // fill it.
            ini.SetValue("INFO", "PageCount", "-1");
            ini.SetValue("INFO", "LastReadPage", "1");
            ini.Flush();
            ini = null;
            settingExist = true;

            //建立快取資料夾
            if (!CacheExist) {
                Directory.CreateDirectory(CacheFolderName);
            } else {
                //清空內容
                DirectoryInfo cacheFiles = new DirectoryInfo(CacheFolderName);
                // An existing cache folder for the serial is emptied of its top-level files so
                // stale pages or covers are not reused.
                FileInfo[] cacheFile = cacheFiles.GetFiles("*.*");
                foreach (var f in cacheFile) {
                    f.Delete();
                }
            }
            cacheExist = true;
        }

        //讀取設定檔
        public void LoadFileSetting() {
            loadFileSetting();
        }

        private void loadFileSetting() {
            ComicGo.Setting.INIFile ini = new ComicGo.Setting.INIFile(SettingFileName);
            name = ini.GetValue("INFO", "Name", Path.GetFileNameWithoutExtension(FileName));
            // Times are stored as Windows file times, and a missing key falls back to now; a value
            // that is not a number makes long.Parse throw.
            createdTime = DateTime.FromFileTime(long.Parse(ini.GetValue("INFO", "CreatedTime", DateTime.Now.ToFileTime().ToString())));
            lastReadTime = DateTime.FromFileTime(long.Parse(ini.GetValue("INFO", "LastReadTime", DateTime.Now.ToFileTime().ToString())));
            fileSize = int.Parse(ini.GetValue("INFO", "FileSize", "-1"));
            //pageCount 由其他函數判斷，如果是-1 表示無法判斷壓縮檔內容
            pageCount = int.Parse(ini.GetValue("INFO", "PageCount", "-1"));
            lastReadPage = int.Parse(ini.GetValue("INFO", "LastReadPage", "1"));

            Console.WriteLine("loadFileSetting.pageCount:" + pageCount);
            Console.WriteLine("loadFileSetting.FileExist:" + FileExist);

            //如果沒有讀到圖檔數目則刪除相關檔下次重新建立要求使用者開啟
            if (PageCount < 0 && !(FileExist)) {
                Delete();
                return;
            }

            if (PageCount > 0) {
                //讀出檔案名稱列表
                pageList.Clear();

                // Keys are read in order and reading stops at the first missing key, so a gap ends
                // the list.
                for (int j = 1; j < maxPageCount; j++) {
                    string _page = ini.GetValue("FILELIST", j.ToString(), "");
                    if (string.IsNullOrEmpty(_page)) {
                        break;
                    } else {
                        pageList.Add(_page);
                    }
                }
                //重新檢查
                pageCount = pageList.Count;
                ini.SetValue("INFO", "PageCount", PageCount);
                ini.Flush();
            }

            Console.WriteLine("loadFileSetting ... END");
            ini = null;
        }

        //更新圖檔列表
        public void UpdatePageList() {
            Console.WriteLine("UpdatePageList()" + FileName);
            Console.WriteLine("pageList1");
            // The archive is listed fresh each time; the order of FileList becomes the page order.
            CompressPackage _cp=new CompressPackage(FileName, GlobalSetting.CachePath);
            pageList = _cp.FileList();
            Console.WriteLine("pageList2");
            //因為設定檔無法用數字做區分，要取資料需要先依數量下列表才能取得                    
            pageCount = pageList.Count;
            if (pageList.Count < 1) {
                pageCount = 0;
            }

            //計算pageCount之後一定要先存入設定檔提供之後判斷
            Console.WriteLine("pageCount:" + pageCount);
            // PageCount is saved before the FILELIST entries, so a later load knows whether to
            // read the list.
            ComicGo.Setting.INIFile ini = new ComicGo.Setting.INIFile(SettingFileName, true);
            ini.SetValue("INFO", "PageCount", PageCount);
            ini.Flush();

            if (PageCount < 1) {
                Console.WriteLine("Can't found Image files.");
            } else {
                //新增圖檔資料清單
                //改用號碼方式記錄圖檔首頁下標為1
                for (int i = 1; i <= PageCount; i++) {
                    ini.SetValue("FILELIST", i.ToString(), pageList[i - 1]);
                }
                ini.Flush();
            }
            ini = null;
        }


        //刪除
        public void Delete() {

            Console.WriteLine("Delete() ... " + FileName);
            // Each removal is guarded, so Delete can run repeatedly, including from the
            // constructor, without throwing on missing files.
            if (File.Exists(FileName)) {
                File.Delete(FileName);
            }
            if (File.Exists(SettingFileName)) {
                File.Delete(SettingFileName);
            }
            // Directory.Delete is not recursive here, so the folder is removed only after
            // DeleteDir has emptied it and returned true.
            if (Directory.Exists(CacheFolderName) && DeleteDir(CacheFolderName)) {
                Directory.Delete(CacheFolderName);
            }
            fileExist = false;
            settingExist = false;
            cacheExist = false;
        }

        public bool FileExist {
            get {
                return fileExist;
            }
        }

        public bool SettingExist {
            get {
                return settingExist;
            }
        }

        public bool CacheExist {
            get {
                return cacheExist;
            }
        }

        //<--目前有沒有被使用並且是從Cache讀取
        public bool UseCache {
            get {
                return useCache;
            }
        }

        //<--系統紀錄時間或是檔案最後修改時間
        public DateTime CreatedTime {
            get {
                return createdTime;
            }
        }

        //<--最後讀取時間
        public DateTime LastReadTime {
            get {
                return lastReadTime;
            }
            set {
                lastReadTime = value;
                // Each assignment writes the value to the setting file and flushes it straight
                // away.
                ComicGo.Setting.INIFile ini = new ComicGo.Setting.INIFile(SettingFileName);
                ini.SetValue("INFO", "LastReadTime", lastReadTime);
                ini.Flush();
                ini = null;
            }
        }


        //<--最後讀取頁碼，版面提供
        public int LastReadPage {
            get {
                return lastReadPage;
            }
            set {
                lastReadPage = value;
                ComicGo.Setting.INIFile ini = new ComicGo.Setting.INIFile(SettingFileName);
                ini.SetValue("INFO", "LastReadPage", lastReadPage);
                ini.Flush();
                ini = null;
            }
        }

        //<--file size
        public int FileSize {
            get {
                return fileSize;
            }
        }

        public int PageCount {
            get {
                return pageCount;
            }
        }

        /// <summary>
        /// Returns the live list, so changes a caller makes show up in this object.
        /// </summary>
        public List<string> PageList {
            get {
                Console.WriteLine("PageList:: PageCount:" + PageCount);
                return pageList;
            }
        }
        //<---封面cover
        public string Cover {
            get {
                // Extensions are tried in the order png, jpg, bmp, gif, and the first file found
                // wins. If none exists, the shared NoCover asset path is returned.
                string _cover = CacheFolderName + "Cover.";
                if (File.Exists(_cover + "png")) {
                    _cover = _cover + "png";
                } else if (File.Exists(_cover + "jpg")) {
                    _cover = _cover + "jpg";
                } else if (File.Exists(_cover + "bmp")) {
                    _cover = _cover + "bmp";
                } else if (File.Exists(_cover + "gif")) {
                    _cover = _cover + "gif";
                } else {
                    _cover = ComicFile.NoCover;
                }

                return _cover;
            }
        }

        public static string NoCover {
            get {
                return noCover;
            }
        }


        public Boolean Busy {
            get {
                return isBusy;
            }
            set {
                isBusy = value;
            }
        }

        //取得第_page頁
        public Sce.Pss.Core.Imaging.Image getPage(int _pageNum) {
            System.Console.WriteLine("getPage " + _pageNum);
            if (_pageNum <= PageCount) {
                Busy = true;
                //把圖沖掉再開始作業
                Sce.Pss.HighLevel.GameEngine2D.Director.Instance.Render();
                Sce.Pss.HighLevel.UI.UISystem.Render();

                System.GC.Collect(0);
                System.GC.WaitForPendingFinalizers();
                try {
                    CompressPackage _cp = new CompressPackage(FileName, GlobalSetting.CachePath);
                    // Extracts the page bytes by the entry name stored in the list.
                    byte[] imageByte = _cp.UncompressFile(PageList[_pageNum - 1], "");
                    System.Console.WriteLine("Page::imageByte:" + imageByte.Length);

                    //封面處理
                    if(_pageNum == 1 && Cover == ComicFile.NoCover) {
                        CreateCover(imageByte);
                    }

                    //是否大於設定檔限值
                    Sce.Pss.Core.Imaging.Image _ret = new Sce.Pss.Core.Imaging.Image(imageByte);
                    Sce.Pss.Core.Imaging.ImageSize _imageSize = _ret.Size;

                    Console.WriteLine("imageSize.width:{0} height:{1}",
                                      _imageSize.Width, _imageSize.Height);

                    // The size is read before Decode. An oversized image is disposed and reported
                    // with GraphicsSystemException, which the first catch passes on to the caller.
                    if (_imageSize.Width > imageMaxWidth ||
                        _imageSize.Height > imageMaxHeight) {
                        System.Console.WriteLine("Image size too large.");
                        _ret.Dispose();
                        throw new Sce.Pss.Core.GraphicsSystemException("Image size too large.");
                    }

                    Console.WriteLine("image.Decode");
                    _ret.Decode();

                    _imageSize = _ret.Size;
                    Console.WriteLine("image.Decodeed!!");
                    Console.WriteLine("~ imageSize.width:{0} height:{1}", _imageSize.Width, _imageSize.Height);
                    
                    return _ret;
                } catch (Sce.Pss.Core.GraphicsSystemException) {
                    throw;
                } catch (Exception e) {
                    Console.WriteLine("image.Decode() Err:" + e.Message);
                    Console.WriteLine("image.Decode() Err.GetBaseException():" + e.Source);
                    System.GC.Collect(0);
                } finally {
                    // Busy is cleared on every exit path, including rethrows.
                    Busy = false;
                }
            }
            //返回空圖
            return null;
        }

        private void CreateCover(byte[] imageByte) {

            Console.WriteLine("Creat Cover.png");
            try {
                if (!System.IO.Directory.Exists(CacheFolderName)) {
                    System.IO.Directory.CreateDirectory(CacheFolderName);
                }

                // The page's bytes are written as they are, whatever their format, under the name
                // Cover.png. OpenOrCreate does not truncate, but getPage calls this only when no
                // cover file exists.
                using (FileStream _fs = new FileStream(CacheFolderName + "/Cover.png", FileMode.OpenOrCreate)) {
                    _fs.Write(imageByte, 0, imageByte.Length);
                    _fs.Flush();
                }
            } catch (Exception e) {
                Console.WriteLine("cover.Decode() Err:" + e.Message);
                Console.WriteLine("cover.Decode() Err.GetBaseException():" + e.Source);
                System.GC.Collect(0);
                // Any write failure is reported as GraphicsSystemException, which getPage
                // rethrows.
                throw new Sce.Pss.Core.GraphicsSystemException("Cover Resize failure.");
            }
        }

        /// <summary>
        /// Scales originalSize to fit inside specifySize while keeping its aspect ratio, then
        /// shrinks along the other side if one side still overflows.
        /// </summary>
        private Sce.Pss.Core.Imaging.ImageSize resize(Sce.Pss.Core.Imaging.ImageSize specifySize, Sce.Pss.Core.Imaging.ImageSize originalSize) {
            Sce.Pss.Core.Imaging.ImageSize _ret = new Sce.Pss.Core.Imaging.ImageSize();

            float widthHeightScale = (float)specifySize.Width / (float)specifySize.Height;
            float sizeScale = (float)originalSize.Width / (float)originalSize.Height;


            //以specifySize為主體->(依高度.依寬度)
            if (specifySize.Width >= originalSize.Width) {
                //調整高度
                _ret.Height = specifySize.Height;
                _ret.Width = (int)(_ret.Height * sizeScale);

                //如果調整過後的寬度仍超出，則以寬度反調
                if (_ret.Width > specifySize.Width) {
                    //調整寬度
                    _ret.Width = specifySize.Width;
                    _ret.Height = (int)(_ret.Width / sizeScale);
                }
            } else {
                //調整寬度
                _ret.Width = specifySize.Width;
                _ret.Height = (int)(_ret.Width / sizeScale);

                if (_ret.Height > specifySize.Height) {
                    //調整高度
                    _ret.Height = specifySize.Height;
                    _ret.Width = (int)(_ret.Height * sizeScale);
                }

            }
            return _ret;
        }

        //產生Check Code(僅數字)-依次數
        private string GenerateCheckCodeNum(int codeCount, int _rep = 0) {
            // Returns codeCount decimal digits from a Random seeded by the current ticks plus
            // _rep.
            int rep = _rep;
            string str = string.Empty;
            long time = DateTime.Now.Ticks + rep;
            rep++;
            // With _rep 0, rep becomes 1, so the seed ORs the low 32 bits of the ticks with the
            // ticks shifted right once.
            Random _rand = new Random(((int)(time & 0xffffffffL)) | (int)(time >> rep));
            for (int i = 0; i < codeCount; i++) {
                int t = _rand.Next();
                str += ((char)(0x30 + (ushort)(t % 10))).ToString();
            }
            return str;
        }


        //產生Check Code(含字母)-依亂數結果
        private string GenerateCheckCode(int codeCount, int _rep = 0) {

            int rep = _rep;
            string str = string.Empty;
            long time = DateTime.Now.Ticks + rep;
            rep++;
            int i;
            Random _rand = new Random(((int)(time & 0xffffffffL)) | (int)(time >> rep));
            char next;
            int t;
            for (i = 0; i < codeCount; i++) {
                t = _rand.Next();
                // Only positions i <= codeCount % 2 are forced to letters: position 0 for an even
                // length such as 22, and positions 0 and 1 for an odd one.
                if (i <= codeCount % 2) {
                    next = (char)(0x41 + (ushort)(t % 26));
                } else {
                    // The parity of t also picks the branch. An even t gives digit t % 10, so only
                    // 0, 2, 4, 6 or 8. An odd t gives a letter at an odd offset: t = 37 gives 37 %
                    // 26 = 11, which is 'L'.
                    if ((t % 2 == 0)) {
                        next = ((char)(0x30 + (ushort)(t % 10)));
                    } else {
                        next = (char)(0x41 + (ushort)(t % 26));
                    }
                }

                str += next.ToString();
            }
            return str;

        }

        //遞回刪除下層
        public Boolean DeleteDir(string strPath) {
            try {
                // Entries are rebuilt as strPath + name, so strPath must end with a separator, as
                // cache folder names built here do with "/".
                strPath = strPath.Trim();
                if (Directory.Exists(strPath)) {
                    string[] strDirs = Directory.GetDirectories(strPath);
                    string[] strFiles = Directory.GetFiles(strPath);

                    foreach (string strFile in strFiles) {
                        File.Delete((strPath + Path.GetFileName(strFile)));

                    }

                    foreach (string strdir in strDirs) {
                        // Subfolders are removed recursively, but strPath itself is kept for the
                        // caller to delete.
                        Directory.Delete((strPath + Path.GetFileName(strdir)), true);
                    }
                }

                // Also returns true when the folder does not exist. Any exception is logged and
                // returns false, and Delete then leaves the folder in place.
                return true;
            } catch (Exception e) {
                Console.WriteLine("DeleteDir Err:" + e);
                return false;
            }
        }
    }
}
