/*
 * Signs, timestamps, encrypts and decrypts PDF files for COM callers, and writes each result to a
 * new output file that must not already exist. Prepare appends a signature field with SigSize
 * bytes reserved and leaves the output open. Digest then hashes the signed byte ranges, and Close
 * fills the reserved space and closes the file. PdfSignFileUseItext does all of this in one call;
 * PdfCalcHash, PdfGenSig and PdfAddSig split it so the hash can be signed in a separate step and
 * patched in later. PdfSetSigParam and PdfSetSigPlusInfo must come before the signing call for the
 * same input path, because Prepare and PdfCalcHash look their values up by that path.
 */
using System;
using System.Collections.Generic;
using System.Configuration;
using System.IO;
using System.Linq;
using System.Net;
using System.Runtime.InteropServices;
using System.util;
using iTextSharp.text;
using iTextSharp.text.exceptions;
using iTextSharp.text.pdf;
using Org.BouncyCastle.Asn1.X509;
using Org.BouncyCastle.Crypto;
using Org.BouncyCastle.Pkcs;
using Org.BouncyCastle.Security;
using Org.BouncyCastle.X509;
using Org.BouncyCastle.X509.Extension;
using X509Certificate = Org.BouncyCastle.X509.X509Certificate;
using X509Certificate2 = System.Security.Cryptography.X509Certificates.X509Certificate2;

namespace NSPdfSignCom
{
    /// <summary>
    /// The COM class of the signing component. Each call returns true and sets the state message to
    /// State.STR_SUCCEED, or returns false with State.ExceptionToStateMsg of what was thrown;
    /// GetStateMsg gives the message of the last call.
    /// </summary>
    [ComVisible(true)]
    [Guid("E7835F60-82C0-46DA-981D-A6B6D9BDA4FE")]
    [ProgId("NSPdfSignCom.PdfSignCom")]
    [ClassInterface(ClassInterfaceType.None)]
    [ComDefaultInterface(typeof(IPdfSignCom))]
    public class PdfSignCom : IPdfSignCom
    {
        /// <summary>
        /// The RFC 3161 timestamp server, from the appSettings key TsaUrl of the hosting program.
        /// </summary>
        public static String TsaUrl = ConfigurationManager.AppSettings["TsaUrl"];

        // Bytes reserved in a signature field for the CMS signature or timestamp token.
        private const int SigSize = 8192;

        /// <summary>
        /// Holds the outcome of the last call only; before any call it is STR_NULL.
        /// </summary>
        private String stateMsg = State.STR_NULL;
        /// <summary>
        /// Reason, location and contact per input path, in that order. Prepare applies an entry to
        /// the next signature of that path and then removes it, so an entry serves one signature.
        /// </summary>
        private readonly Dictionary<String, String[]> plusInfo = new Dictionary<String, String[]>();
        /// <summary>
        /// Placement per input path for PdfCalcHash. Entries are never removed, so every later
        /// PdfCalcHash on the same path reuses the latest one.
        /// </summary>
        private readonly Dictionary<String, SigParam> sigParams = new Dictionary<String, SigParam>();

        /// <summary>
        /// The defaults give an invisible signature with no certificate, and Visible false makes
        /// Prepare skip every range check.
        /// </summary>
        private class SigParam
        {
            public X509Certificate Cert;
            public int PageNum, X0, Y0, X1, Y1;
            public String GraphicPath, LogoPath;
            public bool Visible;
        }

        public String GetStateMsg()
        {
            return stateMsg;
        }

        /// <summary>
        /// One-step signing with a certificate that carries its private key. The steps must run in
        /// this order: prepare the field, hash its byte ranges with SHA-256, wrap the hash in CMS,
        /// then write it into the reserved space. The hash needs the prepared file, and Close needs
        /// the CMS.
        /// </summary>
        public bool PdfSignFileUseItext(String filePath, String filePathOutput,
            X509Certificate2 xcert, int pageNum, int x0, int y0, int x1, int y1, String graphicPath, String logoPath, bool visible)
        {
            return Run(() =>
            {
                var cert = DotNetUtilities.FromX509Certificate(xcert);
                var param = new SigParam { Cert = cert, PageNum = pageNum, X0 = x0, Y0 = y0, X1 = x1, Y1 = y1, GraphicPath = graphicPath, LogoPath = logoPath, Visible = visible };
                var sap = Prepare(filePath, filePathOutput, new PdfSignature(PdfName.AdobePpklite, PdfName.AdbePkcs7Detached), param);
                var key = DotNetUtilities.GetKeyPair(xcert.PrivateKey).Private;
                Close(sap, Cms(key, new[] { cert }, Digest(sap, "SHA-256")));
            });
        }

