/*
 * Checks signing through PdfSignCom in two ways. One is a single iText call that signs visibly or
 * invisibly; the other is a stepwise flow where separate calls compute the hash, sign it and embed
 * it. Every signed result is checked to be a whole-document PKCS#7 signature by Signer. Every
 * refusal must leave its own State message in the same com instance. Ca, Signer, SignedPdf and
 * Verified are shared with the other test classes.
 */
using System.Drawing;
using System.IO;
using System.Security.Cryptography.X509Certificates;
using iTextSharp.text.pdf;
using NSPdfSignCom;
using Xunit;

namespace Security.Tests
{
    public class PdfSignComTests
    {
        internal static readonly TestCert Ca = TestCert.Make("Test CA");
        /// <summary>
        /// Signer is issued by Ca.
        /// </summary>
        internal static readonly TestCert Signer = TestCert.Make("Test Signer", Ca);

        /// <summary>
        /// Writes a one-page in.pdf into dir, replacing any file there, and signs it invisibly on
        /// page 1 into signed.pdf.
        /// </summary>
        internal static string SignedPdf(string dir, IPdfSignCom com)
        {
            TestFiles.MakePdf(Path.Combine(dir, "in.pdf"), 0, "To sign");
            var cert = new X509Certificate2(Signer.Pfx(dir, "pw"), "pw", X509KeyStorageFlags.Exportable);
            Assert.True(com.PdfSignFileUseItext(Path.Combine(dir, "in.pdf"), Path.Combine(dir, "signed.pdf"), cert, 1, 0, 0, 0, 0, null, null, false), com.GetStateMsg());
            return Path.Combine(dir, "signed.pdf");
        }

        /// <summary>
        /// The one signature of path, checked to verify over the whole document by Signer.
        /// </summary>
        internal static PdfPkcs7 Verified(AcroFields fields, string name)
        {
            // Whole-document coverage is checked first, so a file changed after signing fails here
            // before the cryptographic check.
            Assert.True(fields.SignatureCoversWholeDocument(name));
            var pkcs7 = fields.VerifySignature(name);
            Assert.True(pkcs7.Verify());
            // The signing certificate must be Signer's own, not just any valid one.
            Assert.Equal(Signer.Cert, pkcs7.SigningCertificate);
            return pkcs7;
        }

        static string Image(string dir, string name)
        {
            var path = Path.Combine(dir, name);
            // A blank 60 by 30 PNG, enough to serve as the signature graphic or the logo.
            using (var bitmap = new Bitmap(60, 30))
                bitmap.Save(path, System.Drawing.Imaging.ImageFormat.Png);
            return path;
        }

        [Fact]
        public void SignsVisiblyWithInfoAndInvisibly()
        {
            var dir = TestFiles.NewFolder();
            IPdfSignCom com = new PdfSignCom();
            TestFiles.MakePdf(Path.Combine(dir, "in.pdf"), 0, "one", "two");
            var cert = new X509Certificate2(Signer.Pfx(dir, "pw"), "pw", X509KeyStorageFlags.Exportable);

            // The reason, location and contact set here are held by com and taken up by the next
            // signing call.
            Assert.True(com.PdfSetSigPlusInfo(Path.Combine(dir, "in.pdf"), "Approved", "Cork", "desk@example.org"));
            Assert.True(com.PdfSignFileUseItext(Path.Combine(dir, "in.pdf"), Path.Combine(dir, "visible.pdf"), cert, 2, 100, 200, 260, 280, Image(dir, "graphic.png"), Image(dir, "logo.png"), true));
            Assert.Equal(State.STR_SUCCEED, com.GetStateMsg());

            var fields = new PdfReader(Path.Combine(dir, "visible.pdf")).AcroFields;
            var name = Assert.Single(fields.GetSignatureNames());
            var pkcs7 = Verified(fields, name);
            Assert.Equal("Approved", pkcs7.Reason);
            Assert.Equal("Cork", pkcs7.Location);
            Assert.Equal("desk@example.org", fields.GetSignatureDictionary(name).GetAsString(PdfName.Contactinfo).ToUnicodeString());
            // The field position is the page followed by the rectangle corners as passed: page 2,
            // lower-left 100,200, upper-right 260,280.
            Assert.Equal(new float[] { 2, 100, 200, 260, 280 }, fields.GetFieldPositions(name));

            Assert.True(com.PdfSignFileUseItext(Path.Combine(dir, "in.pdf"), Path.Combine(dir, "invisible.pdf"), cert, 0, 0, 0, 0, 0, null, null, false));
            fields = new PdfReader(Path.Combine(dir, "invisible.pdf")).AcroFields;
            name = Assert.Single(fields.GetSignatureNames());
            // The null reason shows that the info from PdfSetSigPlusInfo did not carry over to
            // this second signature.
            Assert.Null(Verified(fields, name).Reason);
            // For the invisible signature, upper y minus lower y is 0, a rectangle with no height.
            Assert.Equal(0, fields.GetFieldPositions(name)[3] - fields.GetFieldPositions(name)[1]);
        }

