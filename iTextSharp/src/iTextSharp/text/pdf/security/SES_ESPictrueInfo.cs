/*
 * Wraps a seal image as a four-element DER sequence of type string, image bytes, width and height.
 * An instance is either built from values or parsed from ASN.1 through GetInstance. ToAsn1Object
 * writes the fields back in the order the private parser reads them.
 */
using System;
using Org.BouncyCastle.Asn1;

namespace iTextSharp.text.pdf.security {
    public class SES_ESPictrueInfo : Asn1Encodable {
        // 印章图像类型
        public DerIA5String type;
        // 印章图像数据
        public DerOctetString data;
        // 印章图像的宽度
        private DerInteger width;
        // 印章图像的高度
        private DerInteger height;

        /// <summary>
        /// The flag chooses whether the tag is read as explicit or implicit before the inner
        /// sequence goes to the general overload.
        /// </summary>
        public static SES_ESPictrueInfo GetInstance(Asn1TaggedObject obj,
                bool explicitly) {
            return GetInstance(Asn1Sequence.GetInstance(obj, explicitly));
        }

        /// <summary>
        /// Returns an existing instance unchanged, parses any other non-null object as a sequence,
        /// and turns null into null.
        /// </summary>
        public static SES_ESPictrueInfo GetInstance(object obj) {
            if (obj is SES_ESPictrueInfo) {
                return (SES_ESPictrueInfo)obj;
            } else if (obj != null) {
                return new SES_ESPictrueInfo(Asn1Sequence.GetInstance(obj));
            }

            return null;
        }

        /// <summary>
        /// Only type and data are checked here; width and height are stored as given.
        /// </summary>
        public SES_ESPictrueInfo(DerIA5String type, DerOctetString data,
                DerInteger width, DerInteger height) {
            if (type == null) {
                throw new ArgumentNullException("type");
            }
            if (data == null) {
                throw new ArgumentNullException("data");
            }

            this.type = type;
            this.data = data;
            this.width = width;
            this.height = height;
        }

        private SES_ESPictrueInfo(Asn1Sequence seq) {
            // Exactly four elements are accepted, so no trailing field can be left out of the
            // encoding.
            if (seq.Count != 4) {
                throw new ArgumentException(
                        "sequence wrong size for a SES_ESPictrueInfo", "seq");
            }

            type = DerIA5String.GetInstance(seq[0]);
            // The cast needs a DER octet string; any other octet string subclass throws
            // InvalidCastException here.
            data = (DerOctetString)Asn1OctetString.GetInstance(seq[1]);
            width = DerInteger.GetInstance(seq[2]);
            height = DerInteger.GetInstance(seq[3]);
        }

        // get 方法
        public DerIA5String Type => type;

        public DerOctetString Data => data;

        public override Asn1Object ToAsn1Object() {
            return new DerSequence(type, data, width, height);
        }
    }
}
