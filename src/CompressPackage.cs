/*
 * Lists the image entries inside a comic archive and extracts single entries as byte arrays, for
 * zip, rar and epub files, with any other extension handed to SharpCompress's format detection.
 * The constructor only stores the archive path and an optional output directory, and records an
 * error message in err when the path is empty or missing; it does not throw. FileList and
 * UncompressFile both pick a handler from the lowercased file extension, fall back to the generic
 * SharpCompress handler for unknown extensions, and FileList then sorts the names. RAR and generic
 * extraction write the entry to GlobalSetting.CachePath, read it back, and delete the file, while
 * zip extraction reads the entry straight into memory.
 */
using System;
using System.IO;
using System.Collections.Generic;
using System.Text.RegularExpressions;
using SharpCompress.Common;
using SharpCompress.Readers;
using SharpCompress.Archives;
using SharpCompress.Archives.Rar;
using SharpCompress.Archives.Zip;
using ICSharpCode.SharpZipLib.Zip;
using ICSharpCode.SharpZipLib.GZip;

namespace ComicGo
{
	public class CompressPackage
	{
		/* 压缩包文件地址 */
		private string filePath="";
		/* 列表输出文件目录 */
		private string outputDir="";
		/* 出现错误的信息 */
		private string err="";

		/// <summary>
		/// Validation results go only to the console and err, so a caller can hold an instance
		/// whose path is empty or missing; the list and extract methods then fail or return empty
		/// results on their own.
		/// </summary>
		public CompressPackage (string file, string outdir="")
		{
			filePath = file;
			outputDir = outdir;

			// 判断命令行参数是否为空
			if (filePath == string.Empty) {
				// The early return skips the existence check, so an empty path sets only this
				// message.
				err = "压缩文件不能为空！";

				Console.WriteLine ("Usage UnCompress NameOfFile");
				return;
			}

			// 判断文件是否存在
			if (!File.Exists (filePath)) {
				err = "压缩文件不存在！";

				Console.WriteLine ("Cannot find file '{0}'", filePath);
			}
		}

		#region 压缩文件的内容
		/// <summary>
		/// 压缩漫画图片中的信息，文件名
		/// </summary>
		public List<string> FileList()
		{
			// 运行时间计时器
			DateTime now = DateTime.Now;
			// Stays empty for unknown extensions until the generic fallback below replaces it.
			List<string>list = new List<string>();

			// 根据文件扩展名，自动判断文件类型
			string fileExt = Path.GetExtension(filePath).ToLower();
			Console.WriteLine("###fileExt:"+fileExt);

			// 根据后缀显示对应函数，如果后缀找不到，则按压缩文件显示文件列表
			switch (fileExt)
			{
				case ".zip":
					// 显示Zip内文件列表
					list = ZipFileList();
					break;
				case ".rar":
					// 显示rar内文件列表
					list = RarFileList();
					
					break;
				case ".epub":
					// 显示epub内文件列表
					list = ZipFileList();
					break;
				default:
					break;
			}

			// 没有显示表示后缀不为指定扩展名，改用通用压缩包显示
			if (!Regex.IsMatch (fileExt, @"^(.zip|.rar|.epub)$", RegexOptions.IgnoreCase)) {
				Console.WriteLine("To CompressFileList()");
				list = CompressFileList();
			}

			TimeSpan span = DateTime.Now - now;
			Console.WriteLine ("# FileList() use time :" + span.ToString());

			// 图片排序
			list = SortFileList(list);

			return list;
		}


		/// <summary>
		/// 漫画目录里的文件列表
		/// </summary>
		/// <returns>The list.</returns>
		public List <string> CompressFileList()
		{
			Console.WriteLine("FileList()");
			List<string> flist = new List<string>();
			try{
				// ArchiveFactory picks the format from the stream's content, not its name;
				// LeaveStreamOpen is true, so the outer using is what closes the file.
				using (Stream stream = File.OpenRead(filePath))
				using (IArchive archive = ArchiveFactory.Open(stream, new ReaderOptions { LeaveStreamOpen = true })) {
					foreach(var archiveEntry in archive.Entries)  
					{  
						if(!archiveEntry.IsDirectory){
							// 文件名
							string fileName = archiveEntry.Key;
							// 根据文件扩展名判断是否是图片
							if(Regex.IsMatch(Path.GetExtension(fileName),@"^(.jpg|.bmp|.gif|.png)$", RegexOptions.IgnoreCase)){
								flist.Add(fileName);
							}
						}  
					}  
				}
			}catch(Exception ex){
				Console.WriteLine("ERROR: " + ex.Message);
				// Any failure, even partway through the entries, clears the list, so callers get
				// either every image name or none.
				flist.Clear();
			}
			
			return flist;
		}
		
		
		/// <summary>
		/// 压缩文件里的文件列表
		/// </summary>
		/// <returns>The list.</returns>
		public List <string> RarFileList()
		{
			Console.WriteLine("RarFileList()");
			List<string> flist = new List<string>();
			try{
				// Only names whose extension is jpg, bmp, gif or png (any case) are kept; entry
				// keys are returned as stored, including any folder part, and UnRarFile matches
				// against them exactly.
				using (Stream stream = File.OpenRead(filePath))
				using (RarArchive archive = RarArchive.Open(stream)) {
					foreach(var archiveEntry in archive.Entries)
					{
						if(!archiveEntry.IsDirectory){
							// 文件名
							string fileName = archiveEntry.Key;
							// 根据文件扩展名判断是否是图片
							if(Regex.IsMatch(Path.GetExtension(fileName),@"^(.jpg|.bmp|.gif|.png)$", RegexOptions.IgnoreCase)){
								flist.Add(fileName);
							}
						}  
					}  
				}
				GC.Collect(0);
			}catch(Exception ex){
				Console.WriteLine("ERROR: " + ex.Message);
				flist.Clear();
			}
			
			return flist;
		}
		