        [Fact]
        public void StepwiseFlowGivesAVerifyingSignature()
        {
            var dir = TestFiles.NewFolder();
            IPdfSignCom com = new PdfSignCom();
            var input = Path.Combine(dir, "in.pdf");
            TestFiles.MakePdf(input, 0, "stepwise");

            // The parameters must be set first, because PdfCalcHash prepares the file from them:
            // page 1, rectangle 50,50 to 250,120, and no images.
            Assert.True(com.PdfSetSigParam(input, Signer.Der, 1, 50, 50, 250, 120, null, null));
            Assert.True(com.PdfCalcHash(input, Path.Combine(dir, "prepared.pdf"), out var hash));
            // The hash is 32 bytes, the length of a SHA-256 digest.
            Assert.Equal(32, hash.Length);
            Assert.True(com.PdfGenSig(hash, Signer.Pfx(dir, "pw"), "pw", out var sig));
            // The signature is embedded into the prepared file, not the original, so the bytes
            // that were hashed are the ones it covers.
            Assert.True(com.PdfAddSig(Path.Combine(dir, "prepared.pdf"), Path.Combine(dir, "signed.pdf"), sig), com.GetStateMsg());

            var fields = new PdfReader(Path.Combine(dir, "signed.pdf")).AcroFields;
            Verified(fields, Assert.Single(fields.GetSignatureNames()));
        }

        [Fact]
        public void StateMessageTellsWhatFailed()
        {
            var dir = TestFiles.NewFolder();
            IPdfSignCom com = new PdfSignCom();
            var signed = SignedPdf(dir, com);
            Assert.Equal(State.STR_SUCCEED, com.GetStateMsg());
            var cert = new X509Certificate2(Signer.Pfx(dir, "pw"), "pw", X509KeyStorageFlags.Exportable);
            var input = Path.Combine(dir, "in.pdf");

            // The in.pdf left by SignedPdf has one page, so page 2 is out of range.
            Assert.False(com.PdfSignFileUseItext(input, Path.Combine(dir, "out.pdf"), cert, 2, 10, 10, 50, 50, null, null, true));
            Assert.Equal(State.STR_ERR_PAGENUM, com.GetStateMsg());
            // An upper-right x of 5000 lies past the page width.
            Assert.False(com.PdfSignFileUseItext(input, Path.Combine(dir, "out.pdf"), cert, 1, 10, 10, 5000, 50, null, null, true));
            Assert.Equal(State.STR_ERR_WIDTH, com.GetStateMsg());
            // The output is the existing signed.pdf, which must not be overwritten.
            Assert.False(com.PdfSignFileUseItext(input, signed, cert, 1, 0, 0, 0, 0, null, null, false));
            Assert.Equal(State.STR_ERR_EXIST_FILE, com.GetStateMsg());
            Assert.False(com.PdfSignFileUseItext(Path.Combine(dir, "missing.pdf"), Path.Combine(dir, "out.pdf"), cert, 1, 0, 0, 0, 0, null, null, false));
            Assert.Equal(State.STR_ERR_NOTEXIST_FILE, com.GetStateMsg());
            // The output folder does not exist.
            Assert.False(com.PdfSignFileUseItext(input, Path.Combine(dir, "no", "out.pdf"), cert, 1, 0, 0, 0, 0, null, null, false));
            Assert.Equal(State.STR_ERR_PATHINVALID, com.GetStateMsg());
            // A wrong PFX password gives the same password state as in decryption.
            Assert.False(com.PdfGenSig(new byte[32], Signer.Pfx(dir, "pw"), "wrong", out _));
            Assert.Equal(State.STR_ERR_PSWD, com.GetStateMsg());
        }
    }
}
