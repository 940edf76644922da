/*
 * Round-trips the electronic seal structures through SESealOP. BuildSeal and BuildSignature
 * assemble a seal and a seal signature from their parts with the Create calls, and Signer signs
 * the DER of each to-be-signed part. The tests load the bytes back into a fresh SESealOP and
 * compare every getter with what went in. Loading sets the state the getters read, so a getter
 * called before any load throws. The last test checks the argument guards of the Create calls.
 */
using System;
using Org.BouncyCastle.Asn1;
using iTextSharp.text.pdf.security;
using Xunit;

namespace Security.Tests
{
    public class SESealOPTests
    {
        /// <summary>
        /// OID of SHA-256 with RSA, stored in and read back as the signature algorithm.
        /// </summary>
        internal const string Sha256WithRsa = "1.2.840.113549.1.1.11";
        /// <summary>
        /// A single certificate that both appears in the seal and signs it.
        /// </summary>
        internal static readonly TestCert Signer = TestCert.Make("Seal maker");

        internal static byte[] ExtData()
        {
            // One ExtData entry wrapped in a DER sequence. The readback compares it against a
            // fresh call, so the encoding must come out the same each time.
            return new DerSequence(new ExtData(new DerObjectIdentifier("1.2.3.4"), new DerOctetString(new byte[] { 7, 8 }))).GetEncoded();
        }

        /// <summary>
        /// A seal built and signed through SESealOP, DER encoded.
        /// </summary>
        internal static byte[] BuildSeal(byte[] extData, string validStart = "2024-03-06 00:00:00", string validEnd = "2031-11-30 23:59:59")
        {
            var op = new SESealOP(null, null);
            // The header fields are id, version and vendor id; the readback test expects them back
            // as given.
            var header = op.CreateSES_HeaderStruct("ES", 4, "vendor-1");
            // The dates are given with dashes; the getters return them with slashes.
            var property = op.CreateSES_ESPropertyInfoStruct(1, "Test Co seal", Signer.Der, "2024-03-05 10:20:30", validStart, validEnd);
            var picture = op.CreateSES_ESPictrueInfoStruct("png", new byte[] { 1, 2, 3 }, 40, 30);
            var sealInfo = op.CreateSES_SealInfoStruct(header, "seal-001", property, picture, extData);
            // Signer signs the DER of the seal info, so any change to a field above changes the
            // signature bytes.
            var signInfo = op.CreateSES_SignInfoStruct(Signer.Der, Sha256WithRsa, Signer.Sign(sealInfo.GetDerEncoded()));
            return op.CreateSESeal(sealInfo, signInfo);
        }

        /// <summary>
        /// A seal signature over hash, built through SESealOP, DER encoded.
        /// </summary>
        internal static byte[] BuildSignature(byte[] seal, byte[] hash)
        {
            var op = new SESealOP(null, null);
            var time = new DerBitString(System.Text.Encoding.ASCII.GetBytes("20240305102030Z"));
            // The to-be-signed structure carries the same fields that CreateSES_Signature takes,
            // and Signer signs its DER. GetDerSESeal parses the seal bytes into an object on each
            // call.
            var tbs = op.CreateTBS_SignStruct(4, op.GetDerSESeal(seal), time, hash, "page=1", Signer.Der, Sha256WithRsa);
            return op.CreateSES_Signature(4, op.GetDerSESeal(seal), time, hash, "page=1", Signer.Der, Sha256WithRsa, Signer.Sign(tbs.GetDerEncoded()));
        }

        [Fact]
        public void SealReadsBackEveryField()
        {
            // Runs once with custom data and once with none.
            foreach (var extData in new[] { ExtData(), null })
            {
                var seal = BuildSeal(extData);
                var op = new SESealOP(null, null);
                // The case with no data loads from base64 and the other from DER, so both entry
                // points are covered.
                if (extData == null)
                    op.GetBase64SESeal(Convert.ToBase64String(seal));
                else
                    op.GetDerSESeal(seal);
                Assert.Equal("ES", op.GetSES_HeaderID());
                Assert.Equal(4, op.GetSES_HeaderVersion());
                Assert.Equal("vendor-1", op.GetSES_HeaderVID());
                Assert.Equal("seal-001", op.GetSES_SealesID());
                Assert.Equal(1, op.GetSES_SealType());
                Assert.Equal("Test Co seal", op.GetSES_SealName());
                Assert.Equal(new[] { Convert.ToBase64String(Signer.Der) }, op.GetSES_SealCerts());
                Assert.Equal("2024/03/05 10:20:30", op.GetSES_SealCreateDate());
                Assert.Equal("2024/03/06 00:00:00", op.GetSES_SealValidStart());
                Assert.Equal("2031/11/30 23:59:59", op.GetSES_SealValidEnd());
                // The Date getters parse the same strings into DateTime values.
                Assert.Equal(new DateTime(2024, 3, 6), op.GetSES_SealValidStartDate());
                Assert.Equal(new DateTime(2031, 11, 30, 23, 59, 59), op.GetSES_SealValidEndDate());
                Assert.Equal("png", op.GetSES_SealPictureType());
                Assert.Equal(new byte[] { 1, 2, 3 }, op.GetSES_SealPictureData());
                if (extData == null)
                    Assert.Null(op.GetSES_SealInfo().ExtDatas);
                else
                    Assert.Equal(ExtData(), new DerSequence(op.GetSES_SealCustomData()).GetEncoded());
                Assert.Equal(Signer.Der, op.GetSES_SignCert());
                Assert.Equal(Sha256WithRsa, op.GetSES_SignAlgorithm());
                // The signature is recomputed over the read-back seal info, so this relies on
                // Signer.Sign giving the same bytes for the same input.
                Assert.Equal(Signer.Sign(op.GetSES_SealInfo().GetDerEncoded()), op.GetSES_SignData());
            }
        }

