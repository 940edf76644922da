/*
 * Checks etiPDFProcessor's repair and image-to-PDF calls against generated files. The repair input
 * is a PDF whose cross-reference table is broken but can be rebuilt, and the locked input is a PDF
 * with only an owner password. Each instance call reports through GetOperationStatusCode and
 * GetOperationStatusString; the tests read these after every call on the same processor. The
 * static folder repair is checked for what it moves, copies and leaves in the source folder.
 */
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Text;
using iTextSharp.text.pdf;
using Obdano.Common;
using Xunit;

namespace Security.Tests
{
    public class PDFProcessorTests
    {
        /// <summary>
        /// A PDF whose cross-reference offsets all point to the wrong place.
        /// </summary>
        static string MakeDamagedPdf(string dir, string name)
        {
            var path = Path.Combine(dir, name);
            TestFiles.MakePdf(path, 0, "Damaged but readable");
            // Code page 28591 maps each byte to one char and back, so the binary streams survive
            // the text round trip unchanged.
            var text = Encoding.GetEncoding(28591).GetString(File.ReadAllBytes(path));
            // Every in-use cross-reference entry (ten-digit offset, generation 00000, flag n) is
            // given offset 3. A reader must then rebuild the table by scanning the file.
            text = System.Text.RegularExpressions.Regex.Replace(text, @"\d{10} 00000 n", "0000000003 00000 n");
            File.WriteAllBytes(path, Encoding.GetEncoding(28591).GetBytes(text));
            return path;
        }

        /// <summary>
        /// A PDF with an owner password only: it reads, but the stamper refuses it.
        /// </summary>
        static string MakeOwnerLockedPdf(string dir, string name)
        {
            var path = Path.Combine(dir, name);
            TestFiles.MakePdf(path + ".plain", 0, "Locked");
            using (var stream = new FileStream(path, FileMode.Create))
                PdfEncryptor.Encrypt(new PdfReader(path + ".plain"), stream, null, Encoding.ASCII.GetBytes("owner"), PdfWriter.ALLOW_PRINTING, PdfWriter.STRENGTH128BITS);
            return path;
        }

        [Fact]
        public void RepairPdfResavesDamagedFile()
        {
            var dir = TestFiles.NewFolder();
            var processor = new etiPDFProcessor();
            var repaired = Path.Combine(dir, "repaired.pdf");
            var damaged = MakeDamagedPdf(dir, "damaged.pdf");
            // This is a precondition: the damaged file really does need a rebuild to open.
            Assert.True(new PdfReader(damaged).IsRebuilt());

            processor.RepairPDF(damaged, repaired);

            Assert.Equal(0, processor.GetOperationStatusCode());
            // Opening with FileShare.None throws if any handle is still open, so this proves
            // RepairPDF has closed its output.
            File.Open(repaired, FileMode.Open, FileAccess.ReadWrite, FileShare.None).Close();
            var reader = new PdfReader(repaired);
            // The resaved file opens without a rebuild and keeps the page text.
            Assert.False(reader.IsRebuilt());
            Assert.Contains("(Damaged but readable)", TestFiles.PageText(reader, 1));
        }

        [Fact]
        public void RepairPdfRefusalsGiveCodeOneAndTheirMessage()
        {
            var dir = TestFiles.NewFolder();
            var processor = new etiPDFProcessor();
            // The refusals are an empty source, a null destination, names that differ only in case
            // (so the comparison ignores case) and a non-PDF extension.
            var cases = new[]
            {
                new[] { "", "out.pdf", "One of the input file is NULL or Empty" },
                new[] { "in.pdf", null, "One of the input file is NULL or Empty" },
                new[] { "Same.PDF", "same.pdf", "Source File and destination file must be different" },
                new[] { "in.txt", "out.pdf", "One of the supplied file is not a pdf file" },
            };
            foreach (var c in cases)
            {
                // The same processor is reused, so each call must overwrite the status left by the
                // call before.
                processor.RepairPDF(c[0], c[1]);
                Assert.Equal(1, processor.GetOperationStatusCode());
                Assert.Equal(c[2], processor.GetOperationStatusString());
            }

            processor.RepairPDF(Path.Combine(dir, "missing.pdf"), Path.Combine(dir, "out.pdf"));
            Assert.Equal(1, processor.GetOperationStatusCode());
            // A missing source also gives code 1, with the file name in the message.
            Assert.Contains("missing.pdf", processor.GetOperationStatusString());

            processor.RepairPDF(MakeOwnerLockedPdf(dir, "locked.pdf"), Path.Combine(dir, "out.pdf"));
            Assert.Equal(1, processor.GetOperationStatusCode());
            // FileMode.Open needs out.pdf to exist in dir, so a refused repair there still leaves
            // the file behind, and it must not be held open.
            File.Open(Path.Combine(dir, "out.pdf"), FileMode.Open, FileAccess.ReadWrite, FileShare.None).Close();
        }

