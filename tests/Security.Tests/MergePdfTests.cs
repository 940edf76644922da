/*
 * Runs the MergePDF program through TestFiles.Run on two generated sources and inspects the merged
 * file. Each source has its own bookmark, a named destination on its last page, and in one case a
 * link to another file's destination. The tests check that pages, bookmarks and named destinations
 * are shifted by each source's page offset, and that the remote link becomes an internal jump.
 * They also check that titles come from a titles file, that a watermark and password are applied,
 * and which exit code each failure gives. Directory.GetFiles decides the source order, so expected
 * page numbers are worked out from whichever file came first.
 */
using System.IO;
using System.Linq;
using iTextSharp.text;
using iTextSharp.text.pdf;
using Xunit;

namespace Security.Tests
{
    public class MergePdfTests
    {
        /// <summary>
        /// A PDF of pages pages with a bookmark "Own" to its last page and the named destination
        /// name on it; link adds a link on page 1 to "chapter" of another file.
        /// </summary>
        static void MakeSource(string path, int pages, string name, bool link)
        {
            // The page size is in points; its height of 841.9 reappears in the expected XYZ
            // bookmark destinations.
            var document = new Document(new Rectangle(595.3f, 841.9f));
            var writer = PdfWriter.GetInstance(document, new FileStream(path, FileMode.Create));
            document.Open();
            for (int page = 1; page <= pages; page++)
            {
                document.NewPage();
                document.Add(new Paragraph("Page " + page));
                if (link && page == 1)
                    writer.AddAnnotation(new PdfAnnotation(writer, 50, 50, 150, 150, PdfAction.GotoRemotePage("other.pdf", "chapter", false, false)));
            }
            // Both the named destination and the "Own" bookmark are added after the loop, so they
            // land on the last page. The merge test checks this through offset + Pages.
            writer.DirectContent.LocalDestination(name, new PdfDestination(PdfDestination.FIT));
            new PdfOutline(writer.RootOutline, new PdfDestination(PdfDestination.FIT), "Own");
            document.Close();
        }

        /// <summary>
        /// Builds a.pdf (2 pages, destination intro, with the remote link) and b.pdf (3 pages,
        /// destination chapter) in dir/in. It returns them in whatever order Directory.GetFiles
        /// lists them.
        /// </summary>
        static string[] Sources(string dir)
        {
            Directory.CreateDirectory(Path.Combine(dir, "in"));
            MakeSource(Path.Combine(dir, "in", "a.pdf"), 2, "intro", true);
            MakeSource(Path.Combine(dir, "in", "b.pdf"), 3, "chapter", false);
            return Directory.GetFiles(Path.Combine(dir, "in"), "*.pdf");
        }

        /// <summary>
        /// Gives the page count by file name, matching the counts passed to MakeSource in Sources.
        /// </summary>
        static int Pages(string source)
        {
            return source.EndsWith("a.pdf") ? 2 : 3;
        }

        [Fact]
        public void MergeKeepsPagesBookmarksAndNamedDestinations()
        {
            var dir = TestFiles.NewFolder();
            var sources = Sources(dir);
            var result = Path.Combine(dir, "merged.pdf");

            // A decimal comma in the culture does not reach the bookmark destinations.
            var culture = System.Threading.Thread.CurrentThread.CurrentCulture;
            System.Threading.Thread.CurrentThread.CurrentCulture = new System.Globalization.CultureInfo("de-DE");
            try
            {
                // The source is given as a folder plus a backslash wildcard. Exit code 0 means the
                // merge succeeded.
                Assert.Equal(0, TestFiles.Run("MergePDF", dir, out _, "-s", Path.Combine(dir, "in") + "\\*.pdf", "-d", result));
            }
            finally
            {
                // The culture is restored in finally, so a failed run does not leave the thread on
                // the German culture for later tests.
                System.Threading.Thread.CurrentThread.CurrentCulture = culture;
            }

            var reader = new PdfReader(result);
            // The merged file has 2 + 3 pages.
            Assert.Equal(5, reader.NumberOfPages);
            var outlines = SimpleBookmark.GetBookmark(reader);
            Assert.Equal(2, outlines.Count);
            int offset = 0;
            for (int i = 0; i < 2; i++)
            {
                // The code cuts the title at the last '\', so on Linux the folder stays in it.
                Assert.Equal(sources[i].Substring(0, sources[i].Length - 4), outlines[i]["Title"]);
                // Each source gets a top-level bookmark to the top of its first merged page. If
                // a.pdf comes first, the entries are "1 XYZ 0 841.9 0" and "3 XYZ 0 841.9 0".
                Assert.Equal((offset + 1) + " XYZ 0 841.9 0", outlines[i]["Page"]);
                var own = Assert.Single((System.Collections.Generic.IList<System.util.INullValueDictionary<string, object>>)outlines[i]["Kids"]);
                Assert.Equal("Own", own["Title"]);
                // The source's own bookmark still points at its last page, shifted by offset. With
                // a.pdf first, that gives 2 and then 5.
                Assert.StartsWith((offset + Pages(sources[i])) + " ", (string)own["Page"]);
                offset += Pages(sources[i]);
            }
            // The chapter destination of b.pdf sits on its page 3. That is merged page 3 when
            // b.pdf is first, and page 5 after the two pages of a.pdf.
            var bOffset = sources[0].EndsWith("b.pdf") ? 0 : 2;
            Assert.StartsWith((bOffset + 3) + " ", SimpleNamedDestination.GetNamedDestination(reader, false)["chapter"]);

            // The remote link of a.pdf to "chapter" now jumps inside the merged file.
            var linkPage = sources[0].EndsWith("a.pdf") ? 1 : 4;
            // With a.pdf first, the link is on merged page 1; otherwise it is on page 4, after the
            // three pages of b.pdf. An action of type GoTo with no F (file) entry shows the target
            // file name was dropped.
            var action = reader.GetPageN(linkPage).GetAsArray(PdfName.Annots).GetAsDict(0).GetAsDict(PdfName.A);
            Assert.Equal(PdfName.Goto, action.Get(PdfName.S));
            Assert.Null(action.Get(PdfName.F));
        }

