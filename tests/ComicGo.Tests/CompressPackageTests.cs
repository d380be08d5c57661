/*
 * Builds one archive of each of four types holding images, a text file and nested folders, then
 * checks that CompressPackage lists only the images and hands back an entry's bytes.
 */
using System.IO;
using System.Linq;
using Xunit;

namespace ComicGo.Tests
{
	public class CompressPackageTests
	{
		[Theory]
		[InlineData(".zip")]
		[InlineData(".epub")]
		[InlineData(".rar")]
		[InlineData(".7z")]
		public void ListsOnlyImagesInNumberOrderAndExtractsThem(string extension)
		{
			App.Reset();
			Directory.CreateDirectory(GlobalSetting.CachePath);
			byte[] ten = Books.Png(10, 20);
			string path = Books.Write(App.Path("Document/book" + extension),
				("10.png", ten), ("2.jpg", Books.Png()), ("notes.txt", new byte[] { 1 }), ("1.gif", Books.Png()),
				("b/1.png", Books.Png()), ("x.png", Books.Png()), ("a/10.png", Books.Png()), ("a/2.png", Books.Png()));
			var package = new CompressPackage(path, GlobalSetting.CachePath);
			// A second book opened on the same cache folder must leave the first package's list
			// unchanged.
			new CompressPackage(Books.Write(App.Path("Document/other" + extension), ("1.png", Books.Png())), GlobalSetting.CachePath);
			// Root entries come first in number order with the non-numeric x.png after them, then
			// folder a before folder b; notes.txt is left out.
			Assert.Equal(new[] { "1.gif", "2.jpg", "10.png", "x.png", "a/2.png", "a/10.png", "b/1.png" }, package.FileList().ToArray());
			Assert.Equal(ten, package.UncompressFile("10.png"));
			// A name not in the archive gives an empty result, not an exception.
			Assert.Empty(package.UncompressFile("missing.png"));
		}
	}
}
