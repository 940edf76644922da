/*
 * Joins the signed content with its signature bits in a two-element DER sequence. Parsing hands
 * the first element to TBS_Sign, which parses the embedded seal in turn, so decoding a signature
 * walks the whole nested structure.
 */
using System;
using Org.BouncyCastle.Asn1;

namespace iTextSharp.text.pdf.security {
    public class SES_Signature : Asn1Encodable {
        private TBS_Sign toSign;
        private DerBitString signature;

        public static SES_Signature GetInstance(Asn1TaggedObject obj,
                bool explicitly) {
            return GetInstance(Asn1Sequence.GetInstance(obj, explicitly));
        }

        public static SES_Signature GetInstance(object obj) {
            if (obj is SES_Signature) {
                return (SES_Signature)obj;
            } else if (obj != null) {
                return new SES_Signature(Asn1Sequence.GetInstance(obj));
            }

            return null;
        }

        public SES_Signature(TBS_Sign toSign, DerBitString signature) {
            if (toSign == null) {
                throw new ArgumentNullException("toSign");
            }
            if (signature == null) {
                throw new ArgumentNullException("signature");
            }

            this.toSign = toSign;
            this.signature = signature;
        }

        private SES_Signature(Asn1Sequence seq) {
            // Exactly two elements are accepted: the signed content, then the signature bits.
            if (seq.Count != 2) {
                throw new ArgumentException(
                        "sequence wrong size for a SES_Signature", "seq");
            }

            this.toSign = TBS_Sign.GetInstance(seq[0]);
            this.signature = DerBitString.GetInstance(seq[1]);
        }

        public TBS_Sign ToSign => toSign;

        public DerBitString Signature => signature;

        /// <summary>
        /// Signed content comes first and the signature second, which is the order the parser
        /// reads.
        /// </summary>
        public override Asn1Object ToAsn1Object() {
            return new DerSequence(toSign, signature);
        }
    }
}
