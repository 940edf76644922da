/*
 * Exposes PDF repair and image-to-PDF conversion to COM clients, using iTextSharp. Repair opens a
 * PDF with PdfReader and writes it back out through an unmodified PdfStamper. A static variant
 * does the same for a whole folder. The instance methods throw nothing to the caller. Each one
 * stores a code and a message in two shared fields, which the client reads afterwards through the
 * two getters, so the status must be read before the next operation overwrites it.
 */
using System;
using System.Runtime.InteropServices;

using iTextSharp.text;
using iTextSharp.text.pdf;

using System.IO;


namespace Obdano.Common
{
    /// <summary>
    /// COM clients bind to these Guid and DispId values, so changing them breaks clients that are
    /// already registered.
    /// </summary>
    [ComVisible(true)]
    [Guid("6446AEC9-B5BB-4dbe-8D20-95A0DD85BEA9")]
    [InterfaceType(ComInterfaceType.InterfaceIsDual)]
    public interface _etiPDFProcessor
    {
        [DispId(1)]
        void RepairPDF(String invalidFile, String repairedFile);
        [DispId(2)]
        void Image2PDF(String imageFile, String pdfSigImage);
        [DispId(3)]
        int GetOperationStatusCode();
        [DispId(4)]
        String GetOperationStatusString();
    }

    /// <summary>
    /// With ClassInterfaceType.None and this default interface, COM sees only the interface
    /// members, so the static batch method is reachable from .NET alone.
    /// </summary>
    [ComVisible(true)]
    [Guid("C0FF0D59-D60A-4e9e-B79C-7341999226A0")]
    [ProgId("PDFProcessor.etiPDFProcessor")]
    [ClassInterface(ClassInterfaceType.None)]
    [ComDefaultInterface(typeof(_etiPDFProcessor))]
    [System.ComponentModel.TypeDescriptionProvider("PDFProcessor Class")]
    public class etiPDFProcessor : _etiPDFProcessor
    {
        /// <summary>
        /// 0 means success, 1 a repair failure and 2 an image failure. Before any call the code is
        /// 0 and the message is null.
        /// </summary>
        int opStatusCode;
        String opStatusString;

        /// <summary>
        /// Handles top-level files of every extension. Errors are swallowed and nothing is
        /// reported, including a missing source folder.
        /// </summary>
        public static void RepairPDF_iText(String sourceFolderPath, String destFolderPath)
        {
            try
            {
                DirectoryInfo di = new DirectoryInfo(sourceFolderPath);
                foreach (FileInfo fi in di.GetFiles())
                {
                    String sourceFile = fi.FullName;
                    // Example: source C:\in\a.pdf with destination folder C:\out gives
                    // C:\out\a.pdf.
                    String destFile = destFolderPath + "\\" + Path.GetFileName(sourceFile);

                    try
                    {
                        PdfReader reader = new PdfReader(sourceFile);
                        // Both files are released, also when the stamper fails, so the copy below
                        // can replace the destination and the source can be deleted.
                        try
                        {
                            using (FileStream destStream = new FileStream(destFile, FileMode.Create))
                            {
                                PdfStamper stamper = new PdfStamper(reader, destStream);
                                stamper.Close();
                            }
                        }
                        finally
                        {
                            reader.Close();
                        }

                        // Reached only after the stamper has written the destination, so a source
                        // that fails to parse is kept.
                        File.Delete(fi.FullName);
                    }
                    catch (Exception)
                    {
                        try
                        {
                            // Copies the untouched source with overwrite, replacing any partial
                            // output, so the destination folder still receives the file when iText
                            // cannot read it.
                            File.Copy(sourceFile, destFile, true);
                        }
                        catch (Exception)
                        {
                        }
                    }
                }
            }
            catch (Exception)
            {
            }
        }

