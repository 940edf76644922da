/*
 * Checks public-key encryption through PdfSignCom. A PDF encrypted for a certificate at 128 and
 * 256 bits must not open without the key, and must come back readable with the matching PFX. Each
 * refused case must leave its own State message. The recipient certificate is the Signer shared
 * from PdfSignComTests.
 */
using System.IO;
using iTextSharp.text.pdf;
using NSPdfSignCom;
using Xunit;

namespace Security.Tests
{
    public class PdfEncryptionTests
    {
        /// <summary>
        /// A second certificate, used to show that a key other than the recipient's is refused.
        /// </summary>
        static readonly TestCert Other = TestCert.Make("Other");

        [Fact]
        public void EncryptForCertificateThenDecryptWithItsPfx()
        {
            var dir = TestFiles.NewFolder();
            IPdfSignCom com = new PdfSignCom();
            TestFiles.MakePdf(Path.Combine(dir, "in.pdf"), 0, "Secret one", "Secret two");
            File.WriteAllBytes(Path.Combine(dir, "signer.cer"), PdfSignComTests.Signer.Der);
            var pfx = PdfSignComTests.Signer.Pfx(dir, "pw");
            foreach (var bits in new[] { 128, 256 })
            {
                var encrypted = Path.Combine(dir, "enc" + bits + ".pdf");
                var decrypted = Path.Combine(dir, "dec" + bits + ".pdf");

                // The state message is passed as the failure text, so a refused call shows why it
                // failed.
                Assert.True(com.EncryptPdf(Path.Combine(dir, "in.pdf"), encrypted, Path.Combine(dir, "signer.cer"), bits), com.GetStateMsg());
                // Any exception is accepted, since reading without the recipient's key only has to
                // fail.
                Assert.ThrowsAny<System.Exception>(() => new PdfReader(encrypted));
                Assert.True(com.DecryptPdf(encrypted, decrypted, pfx, "pw"), com.GetStateMsg());

                var reader = new PdfReader(decrypted);
                Assert.False(reader.IsEncrypted());
                Assert.Contains("(Secret one)", TestFiles.PageText(reader, 1));
                Assert.Contains("(Secret two)", TestFiles.PageText(reader, 2));
            }
        }

        [Fact]
        public void RefusesOtherCertificateWrongPasswordAndUnknownKeyLength()
        {
            var dir = TestFiles.NewFolder();
            IPdfSignCom com = new PdfSignCom();
            TestFiles.MakePdf(Path.Combine(dir, "in.pdf"), 0, "x");
            File.WriteAllBytes(Path.Combine(dir, "signer.cer"), PdfSignComTests.Signer.Der);
            // The result is not asserted; the file only serves as input for the decrypt refusals
            // below.
            com.EncryptPdf(Path.Combine(dir, "in.pdf"), Path.Combine(dir, "enc.pdf"), Path.Combine(dir, "signer.cer"), 128);

            // Each refused call leaves its own State message: a PFX for another certificate, a
            // wrong PFX password, a 64-bit key length, and an input that already holds a
            // signature.
            Assert.False(com.DecryptPdf(Path.Combine(dir, "enc.pdf"), Path.Combine(dir, "dec.pdf"), Other.Pfx(dir, "pw"), "pw"));
            Assert.Equal(State.STR_ERR_UNMATCH_CER, com.GetStateMsg());
            Assert.False(com.DecryptPdf(Path.Combine(dir, "enc.pdf"), Path.Combine(dir, "dec.pdf"), PdfSignComTests.Signer.Pfx(dir, "pw"), "bad"));
            Assert.Equal(State.STR_ERR_PSWD, com.GetStateMsg());
            Assert.False(com.EncryptPdf(Path.Combine(dir, "in.pdf"), Path.Combine(dir, "enc64.pdf"), Path.Combine(dir, "signer.cer"), 64));
            Assert.Equal(State.STR_ERR_SPELL, com.GetStateMsg());
            Assert.False(com.EncryptPdf(PdfSignComTests.SignedPdf(dir, com), Path.Combine(dir, "enc2.pdf"), Path.Combine(dir, "signer.cer"), 128));
            Assert.Equal(State.STR_ERR_SIGNED, com.GetStateMsg());
        }
    }
}
