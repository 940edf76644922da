/*
 * Builds throwaway RSA certificates for the tests: a self-signed CA, or a certificate signed by
 * another TestCert, with an optional CRL URL. Each certificate keeps a link to its issuer, and Pfx
 * follows that link to write the whole chain into a PKCS#12 file. Sign makes SHA-256 RSA
 * signatures with the certificate's own key, so tests can build data that verifies against Cert.
 */
using System;
using System.IO;
using Org.BouncyCastle.Asn1.X509;
using Org.BouncyCastle.Crypto;
using Org.BouncyCastle.Crypto.Generators;
using Org.BouncyCastle.Crypto.Operators;
using Org.BouncyCastle.Math;
using Org.BouncyCastle.Pkcs;
using Org.BouncyCastle.Security;
using Org.BouncyCastle.X509;

namespace Security.Tests
{
    /// <summary>
    /// A certificate and its key that the tests make, and what they do with them.
    /// </summary>
    class TestCert
    {
        static readonly SecureRandom Random = new SecureRandom();
        /// <summary>
        /// Seeded from the clock and incremented before use in Make, so each certificate made
        /// during a run gets a different serial number.
        /// </summary>
        static long serial = DateTime.UtcNow.Ticks;

        public X509Certificate Cert;
        public AsymmetricKeyParameter Key;
        public TestCert Issuer;

        public byte[] Der => Cert.GetEncoded();

        /// <summary>
        /// A certificate for cn, valid from notBefore to notAfter, signed by issuer (itself when
        /// null, then a CA); crlUrl becomes its CRL distribution point.
        /// </summary>
        public static TestCert Make(string cn, TestCert issuer = null, string crlUrl = null, DateTime? notBefore = null, DateTime? notAfter = null)
        {
            var keys = new RsaKeyPairGenerator();
            // Every call generates a new 1024-bit key pair.
            keys.Init(new KeyGenerationParameters(Random, 1024));
            var pair = keys.GenerateKeyPair();
            var generator = new X509V3CertificateGenerator();
            generator.SetSerialNumber(BigInteger.ValueOf(++serial));
            generator.SetSubjectDN(new X509Name("CN=" + cn));
            // A self-signed certificate names itself as issuer. Otherwise the issuer's subject is
            // copied, so chain building can link the two.
            generator.SetIssuerDN(issuer == null ? new X509Name("CN=" + cn) : issuer.Cert.SubjectDN);
            generator.SetNotBefore(notBefore ?? DateTime.UtcNow.AddDays(-1));
            generator.SetNotAfter(notAfter ?? DateTime.UtcNow.AddYears(1));
            generator.SetPublicKey(pair.Public);
            // Marked critical. The CA flag is set only for self-signed certificates, so issued
            // certificates are not CAs.
            generator.AddExtension(X509Extensions.BasicConstraints, true, new BasicConstraints(issuer == null));
            if (crlUrl != null)
            {
                var point = new DistributionPoint(new DistributionPointName(new GeneralNames(new GeneralName(GeneralName.UniformResourceIdentifier, crlUrl))), null, null);
                generator.AddExtension(X509Extensions.CrlDistributionPoints, false, new CrlDistPoint(new[] { point }));
            }
            // A self-signed certificate is signed with its own private key; any other is signed
            // with the issuer's key.
            var signer = new Asn1SignatureFactory("SHA256WITHRSA", issuer == null ? pair.Private : issuer.Key);
            return new TestCert { Cert = generator.Generate(signer), Key = pair.Private, Issuer = issuer };
        }

        public byte[] Sign(byte[] data)
        {
            var signer = SignerUtilities.GetSigner("SHA256WITHRSA");
            signer.Init(true, Key);
            signer.BlockUpdate(data, 0, data.Length);
            return signer.GenerateSignature();
        }

        /// <summary>
        /// A PFX file with this certificate, its key and its issuers, under password.
        /// </summary>
        public string Pfx(string dir, string password)
        {
            var chain = new System.Collections.Generic.List<X509CertificateEntry>();
            // Follows Issuer links from this certificate up to the root, so the chain is leaf
            // first.
            for (var c = this; c != null; c = c.Issuer)
                chain.Add(new X509CertificateEntry(c.Cert));
            var store = new Pkcs12StoreBuilder().Build();
            store.SetKeyEntry("key", new AsymmetricKeyEntry(Key), chain.ToArray());
            // The file is named after the first subject DN value, which is the CN here. Two
            // certificates with the same CN in one folder write the same file.
            var path = Path.Combine(dir, Cert.SubjectDN.GetValueList()[0] + ".pfx");
            using (var stream = File.Create(path))
                store.Save(stream, password.ToCharArray(), Random);
            return path;
        }
    }
}
