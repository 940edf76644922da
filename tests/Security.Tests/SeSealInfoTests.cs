/*
 * Drives the static SeSealInfo API against seals and seal signatures built by SESealOPTests,
 * checking each getter, the verification calls and the helpers. Each test first loads data with
 * InitSESeal or InitSESSignature, which replaces the loaded state that later getters and Verify
 * calls read. It ends with FreeSESeal or FreeSESSignature, after which getters throw. Failures
 * come back as uint codes that GetErrInfo turns into text, and copies corrupted by Tampered show
 * how a broken signature is reported.
 */
using System;
using iTextSharp.text.pdf.security;
using Xunit;

namespace Security.Tests
{
    public class SeSealInfoTests
    {
        /// <summary>
        /// Whole seconds since the Unix epoch for a UTC moment, the form SeSealInfo uses for times;
        /// one day after the epoch gives 86400. The uint cast truncates the double from
        /// TotalSeconds.
        /// </summary>
        static uint Seconds(int year, int month, int day, int hour = 0, int minute = 0, int second = 0)
        {
            return (uint)(new DateTime(year, month, day, hour, minute, second, DateTimeKind.Utc) - new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc)).TotalSeconds;
        }

        /// <summary>
        /// Returns a copy of der with the lowest bit of the first byte of text flipped, so 'T'
        /// (0x54) becomes 'U' (0x55) and the length stays the same. ASCII decoding maps every byte
        /// to exactly one char, so the string index is also the byte offset. If text is absent,
        /// IndexOf gives -1 and the indexer throws. The input array is never changed, so it can
        /// still be loaded afterwards.
        /// </summary>
        static byte[] Tampered(byte[] der, string text)
        {
            var copy = (byte[])der.Clone();
            var at = System.Text.Encoding.ASCII.GetString(copy).IndexOf(text, StringComparison.Ordinal);
            copy[at] ^= 1;
            return copy;
        }

        [Fact]
        public void SealGettersGiveItsFields()
        {
            var seal = SESealOPTests.BuildSeal(SESealOPTests.ExtData());
            // InitSESeal returns 0 on success. The getters below take no seal argument because
            // they read the seal loaded here.
            Assert.Equal(0u, SeSealInfo.InitSESeal(seal, (uint)seal.Length));
            Assert.Equal("seal-001", System.Text.Encoding.ASCII.GetString(SeSealInfo.GetSealEsID()));
            Assert.Equal("Test Co seal", System.Text.Encoding.UTF8.GetString(SeSealInfo.GetSealName()));
            Assert.Equal(1u, SeSealInfo.GetSealType());
            uint start = 0, end = 0;
            Assert.Equal(0u, SeSealInfo.GetSealStartTime(ref start));
            Assert.Equal(0u, SeSealInfo.GetSealEndTime(ref end));
            Assert.Equal(Seconds(2024, 3, 6), start);
            Assert.Equal(Seconds(2031, 11, 30, 23, 59, 59), end);
            Assert.Equal(1u, SeSealInfo.GetSealUserCertNum());
            Assert.Equal(SESealOPTests.Signer.Der, SeSealInfo.GetSealUserCert(0));
            Assert.Equal(new byte[] { 1, 2, 3 }, SeSealInfo.GetSealPicData());
            Assert.Equal(40u, SeSealInfo.GetSealPicWidth());
            Assert.Equal(30u, SeSealInfo.GetSealPicHeight());
            Assert.Equal(SESealOPTests.Signer.Der, SeSealInfo.GetSealSignCert());
            Assert.Equal(668u, SeSealInfo.GetSealSignAlg());   // sha256WithRSAEncryption
            Assert.Equal(672u, SeSealInfo.GetSealDigestAlg()); // sha256
            // Only one user certificate is present, so index 1 is past the end, and the call
            // throws instead of returning a code.
            var ex = Assert.Throws<Exception>(() => SeSealInfo.GetSealUserCert(1));
            Assert.Contains("0x0A000005", ex.Message);

            // After freeing, getters throw with the code that GetErrInfo maps to the no-seal text.
            SeSealInfo.FreeSESeal();
            ex = Assert.Throws<Exception>(() => SeSealInfo.GetSealEsID());
            Assert.Contains("0x0A000002", ex.Message);
            Assert.Equal("no seal or seal signature is loaded", SeSealInfo.GetErrInfo(0x0A000002));
        }

