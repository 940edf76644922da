/*
 * Gathers what a seal signature covers as a seven-element DER sequence: version, the full seal,
 * time information, a data hash, a property string, the signer's certificate and the signature
 * algorithm identifier. The seal is nested whole, so parsing this record also parses the seal and
 * the seal and sign info beneath it. ToAsn1Object writes the seven positions in the order the
 * parser reads them.
 */
using System;
using Org.BouncyCastle.Asn1;

namespace iTextSharp.text.pdf.security {
    public class TBS_Sign : Asn1Encodable {
        private DerInteger version;
        private SESeal eseal;
        private DerBitString timeInfo;
        private DerBitString dataHash;
        private DerIA5String propertyInfo;
        private DerOctetString cert;
        private DerObjectIdentifier signatureAlgorithm;

        public static TBS_Sign GetInstance(Asn1TaggedObject obj,
                bool explicitly) {
            return GetInstance(Asn1Sequence.GetInstance(obj, explicitly));
        }

        public static TBS_Sign GetInstance(object obj) {
            if (obj is TBS_Sign) {
                return (TBS_Sign)obj;
            } else if (obj != null) {
                return new TBS_Sign(Asn1Sequence.GetInstance(obj));
            }

            return null;
        }

        /// <summary>
        /// All seven values are required; the first null one, in parameter order, raises
        /// ArgumentNullException with its name.
        /// </summary>
        public TBS_Sign(DerInteger version, SESeal eseal,
                DerBitString timeInfo, DerBitString dataHash,
                DerIA5String propertyInfo, DerOctetString cert,
                DerObjectIdentifier signatureAlgorithm) {
            if (version == null) {
                throw new ArgumentNullException("version");
            }
            if (eseal == null) {
                throw new ArgumentNullException("eseal");
            }
            if (timeInfo == null) {
                throw new ArgumentNullException("timeInfo");
            }
            if (dataHash == null) {
                throw new ArgumentNullException("dataHash");
            }
            if (propertyInfo == null) {
                throw new ArgumentNullException("propertyInfo");
            }
            if (cert == null) {
                throw new ArgumentNullException("cert");
            }
            if (signatureAlgorithm == null) {
                throw new ArgumentNullException("signatureAlgorithm");
            }

            this.version = version;
            this.eseal = eseal;
            this.timeInfo = timeInfo;
            this.dataHash = dataHash;
            this.propertyInfo = propertyInfo;
            this.cert = cert;
            this.signatureAlgorithm = signatureAlgorithm;
        }

        private TBS_Sign(Asn1Sequence seq) {
            // The count is checked before indexing so that position 6 is always in range.
            if (seq.Count != 7) {
                throw new ArgumentException(
                        "sequence wrong size for a TBS_Sign", "seq");
            }

            version = DerInteger.GetInstance(seq[0]);
            // The nested seal is parsed by SESeal.GetInstance, which checks its own two-element
            // layout.
            eseal = SESeal.GetInstance(seq[1]);
            timeInfo = DerBitString.GetInstance(seq[2]);
            dataHash = DerBitString.GetInstance(seq[3]);
            propertyInfo = DerIA5String.GetInstance(seq[4]);
            // The cast needs a DER octet string; any other octet string subclass throws
            // InvalidCastException.
            cert = (DerOctetString)Asn1OctetString.GetInstance(seq[5]);
            signatureAlgorithm = DerObjectIdentifier.GetInstance(seq[6]);
        }

        // 方法
        public DerInteger Version => version;

        public SESeal Seal => eseal;

        public DerBitString TimeInfo => timeInfo;

        public DerBitString DataHash => dataHash;

        public DerIA5String PropertyInfo => propertyInfo;

        public DerOctetString Cert => cert;

        public DerObjectIdentifier SignatureAlgorithm => signatureAlgorithm;

        /// <summary>
        /// Field order here is the layout the parser expects; changing one side alone would stop
        /// encoded records from parsing back.
        /// </summary>
        public override Asn1Object ToAsn1Object() {
            return new DerSequence(version, eseal, timeInfo, dataHash,
                    propertyInfo, cert, signatureAlgorithm);
        }
    }
}
