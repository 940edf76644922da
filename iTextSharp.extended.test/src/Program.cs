/*
 * Copies a fixed input PDF into a new output PDF page by page, passing each page of the reader
 * through PdfContentToGrayscaleConverter before importing it. Each output page takes the source
 * page's size with rotation applied, and pages rotated by 90 or 270 degrees are drawn through a
 * turning matrix.
 */
namespace iTextSharp.extended.test
{
    using System;
    using System.IO;
    using text;
    using text.pdf;
    using text.pdf.converter;

    public class Program
    {
        static void Main(string[] args)
        {
            var src = @"F:\pdf-test\pdf-in.pdf";
            var dest = @"F:\pdf-test\pdf-out.pdf";

            var converter = new PdfContentToGrayscaleConverter();

            var reader = new PdfReader(src);
            using (var outputStream = new FileStream(dest, FileMode.Create, FileAccess.Write, FileShare.ReadWrite))
            {
                var document = new Document(reader.GetPageSizeWithRotation(1));
                var writer = PdfWriter.GetInstance(document, outputStream);
                document.Open();

                var cb = writer.DirectContent;
                var total = reader.NumberOfPages;
                for (var page = 1; page <= total; page++)
                {
                    var pageSize = reader.GetPageSizeWithRotation(page);
                    document.SetPageSize(pageSize);
                    // SetPageSize must come before NewPage, because the new size only applies to
                    // the next page that NewPage starts.
                    document.NewPage();
                    // The converter works on the reader's page before GetImportedPage, so the
                    // import is taken after conversion.
                    converter.Convert(reader, page);

                    var importedPage = writer.GetImportedPage(reader, page);
                    var isRotated = pageSize.Rotation == 90 || pageSize.Rotation == 270;
                    if (isRotated)
                    {
                        // The matrix maps (x, y) to (y, height - x), turning the page by 90
                        // degrees. For example, the origin lands at (0, height), which keeps the
                        // content inside the page.
                        cb.AddTemplate(importedPage, 0, -1, 1, 0, 0, pageSize.Height);
                    }
                    else
                    {
                        cb.AddTemplate(importedPage, 1, 0, 0, 1, 0, 0);
                    }
                }
                document.Close();
                document.Dispose();
                writer.Close();
                writer.Dispose();
                reader.Close();
                reader.Dispose();
            }
            // Waits for Enter so the console stays open.
            Console.ReadLine();
        }
    }
}