        [Fact]
        public void VerifySealChecksIntegrityThenPeriodAndCertificates()
        {
            var userCert = Convert.ToBase64String(SESealOPTests.Signer.Der);
            // The validity period covers the test run, so the period check passes when the second
            // argument is 1.
            var seal = SESealOPTests.BuildSeal(null, "2024-03-06 00:00:00", "2029-03-06 00:00:00");
            SeSealInfo.InitSESeal(seal, (uint)seal.Length);
            // With 0 as the second argument only the seal's signature is checked. With 1 the
            // period and the given base64 user certificate are checked too, so an unrelated base64
            // value makes it fail.
            Assert.Equal(0u, SeSealInfo.VerifySeal(userCert, 0));
            Assert.Equal(0u, SeSealInfo.VerifySESealSignature());
            Assert.Equal(0u, SeSealInfo.VerifySeal(userCert, 1));
            Assert.NotEqual(0u, SeSealInfo.VerifySeal("bm90IGEgY2VydA==", 1));

            var tampered = Tampered(seal, "Test Co seal");
            SeSealInfo.InitSESeal(tampered, (uint)tampered.Length);
            // One flipped bit in the seal name breaks its signature. VerifySeal reports the same
            // code as VerifySESealSignature even when only the integrity check is asked for.
            Assert.Equal(0x0A000006u, SeSealInfo.VerifySeal(userCert, 0));
            Assert.Equal(0x0A000006u, SeSealInfo.VerifySESealSignature());

            var expired = SESealOPTests.BuildSeal(null, "2020-01-01 00:00:00", "2021-01-01 00:00:00");
            SeSealInfo.InitSESeal(expired, (uint)expired.Length);
            // An expired seal still has a valid signature, so it passes with 0 and fails only once
            // the period is checked, returning 1.
            Assert.Equal(0u, SeSealInfo.VerifySeal(userCert, 0));
            Assert.Equal(1u, SeSealInfo.VerifySeal(userCert, 1));
            SeSealInfo.FreeSESeal();
        }

        [Fact]
        public void SealSignatureGettersAndVerification()
        {
            var hash = new byte[] { 5, 6, 7, 8 };
            var signature = SESealOPTests.BuildSignature(SESealOPTests.BuildSeal(null), hash);
            Assert.Equal(0u, SeSealInfo.InitSESSignature(signature, (uint)signature.Length));
            Assert.Equal(4u, SeSealInfo.GetSeSVersion());
            Assert.Equal(Seconds(2024, 3, 5, 10, 20, 30), SeSealInfo.GetSeSTime());
            uint length = 0;
            // Two-call pattern: a null buffer only reports the hash size through length, then a
            // buffer of that size receives the bytes.
            Assert.Equal(0u, SeSealInfo.GetSeSDataHash(null, ref length));
            var read = new byte[length];
            Assert.Equal(0u, SeSealInfo.GetSeSDataHash(read, ref length));
            Assert.Equal(hash, read);
            Assert.Equal(668u, SeSealInfo.GetSeSignAlg());
            Assert.Equal(672u, SeSealInfo.GetSeDigestAlg());
            Assert.Equal(SESealOPTests.Signer.Der, SeSealInfo.GetSeSignCert());
            Assert.Equal(0u, SeSealInfo.VerifySESSignature());

            // Flipping a bit inside the signed page=1 text makes the signature check fail with the
            // same code seen for a tampered seal.
            var tampered = Tampered(signature, "page=1");
            SeSealInfo.InitSESSignature(tampered, (uint)tampered.Length);
            Assert.Equal(0x0A000006u, SeSealInfo.VerifySESSignature());
            SeSealInfo.FreeSESSignature();
        }

        [Fact]
        public void HelpersDigestTellTimeAndReportNoDevice()
        {
            var digest = new byte[64];
            uint length = 64;
            // length goes in as the buffer size, 64, and comes back as the digest size, 32, which
            // the slice below depends on. The expected hex is the standard SHA-256 vector for the
            // ASCII input abc.
            Assert.Equal(0u, SeSealInfo.Digest(672, new byte[] { 97, 98, 99 }, 3, null, 0, digest, ref length));
            Assert.Equal("ba7816bf8f01cfea414140de5dae2223b00361a396177a9cb410ff61f20015ad", BitConverter.ToString(digest, 0, (int)length).Replace("-", "").ToLower());
            uint now = 0;
            Assert.Equal(0u, SeSealInfo.GetGMTime(ref now));
            // Only a lower bound is checked because the current time varies; as a uint, the result
            // can be at most 4294967295 seconds after the epoch.
            Assert.InRange(now, Seconds(2024, 1, 1), uint.MaxValue);
            uint certLength = 0;
            // With no device attached the call returns an error code instead of throwing, and
            // certLength is not read.
            var code = SeSealInfo.GetSignCertFromUKey(null, ref certLength);
            Assert.StartsWith("no UKey device", SeSealInfo.GetErrInfo(code));
        }
    }
}
