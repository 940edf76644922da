/*
 * Combines a seal's description with its signing information in a two-element DER sequence. The
 * parser hands each element to the matching part type, so their own size and type checks run as
 * part of this one, and ToAsn1Object writes the two parts back in that order.
 */
using System;
using Org.BouncyCastle.Asn1;

namespace iTextSharp.text.pdf.security {
    public class SESeal : Asn1Encodable {
        private SES_SealInfo esealInfo;
        private SES_SignInfo signInfo;

        public static SESeal GetInstance(Asn1TaggedObject obj, bool explicitly) {
            return GetInstance(Asn1Sequence.GetInstance(obj, explicitly));
        }

        public static SESeal GetInstance(object obj) {
            if (obj is SESeal) {
                return (SESeal)obj;
            } else if (obj != null) {
                return new SESeal(Asn1Sequence.GetInstance(obj));
            }

            return null;
        }

        /// <summary>
        /// Both parts are required; a null throws ArgumentNullException naming it.
        /// </summary>
        public SESeal(SES_SealInfo esealInfo, SES_SignInfo signInfo) {
            if (esealInfo == null) {
                throw new ArgumentNullException("esealInfo");
            }
            if (signInfo == null) {
                throw new ArgumentNullException("signInfo");
            }

            this.esealInfo = esealInfo;
            this.signInfo = signInfo;
        }

        private SESeal(Asn1Sequence seq) {
            // Exactly two elements are accepted: seal info, then sign info.
            if (seq.Count != 2) {
                throw new ArgumentException("sequence wrong size for a SESeal",
                        "seq");
            }

            this.esealInfo = SES_SealInfo.GetInstance(seq[0]);
            this.signInfo = SES_SignInfo.GetInstance(seq[1]);
        }

        // 方法
        public SES_SealInfo SES_SealInfo => esealInfo;

        public SES_SignInfo SES_SignInfo => signInfo;

        public override Asn1Object ToAsn1Object() {
            return new DerSequence(esealInfo, signInfo);
        }
    }
}