        /// <summary>
        /// Records a visible placement for a later PdfCalcHash on the same path; cert is the
        /// encoded certificate. The coordinates are only checked when Prepare runs, so bad values
        /// are accepted here and fail there.
        /// </summary>
        public bool PdfSetSigParam(String filePath, byte[] cert, int pageNum, int x0, int y0, int x1, int y1, String graphicPath, String logoPath)
        {
            return Run(() =>
            {
                sigParams[filePath] = new SigParam
                {
                    Cert = new X509CertificateParser().ReadCertificate(cert),
                    PageNum = pageNum, X0 = x0, Y0 = y0, X1 = x1, Y1 = y1,
                    GraphicPath = graphicPath, LogoPath = logoPath, Visible = true
                };
            });
        }

        public bool PdfSetSigPlusInfo(String filePath, String reason, String location, String contact)
        {
            // A second call for the same path replaces the first.
            return Run(() => plusInfo[filePath] = new[] { reason, location, contact });
        }

        /// <summary>
        /// First of the three-step flow. It writes filePathOutput with the new field and all-zero
        /// contents, and gives the SHA-256 digest of its byte ranges for PdfGenSig to sign and
        /// PdfAddSig to insert. hash is null when the call fails.
        /// </summary>
        public bool PdfCalcHash(String filePath, String filePathOutput, out byte[] hash)
        {
            byte[] digest = null;
            var ok = Run(() =>
            {
                // Without PdfSetSigParam for this file the signature is invisible.
                SigParam param;
                sigParams.TryGetValue(filePath, out param);
                var sap = Prepare(filePath, filePathOutput, new PdfSignature(PdfName.AdobePpklite, PdfName.AdbePkcs7Detached), param ?? new SigParam());
                digest = Digest(sap, "SHA-256");
                // An empty array pads to SigSize zero bytes, so the reserved space holds zeros
                // that PdfAddSig later overwrites in place.
                Close(sap, new byte[0]);
            });
            hash = digest;
            return ok;
        }

        /// <summary>
        /// Builds the CMS for a digest from PdfCalcHash, using the first key entry of the PFX and
        /// its chain; sig is null on failure.
        /// </summary>
        public bool PdfGenSig(byte[] hash, String pfxFilePath, String pfxPswd, out byte[] sig)
        {
            byte[] cms = null;
            var ok = Run(() =>
            {
                ICipherParameters key;
                X509Certificate[] chain;
                LoadPfx(pfxFilePath, pfxPswd, out key, out chain);
                cms = Cms(key, chain, hash);
            });
            sig = cms;
            return ok;
        }

        /// <summary>
        /// Last step of the flow: copies filePath, the output of PdfCalcHash, to the new
        /// filePathOutput with sig written as hex over the zeros of the newest field. The digest
        /// stays valid because the contents bytes lie outside the byte ranges.
        /// </summary>
        public bool PdfAddSig(String filePath, String filePathOutput, byte[] sig)
        {
            return Run(() =>
            {
                CheckPath(filePath);
                CheckPath(filePathOutput);
                var bytes = File.ReadAllBytes(filePath);
                var fields = new PdfReader(bytes).AcroFields;
                var names = fields.GetSignatureNames();
                // ByteRange is [start1, length1, start2, length2], so element 1, the length of the
                // first range, is the offset of '<'. The field taken is the last name returned,
                // which must be the one PdfCalcHash added.
                var range = fields.GetSignatureDictionary(names[names.Count - 1]).GetAsArray(PdfName.Byterange);
                // The reserved contents lie between the two signed ranges, inside '<' and '>'.
                var hex = System.Text.Encoding.ASCII.GetBytes(BitConverter.ToString(Padded(sig)).Replace("-", ""));
                // Example: ByteRange [0, 1000, 17386, n] puts '<' at 1000, so the 16384 hex digits
                // land at 1001 through 17384 and '>' stays at 17385. A sig longer than SigSize
                // makes Padded throw before anything is written.
                Array.Copy(hex, 0, bytes, range.GetAsNumber(1).IntValue + 1, hex.Length);
                using (var output = new FileStream(filePathOutput, FileMode.CreateNew))
                    output.Write(bytes, 0, bytes.Length);
            });
        }

