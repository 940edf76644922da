/*
 * Pairs seal info with a signing certificate and a signature algorithm identifier. Unlike the flat
 * layout of the other records, the certificate and algorithm sit together in an inner sequence, so
 * the outer sequence has two elements: the seal info, then that pair. Parsing and ToAsn1Object
 * both follow this shape, so an encoded instance parses back into the same three fields.
 */
using System;
using Org.BouncyCastle.Asn1;

namespace iTextSharp.text.pdf.security {
    public class SES_PlainInfo : Asn1Encodable {
        private SES_SealInfo esealInfo;
        private DerOctetString cert;
        private DerObjectIdentifier signatureAlgorithm;

        public static SES_PlainInfo GetInstance(Asn1TaggedObject obj,
                bool explicitly) {
            return GetInstance(Asn1Sequence.GetInstance(obj, explicitly));
        }

        public static SES_PlainInfo GetInstance(object obj) {
            if (obj is SES_PlainInfo) {
                return (SES_PlainInfo)obj;
            } else if (obj != null) {
                return new SES_PlainInfo(Asn1Sequence.GetInstance(obj));
            }

            return null;
        }

        /// <summary>
        /// All three parts are required; each null throws ArgumentNullException naming its
        /// parameter.
        /// </summary>
        public SES_PlainInfo(SES_SealInfo esealInfo, DerOctetString cert,
                DerObjectIdentifier signatureAlgorithm) {
            if (esealInfo == null) {
                throw new ArgumentNullException("esealInfo");
            }
            if (cert == null) {
                throw new ArgumentNullException("cert");
            }
            if (signatureAlgorithm == null) {
                throw new ArgumentNullException("signatureAlgorithm");
            }

            this.esealInfo = esealInfo;
            this.cert = cert;
            this.signatureAlgorithm = signatureAlgorithm;
        }

        private SES_PlainInfo(Asn1Sequence seq) {
            // Two elements are expected: the seal info and the inner certificate and algorithm
            // sequence.
            if (seq.Count != 2) {
                throw new ArgumentException("sequence wrong size for a SESeal",
                        "seq");
            }

            // Parsing of the seal info goes to SES_SealInfo, which applies its own five-element
            // check.
            this.esealInfo = SES_SealInfo.GetInstance(seq[0]);
            // The second element is cast straight to Asn1Sequence and indexed at 0 and 1, so a
            // non-sequence throws InvalidCastException and an inner sequence of fewer than two
            // items fails on indexing.
            this.cert = (DerOctetString)
                    Asn1OctetString.GetInstance(((Asn1Sequence)seq[1])[0]);
            this.signatureAlgorithm = DerObjectIdentifier
                    .GetInstance(((Asn1Sequence)seq[1])[1]);
        }

        // 方法
        public SES_SealInfo SES_SealInfo => esealInfo;

        public DerOctetString Certificate => cert;

        public DerObjectIdentifier SignatureAlgorithm => signatureAlgorithm;

        /// <summary>
        /// Written in the two-element layout the parser reads: the seal info, then the
        /// certificate and algorithm nested together.
        /// </summary>
        public override Asn1Object ToAsn1Object() {
            return new DerSequence(this.esealInfo,
                    new DerSequence(this.cert, this.signatureAlgorithm));
        }
    }
}
