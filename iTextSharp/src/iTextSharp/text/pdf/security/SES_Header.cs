/*
 * Holds a header of three ASN.1 values: an IA5 string, an integer and a second IA5 string. It is
 * either parsed from a sequence of exactly three elements or built from non-null parts. The values
 * are exposed read-only and re-encoded in the same order as a DER sequence.
 */
using System;

namespace iTextSharp.text.pdf.security
{
    using Org.BouncyCastle.Asn1;

    public class SES_Header
    : Asn1Encodable
    {
        private DerIA5String id;
        private DerInteger version;
        private DerIA5String vid;

        /// <summary>
        /// Unwraps the tagged sequence as the flag directs and delegates to the object overload.
        /// </summary>
        public static SES_Header GetInstance(Asn1TaggedObject obj, bool explicitly)
        {
            return GetInstance(Asn1Sequence.GetInstance(obj, explicitly));
        }

        /// <summary>
        /// Returns an existing header as it is and returns null for null. Anything else is parsed
        /// as a sequence.
        /// </summary>
        public static SES_Header GetInstance(object obj)
        {
            if (obj is SES_Header)
            {
                return (SES_Header)obj;
            }
            if (obj != null)
            {
                return new SES_Header(Asn1Sequence.GetInstance(obj));
            }
            return null;
        }

        /// <summary>
        /// All three parts are required, and a null part throws before any field is set.
        /// </summary>
        public SES_Header(DerIA5String id, DerInteger version, DerIA5String vid)
        {
            if (id == null)
            {
                throw new ArgumentNullException("id");
            }
            if (version == null)
            {
                throw new ArgumentNullException("version");
            }
            if (vid == null)
            {
                throw new ArgumentNullException("vid");
            }
            this.id = id;
            this.version = version;
            this.vid = vid;
        }

        private SES_Header(Asn1Sequence seq)
        {
            if (seq.Count != 3)
            {
                throw new ArgumentException("sequence wrong size for a SES_Header", "seq");
            }

            // Positions are fixed, with id at 0, version at 1 and vid at 2, matching the order
            // that ToAsn1Object writes.
            this.id = DerIA5String.GetInstance(seq[0]);
            this.version = DerInteger.GetInstance(seq[1]);
            this.vid = DerIA5String.GetInstance(seq[2]);
        }

        public DerIA5String ID
        {
            get
            {
                return this.id;
            }
        }

        public DerInteger Version
        {
            get
            {
                return this.version;
            }
        }

        public DerIA5String VID
        {
            get
            {
                return this.vid;
            }
        }

        public override Asn1Object ToAsn1Object()
        {
            Asn1EncodableVector v = new Asn1EncodableVector(new Asn1Encodable[] { id, version, vid });
            return new DerSequence(v);
        }
    }
}