        public void RepairPDF(String invalidFile, String repairedFile)
        {
            try
            {
                // Each check sets code 1 and returns before any file is opened.
                if (invalidFile == null || repairedFile == null ||
                    invalidFile == String.Empty || repairedFile == String.Empty)
                {
                    opStatusCode = 1;
                    opStatusString = "One of the input file is NULL or Empty";
                    return;
                }

                // Compares only the strings, ignoring case: "A.PDF" and "a.pdf" are rejected, but
                // a relative and an absolute spelling of one file pass.
                if (invalidFile.ToLower().Equals(repairedFile.ToLower()))
                {
                    opStatusCode = 1;
                    opStatusString = "Source File and destination file must be different";
                    return;
                }

                if (!invalidFile.ToLower().EndsWith(".pdf") || !repairedFile.ToLower().EndsWith(".pdf"))
                {
                    opStatusCode = 1;
                    opStatusString = "One of the supplied file is not a pdf file";
                    return;
                }

                // A parse error here, or while stamping, goes to the catch with code 1 and the
                // exception message.
                PdfReader reader = new PdfReader(invalidFile);
                // Both files are released, also when the stamper fails.
                try
                {
                    // FileMode.Create truncates an existing output file.
                    using (FileStream repairedStream = new FileStream(repairedFile, FileMode.Create))
                    {
                        PdfStamper stamper = new PdfStamper(reader, repairedStream);
                        stamper.Close();
                    }
                }
                finally
                {
                    reader.Close();
                }

                // Success sets the code to 0 and clears the message of an earlier failure.
                opStatusCode = 0;
                opStatusString = String.Empty;
            }
            catch (Exception Ex)
            {
                opStatusCode = 1;
                opStatusString = Ex.Message;
            }
        }

        /// <summary>
        /// Only the image's extension is checked; the output name may end in anything.
        /// </summary>
        public void Image2PDF(String imageFile, String pdfSigImage)
        {
            try
            {
                if (imageFile == null || pdfSigImage == null ||
                    imageFile == String.Empty || pdfSigImage == String.Empty)
                {
                    opStatusCode = 1;
                    opStatusString = "One of the input file is NULL or Empty";
                    return;
                }

                String extension = Path.GetExtension(imageFile).ToLower();
                // The extension is lowercased first, so ".JPG" is accepted.
                if (extension == ".jpg" || extension == ".jpeg" || extension == ".gif" || extension == ".png" ||
                    extension == ".tif" || extension == ".tiff" || extension == ".bmp")
                {
                    iTextSharp.text.Image img = iTextSharp.text.Image.GetInstance(imageFile);

                    Single imgTop = img.GetTop(0);
                    Single imgBottom = img.GetBottom(0);

                    // The page takes the image's own bounds with zero margins, so the image fills
                    // the page exactly.
                    Rectangle sizePerfectRect = img.GetRectangle(imgTop, imgBottom);
                    Document doc = new Document(sizePerfectRect, 0, 0, 0, 0);

                    // The output file is released, also when adding the image fails.
                    using (FileStream pdfStream = new FileStream(pdfSigImage, FileMode.Create))
                    {
                        // The writer must be attached before Open, and Open must come before Add;
                        // Close on the document writes the page out.
                        PdfWriter writer = PdfWriter.GetInstance(doc, pdfStream);

                        doc.Open();
                        doc.Add(img);
                        doc.Close();
                        writer.Close();
                    }
                    opStatusCode = 0;
                    opStatusString = String.Empty;
                }
                else
                {
                    // An unsupported format creates no output file.
                    opStatusCode = 2;
                    opStatusString = "Unsupported Signature Image format";
                }
            }
            catch (Exception Ex)
            {
                opStatusCode = 2;
                opStatusString = Ex.Message;
            }
        }

        /// <summary>
        /// Returns the code of the last operation on this instance.
        /// </summary>
        public int GetOperationStatusCode()
        {
            return opStatusCode;
        }

        /// <summary>
        /// Empty after a success, and null if no operation has run.
        /// </summary>
        public String GetOperationStatusString()
        {
            return opStatusString;
        }
    }
}