        [Fact]
        public void Image2PdfMakesOnePageTheSizeOfEachImageType()
        {
            var dir = TestFiles.NewFolder();
            // JPEG and TIFF each have two extensions, so both spellings are checked against the
            // same format.
            var formats = new[] { ImageFormat.Jpeg, ImageFormat.Jpeg, ImageFormat.Gif, ImageFormat.Png, ImageFormat.Tiff, ImageFormat.Tiff, ImageFormat.Bmp };
            var extensions = new[] { ".jpg", ".jpeg", ".gif", ".png", ".tif", ".tiff", ".bmp" };
            var processor = new etiPDFProcessor();
            for (int i = 0; i < formats.Length; i++)
            {
                var image = Path.Combine(dir, "seal" + extensions[i]);
                // A width of 40 + i gives each case its own size. For example, i = 4 (.tif) makes
                // a 44 by 30 image and must make a 44 by 30 page.
                using (var bitmap = new Bitmap(40 + i, 30))
                    bitmap.Save(image, formats[i]);
                var pdf = Path.Combine(dir, "seal" + i + ".pdf");

                processor.Image2PDF(image, pdf);

                Assert.Equal(0, processor.GetOperationStatusCode());
                var reader = new PdfReader(pdf);
                Assert.Equal(1, reader.NumberOfPages);
                // The page size equals the pixel size, at one point per pixel.
                Assert.Equal(40 + i, reader.GetPageSize(1).Width);
                Assert.Equal(30, reader.GetPageSize(1).Height);
            }
        }

        [Fact]
        public void Image2PdfRefusesOtherTypesAndMissingImages()
        {
            var dir = TestFiles.NewFolder();
            var processor = new etiPDFProcessor();

            // The .svg file is never created, yet the message is about the format, so the
            // extension check comes before any file access.
            processor.Image2PDF(Path.Combine(dir, "seal.svg"), Path.Combine(dir, "out.pdf"));
            Assert.Equal(2, processor.GetOperationStatusCode());
            Assert.Equal("Unsupported Signature Image format", processor.GetOperationStatusString());

            // A supported extension whose file does not exist gives the same code 2, with the name
            // in the message.
            processor.Image2PDF(Path.Combine(dir, "missing.png"), Path.Combine(dir, "out.pdf"));
            Assert.Equal(2, processor.GetOperationStatusCode());
            Assert.Contains("missing.png", processor.GetOperationStatusString());
        }

        [Fact]
        public void RepairFolderMovesRepairedFilesAndCopiesUnreadableOnes()
        {
            var dir = TestFiles.NewFolder();
            var source = Directory.CreateDirectory(Path.Combine(dir, "in")).FullName;
            var dest = Directory.CreateDirectory(Path.Combine(dir, "out")).FullName;
            // The source folder gets three kinds of file: a damaged but readable PDF, a text file
            // named .pdf, and an owner-locked PDF.
            MakeDamagedPdf(source, "damaged.pdf");
            File.WriteAllText(Path.Combine(source, "notes.pdf"), "not a pdf");
            // The locked file is made in dir and copied in, which keeps its .plain helper out of
            // the source folder.
            var locked = File.ReadAllBytes(MakeOwnerLockedPdf(dir, "locked.pdf"));
            File.WriteAllBytes(Path.Combine(source, "locked.pdf"), locked);

            etiPDFProcessor.RepairPDF_iText(source, dest);

            // Repaired files are moved: they are gone from the source folder and open in dest
            // without a rebuild.
            Assert.False(File.Exists(Path.Combine(source, "damaged.pdf")));
            Assert.False(new PdfReader(Path.Combine(dest, "damaged.pdf")).IsRebuilt());
            // Files that cannot be repaired stay in the source folder and reach dest as exact
            // copies.
            Assert.True(File.Exists(Path.Combine(source, "notes.pdf")));
            Assert.Equal("not a pdf", File.ReadAllText(Path.Combine(dest, "notes.pdf")));
            Assert.Equal(locked, File.ReadAllBytes(Path.Combine(dest, "locked.pdf")));
        }
    }
}
