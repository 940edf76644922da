using System;
using System.IO;
using iTextSharp.text;
using iTextSharp.text.pdf;

namespace Security.Tests
{
    /// <summary>
    /// Files the tests make: a fresh folder, small PDFs, and a program's Main run in process.
    /// </summary>
    static class TestFiles
    {
        public static string NewFolder()
        {
            var dir = Path.Combine(Path.GetTempPath(), "security-tests", Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(dir);
            return dir;
        }

        /// <summary>
        /// A PDF with one page per entry of texts, each with a red and a blue filled shape and its
        /// text; rotation turns every second page.
        /// </summary>
        public static void MakePdf(string path, int rotation, params string[] texts)
        {
            var document = new Document(PageSize.A4);
            var stream = new FileStream(path, FileMode.Create);
            var writer = PdfWriter.GetInstance(document, stream);
            document.Open();
            for (int i = 0; i < texts.Length; i++)
            {
                document.SetPageSize(i % 2 == 1 && rotation != 0 ? PageSize.A4.Rotate() : PageSize.A4);
                document.NewPage();
                var cb = writer.DirectContent;
                cb.SetRgbColorFill(255, 0, 0);
                cb.Rectangle(100, 500, 100, 100);
                cb.Fill();
                cb.SetRgbColorFill(0, 0, 255);
                cb.Circle(300, 300, 50);
                cb.Fill();
                document.Add(new Paragraph(texts[i]));
            }
            document.Close();
            stream.Close();
        }

        public static string PageText(PdfReader reader, int page)
        {
            return System.Text.Encoding.GetEncoding(1252).GetString(reader.GetPageContent(page));
        }

        /// <summary>
        /// Runs a program's Main in this process, from folder, with stdin closed; gives its exit
        /// code and what it printed.
        /// </summary>
        public static int Run(string assembly, string folder, out string output, params string[] args)
        {
            var oldDir = Environment.CurrentDirectory;
            var oldOut = Console.Out;
            var printed = new StringWriter();
            try
            {
                Environment.CurrentDirectory = folder;
                Console.SetOut(printed);
                Console.SetIn(new StringReader(""));
                var main = System.Reflection.Assembly.Load(assembly).EntryPoint;
                var result = main.Invoke(null, main.GetParameters().Length == 0 ? null : new object[] { args });
                return result == null ? 0 : (int)result;
            }
            finally
            {
                Environment.CurrentDirectory = oldDir;
                Console.SetOut(oldOut);
                output = printed.ToString();
            }
        }
    }
}