		public List<string> ZipFileList()
		{
			
			// This is a static SharpZipLib setting, so it affects every later zip operation in the
			// process; UnZipFile sets the same value so names listed here match GetEntry lookups
			// there.
			ZipConstants.DefaultCodePage = 65001;// UTF-8
			
			// Opening the file happens before the try, so a missing or locked file throws to the
			// caller instead of producing an empty list.
			Stream stream = File.OpenRead(filePath);
			ZipInputStream zis = new ZipInputStream(stream);
			ZipEntry ze = zis.GetNextEntry();
			List<string> flist = new List<string>();
			
			try{
				// Reads local entry headers in sequence with GetNextEntry, skipping directories
				// until it returns null at the end of the archive.
				while (ze != null)
				{
					if (ze.IsDirectory) {
						ze = zis.GetNextEntry();
						continue;
					}
					
					// 文件名
					string fileName = ze.Name;
					// 根据文件扩展名判断是否是图片
					if(Regex.IsMatch(Path.GetExtension(fileName),@"^(.jpg|.bmp|.gif|.png)$", RegexOptions.IgnoreCase)){
						flist.Add(fileName);
					}
					
					ze = zis.GetNextEntry();
				}
			}
			catch(Exception ex){
				Console.WriteLine("ERROR: " + ex.Message);
				flist.Clear();
			}
			finally{
				// Runs on both success and failure, closing the zip stream and the underlying
				// file.
				zis.Close();
				zis.Dispose();
				stream.Close();
				stream.Dispose();
				GC.Collect(0);
			}
			
			return flist;
		}
		
		public List <string> ZipFileList2()
		{
			Console.WriteLine("ZipFileList()");
			List<string> flist = new List<string>();
			try{
				// An alternative listing through SharpCompress's ZipArchive that additionally
				// requires a non-negative entry size; FileList does not call it.
				Stream stream = File.OpenRead(filePath);
				ZipArchive archive = ZipArchive.Open(stream);
				Console.WriteLine("ZipArchive.Open()");
				foreach(var archiveEntry in archive.Entries)
				{
					Console.WriteLine("1");
					if(!archiveEntry.IsDirectory && archiveEntry.Size >= 0){
						// 文件名
						string fileName = archiveEntry.Key;
						// 根据文件扩展名判断是否是图片
						if(Regex.IsMatch(Path.GetExtension(fileName),@"^(.jpg|.bmp|.gif|.png)$", RegexOptions.IgnoreCase)){
							flist.Add(fileName);
						}
					}  
				}

				archive.Dispose();
				stream.Close();
				stream.Dispose();
				GC.Collect(0);
			}catch(Exception ex){
				Console.WriteLine("ERROR: " + ex.Message);
				flist.Clear();
			}
			
			return flist;
		}
					
		
		/// <summary>
		/// 图片排序
		/// </summary>
		/// <returns>The file list.</returns>
		public List<string> SortFileList(List<string> list)
		{
			// Orders by directory first, then numeric names ascending ahead of non-numeric ones;
			// for example "a/10.jpg", "b/1.jpg", "a/cover.jpg", "a/2.jpg" become "a/2.jpg",
			// "a/10.jpg", "a/cover.jpg", "b/1.jpg".
			list.Sort((string x, string y) => {
				// 先按所在目录排序
				int dir = string.Compare(Path.GetDirectoryName(x), Path.GetDirectoryName(y));
				if(dir != 0){
					return dir;
				}
				string stx = Path.GetFileNameWithoutExtension(x);
				string sty = Path.GetFileNameWithoutExtension(y);
				// 如果文件名是数字，则按数字排序，并排在其他文件名之前；
				// 否者则按字母排序
				int intx, inty;
				// Names like "010" and "10" both parse to 10 and compare equal, and since
				// List.Sort is not stable their relative order is not fixed.
				bool isNumx = int.TryParse(stx, out intx), isNumy = int.TryParse(sty, out inty);
				if(isNumx && isNumy){
					return intx.CompareTo(inty);
				}else if(isNumx != isNumy){
					return isNumx ? -1 : 1;
				}else{
					// When neither name is numeric the full paths are compared with the
					// culture-sensitive string comparison.
					return x.CompareTo(y);
				}
			});

			return list;
		}		
		#endregion
		
		
		#region 漫画解压缩
		
