/*
 * End-to-end tests that add an RFC 3161 document timestamp and long-term validation data to a
 * signed PDF through IPdfSignCom. A local TsaCrlServer issues timestamps and CRLs under the shared
 * test CA. Each test runs the operation while the server is up and checks the output PDF's
 * structure and cryptography with iTextSharp and BouncyCastle. It then repeats the call after the
 * server is disposed to show how the lost connection is reported through GetStateMsg.
 */
using System.IO;
using System.Linq;
using iTextSharp.text.pdf;
using NSPdfSignCom;
using Org.BouncyCastle.Cms;
using Org.BouncyCastle.Security;
using Org.BouncyCastle.Tsp;
using Org.BouncyCastle.X509;
using Stubs;
using Xunit;

namespace Security.Tests
{
    public class TimestampLtvTests
    {
        [Fact]
        public void AppendTsaAddsADocumentTimestampOverTheSignedRanges()
        {
            var dir = TestFiles.NewFolder();
            IPdfSignCom com = new PdfSignCom();
            var signed = PdfSignComTests.SignedPdf(dir, com);
            var server = new TsaCrlServer(PdfSignComTests.Ca.Cert, PdfSignComTests.Ca.Key);
            using (server)
            {
                // TsaUrl is static, so it still points at this server after disposal, which is why
                // the second append below fails.
                PdfSignCom.TsaUrl = server.TsaUrl;
                Assert.True(com.PdfAppendTsa(signed, Path.Combine(dir, "stamped.pdf")), com.GetStateMsg());
            }

            var bytes = File.ReadAllBytes(Path.Combine(dir, "stamped.pdf"));
            var fields = new PdfReader(bytes).AcroFields;
            var names = fields.GetSignatureNames();
            Assert.Equal(2, names.Count);
            // The original signature must still verify after the append, and the timestamp becomes
            // the second signature field.
            Assert.True(fields.VerifySignature(names[0]).Verify());
            var stamp = fields.GetSignatureDictionary(names[1]);
            Assert.Equal("/DocTimeStamp", stamp.Get(PdfName.TYPE).ToString());
            Assert.Equal("/ETSI.RFC3161", stamp.Get(PdfName.Subfilter).ToString());
            var token = new TimeStampToken(new CmsSignedData(stamp.GetAsString(PdfName.Contents).GetOriginalBytes()));
            token.Validate(server.TsaCert);
            var range = stamp.GetAsArray(PdfName.Byterange);
            // ByteRange is [offset1 length1 offset2 length2], and offset1 is 0, so the first part
            // is the first length1 bytes. For [0 100 300 50] the signed bytes are 0..99 then
            // 300..349, skipping the Contents value between them.
            var signedBytes = bytes.Take(range.GetAsNumber(1).IntValue).Concat(bytes.Skip(range.GetAsNumber(2).IntValue).Take(range.GetAsNumber(3).IntValue)).ToArray();
            // The token's message imprint must be the SHA-1 digest of exactly those two ranges.
            Assert.Equal(DigestUtilities.CalculateDigest("SHA-1", signedBytes), token.TimeStampInfo.GetMessageImprintDigest());

            Assert.False(com.PdfAppendTsa(signed, Path.Combine(dir, "stamped2.pdf")));
            Assert.Equal(State.STR_ERR_UNCONNTSA, com.GetStateMsg());
        }

        [Fact]
        public void AddLtvStoresCertificatesAndDownloadedCrls()
        {
            var dir = TestFiles.NewFolder();
            IPdfSignCom com = new PdfSignCom();
            using (var server = new TsaCrlServer(PdfSignComTests.Ca.Cert, PdfSignComTests.Ca.Key))
            {
                // The signer's certificate carries the server's CRL URL, so AddLtv has a CRL to
                // download.
                var signer = TestCert.Make("LTV Signer", PdfSignComTests.Ca, server.CrlUrl);
                TestFiles.MakePdf(Path.Combine(dir, "in.pdf"), 0, "ltv");
                var cert = new System.Security.Cryptography.X509Certificates.X509Certificate2(signer.Pfx(dir, "pw"), "pw", System.Security.Cryptography.X509Certificates.X509KeyStorageFlags.Exportable);
                com.PdfSignFileUseItext(Path.Combine(dir, "in.pdf"), Path.Combine(dir, "signed.pdf"), cert, 1, 0, 0, 0, 0, null, null, false);

                com.AddLtv(Path.Combine(dir, "signed.pdf"), Path.Combine(dir, "ltv.pdf"));
                Assert.Equal(State.STR_SUCCEED, com.GetStateMsg());

                var reader = new PdfReader(Path.Combine(dir, "ltv.pdf"));
                var dss = reader.Catalog.GetAsDict(new PdfName("DSS"));
                var certs = dss.GetAsArray(new PdfName("Certs")).ArrayList.Select(o => PdfReader.GetStreamBytes((PrStream)PdfReader.GetPdfObject(o))).ToList();
                Assert.Contains(certs, c => c.SequenceEqual(signer.Der));
                // The first stored CRL must carry the CA's signature, which shows it came from the
                // server.
                var crl = new X509CrlParser().ReadCrl(PdfReader.GetStreamBytes((PrStream)PdfReader.GetPdfObject(dss.GetAsArray(new PdfName("CRLs"))[0])));
                crl.Verify(PdfSignComTests.Ca.Cert.GetPublicKey());
                var name = Assert.Single(reader.AcroFields.GetSignatureNames());
                Assert.True(reader.AcroFields.VerifySignature(name).Verify());
            }

            // This runs after the server is disposed, so the CRL download fails and the state is
            // no longer success.
            com.AddLtv(Path.Combine(dir, "signed.pdf"), Path.Combine(dir, "ltv2.pdf"));
            Assert.NotEqual(State.STR_SUCCEED, com.GetStateMsg());
        }
    }
}