        /// <summary>
        /// Encrypts src for the holder of the certificate in cerFile, using AES with aesAlg bits
        /// and allowing printing only. Any other key size fails with STR_ERR_SPELL before any file
        /// is touched.
        /// </summary>
        public bool EncryptPdf(String src, String dest, String cerFile, int aesAlg)
        {
            return Run(() =>
            {
                if (aesAlg != 128 && aesAlg != 256)
                    throw new LogicException(State.STR_ERR_SPELL);
                CheckPath(src);
                CheckPath(dest);
                var reader = new PdfReader(src);
                if (reader.IsEncrypted())
                    throw new LogicException(State.STR_ERR_ENCRYPTED);
                // A stamper outside append mode rewrites the file, which would break existing
                // signatures, so signed files are refused.
                if (reader.AcroFields.GetSignatureNames().Count > 0)
                    throw new LogicException(State.STR_ERR_SIGNED);
                var cert = new X509CertificateParser().ReadCertificate(File.ReadAllBytes(cerFile));
                using (var output = new FileStream(dest, FileMode.CreateNew))
                {
                    var stamper = new PdfStamper(reader, output);
                    stamper.SetEncryption(new[] { cert }, new[] { PdfWriter.ALLOW_PRINTING },
                        aesAlg == 128 ? PdfWriter.ENCRYPTION_AES_128 : PdfWriter.ENCRYPTION_AES_256);
                    stamper.Close();
                }
            });
        }

        public bool DecryptPdf(String src, String dest, string pfxFile, string pfxPswd)
        {
            return Run(() =>
            {
                CheckPath(src);
                CheckPath(dest);
                ICipherParameters key;
                X509Certificate[] chain;
                LoadPfx(pfxFile, pfxPswd, out key, out chain);
                PdfReader reader;
                try
                {
                    // chain[0] is taken as the recipient certificate paired with the PFX key.
                    reader = new PdfReader(src, chain[0], key);
                }
                catch (UnsupportedPdfException e) when (e.Message.StartsWith("Bad certificate"))
                {
                    throw new LogicException(State.STR_ERR_UNMATCH_CER);
                }
                using (var output = new FileStream(dest, FileMode.CreateNew))
                    new PdfStamper(reader, output).Close();
            });
        }

        /// <summary>
        /// Appends an invisible document timestamp: the contents are an RFC 3161 token from TsaUrl
        /// over the byte ranges, not a CMS signature. Reason, location and contact set for src are
        /// applied here too.
        /// </summary>
        public bool PdfAppendTsa(String src, String dest)
        {
            return Run(() =>
            {
                var dic = new PdfSignature(PdfName.AdobePpklite, new PdfName("ETSI.RFC3161"));
                dic.Put(PdfName.TYPE, new PdfName("DocTimeStamp"));
                var sap = Prepare(src, dest, dic, new SigParam());
                byte[] token;
                try
                {
                    // The engine's client asks for a SHA-1 message imprint.
                    token = new TsaClientBouncyCastle(TsaUrl).GetTimeStampToken(null, Digest(sap, "SHA-1"));
                }
                catch (WebException)
                {
                    // Only WebException maps to STR_ERR_UNCONNTSA; any other failure of the client
                    // keeps its own message through Run.
                    throw new LogicException(State.STR_ERR_UNCONNTSA);
                }
                Close(sap, token);
            });
        }

        /// <summary>
        /// Adds a DSS dictionary holding every distinct certificate of the file's signatures and
        /// the CRLs downloaded from their URI distribution points. Unlike the other calls it
        /// returns nothing, so callers read the outcome from GetStateMsg.
        /// </summary>
        public void AddLtv(String src, String dest)
        {
            Run(() =>
            {
                CheckPath(src);
                CheckPath(dest);
                var reader = new PdfReader(src);
                var certs = new List<X509Certificate>();
                // Contains compares certificates by equality, so a CA shared by several signatures
                // is stored once.
                foreach (var name in reader.AcroFields.GetSignatureNames())
                    foreach (var cert in reader.AcroFields.VerifySignature(name).Certificates)
                        if (!certs.Contains(cert))
                            certs.Add(cert);
                var crls = new List<byte[]>();
                using (var web = new WebClient())
                {
                    foreach (var cert in certs)
                    {
                        var points = cert.GetExtensionValue(X509Extensions.CrlDistributionPoints);
                        // Certificates without the extension add no CRL. Any failed download ends
                        // the whole call before dest is created.
                        if (points == null)
                            continue;
                        foreach (var point in CrlDistPoint.GetInstance(X509ExtensionUtilities.FromExtensionValue(points)).GetDistributionPoints())
                            foreach (var name in GeneralNames.GetInstance(point.DistributionPointName.Name).GetNames())
                                if (name.TagNo == GeneralName.UniformResourceIdentifier)
                                    crls.Add(web.DownloadData(name.Name.ToString()));
                    }
                }
                using (var output = new FileStream(dest, FileMode.CreateNew))
                {
                    // Append mode keeps the original bytes, so existing signatures and timestamps
                    // still cover them.
                    var stamper = new PdfStamper(reader, output, '\0', true);
                    var writer = stamper.Writer;
                    var dss = new PdfDictionary();
                    dss.Put(new PdfName("Certs"), Streams(writer, certs.Select(c => c.GetEncoded())));
                    dss.Put(new PdfName("CRLs"), Streams(writer, crls));
                    // The catalog is written again, under its own number, in the appended update.
                    reader.Catalog.Put(new PdfName("DSS"), writer.AddToBody(dss).IndirectReference);
                    writer.AddToBody(reader.Catalog, (PdfIndirectReference)reader.Trailer.Get(PdfName.Root));
                    stamper.Close();
                }
            });
        }

