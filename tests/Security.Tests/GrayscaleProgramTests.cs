/*
 * Checks the grayscale conversion in two ways. The first test runs the converter program as a
 * separate process on a two-page PDF and reads the copy back page by page. The second calls
 * PdfContentToGrayscaleConverter directly on a page that holds one of each colour operator and
 * compares the rewritten content exactly. Both take a fresh folder and sample PDFs from TestFiles.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Text.RegularExpressions;
using iTextSharp.text.pdf;
using iTextSharp.text.pdf.converter;
using Xunit;

namespace Security.Tests
{
    public class GrayscaleProgramTests
    {
        [Fact]
        public void ProgramWritesGrayCopyOfEveryPage()
        {
            var dir = TestFiles.NewFolder();
            TestFiles.MakePdf(Path.Combine(dir, "in.pdf"), 90, "Upright page", "Turned page");

            // As the README starts it: without MONO_IOMAP, Mono takes the program's drive-letter
            // paths as file names in the working folder.
            var program = Process.Start(new ProcessStartInfo("sh", "-c '" +
                @"cp in.pdf ""F:\pdf-test\pdf-in.pdf"" && env -u MONO_IOMAP mono ""$0"" < /dev/null && cp ""F:\pdf-test\pdf-out.pdf"" out.pdf' " +
                Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "iTextSharp.extended.test.exe")) { WorkingDirectory = dir, UseShellExecute = false });

            // The shell script copies the input to the literal drive-letter file name the program
            // reads, and runs the exe passed in as $0 with an empty standard input. It then copies
            // the program's literal output name back to out.pdf. Because the steps are joined with
            // &&, any failing step gives a non-zero exit code.
            program.WaitForExit();
            Assert.Equal(0, program.ExitCode);

            var before = new PdfReader(Path.Combine(dir, "in.pdf"));
            var after = new PdfReader(Path.Combine(dir, "out.pdf"));
            Assert.Equal(before.NumberOfPages, after.NumberOfPages);
            for (int page = 1; page <= before.NumberOfPages; page++)
            {
                // Sizes are compared with rotation applied, so a turned page must keep its
                // orientation in the copy.
                var size = before.GetPageSizeWithRotation(page);
                Assert.Equal(size.Width, after.GetPageSizeWithRotation(page).Width);
                Assert.Equal(size.Height, after.GetPageSizeWithRotation(page).Height);
                // The output page is read as form XObjects, so the text of every XObject stream in
                // its resources is joined before searching. At least one gray fill (g) must be
                // there, no RGB or CMYK operator may remain, and the page's own text must survive.
                var form = after.GetPageN(page).GetAsDict(PdfName.Resources).GetAsDict(PdfName.Xobject);
                var content = "";
                foreach (var key in form.Keys)
                    content += System.Text.Encoding.ASCII.GetString(PdfReader.GetStreamBytes((PrStream)form.GetAsStream(key)));
                Assert.Matches(@"\sg\n", content);
                Assert.DoesNotMatch(@"\s(rg|RG|k|K)\n", content);
                Assert.Contains(page == 1 ? "(Upright page)" : "(Turned page)", content);
            }
        }

        [Fact]
        public void ConverterTurnsCmykAndScnColoursIntoGrays()
        {
            var dir = TestFiles.NewFolder();
            var path = Path.Combine(dir, "colours.pdf");
            TestFiles.MakePdf(path, 0, "x");
            var reader = new PdfReader(path);
            // The replacement content holds CMYK (k, K), RGB (rg) and colour-space operators (cs
            // and CS, with scn, sc and SC), plus a q/Q pair that must pass through unchanged.
            reader.SetPageContent(1, System.Text.Encoding.ASCII.GetBytes(
                "0 0 0 1 k 0 0 0 0 K /DeviceRGB cs 1 0 0 scn q /DeviceCMYK CS 1 0 0 0 SC Q 0 1 0 sc 1 1 1 rg\n"));

            new PdfContentToGrayscaleConverter().Convert(reader, 1);

            var content = TestFiles.PageText(reader, 1).Replace("\n", " ").Trim();
            // The expected grays follow the weights 0.3, 0.59 and 0.11 for red, green and blue.
            // RGB 1 0 0 gives 0.3 and 0 1 0 gives 0.59. CMYK 1 0 0 0 has no red, so it gives 0.59
            // + 0.11 = 0.7. Full black k becomes 0 g, and empty K becomes 1 G.
            Assert.Equal("0 g 1 G /DeviceGray cs 0.3 scn q /DeviceGray CS 0.7 SC Q 0.59 sc 1 g", content);
        }
    }
}
