/*
 * Holds every UI string for three languages in a jagged array and serves them by id from whichever
 * row is current. The static constructor selects the English row before first use, and the
 * UILanguage setter switches rows. Get indexes the current row with the numeric value of a
 * UIStringID, so every lookup after a language change returns the new language.
 */
using System;
using System.Collections.Generic;

//
// UIStringTable
//
namespace ComicGo
{
    public static class UIStringTable
    {
        /// <summary>
        /// Reference to one row of textTable. Get reads only this, so switching language costs a
        /// single array lookup.
        /// </summary>
        static string[] currentTable;
        static UILanguage currentLanguageId;
        /// <summary>
        /// Read only by the static constructor.
        /// </summary>
        static UILanguage defaultLanguageId;
        
        /// <summary>
        /// Rows are positional. The row is chosen by casting a UILanguage to int and the entry by
        /// casting a UIStringID to int, so row order must follow the UILanguage values and every
        /// row must keep its entries in UIStringID order. For example, slot 5 holds Delete in the
        /// first row and its translation in the other two. A new string must go at the same
        /// position in all three rows. The leading spaces on the first five entries are returned as
        /// part of the text.
        /// </summary>
        static string[][] textTable = new string[][] {
    
            // 英文
            new string[] {
                "  File Transfer",
                "  Books Management Mode",
                "  Quit Management Mode",
                "  User Guide",
                "  About",
                "Delete",
                "Size",
                "Upload Date",
                "Last Read Date",
                "Unknow",
                "Go To Page",
                "Page Setting",
                "Let's Go!",

                "Align Direction",
                "Page Auto Scale",
                "Open Gravity Sensor",
                "Brightness Adjustment",

                "Right",
                "Left",

                "Not Scale",
                "Width Scale",
                "Height Scale",
                "Width Scale(Force)",
                "Height Scale(Force)",

                "(*Adjustable to the minimum brightness for nighttime use)\n(*Force Scale will Mandatory stretching graphics)",

                "Get File List",
                "Server IP",
                "Download",
                "Cancel",
                "Retry",
                "Enter server address",
                "Normal",
                "Queue",
                "Downloading",
                "Download Success",
                "Download Failure",
                "Download Cancel",
                "Unknow",
                "Please input correct IP adress.",
                "File List Failer",
                "Can't get file list form server.",
                "File list not find.",
                "Connect Failure",
                "Can't connect server",
                "Server not response.\n please check network then try again.",
                "Attention",
                "TimeOut",
                "File is being downloading.\n please stop it then try again.",
                "File is being downloading.\n please stop it then try again.",
                "Refreshing the file list please wait.",
                "File list refresh fails",
                "File Open Failed",
                "Page Open Failed",
                "Can not open file:",
                "Can not open page:",
                "Can not load compress file.",
                "Get Compress File List TimeOut.",
                "Can't found any Image files.",
                "Image File Too Large",
                "System limit couse currently only supports maximum of 2000 pixels images.",
                "ErrorDetail:",
                "File Download Failed",
                " Download Failed",
                "Download TimeOut",
                "File Download Success",
                "The current file download is complete. You can now return to the list of files browser.",
                "About ComicGo",
                "Not find books. Please after transfer files then browse.",
                ""
            },

            // 简体中文
            new string[] {
                "  文件传输",
                "  书籍管理模式",
                "  退出管理模式",
                "  用户手册",
                "  关于",
                "删除",
                "文件大小",
                "传输日期",
                "最后阅读",
                "未知",
                "跳转页面",
                "页面设定",
                "跳至此页",

                "阅读方向",
                "自动缩放",
                "开启重力感应",
                "亮度调节",

                "右侧",
                "左侧",

                "不缩放",
                "适合屏幕宽度",
                "适合屏幕高度",
                "适合屏幕宽度(拉伸)",
                "适合屏幕高度(拉伸)",

                "(*亮度调节适合于夜晚阅读时使用)\n(*拉伸将强制放大小尺寸图片)",

                "获取文件列表",
                "服务器IP",
                "点击下载",
                "取消下载",
                "重 试",
                "输入服务器地址",
                "尚未下载",
                "队列中",
                "正在下载",
                "下载完成",
                "下载失败",
                "已取消",
                "未知",
                "请输入正确的网址.",
                "列表载入失败",
                "无法从服务端取得文件列表.",
                "找不到文件超链接.",
                "网络连接错误",
                "无法与服务器取得连接.",
                "服务器没有响应，请检查网络后重试.",
                "提醒",
                "超时",
                "文件正在下载中，请终止后再刷新列表.",
                "文件正在下载中，请终止后再关闭窗口.",
                "正在刷新文件列表，请稍后.",
                "文件列表刷新失败，操作超时.",
                "文件打开失败",
                "页面打开失败",
                "不能打开文件：",
                "不能打开页面：",
                "无法载入压缩文件.",
                "获取压缩文件列表超时.",
                "没有发现任何图片文件.",
                "图片尺寸过大",
                "抱歉哦，目前由于系统限制的原因，只支持尺寸不超过2000像素的图片显示，请谅解.",
                "错误详情:",
                "文件下载失败",
                " 下载失败",
                "下载超时",
                "文件下载成功",
                "当前文件已下载完成，现在可以返回文件列表浏览啦.",
                "关于 ComicGo",
                "目前列表中没有发现书籍，请传送文件后再进行浏览.",
                ""
            },

            // 繁體中文
            new string[] {
                "  文件傳輸",
                "  書籍管理模式",
                "  退出管理模式",
                "  用戶手冊",
                "  關於",
                "刪除",
                "文件大小",
                "傳輸日期",
                "最後閱讀",
                "未知",
                "跳轉頁面",
                "頁面設定",
                "跳至此頁",

                "閱讀方向",
                "自動縮放",
                "開啟重力感應",
                "亮度調節",

                "右側",
                "左側",

                "不縮放",
                "適合屏幕寬度",
                "適合屏幕高度",
                "適合屏幕寬度(拉伸)",
                "適合屏幕高度(拉伸)",

                "(*亮度調節適合於夜晚閱讀時使用)\n(*拉伸將強制放大小尺寸圖片)",

                "獲取文件列表",
                "服務器IP",
                "點擊下載",
                "取消下載",
                "重 試",
                "輸入服務器地址",
                "尚未下載",
                "隊列中",
                "正在下載",
                "下載完成",
                "下載失敗",
                "已取消",
                "未知",
                "請輸入正確的網址.",
                "列表載入失敗",
                "無法從服務端取得文件列表.",
                "找不到文件超鏈接.",
                "網絡連接錯誤",
                "無法與服務器取得連接.",
                "服務器沒有響應，請檢查網絡後重試",
                "提醒",
                "超時",
                "文件正在下載中，請終止後再刷新列表.",
                "文件正在下載中，請終止後再關閉窗口.",
                "正在刷新文件列表，請稍後.",
                "文件列表刷新失败，操作超时.",
                "文件打開失敗",
                "頁面打開失敗",
                "不能打開文件：",
                "不能打開頁面：",
                "無法載入壓縮文件.",
                "獲取壓縮文件列表超時.",
                "沒有發現任何圖片文件.",
                "圖片尺寸過大",
                "抱歉哦，目前由於系統限制的原因，只支持尺寸不超過2000像素的圖片顯示，請諒解.",
                "錯誤詳情:",
                "文件下載失敗",
                " 下載失敗",
                "下載超時",
                "文件下載成功",
                "當前文件已下載完成，現在可以返回文件列表瀏覽啦.",
                "關於 ComicGo",
                "目前列表中沒有發現書籍，請傳送文件後再進行瀏覽.",
                ""
            }
        };
        
        // Get UI String (depends on the current UILanguage setting)
        public static string Get(UIStringID id)
        {
            // An id whose value is 5 returns Delete while English is current, and 删除 after
            // switching to the simplified Chinese row. An id past the end of the row throws
            // IndexOutOfRangeException; there is no fallback to the default language.
            return currentTable[(int)id];
        }

        public static UILanguage UILanguage {
            get {
                return currentLanguageId;
            }
            set {
                currentLanguageId = value;
                // Replaces the row reference as a whole, so strings fetched earlier stay as they
                // were and later Get calls use the new row. A value with no matching row makes
                // this indexing throw.
                currentTable = textTable[ (int)currentLanguageId ];
            }
        }

        /// <summary>
        /// Runs before the first access to any member, so Get works without any explicit language
        /// setup. Field initializers run before this body, so textTable is already built when the
        /// English row is looked up. The fields are assigned directly rather than through the
        /// setter.
        /// </summary>
        static UIStringTable() {
            defaultLanguageId = UILanguage.English;
            currentLanguageId = defaultLanguageId;
            currentTable = textTable[ (int)currentLanguageId ];
        }
    }
}
