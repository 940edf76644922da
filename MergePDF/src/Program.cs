/*
 * Command-line tool that merges the PDFs matching a wildcard path into one document, optionally
 * watermarks and encrypts it, then writes it to a destination file. Main parses flag/value pairs,
 * lists the source files, and takes default bookmark titles from the file names, which a titles
 * file can override line by line. The result is passed as an in-memory byte array through
 * MergePdfs, then AddWatermark, then EncryptPdf, with each step rebuilding the PDF from the
 * previous step's bytes. Encryption runs last, so the watermark step reads the unencrypted merge
 * result.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using iTextSharp.text.pdf;
using System.IO;
using System.util;
using iTextSharp.text;

namespace MergePDF
{
    class Program
    {
        /// <summary>
        /// Process exit codes returned by Main; every error path returns one of these instead of
        /// throwing.
        /// </summary>
        private enum ExitCodes
        {
            Success = 0,
            UsageError = 1,
            SrcInvalid = 2,
            Permission = 4,
        }

        /// <summary>
        /// Entry
        /// </summary>
        /// <param name="args">
        /// 5 parameters in total:
        /// #1. -t source Files' Titles
        /// #2. -d destination
        /// #3. -s source files, Combining these files
        /// #4. -w watermark to add
        /// #5. -p password to encrypt the result.
        /// </param>
        static int Main(string[] args)
        {
            // Initialise input parameters.
            string waterMark = string.Empty;
            string destPath = string.Empty;
            string srcPaths = string.Empty;
            string titlePath = string.Empty;
            string password = string.Empty;

            // Read input parameters
            for (int i = 0; i < args.Length; ++i)
            {
                // Error input: a value must follow a flag.
                if (i >= args.Length - 1)
                {
                    // A flag in the last position has no value, e.g. "-s a.pdf -d" fails when i
                    // reaches 2; this is the only parse error that stops the program.
                    OutputUsage();

                    return (int)ExitCodes.UsageError;
                }

                // The post-increment consumes the flag, so each pass reads one flag/value pair and
                // the loop's ++i moves on to the next flag.
                String flag = args[i++];
                String value = args[i];
                switch (flag)
                {
                    case "-s":
                        srcPaths = value;
                        break;
                    case "-d":
                        destPath = value;
                        break;
                    case "-w":
                        waterMark = value;
                        break;
                    case "-t":
                        titlePath = value;
                        break;
                    case "-p":
                        password = value;
                        break;
                    default:
                        // An unknown flag prints usage, but its value is still consumed and
                        // parsing carries on.
                        OutputUsage();
                        break;
                }
            }

            string dir = @".";
            // Only a backslash splits folder from pattern: "c:\abc\*.pdf" gives dir "c:\abc" and
            // pattern "*.pdf"; with no backslash, dir stays "." and the whole argument becomes the
            // pattern.
            int posOfSlash = srcPaths.LastIndexOf('\\');
            if (posOfSlash >= 0)
            {
                dir = srcPaths.Substring(0, posOfSlash);
            }

            string pattern = srcPaths.Substring(posOfSlash + 1);
            if (!Directory.Exists(dir))
            {
                Console.WriteLine("Invalid input directory.");
                return (int)ExitCodes.SrcInvalid;
            }

            String[] srcNames = Directory.GetFiles(dir, pattern);
            if (srcNames.Length == 0)
            {
                Console.WriteLine("No source files to read");
                return (int)ExitCodes.SrcInvalid;
            }

            // Default titles are file names without folder or extension.
            String[] titles = new string[srcNames.Length];
            for (int i = 0; i < titles.Length; i++)
            {
                titles[i] = srcNames[i].Substring(srcNames[i].LastIndexOf('\\') + 1);
                // Drops the last four characters, the length of ".pdf": "c:\abc\report.pdf"
                // becomes "report".
                titles[i] = titles[i].Substring(0, titles[i].Length - 4);
            }

            if (File.Exists(titlePath))
            {
                using (StreamReader sr = new StreamReader(titlePath))
                {
                    // Line i of the titles file replaces title i in source order; if there are
                    // fewer lines, the remaining titles keep their file names, and extra lines are
                    // ignored.
                    for (int i = 0; (!sr.EndOfStream && i < titles.Length); )
                    {
                        titles[i++] = sr.ReadLine();
                    }
                }
            }

            byte[] pdfContent = null;
            if (srcNames.Length > 0)
            {
                pdfContent = MergePdfs(srcNames, titles);
            }

            if (waterMark != string.Empty)
            {
                pdfContent = AddWatermark(pdfContent, waterMark);
            }

            if (password != string.Empty)
            {
                pdfContent = EncryptPdf(pdfContent, password);
            }

            FileStream fs;
            try
            {
                // FileMode.Create overwrites an existing destination; any exception while opening
                // or writing is reported as the Permission exit code.
                fs = new FileStream(destPath, FileMode.Create);
                fs.Write(pdfContent, 0, pdfContent.Length);
                fs.Close();
            }
            catch (Exception e)
            {
                Console.WriteLine(e.Message);
                return (int)ExitCodes.Permission;
            }

            return (int)ExitCodes.Success;
        }

        /// <summary>
        /// Output usage of this console application.
        /// </summary>
        private static void OutputUsage()
        {
            Console.WriteLine("Input Error:");
            Console.WriteLine("Usage: MergePDF -s source -d destination [-t titles] [-w watermark] [-p password]");
            Console.WriteLine("\t source: source files to merge, eg c:\\abc\\*.pdf");
            Console.WriteLine("\t destination: the filename of combined result");
            Console.WriteLine("\t titles: the file stores all titles of each source document.");
            Console.WriteLine("\t watermark: watermark to add, watermark is not added if this parameter left empty");
            Console.WriteLine("\t password: encrypt the result using a password, the result is unencrypted if this parameter left empty");
        }
        
        /// <summary>
        /// Merge PDFs files.
        /// </summary>
        /// <param name="srcNames">the full path to PDF file.</param>
        /// <param name="titles">the titles of each document</param>
        /// <returns>byte array of the result, sufficient to create a new PDF</returns>
        private static byte[] MergePdfs(string[] srcNames, string[] titles)
        {
            // All readers stay open until the document is closed, because PdfCopy reads imported
            // pages from them while writing.
            PdfReader[] pdfReaders = new PdfReader[srcNames.Length];
            for (int i = 0; i < srcNames.Length; ++i)
            {
                pdfReaders[i] = new PdfReader(srcNames[i]);
            }

            var outputStream = new MemoryStream();
            var document = new Document();

            var pdfCopier = new PdfCopy(document, outputStream);
            document.Open();

            List<INullValueDictionary<string, object>> outlines = new List<INullValueDictionary<string, object>>();
            // pageOffset counts the pages already copied, so the first page of file index lands at
            // merged page pageOffset + 1.
            int pageOffset = 0;
            for (int index = 0; index < pdfReaders.Length; index++)
            {
                var n = pdfReaders[index].NumberOfPages;
                for (int i = 1; i <= n; i++)
                {
                    pdfCopier.AddPage(pdfCopier.GetImportedPage(pdfReaders[index], i));
                }
                // Turns named destinations into explicit page references, so bookmarks read next
                // point at pages that can be shifted.
                pdfReaders[index].ConsolidateNamedDestinations();

                // Create the outlines (bookmarks)
                var bookmarks = SimpleBookmark.GetBookmark(pdfReaders[index]);
                // Moves the file's own bookmarks forward by pageOffset, e.g. a bookmark to page 2
                // of a file that follows a 3-page file now targets page 5.
                SimpleBookmark.ShiftPageNumbers(bookmarks, pageOffset, null);
                // Each source file gets one top-level outline entry carrying its title, with the
                // file's own bookmarks nested under it as Kids.
                var nextGeneratedOutline = new NullValueDictionary<string, object>();
                nextGeneratedOutline["Title"] = titles[index];
                nextGeneratedOutline["Action"] = "GoTo";
                var pageSize = pdfReaders[index].GetPageSize(1);
                // The destination is the file's first merged page at left 0 and top equal to its
                // height, with zoom 0. InvariantCulture keeps the decimal point a dot, e.g. "4 XYZ
                // 0 792 0".
                nextGeneratedOutline["Page"] = string.Format(System.Globalization.CultureInfo.InvariantCulture, "{0} XYZ 0 {1} 0", pageOffset + 1, pageSize.Height);
                if (bookmarks != null)
                    nextGeneratedOutline["Kids"] = bookmarks;
                outlines.Add(nextGeneratedOutline);

                // Named destinations from this file are copied with the same page offset as its
                // bookmarks.
                pdfCopier.AddNamedDestinations(SimpleNamedDestination.GetNamedDestination(pdfReaders[index], false), pageOffset);

                pageOffset += n;
            }

            // The outline tree must be set before document.Close(), which finishes writing into
            // outputStream.
            pdfCopier.Outlines = outlines;
            document.Close();
            foreach (var sourceReader in pdfReaders)
            {
                sourceReader.Close();
            }

            // Reopens the merged bytes and rewrites them through a stamper after converting remote
            // named-destination actions to local ones.
            var reader = new PdfReader(outputStream.ToArray());
            reader.MakeRemoteNamedDestinationsLocal();

            var finalOutput = new MemoryStream();
            var stamper = new PdfStamper(reader, finalOutput);
            stamper.Close();

            return finalOutput.ToArray();
        }

        /// <summary>
        /// Adding diagonal watermark to each page of input document.
        /// </summary>
        /// <param name="pdfContent">document content</param>
        /// <param name="waterMark">watermark</param>
        /// <returns>the return document stream</returns>
        private static byte[] AddWatermark(byte[] pdfContent, string waterMark)
        {
            var reader = new PdfReader(pdfContent);
            var outputStream = new MemoryStream();
            var stamper = new PdfStamper(reader, outputStream);

            // Pages are numbered from 1, and each page is stamped separately using its own size
            // with rotation applied.
            for (int pageNumber = 1; pageNumber <= reader.NumberOfPages; pageNumber++)
            {
                var pageSize = reader.GetPageSizeWithRotation(pageNumber);
                // Over-content draws above the existing page content, so the watermark is not
                // hidden by page images.
                var pdfPageContent = stamper.GetOverContent(pageNumber);
                var font = BaseFont.CreateFont(BaseFont.HELVETICA_BOLD, Encoding.ASCII.EncodingName, false);

                pdfPageContent.SetFontAndSize(font, 40);
                // Fills the text with light gray at 40-point Helvetica Bold.
                pdfPageContent.SetRgbColorFill(200, 200, 200);
                pdfPageContent.BeginText();

                // Tilts the text along the page diagonal: a 612 x 792 page gives atan2(792, 612) ≈
                // 52.3 degrees, centred at (306, 396).
                var theta = (float)GetHypotenuseAngleInDegreesFrom(pageSize.Height, pageSize.Width);
                pdfPageContent.ShowTextAligned(Element.ALIGN_CENTER, waterMark, pageSize.Width / 2, pageSize.Height / 2, theta);
                pdfPageContent.EndText();
            }

            // Flattening turns form fields into plain page content in the watermarked output.
            stamper.FormFlattening = true;
            stamper.Close();
            return outputStream.ToArray();
        }

        /// <summary>
        /// Computes θ where tan θ = Opposite / Adjacent.
        /// </summary>
        /// <param name="opposite">The height.</param>
        /// <param name="adjacent">The width.</param>
        /// <returns>The angle in degrees.</returns>
        private static double GetHypotenuseAngleInDegreesFrom(double opposite, double adjacent)
        {
            // Atan2 takes both sides, so a zero width gives 90 degrees instead of dividing by
            // zero.
            var radians = Math.Atan2(opposite, adjacent);
            var degrees = (radians * 180) / Math.PI;
            return degrees;
        }

        /// <summary>
        /// Encrypt the input document stream.
        /// </summary>
        /// <param name="pdfContent">the input content stream</param>
        /// <param name="password">password using utf-8</param>
        /// <returns>encrypted document stream</returns>
        private static byte[] EncryptPdf(byte[] pdfContent, string password)
        {
            // Encrypt PDF
            var pass = Encoding.UTF8.GetBytes(password);
            var reader = new PdfReader(pdfContent);
            var outputStream = new MemoryStream();
            var stamper = new PdfStamper(reader, outputStream);
            // The same bytes serve as user and owner password; only printing is allowed, with AES
            // 128-bit encryption.
            stamper.SetEncryption(pass, pass, PdfWriter.ALLOW_PRINTING, PdfWriter.ENCRYPTION_AES_128);
            stamper.Close();

            // Return result
            return outputStream.ToArray();
        }
    }
}
