/*
 * Exercises the book list and the reader from outside the program. Most tests clear the program's
 * folders with App.Reset, write archives into Document with Books, and run the program on a script
 * of waits, key presses, taps and screen prints. They then check the printed widget trees and the
 * .ini files and cache folders the run leaves behind. The last three tests build ComicFile and
 * BookList objects in this process instead of starting the program.
 */
using System;
using System.IO;
using System.Linq;
using Xunit;

namespace ComicGo.Tests
{
	/// <summary>The book list and the reader.</summary>
	public class BookTests
	{
		/// <summary>
		/// Leaves Document holding only this archive, with pages named 1.png to pageCount.png.
		/// </summary>
		static void Book(string fileName, int pageCount = 3)
		{
			App.Reset();
			Books.Write(App.Path("Document/" + fileName), Books.Pages(pageCount));
		}

		[Fact]
		public void EachArchiveIsListedOnceAndRegistered()
		{
			App.Reset();
			foreach (var name in new[] { "Zip Book.zip", "Rar Book.rar", "Seven.7z", "Epub Book.epub" })
				Books.Write(App.Path("Document/" + name), Books.Pages(2));
			// Index 0 is the first screen print of the run, the list after the three-second wait.
			string screen = App.Screens(App.Run("wait 3000; screen"))[0];
			foreach (var title in new[] { "Zip Book", "Rar Book", "Seven", "Epub Book" })
				Assert.Single(screen.Split('\n'), l => l.Contains("Label title \"" + title + "\""));
			// The test pages are tiny PNGs, so the size rounds to 0.00MB.
			Assert.Contains("Label info \"Size:0.00MB / Upload Date:" + DateTime.Now.ToString("yyyy-MM-dd") + " / Last Read Date:", screen);
			Assert.Contains("NoCover_s.png", screen);
			// Each registered archive gets a SERIAL.ext.ini. Stripping two extensions, first
			// ".ini" and then the archive's, leaves the 22-character serial, which also names the
			// book's cache folder.
			var inis = Directory.GetFiles(App.Path("Document"), "*.ini");
			Assert.Equal(4, inis.Length);
			foreach (var ini in inis) {
				string serial = Path.GetFileNameWithoutExtension(Path.GetFileNameWithoutExtension(ini));
				Assert.Matches("^[A-Z0-9]{22}$", serial);
				Assert.True(Directory.Exists(App.Path("Cache/" + serial)));
			}
		}

		[Fact]
		public void OpeningABookShowsItsFirstPageAndKeepsItsPageList()
		{
			App.Reset();
			// Only the three PNGs count as pages. They must be ordered numerically, 1, 2, 10,
			// where plain string order would put 10.png before 2.png.
			Books.Write(App.Path("Document/book.zip"), ("10.png", Books.Png()), ("2.png", Books.Png()), ("1.png", Books.Png()), ("a.txt", new byte[1]));
			// OpenBook's run prints the list first, so index 1 is the first print made by this
			// script.
			string screen = App.Screens(App.OpenBook("book", "screen"))[1];
			Assert.StartsWith("BookView", screen);
			Assert.Contains("Label page \"(1/3)\"", screen);
			Assert.Contains("Label bookName \"<book>\"", screen);
			string ini = File.ReadAllText(Directory.GetFiles(App.Path("Document"), "*.ini")[0]);
			Assert.Contains("PageCount=3", ini);
			Assert.Contains("[FILELIST]\n1=1.png\n2=2.png\n3=10.png", ini);
			Assert.Single(Directory.GetFiles(App.Path("Cache"), "Cover.png", SearchOption.AllDirectories));
		}

		[Fact]
		public void PagesTurnWithinTheBookAndReopeningResumes()
		{
			Book("book.zip");
			// Left on the first page must stay on (1/3). After the rest of the script the reader
			// is on the last page, which must be saved as LastReadPage and restored on reopening.
			var screens = App.Screens(App.OpenBook("book", "press Left; wait 300; screen; press Right; wait 300; press R; wait 300; press Right; wait 300; screen"));
			Assert.Contains("(1/3)", screens[1]);
			Assert.Contains("(3/3)", screens[2]);
			Assert.Contains("LastReadPage=3", File.ReadAllText(Directory.GetFiles(App.Path("Document"), "*.ini")[0]));
			Assert.Contains("(3/3)", App.Screens(App.OpenBook("book", "screen"))[1]);
		}

		[Fact]
		public void GoToPageJumpsToTheChosenPage()
		{
			Book("book.zip");
			var screens = App.Screens(App.OpenBook("book", "press Circle; wait 500; screen; press Right; press Right; wait 100; screen; tap 476 360; wait 1000; screen; tap 300 20; wait 500; press Circle; wait 500; screen"));
			Assert.Contains("GoToWindow", screens[1]);
			Assert.Contains("Label title \"Go To Page\"", screens[1]);
			// Splitting on "GoToWindow" keeps the text after the window's first line, so this
			// checks the window's own page label rather than the reader's.
			Assert.Contains("Label page \"(1/3)\"", screens[1].Split(new[] { "GoToWindow" }, 0)[1]);
			Assert.Contains("Label page \"(3/3)\"", screens[2].Split(new[] { "GoToWindow" }, 0)[1]);
			Assert.DoesNotContain("GoToWindow", screens[3]);
			Assert.Contains("Label page \"(3/3)\"", screens[3]);
			Assert.DoesNotContain("GoToWindow", screens[4]);
		}

