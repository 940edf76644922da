// Stand-in program: runs the local timestamp and CRL server of ../TsaCrlServer.cs by itself.
// Usage: TsaCrlServer ca.pem ca-key.pem (the test CA's certificate and private key, PEM files)
// Prints the TSA URL and the CRL URL, then serves until Enter is pressed or stdin closes.
using System;
using System.IO;
using Org.BouncyCastle.Crypto;
using Org.BouncyCastle.OpenSsl;
using Org.BouncyCastle.X509;

namespace Stubs
{
    static class Program
    {
        static object ReadPem(string path)
        {
            using (var reader = new StreamReader(path))
                return new PemReader(reader).ReadObject();
        }

        static void Main(string[] args)
        {
            var caCert = (X509Certificate)ReadPem(args[0]);
            var key = ReadPem(args[1]);
            var caKey = key is AsymmetricCipherKeyPair pair ? pair.Private : (AsymmetricKeyParameter)key;
            using (var server = new TsaCrlServer(caCert, caKey))
            {
                Console.WriteLine("TSA URL: " + server.TsaUrl);
                Console.WriteLine("CRL URL: " + server.CrlUrl);
                Console.ReadLine();
            }
        }
    }
}
