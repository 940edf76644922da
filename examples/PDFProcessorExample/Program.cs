using System;
using System.IO;
using Obdano.Common;

// Uses etiPDFProcessor as a COM client would: repairs a PDF, turns an image into a one-page PDF,
// and prints the status after each call. The engine needs full paths for images.
// Usage: PDFProcessorExample damaged.pdf repaired.pdf image.png image.pdf
class Program
{
    static void Main(string[] args)
    {
        _etiPDFProcessor processor = new etiPDFProcessor();

        processor.RepairPDF(Path.GetFullPath(args[0]), Path.GetFullPath(args[1]));
        Console.WriteLine("RepairPDF: " + processor.GetOperationStatusCode() + " " + processor.GetOperationStatusString());

        processor.Image2PDF(Path.GetFullPath(args[2]), Path.GetFullPath(args[3]));
        Console.WriteLine("Image2PDF: " + processor.GetOperationStatusCode() + " " + processor.GetOperationStatusString());
    }
}
