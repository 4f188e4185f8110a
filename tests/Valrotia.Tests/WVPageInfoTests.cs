using System;
using System.IO;
using System.Linq;
using System.Text;
using ICSharpCode.SharpZipLib.Zip;
using Xunit;

namespace Valrotia.Tests
{
    /// <summary>
    /// The WVPageInfo console program on a folder of page files, plain and zipped.
    /// </summary>
    public class WVPageInfoTests : IDisposable
    {
        readonly string pages = Path.Combine(Path.GetTempPath(), "wvpages-" + Guid.NewGuid().ToString("N"));

        static string Page(string name, string owner, string description)
        {
            return "<Page PageName=\"" + name + "\" Owner=\"" + owner + "\" Description=\"" + description + "\" LastEditedBy=\"ann\"><Canvas /></Page>";
        }

        /// <summary>
        /// A compressed page: "zip" and then the base64 of a zip archive holding the page.
        /// </summary>
        static string Zipped(string page, string password)
        {
            var archive = new MemoryStream();
            using (var zip = new ZipOutputStream(archive) { Password = password })
            {
                zip.PutNextEntry(new ZipEntry("page.xml"));
                byte[] bytes = Encoding.UTF8.GetBytes(page);
                zip.Write(bytes, 0, bytes.Length);
            }
            return "zip" + Convert.ToBase64String(archive.ToArray());
        }

        static string[] PageInfo(params string[] arguments)
        {
            string exe = Path.Combine(Path.GetDirectoryName(typeof(WVPageInfoTests).Assembly.Location), "WVPageInfo.exe");
            return Command.Run("mono", string.Join(" ", new[] { exe }.Concat(arguments).Select(a => "\"" + a + "\"")))
                .Split(new[] { '\n' }, StringSplitOptions.RemoveEmptyEntries);
        }

        [Fact]
        public void ListsPlainAndZippedPagesAndSkipsUnreadableOnes()
        {
            Directory.CreateDirectory(Path.Combine(pages, "Plant"));
            File.WriteAllText(Path.Combine(pages, "Main.xml"), Page("Main", "ops", "Overview & alarms"));
            // Zipped as the designer saves a page.
            File.WriteAllText(Path.Combine(pages, "Plant", "Pumps.xml"), Valrotia.DataHubWebView.Helpers.ZipHelper.Zip(Page("Pumps", "maint", "Pump house")));
            // Encrypted with another password than the program's: it cannot be read and is left out.
            File.WriteAllText(Path.Combine(pages, "Plant", "Secret.xml"), Zipped(Page("Secret", "x", "y"), "another"));
            File.WriteAllText(Path.Combine(pages, "notes.txt"), Page("Notes", "x", "y"));

            string[] lines = PageInfo(pages).OrderBy(l => l).ToArray();

            Assert.Equal(2, lines.Length);
            Assert.Equal("\t<c:PageConfig Folder=\"\" FileName=\"Main\" PageName=\"Main\" Owner=\"ops\" Description=\"Overview &amp; alarms\" LastEditedBy=\"ann\" LastEditedDateTime=\"\"/>", lines[0].TrimEnd('\r'));
            Assert.Contains("Folder=\"Plant\" FileName=\"Pumps\" PageName=\"Pumps\" Owner=\"maint\" Description=\"Pump house\"", lines[1]);
        }

        [Fact]
        public void EmptyOrMissingFolderListsNothingAndNoFolderAsksForOne()
        {
            Directory.CreateDirectory(pages);
            Assert.Empty(PageInfo(pages));
            Assert.Empty(PageInfo(Path.Combine(pages, "missing")));
            Assert.Equal(new[] { "Page information requires a base directory argument" }, PageInfo().Select(l => l.TrimEnd('\r')));
        }

        public void Dispose()
        {
            if (Directory.Exists(pages))
                Directory.Delete(pages, true);
        }
    }
}