        /// <summary>
        /// Runs one call: true and STR_SUCCEED, or false and the State text of what it threw.
        /// </summary>
        private bool Run(Action call)
        {
            try
            {
                call();
                stateMsg = State.STR_SUCCEED;
                return true;
            }
            catch (Exception ex)
            {
                stateMsg = State.ExceptionToStateMsg(ex);
                return false;
            }
        }

        /// <summary>
        /// Checks only that the folder of path exists, not the file: a missing file in an existing
        /// folder passes here, and the later open reports it.
        /// </summary>
        private static void CheckPath(String path)
        {
            if (String.IsNullOrEmpty(path) || !Directory.Exists(Path.GetDirectoryName(Path.GetFullPath(path))))
                throw new LogicException(State.STR_ERR_PATHINVALID);
        }

        /// <summary>
        /// Opens filePath for a new signature with the dictionary dic, appended to what the file
        /// holds, writes it into the new filePathOutput up to the reserved contents, and gives the
        /// appearance whose range stream is what the signature covers.
        /// </summary>
        private PdfSignatureAppearance Prepare(String filePath, String filePathOutput, PdfSignature dic, SigParam param)
        {
            CheckPath(filePath);
            CheckPath(filePathOutput);
            var reader = new PdfReader(filePath);
            if (param.Visible)
            {
                // For visible fields only, in page units with X0,Y0 as the lower left corner. On a
                // 595 by 842 page, X0 400 with X1 595 passes, X1 596 fails with STR_ERR_WIDTH, and
                // X1 equal to X0 fails because the box needs width.
                if (param.PageNum < 1 || param.PageNum > reader.NumberOfPages)
                    throw new LogicException(State.STR_ERR_PAGENUM);
                var page = reader.GetPageSize(param.PageNum);
                if (param.X0 < 0 || param.X0 >= page.Width)
                    throw new LogicException(State.STR_ERR_X);
                if (param.Y0 < 0 || param.Y0 >= page.Height)
                    throw new LogicException(State.STR_ERR_Y);
                if (param.X1 <= param.X0 || param.X1 > page.Width)
                    throw new LogicException(State.STR_ERR_WIDTH);
                if (param.Y1 <= param.Y0 || param.Y1 > page.Height)
                    throw new LogicException(State.STR_ERR_HEIGHT);
            }
            // CreateNew makes an existing output fail with an IOException. The stream stays open
            // for Close, which writes the last bytes and closes it.
            var output = new FileStream(filePathOutput, FileMode.CreateNew);
            // Append mode adds the signature as an incremental update, keeping earlier signatures
            // valid.
            var sap = PdfStamper.CreateSignature(reader, output, '\0', null, true).SignatureAppearance;
            if (param.Cert != null)
                sap.SetCrypto(null, new[] { param.Cert }, null, null);
            if (param.Visible)
            {
                sap.SetVisibleSignature(new Rectangle(param.X0, param.Y0, param.X1, param.Y1), param.PageNum, null);
                if (!String.IsNullOrEmpty(param.GraphicPath))
                {
                    sap.SignatureGraphic = Image.GetInstance(Path.GetFullPath(param.GraphicPath));
                    // This render mode is set only when a graphic is given; otherwise the default
                    // mode stays.
                    sap.Render = PdfSignatureAppearance.SignatureRender.GraphicAndDescription;
                }
                if (!String.IsNullOrEmpty(param.LogoPath))
                    sap.Image = Image.GetInstance(Path.GetFullPath(param.LogoPath));
            }
            String[] info;
            if (plusInfo.TryGetValue(filePath, out info))
            {
                dic.Reason = info[0];
                dic.Location = info[1];
                dic.Contact = info[2];
                plusInfo.Remove(filePath);
            }
            // The field date is taken here, apart from the signing time that Cms puts into the
            // CMS, so the two can differ slightly.
            dic.Date = new PdfDate(sap.SignDate);
            sap.CryptoDictionary = dic;
            // Reserves room for SigSize bytes as hex, two digits each, plus '<' and '>': 8192 * 2
            // + 2 = 16386 bytes, which are excluded from the byte ranges.
            sap.PreClose(new NullValueDictionary<PdfName, int> { [PdfName.Contents] = SigSize * 2 + 2 });
            return sap;
        }