        [Fact]
        public void TitlesFileReplacesTitlesInOrderAndKeepsTheRest()
        {
            var dir = TestFiles.NewFolder();
            var sources = Sources(dir);
            // The titles file has only one line for two sources. The first bookmark takes that
            // line, and the second keeps its default name from the file path.
            File.WriteAllText(Path.Combine(dir, "titles.txt"), "First part\n");

            // The -d and -t names are relative and TestFiles.Run is given dir; the result is read
            // back from dir.
            TestFiles.Run("MergePDF", dir, out _, "-s", Path.Combine(dir, "in") + "\\*.pdf", "-d", "merged.pdf", "-t", "titles.txt");

            var outlines = SimpleBookmark.GetBookmark(new PdfReader(Path.Combine(dir, "merged.pdf")));
            Assert.Equal("First part", outlines[0]["Title"]);
            Assert.Equal(sources[1].Substring(0, sources[1].Length - 4), outlines[1]["Title"]);
        }

        [Fact]
        public void WatermarkOnEveryPageAndPasswordAllowsPrintingOnly()
        {
            var dir = TestFiles.NewFolder();
            Sources(dir);

            TestFiles.Run("MergePDF", dir, out _, "-s", "in\\*.pdf", "-d", "merged.pdf", "-w", "DRAFT", "-p", "secret");

            var bytes = File.ReadAllBytes(Path.Combine(dir, "merged.pdf"));
            // Opening without the password fails, so the file has a user password. With the
            // password, masking the three permission bits must leave printing alone.
            Assert.Throws<BadPasswordException>(() => new PdfReader(bytes));
            var reader = new PdfReader(bytes, System.Text.Encoding.UTF8.GetBytes("secret"));
            Assert.Equal(PdfWriter.ALLOW_PRINTING, reader.Permissions & (PdfWriter.ALLOW_PRINTING | PdfWriter.ALLOW_COPY | PdfWriter.ALLOW_MODIFY_CONTENTS));
            for (int page = 1; page <= reader.NumberOfPages; page++)
                Assert.Contains("(DRAFT)Tj", TestFiles.PageText(reader, page));
        }

        [Fact]
        public void ExitCodesTellWhatWentWrong()
        {
            var dir = TestFiles.NewFolder();
            Sources(dir);

            // A missing value after -d gives exit 1 and the usage text in the captured output.
            Assert.Equal(1, TestFiles.Run("MergePDF", dir, out var usage, "-s", "in\\*.pdf", "-d"));
            Assert.Contains("Usage: MergePDF", usage);
            // A source pattern with no match gives 2, whether the folder is absent or only the
            // extension misses, since Sources makes only PDFs.
            Assert.Equal(2, TestFiles.Run("MergePDF", dir, out _, "-s", "missing\\*.pdf", "-d", "merged.pdf"));
            Assert.Equal(2, TestFiles.Run("MergePDF", dir, out _, "-s", "in\\*.txt", "-d", "merged.pdf"));
            // An output folder that does not exist gives 4.
            Assert.Equal(4, TestFiles.Run("MergePDF", dir, out _, "-s", "in\\*.pdf", "-d", Path.Combine(dir, "no", "merged.pdf")));
        }
    }
}