		/// <summary>
		/// 自动判断压缩文件格式,遍历文件列表,获得缓冲数据
		/// CompressPackage.UncompressFile(漫画压缩文件,文件名)
		/// </summary>
		/// <param name="filename">Filename.</param>
		/// <param name="newFilename">New filename.</param>
		public byte[] UncompressFile(string filename, string newFilename=""){
			// 运行时间计时器
			DateTime now = DateTime.Now;
			
			// An empty array, not null, is what callers receive when the extension is handled but
			// the entry is not found.
			byte[] buffer = new byte[0];

			// 根据文件扩展名，自动判断文件类型
			string fileExt = Path.GetExtension(filePath).ToLower();
			Console.WriteLine("fileExt:"+fileExt);
			
			// 根据后缀调用对应函数，如果后缀找不到，则按通用压缩文件解压
			switch (fileExt)
			{
				case ".zip":
					// 解压Zip内文件
					buffer = UnZipFile(filename, newFilename);
					break;
				case ".rar":
					// 解压rar内文件
					buffer = UnRarFile(filename, newFilename);
					break;
				case ".epub":
					// 解压epub内文件
					buffer = UnZipFile(filename, newFilename);
					break;
				default:
					break;
			}
			
			// 后缀不为指定扩展名，改用通用压缩包解压
			if (!Regex.IsMatch (fileExt, @"^(.zip|.rar|.epub)$", RegexOptions.IgnoreCase)) {
				// As in FileList, any extension other than zip, rar or epub goes through format
				// detection by content.
				Console.WriteLine("Un CompressFile()");
				buffer = UnCompress(filename, newFilename);
			}
			
			TimeSpan span = DateTime.Now - now;
			Console.WriteLine ("# FileList() use time :" + span.ToString());
			
			return buffer;
		}
		
		/// <summary>
		/// 解压Rar漫画压缩包内文件
		/// CompressPackage.UnRarFile(漫画压缩文件,文件名)
		/// </summary>
		/// <param name="filename">文件名</param>
		/// <param name="newFilename">该printid存储到的文件名</param>
		/// 
		public byte[] UnRarFile(string filename, string newFilename=""){
			// Entries are matched by exact, case-sensitive key equality with filename, so the name
			// must be passed exactly as RarFileList returned it.
			using (Stream stream = File.OpenRead(filePath))
			using (RarArchive archive = RarArchive.Open(stream)) {
				foreach(var archiveEntry in archive.Entries)
				{
					if(!archiveEntry.IsDirectory){
						// 文件名
						string fileName = archiveEntry.Key;
						if( fileName == filename){
							try{
								Console.WriteLine("@@streamSize:"+archiveEntry.Size);
								// Only the file-name part is kept and it is appended without a
								// separator, so CachePath must end with one; two entries with the
								// same name in different folders share this path, which Overwrite
								// allows.
								string path = GlobalSetting.CachePath + Path.GetFileName(filename);
								// 文件将写入至缓存目录下
								archiveEntry.WriteToFile(path, new ExtractionOptions { Overwrite = true }); 
								byte[] buffer = File.ReadAllBytes(path);
								// 读取完毕后从硬盘中删除该文件
								if (File.Exists(path)) {
									File.Delete(path);
								}
								
								Console.WriteLine("return buffer!");
								return buffer;
							} catch (Exception ex) {
								Console.WriteLine("UnRarFile() Err:"+ex.Message);
								// Errors while extracting or reading the matched entry become
								// FileLoadException; errors from opening the archive itself
								// propagate unchanged.
								throw new FileLoadException ("Can't load Rar compress file.\n" + ex.Message);
							}
						}
					}  
				}
			}
			
			// Reached when no file entry has that key.
			return new byte[0];
		}
		
