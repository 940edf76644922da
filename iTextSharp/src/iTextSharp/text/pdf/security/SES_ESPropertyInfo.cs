/*
 * Holds a seal's property record as a six-element DER sequence: a kind number, the maker name, a
 * certificate list, the creation time and the start and end of validity. Building from values
 * rejects any null and wraps the certificate array into one sequence. Parsing checks the count,
 * then converts each position in turn and reports any element failure as an ArgumentException.
 * ToAsn1Object writes the same six positions in parse order, so an encoded record parses back into
 * the same fields.
 */
using System;
using Org.BouncyCastle.Asn1;

namespace iTextSharp.text.pdf.security {
    public class SES_ESPropertyInfo : Asn1Encodable {
        // 印章类型
        // 0：公章
        // 1：私章
        private DerInteger type;
        // 印章制作者名称（包括印章原始单位名称和制作者名称）
        private DerUtf8String name;
        // 证书列表
        private DerSequence certList;
        // 制作时间
        private Asn1UtcTime createDate;
        // 有效期起始时间
        private Asn1UtcTime validStart;
        // 有效期终止时间
        private Asn1UtcTime validEnd;

        /// <summary>
        /// The flag chooses explicit or implicit tagging before the unwrapped sequence is parsed by
        /// the general overload.
        /// </summary>
        public static SES_ESPropertyInfo GetInstance(Asn1TaggedObject obj,
                bool explicitly) {
            return GetInstance(Asn1Sequence.GetInstance(obj, explicitly));
        }

        /// <summary>
        /// Same instance is returned as is, other non-null input is parsed as a sequence, and null
        /// yields null.
        /// </summary>
        public static SES_ESPropertyInfo GetInstance(object obj) {
            if (obj is SES_ESPropertyInfo) {
                return (SES_ESPropertyInfo)obj;
            } else if (obj != null) {
                return new SES_ESPropertyInfo(Asn1Sequence.GetInstance(obj));
            }

            return null;
        }

        /// <summary>
        /// All six arguments are required. The certificate array becomes a single DER sequence, so
        /// an empty array still gives an empty sequence element rather than a missing one.
        /// </summary>
        public SES_ESPropertyInfo(DerInteger type, DerUtf8String name,
                DerOctetString[] certList, DerUtcTime createDate,
                DerUtcTime validStart, DerUtcTime validEnd) {
            if (type == null) {
                throw new ArgumentNullException("type");
            }
            if (name == null) {
                throw new ArgumentNullException("name");
            }
            if (certList == null) {
                throw new ArgumentNullException("certList");
            }
            if (createDate == null) {
                throw new ArgumentNullException("createDate");
            }
            if (validStart == null) {
                throw new ArgumentNullException("validStart");
            }
            if (validEnd == null) {
                throw new ArgumentNullException("validEnd");
            }

            this.type = type;
            this.name = name;
            this.certList = new DerSequence(certList);
            this.createDate = createDate;
            this.validStart = validStart;
            this.validEnd = validEnd;
        }

        private SES_ESPropertyInfo(Asn1Sequence seq) {
            // The count is checked first so that indexing positions 0 to 5 below cannot go out of
            // range.
            if (seq.Count != 6) {
                throw new ArgumentException(
                        "sequence wrong size for a SES_ESPropertyInfo", "seq");
            }

            // An element of the wrong type is rejected as a bad sequence.
            try {
                type = DerInteger.GetInstance(seq[0]);
                name = DerUtf8String.GetInstance(seq[1]);
                // The cast needs a DER sequence at position 2; another sequence subclass fails
                // here and is reported through the catch below.
                certList = (DerSequence)Asn1Sequence.GetInstance(seq[2]);
                createDate = DerUtcTime.GetInstance(seq[3]);
                validStart = DerUtcTime.GetInstance(seq[4]);
                validEnd = DerUtcTime.GetInstance(seq[5]);
            } catch (Exception e) {
                // The caught exception is kept as the inner exception, so the element that failed
                // can still be traced.
                throw new ArgumentException("bad element in a SES_ESPropertyInfo", "seq", e);
            } // 序列化错误
        }

        // get 方法
        public DerInteger Type => type;

        public DerUtf8String Name => name;

        public DerSequence Certificates => certList;

        public Asn1UtcTime CreateTime => createDate;

        public Asn1UtcTime ValidStartTime => validStart;

        public Asn1UtcTime ValidEndTime => validEnd;

        /// <summary>
        /// Order is type, name, certificates, creation time, validity start, validity end, which is
        /// the order the parser reads.
        /// </summary>
        public override Asn1Object ToAsn1Object() {
            return new DerSequence(type, name, certList, createDate, validStart,
                    validEnd);
        }
    }
}