		[Fact]
		public void BackShowsTheListWithTheNewProgress()
		{
			Book("book.zip", 4);
			var screens = App.Screens(App.OpenBook("book", "press Right; wait 300; press Cross; wait 1500; screen; " +
				"tap 400 100; wait 2500; tap 46 503; wait 1500; screen"));
			// Both list prints, the one after Cross and the one after the later taps, must show
			// page 2 of 4, which is progress 0.50.
			foreach (var screen in screens.Skip(1)) {
				Assert.StartsWith("BookList", screen);
				Assert.Contains("Label page \"2/4\"", screen);
				Assert.Contains("progress=0.50", screen);
				Assert.Contains("Last Read Date:" + DateTime.Now.ToString("yyyy-MM-dd"), screen);
			}
			Assert.Contains("Cover.png", screens[2]);
		}

		[Theory]
		[InlineData("no images", "File Open Failed", "Can't found any Image files.")]
		[InlineData("too large", "Image File Too Large", "System limit couse currently only supports maximum of 2000 pixels images.")]
		[InlineData("broken", "File Open Failed", "Can not open file:")]
		public void ABadBookEndsInItsDialogAndTheProgramGoesOn(string book, string title, string desc)
		{
			App.Reset();
			string path = App.Path("Document/" + book + ".zip");
			if (book == "no images") Books.Write(path, ("a.txt", new byte[1]));
			if (book == "too large") Books.Write(path, ("1.png", Books.Png(2100, 10)));
			if (book == "broken") File.WriteAllText(path, "not an archive");
			var screens = App.Screens(App.OpenBook(book, "screen; press Cross; wait 1500; screen"));
			Assert.Contains("Label title \"" + title + "\"", screens[1]);
			// Only the start of the description is matched, since the text after the quote may go
			// on.
			Assert.Contains("Label desc \"" + desc, screens[1]);
			Assert.StartsWith("BookList", screens[2]);
		}

		[Fact]
		public void ANewArchiveGetsASerialAnIniAndACacheAndDeletingRemovesThemAll()
		{
			Book("My Book.cbz.zip");
			var book = new ComicFile("My Book.cbz.zip");
			Assert.Equal("My Book.cbz", book.Name);
			// A new archive is renamed to its serial and keeps only its last extension. Its Name
			// drops only that extension, so "My Book.cbz.zip" gives the Name "My Book.cbz".
			Assert.Matches("^/Application/Document/[A-Z0-9]{22}\\.zip$", book.FileName);
			Assert.False(File.Exists(App.Path("Document/My Book.cbz.zip")));
			Assert.Equal(-1, book.PageCount);
			Assert.True(book.FileSize > 0);
			Assert.True(File.Exists(book.SettingFileName));
			Assert.True(Directory.Exists(book.CacheFolderName));
			Assert.Equal(ComicFile.NoCover, book.Cover);

			book.Delete();
			Assert.False(File.Exists(book.FileName) || File.Exists(book.SettingFileName) || Directory.Exists(book.CacheFolderName));
		}

		[Fact]
		public void ABookMadeFromItsIniHasTheArchivesCacheFolderAndDeletingRemovesIt()
		{
			Book("book.zip");
			var book = new ComicFile("book.zip");
			// Passing the .ini's file name must resolve to the same archive and cache folder as
			// the archive's own name.
			var fromIni = new ComicFile(Path.GetFileName(book.SettingFileName));
			Assert.Equal(book.FileName, fromIni.FileName);
			Assert.Equal(book.CacheFolderName, fromIni.CacheFolderName);
			fromIni.Delete();
			Assert.False(Directory.Exists(book.CacheFolderName));
		}

		[Fact]
		public void TheListTakesRegisteredAndNewBooksOnceAndDropsOrphanedIniFiles()
		{
			Book("old.rar");
			var old = new ComicFile("old.rar");
			Books.Write(App.Path("Document/new.ZIP"), Books.Pages(1));
			File.WriteAllText(App.Path("Document/notes.txt"), "");
			File.WriteAllText(App.Path("Document/gone.zip.ini"), "[INFO]\nName=gone\n");
			// Init must run before ListPath is read. The names are sorted because the list's own
			// order is not checked.
			GlobalSetting.Init();
			var books = new BookList().GetFileList(GlobalSetting.ListPath);
			Assert.Equal(new[] { "new", "old" }, books.Select(b => b.Name).OrderBy(n => n).ToArray());
			Assert.False(File.Exists(App.Path("Document/gone.zip.ini")));
			Assert.True(File.Exists(App.Path("Document/notes.txt")));
		}
	}
}
