// Stand-in for the outside servers that PdfSignCom.PdfAppendTsa and AddLtv reach: a small local
// HTTP server on 127.0.0.1 that answers RFC 3161 timestamp requests at /tsa, signed with a TSA
// certificate it makes, and serves at /ca.crl the CRL it issues for the test CA it is given.
// The tests start it on a free port and stop it after; the program in stubs/TsaCrlServer/ runs it
// by itself.
using System;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using Org.BouncyCastle.Asn1.X509;
using Org.BouncyCastle.Crypto;
using Org.BouncyCastle.Crypto.Generators;
using Org.BouncyCastle.Crypto.Operators;
using Org.BouncyCastle.Math;
using Org.BouncyCastle.Security;
using Org.BouncyCastle.Tsp;
using Org.BouncyCastle.Utilities.Collections;
using Org.BouncyCastle.X509;

namespace Stubs
{
    public class TsaCrlServer : IDisposable
    {
        private readonly HttpListener listener = new HttpListener();
        private readonly X509Certificate caCert;
        private readonly AsymmetricKeyParameter caKey;
        private readonly AsymmetricKeyParameter tsaKey;
        private long serial = DateTime.UtcNow.Ticks;

        public readonly string BaseUrl;
        public readonly X509Certificate TsaCert;

        public string TsaUrl => BaseUrl + "tsa";

        public string CrlUrl => BaseUrl + "ca.crl";

        public TsaCrlServer(X509Certificate caCert, AsymmetricKeyParameter caKey)
        {
            this.caCert = caCert;
            this.caKey = caKey;
            var keys = new RsaKeyPairGenerator();
            keys.Init(new KeyGenerationParameters(new SecureRandom(), 1024));
            var pair = keys.GenerateKeyPair();
            tsaKey = pair.Private;
            var generator = new X509V3CertificateGenerator();
            generator.SetSerialNumber(BigInteger.ValueOf(++serial));
            generator.SetSubjectDN(new X509Name("CN=Local TSA"));
            generator.SetIssuerDN(new X509Name("CN=Local TSA"));
            generator.SetNotBefore(DateTime.UtcNow.AddDays(-1));
            generator.SetNotAfter(DateTime.UtcNow.AddYears(1));
            generator.SetPublicKey(pair.Public);
            generator.AddExtension(X509Extensions.ExtendedKeyUsage, true, new ExtendedKeyUsage(KeyPurposeID.id_kp_timeStamping));
            // The TSA certificate is self-signed, whereas a public timestamp service's certificate
            // is issued by a CA.
            TsaCert = generator.Generate(new Asn1SignatureFactory("SHA256WITHRSA", tsaKey));

            var probe = new TcpListener(IPAddress.Loopback, 0);
            probe.Start();
            BaseUrl = "http://127.0.0.1:" + ((IPEndPoint)probe.LocalEndpoint).Port + "/";
            probe.Stop();
            listener.Prefixes.Add(BaseUrl);
            listener.Start();
            new Thread(Serve) { IsBackground = true }.Start();
        }

        private void Serve()
        {
            while (listener.IsListening)
            {
                HttpListenerContext context;
                try
                {
                    context = listener.GetContext();
                }
                catch (Exception)
                {
                    return;
                }
                byte[] answer = null;
                if (context.Request.Url.AbsolutePath == "/tsa")
                {
                    var body = new MemoryStream();
                    context.Request.InputStream.CopyTo(body);
                    answer = Timestamp(new TimeStampRequest(body.ToArray()));
                    context.Response.ContentType = "application/timestamp-reply";
                }
                else if (context.Request.Url.AbsolutePath == "/ca.crl")
                {
                    answer = Crl();
                    context.Response.ContentType = "application/pkix-crl";
                }
                else
                {
                    context.Response.StatusCode = 404;
                }
                if (answer != null)
                    context.Response.OutputStream.Write(answer, 0, answer.Length);
                context.Response.Close();
            }
        }

        private byte[] Timestamp(TimeStampRequest request)
        {
            var tokens = new TimeStampTokenGenerator(tsaKey, TsaCert, TspAlgorithms.Sha256, "1.2.3.4.1");
            tokens.SetCertificates(CollectionUtilities.CreateStore(new[] { TsaCert }));
            var responses = new TimeStampResponseGenerator(tokens, TspAlgorithms.Allowed);
            return responses.Generate(request, BigInteger.ValueOf(Interlocked.Increment(ref serial)), DateTime.UtcNow).GetEncoded();
        }

        private byte[] Crl()
        {
            // Each CRL served lists no revoked certificate, so every certificate checked against
            // it passes; a real CA's CRL lists the serials it has revoked.
            var generator = new X509V2CrlGenerator();
            generator.SetIssuerDN(caCert.SubjectDN);
            generator.SetThisUpdate(DateTime.UtcNow.AddMinutes(-1));
            generator.SetNextUpdate(DateTime.UtcNow.AddDays(1));
            generator.AddExtension(X509Extensions.CrlNumber, false, new CrlNumber(BigInteger.ValueOf(Interlocked.Increment(ref serial))));
            return generator.Generate(new Asn1SignatureFactory("SHA256WITHRSA", caKey)).GetEncoded();
        }

        public void Dispose()
        {
            listener.Close();
        }
    }
}
