using System;
using System.Security.Cryptography.X509Certificates;
using NSPdfSignCom;

// Signs a PDF with the certificate and key of a PFX through the signing component, as a COM
// client would, and prints the state message.
// Usage: PdfSignComExample in.pdf signed.pdf signer.pfx password
class Program
{
    static int Main(string[] args)
    {
        IPdfSignCom com = new PdfSignCom();
        var cert = new X509Certificate2(args[2], args[3], X509KeyStorageFlags.Exportable);
        com.PdfSetSigPlusInfo(args[0], "Example signature", "Example", "");
        var ok = com.PdfSignFileUseItext(args[0], args[1], cert, 1, 36, 36, 236, 96, null, null, true);
        Console.WriteLine(com.GetStateMsg());
        return ok ? 0 : 1;
    }
}
