/*
 * Declares the COM dispatch interface through which callers outside .NET reach PDF signing,
 * encryption, decryption, timestamping and long-term-validation operations. Most calls report
 * success only as a bool. The byte arrays are typed so that one call's output can feed the next:
 * the hash from PdfCalcHash goes into PdfGenSig, and its sig output goes into PdfAddSig.
 */
using System;
using System.Runtime.InteropServices;
using System.Security.Cryptography.X509Certificates;

namespace NSPdfSignCom
{
    /// <summary>
    /// The fixed GUID is the interface's COM identity, and registered clients find it by this
    /// value, so it must not change once deployed.
    /// </summary>
    [Guid("57DA9467-AAD8-4901-AB1F-F7684D5F6834")]
    [ComVisible(true)]
    public interface IPdfSignCom
    {
        /// <summary>
        /// Late-bound COM callers invoke members by these dispatch IDs, so each number must stay
        /// unique and stable; renumbering breaks existing scripts.
        /// </summary>
        [DispId(1)]
        String GetStateMsg();

        [DispId(2)]
        bool PdfSignFileUseItext(String filePath, String filePathOutput,
            X509Certificate2 xcert, int pageNum, int x0, int y0, int x1, int y1, String graphicPath, String logoPath, bool visible);

        [DispId(3)]
        bool PdfSetSigParam(String filePath, byte[] cert, int pageNum, int x0, int y0, int x1, int y1, String graphicPath, String logoPath);

        [DispId(4)]
        bool PdfSetSigPlusInfo(String filePath, String reason, String location, String contact);

        /// <summary>
        /// COM exposes the out parameter as a by-reference byte array.
        /// </summary>
        [DispId(5)]
        bool PdfCalcHash(String filePath, String filePathOutput, out byte[] hash);

        [DispId(6)]
        bool PdfGenSig(byte[] hash, String pfxFilePath, String pfxPswd, out byte[] sig);

        [DispId(7)]
        bool PdfAddSig(String filePath, String filePathOutput, byte[] sig);

        [DispId(8)]
        bool EncryptPdf(String src, String dest, String cerFile, int aesAlg);

        [DispId(9)]
        bool DecryptPdf(String src, String dest, string pfxFile, string pfxPswd);

        [DispId(10)]
        bool PdfAppendTsa(String src, String dest);

        [DispId(11)]
        void AddLtv(String src, String dest);
    }
}