        [Fact]
        public void SignatureReadsBackBareInASetAndAsBase64()
        {
            var seal = BuildSeal(ExtData());
            var hash = new byte[] { 9, 9, 9 };
            var signature = BuildSignature(seal, hash);
            // The same signature, wrapped as the single element of a DER SET.
            var inSet = new DerSet(Asn1Object.FromByteArray(signature)).GetEncoded();
            // Form 0 is bare DER, 1 is the SET-wrapped DER and 2 is base64; every form must read
            // back alike.
            for (int form = 0; form < 3; form++)
            {
                var op = new SESealOP(null, null);
                if (form == 0)
                    op.GetDerSignature(signature);
                else if (form == 1)
                    op.GetDerSignature(inSet);
                else
                    op.GetBase64Signature(Convert.ToBase64String(signature));
                Assert.Equal(4, op.GetSES_SignatureVersion());
                // The embedded seal re-encodes to exactly the bytes BuildSeal returned.
                Assert.Equal(seal, op.GetSES_SignatureSealInfo().GetDerEncoded());
                Assert.Equal("20240305102030Z", System.Text.Encoding.ASCII.GetString(op.GetSES_SignatureTimeInfo()));
                Assert.Equal(hash, op.GetSES_SignatureDataHash());
                Assert.Equal("page=1", op.GetSES_SignaturePropertyInfo());
                Assert.Equal(Signer.Der, op.GetSES_SignatureCert());
                Assert.Equal(Sha256WithRsa, op.GetSES_SignatureAlgorithm());
                // GetToSign rebuilds the to-be-signed structure from the read fields, and Signer's
                // signature over it must equal the stored one.
                Assert.Equal(Signer.Sign(op.GetToSign().GetDerEncoded()), op.GetSES_SignatureData());
            }
        }

        [Fact]
        public void PlainInfoReadsBack()
        {
            var op = new SESealOP(null, null);
            var sealInfo = op.GetDerSESeal(BuildSeal(null)).SES_SealInfo;
            // The plain info is built by hand from a parsed seal info, the certificate octets and
            // the algorithm OID.
            var plain = new SES_PlainInfo(sealInfo, new DerOctetString(Signer.Der), new DerObjectIdentifier(Sha256WithRsa));

            var read = op.GetDerPlainInfo(plain.GetDerEncoded());

            Assert.Equal(sealInfo.GetDerEncoded(), read.SES_SealInfo.GetDerEncoded());
            Assert.Equal(Signer.Der, read.Certificate.GetOctets());
            Assert.Equal(Sha256WithRsa, read.SignatureAlgorithm.Id);
        }

        [Fact]
        public void CreateChecksArgumentsAndGettersNeedALoadedSeal()
        {
            var op = new SESealOP(null, null);
            // Empty strings and zero numbers are refused with ArgumentNullException too, not only
            // nulls.
            Assert.Throws<ArgumentNullException>(() => op.CreateSES_HeaderStruct("", 4, "v"));
            Assert.Throws<ArgumentNullException>(() => op.CreateSES_HeaderStruct("ES", 0, "v"));
            Assert.Throws<ArgumentNullException>(() => op.CreateSES_HeaderStruct("ES", 4, null));
            Assert.Throws<ArgumentNullException>(() => op.CreateSES_ESPropertyInfoStruct(0, "n", Signer.Der, "2024-01-01", "2024-01-01", "2025-01-01"));
            Assert.Throws<ArgumentNullException>(() => op.CreateSES_ESPropertyInfoStruct(1, "n", null, "2024-01-01", "2024-01-01", "2025-01-01"));
            // A start time that does not parse throws Exception itself. Assert.Throws needs the
            // exact type, so a derived type would fail this check.
            Assert.Throws<Exception>(() => op.CreateSES_ESPropertyInfoStruct(1, "n", Signer.Der, "2024-01-01", "soon", "2025-01-01"));
            // Zero picture width.
            Assert.Throws<ArgumentNullException>(() => op.CreateSES_ESPictrueInfoStruct("png", new byte[1], 0, 30));
            Assert.Throws<ArgumentNullException>(() => op.CreateSES_SealInfoStruct(null, "id", null, null, null));
            Assert.Throws<ArgumentNullException>(() => op.CreateSES_SignInfoStruct(Signer.Der, "", new byte[1]));
            Assert.Throws<ArgumentNullException>(() => op.CreateSES_SignatureStruct(4, null, new DerBitString(new byte[1]), new byte[1], "", Signer.Der, Sha256WithRsa, new byte[1]));
            // Getters on an op with nothing loaded throw ArgumentNullException.
            Assert.Throws<ArgumentNullException>(() => op.GetSES_HeaderID());
            Assert.Throws<ArgumentNullException>(() => op.GetSES_SignatureVersion());
            Assert.Throws<ArgumentNullException>(() => op.GetDerSESeal(null));
            var time = new DerUtcTime(new DateTime(2024, 1, 1), 2049);
            // The sequence has the same six kinds of field as the create call, with an empty
            // sequence in the third place, and GetInstance refuses it with ArgumentException.
            Assert.Throws<ArgumentException>(() => SES_ESPropertyInfo.GetInstance(new DerSequence(new DerInteger(1), new DerIA5String("n"), new DerSequence(), time, time, time)));
        }
    }
}
