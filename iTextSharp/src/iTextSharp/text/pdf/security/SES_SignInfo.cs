/*
 * Carries the signer's certificate bytes, the signature algorithm identifier and the signature
 * value as a three-element DER sequence. Values come from the checked constructor or from parsing
 * a sequence, and ToAsn1Object writes them in the order the parser reads them.
 */
using System;
using Org.BouncyCastle.Asn1;

namespace iTextSharp.text.pdf.security {
    public class SES_SignInfo : Asn1Encodable {
        private DerOctetString cert;
        private DerObjectIdentifier signatureAlgorithm;
        private DerBitString signData;

        public static SES_SignInfo GetInstance(Asn1TaggedObject obj,
                bool explicitly) {
            return GetInstance(Asn1Sequence.GetInstance(obj, explicitly));
        }

        public static SES_SignInfo GetInstance(object obj) {
            if (obj is SES_SignInfo) {
                return (SES_SignInfo)obj;
            } else if (obj != null) {
                return new SES_SignInfo(Asn1Sequence.GetInstance(obj));
            }

            return null;
        }

        /// <summary>
        /// Every part is required; a null argument throws ArgumentNullException naming that
        /// parameter.
        /// </summary>
        public SES_SignInfo(DerOctetString cert,
                DerObjectIdentifier signatureAlgorithm, DerBitString signData) {
            if (cert == null) {
                throw new ArgumentNullException("cert");
            }
            if (signatureAlgorithm == null) {
                throw new ArgumentNullException("signatureAlgorithm");
            }
            if (signData == null) {
                throw new ArgumentNullException("signData");
            }

            this.cert = cert;
            this.signatureAlgorithm = signatureAlgorithm;
            this.signData = signData;
        }

        private SES_SignInfo(Asn1Sequence seq) {
            // Exactly three elements are accepted: certificate, algorithm, signature value.
            if (seq.Count != 3) {
                throw new ArgumentException(
                        "sequence wrong size for a SES_SignInfo", "seq");
            }

            // The cast needs a DER octet string; any other octet string subclass at position 0
            // throws InvalidCastException.
            cert = (DerOctetString)Asn1OctetString.GetInstance(seq[0]);
            signatureAlgorithm = DerObjectIdentifier.GetInstance(seq[1]);
            signData = DerBitString.GetInstance(seq[2]);
        }

        // get 方法
        public DerOctetString Certificate => cert;

        public DerObjectIdentifier SignatureAlgorithm => signatureAlgorithm;

        public DerBitString SignData => signData;

        /// <summary>
        /// Certificate, algorithm and signature value are written in the order the parser expects.
        /// </summary>
        public override Asn1Object ToAsn1Object() {
            return new DerSequence(cert, signatureAlgorithm, signData);
        }
    }
}