        /// <summary>
        /// Hashes exactly the bytes outside the reserved contents; algorithm is a BouncyCastle
        /// digest name such as SHA-256.
        /// </summary>
        private static byte[] Digest(PdfSignatureAppearance sap, String algorithm)
        {
            var digest = DigestUtilities.GetDigest(algorithm);
            var range = sap.RangeStream;
            var buffer = new byte[8192];
            int read;
            // The engine's range stream ends with -1, not 0.
            while ((read = range.Read(buffer, 0, buffer.Length)) > 0)
                digest.BlockUpdate(buffer, 0, read);
            return DigestUtilities.DoFinal(digest);
        }

        /// <summary>
        /// Writes contents into the reserved space and closes the output.
        /// </summary>
        private static void Close(PdfSignatureAppearance sap, byte[] contents)
        {
            // Contents are padded to exactly SigSize bytes so their hex form fills the reserved
            // space exactly.
            var update = new PdfDictionary();
            update.Put(PdfName.Contents, new PdfString(Padded(contents)).SetHexWriting(true));
            sap.Close(update);
        }

        /// <summary>
        /// Copies contents into SigSize bytes, followed by zeros. Contents longer than SigSize make
        /// Array.Copy throw, which Run reports as a failure.
        /// </summary>
        private static byte[] Padded(byte[] contents)
        {
            var padded = new byte[SigSize];
            Array.Copy(contents, padded, contents.Length);
            return padded;
        }

        /// <summary>
        /// The detached CMS signature (SHA-256) over a document digest, with the signer's chain.
        /// </summary>
        private static byte[] Cms(ICipherParameters key, X509Certificate[] chain, byte[] hash)
        {
            // The same now goes to both calls so that the signing time in the signed attributes
            // matches the one encoded; different times would make the signature fail to verify.
            var pkcs7 = new PdfPkcs7(key, chain, null, "SHA-256", false);
            var now = DateTime.Now;
            // What gets signed is the authenticated attributes, which hold the document digest,
            // not the digest itself.
            var attributes = PdfPkcs7.GetAuthenticatedAttributeBytes(hash, now, null);
            pkcs7.Update(attributes, 0, attributes.Length);
            return pkcs7.GetEncodedPkcs7(hash, now);
        }

        /// <summary>
        /// A null password is read as empty. Only an IOException whose message mentions the
        /// password maps to STR_ERR_PSWD. The key comes from the first key-entry alias, and a file
        /// with none makes First throw.
        /// </summary>
        private static void LoadPfx(String pfxFile, String pfxPswd, out ICipherParameters key, out X509Certificate[] chain)
        {
            var store = new Pkcs12StoreBuilder().Build();
            try
            {
                using (var stream = File.OpenRead(pfxFile))
                    store.Load(stream, (pfxPswd ?? "").ToCharArray());
            }
            catch (IOException e) when (e.Message.Contains("password"))
            {
                throw new LogicException(State.STR_ERR_PSWD);
            }
            var alias = store.Aliases.First(store.IsKeyEntry);
            key = store.GetKey(alias).Key;
            chain = store.GetCertificateChain(alias).Select(c => c.Certificate).ToArray();
        }

        /// <summary>
        /// Each byte array becomes its own indirect stream in the appended update, and the array
        /// holds references to them in input order.
        /// </summary>
        private static PdfArray Streams(PdfWriter writer, IEnumerable<byte[]> contents)
        {
            var array = new PdfArray();
            foreach (var bytes in contents)
                array.Add(writer.AddToBody(new PdfStream(bytes)).IndirectReference);
            return array;
        }
    }
}