		/// <summary>
		/// 解压Rar漫画压缩包内文件
		/// CompressPackage.UnRarFile(漫画压缩文件,文件名)
		/// </summary>
		/// <param name="filename">文件名</param>
		/// <param name="newFilename">该printid存储到的文件名</param>
		/// 
		public byte[] UnRarFile1(string filename, string newFilename=""){
			Console.WriteLine("RarFileList()");
			try{
				// A forward-only RarReader variant that scans for the RAR header and wraps every
				// error, including open failures, in FileLoadException; UncompressFile does not
				// call it.
				using (Stream stream = File.OpenRead(filePath))
				using (SharpCompress.Readers.Rar.RarReader reader = SharpCompress.Readers.Rar.RarReader.Open(stream, new ReaderOptions { LookForHeader = true, LeaveStreamOpen = false })) {
					while(reader.MoveToNextEntry()){
						var archiveEntry = reader.Entry;
						if(!archiveEntry.IsDirectory){
							// 文件名
							string fileName = archiveEntry.Key;
							if( fileName == filename){
								string path = GlobalSetting.CachePath + Path.GetFileName(filename);
								using (Stream fs = File.Create(path)) {
									// The inner using closes the cache file before ReadAllBytes
									// opens it again.
									reader.WriteEntryTo(fs);
								}
								
								byte[] buffer = File.ReadAllBytes(path);
								// 读取完毕后从硬盘中删除该文件
								if (File.Exists(path)) {
									File.Delete(path);
								}
								
								Console.WriteLine("return buffer!");
								return buffer;
							}
						}  
					}  
				}
				GC.Collect(0);
			}catch(Exception ex){
				Console.WriteLine("UnRarFile1() Err:"+ex.Message);
				throw new FileLoadException ("Can't load Rar compress file.\n" + ex.Message);
			}
			
			return new byte[0];
		}
		
		/// <summary>
		/// 解压漫画压缩包内文件
		/// </summary>
		/// <param name="filename">文件名</param>
		/// <param name="newFilename">文件名存储到的文件名</param>
		public byte[] UnCompress(string filename, string newFilename=""){
			
			// The generic path used for unrecognised extensions; unlike UnRarFile it passes no
			// ExtractionOptions to WriteToFile.
			using (Stream stream = File.OpenRead(filePath))
			using (IArchive archive = ArchiveFactory.Open(stream, new ReaderOptions { LeaveStreamOpen = false })) {
				foreach(var archiveEntry in archive.Entries)  
				{  
					// The size check limits matches to entries reporting a non-negative size.
					if(!archiveEntry.IsDirectory && archiveEntry.Size>=0 && archiveEntry.Key==filename){
						// try catch 用于捕获解压相应文件时的异常
						try{ 
							
							string path = GlobalSetting.CachePath + Path.GetFileName(filename);

							archiveEntry.WriteToFile(path);
							
							byte[] buffer = File.ReadAllBytes(path);
							// 读取完毕后从硬盘中删除该文件
							if (File.Exists(path)) {
								File.Delete(path);
							}
							
							Console.WriteLine("return buffer!");
							return buffer;
						}catch(Exception ex){
							Console.WriteLine(ex.Message);
							throw new FileLoadException ("Can't load compress file.\n" + ex.Message);
						}
					}  
				}  
			}
			
			return new byte[0];
			
		}

		/// <summary>
		/// 解压Zip漫画压缩包内文件
		/// </summary>
		/// <param name="filename">文件名</param>
		/// <param name="newFilename">文件名存储到的文件名</param>
		public byte[] UnZipFile(string filename, string newFilename=""){
			
			ZipConstants.DefaultCodePage = 65001;// UTF-8
			
			Console.WriteLine("UnZipFile: "+filename);
			// Unlike the RAR and generic paths, this reads through the zip's central directory and
			// never touches the cache directory.
			using (ZipFile zipfile = new ZipFile(filePath)) {
				ZipEntry entry = zipfile.GetEntry(filename);
				
				// A missing name or a directory entry falls through to the empty array.
				if(entry != null && entry.IsFile){
					using (Stream strm = zipfile.GetInputStream(entry)) {
						byte[] buffer = ReadStream(strm);
						
						Console.WriteLine("return buffer!");
						return buffer;
					}
				}
			}
			
			return new byte[0];
		}

		private static byte[] ReadStream(Stream input)
		{
			MemoryStream ms = new MemoryStream();
			// The stream is read in 81920-byte chunks until Read returns 0, so entries of any
			// length are collected whole.
			byte[] chunk = new byte[81920];
			int read;
			while ((read = input.Read(chunk, 0, chunk.Length)) > 0) {
				ms.Write(chunk, 0, read);
			}
			// ToArray copies only the bytes written, so the result's length equals the entry's
			// decompressed size.
			return ms.ToArray();
		}

		#endregion
	}
}
