/*
 * Describes a seal as a five-element DER sequence: header, seal identifier string, property
 * record, image record and extension data. Nested parts are parsed by handing them to each part's
 * GetInstance, so their own size checks run inside this one. The extension slot is present in
 * every encoding; when there are no extensions it holds DER NULL, and both the parser and
 * ToAsn1Object keep that convention.
 */
using System;
using Org.BouncyCastle.Asn1;

namespace iTextSharp.text.pdf.security {
    public class SES_SealInfo : Asn1Encodable {
        private SES_Header header;
        private DerIA5String esId;
        private SES_ESPropertyInfo property;
        private SES_ESPictrueInfo picture;
        private DerSequence extDatas;

        public static SES_SealInfo GetInstance(Asn1TaggedObject obj, bool explicitly) {
            return GetInstance(Asn1Sequence.GetInstance(obj, explicitly));
        }

        public static SES_SealInfo GetInstance(object obj) {
            if (obj is SES_SealInfo) {
                return (SES_SealInfo)obj;
            } else if (obj != null) {
                return new SES_SealInfo(Asn1Sequence.GetInstance(obj));
            }

            return null;
        }

        /// <summary>
        /// Extension data may be null; only the other four parts are required.
        /// </summary>
        public SES_SealInfo(SES_Header header, DerIA5String esId,
                SES_ESPropertyInfo property, SES_ESPictrueInfo picture,
                ExtData[] extDatas) {
            if (header == null) {
                throw new ArgumentNullException("header");
            }
            if (esId == null) {
                throw new ArgumentNullException("esId");
            }
            if (property == null) {
                throw new ArgumentNullException("property");
            }
            if (picture == null) {
                throw new ArgumentNullException("picture");
            }

            this.header = header;
            this.esId = esId;
            this.property = property;
            this.picture = picture;
            // A null array leaves the field null, and ToAsn1Object then writes DER NULL in its
            // place.
            if (extDatas != null) {
                this.extDatas = new DerSequence(extDatas);
            }
        }

        private SES_SealInfo(Asn1Sequence seq) {
            // The count stays five even without extensions, because the fifth position then holds
            // a DER NULL rather than being absent.
            if (seq.Count != 5) {
                throw new ArgumentException(
                        "sequence wrong size for a SES_SealInfo", "seq");
            }

            this.header = SES_Header.GetInstance(seq[0]);
            this.esId = DerIA5String.GetInstance(seq[1]);
            this.property = SES_ESPropertyInfo.GetInstance(seq[2]);
            this.picture = SES_ESPictrueInfo.GetInstance(seq[3]);
            // DER NULL in the last position means no extensions; returning early leaves extDatas
            // null, as the constructor does for a null array.
            if (seq[4].ToAsn1Object() is DerNull) {
                return;
            }
            try {
                this.extDatas = (DerSequence)Asn1Sequence.GetInstance(seq[4]);
            } catch (Exception) {
            }// 序列化错误

        }

        // ------ get方法 ------
        public SES_Header Header => header;

        public DerIA5String esID => esId;

        public SES_ESPropertyInfo Property => property;

        public SES_ESPictrueInfo Picture => picture;

        public DerSequence ExtDatas => extDatas;

        /// <summary>
        /// Without extension data the fifth element is a DER NULL, as the parser reads it.
        /// </summary>
        public override Asn1Object ToAsn1Object() {
            // The cast to Asn1Encodable gives both operands of the null-coalescing operator a
            // common type.
            return new DerSequence(header, esId, property, picture, (Asn1Encodable)extDatas ?? DerNull.Instance);
        }
    }
}
