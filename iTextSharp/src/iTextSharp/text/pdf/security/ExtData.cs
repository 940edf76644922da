/*
 * Holds an ASN.1 extension made of an object identifier, a criticality flag and an octet-string
 * value. It is either parsed from a two- or three-element sequence or built from its parts, and is
 * written back as a DER sequence. Both paths fill the same three fields and set a missing flag to
 * false, so ToAsn1Object always emits three elements.
 */
using System;

namespace iTextSharp.text.pdf.security
{
    using Org.BouncyCastle.Asn1;

    /**
    * <pre>
    * ExtData ::= SEQUENCE {
    *      extnID          OBJECT IDENTIFIER,
    *      critical        BOOLEAN DEFAULT FALSE,
    *      extnValue       OCTET STRING }
    * </pre>
    */
    public class ExtData : Asn1Encodable
    {
        private DerObjectIdentifier extnId;
        private DerBoolean critical;
        private DerOctetString extnValue;

        /// <summary>
        /// Unwraps the sequence, reading the tag as explicit or implicit according to the flag, and
        /// then parses it through the object overload.
        /// </summary>
        public static ExtData GetInstance(Asn1TaggedObject obj, bool explicitly)
        {
            return GetInstance(Asn1Sequence.GetInstance(obj, explicitly));
        }

        /// <summary>
        /// Returns an existing ExtData unchanged and returns null for null. Any other input is
        /// parsed as whatever Asn1Sequence.GetInstance accepts.
        /// </summary>
        public static ExtData GetInstance(object obj)
        {
            if (obj is ExtData)
            {
                return (ExtData)obj;
            }
            if (obj != null)
            {
                return new ExtData(Asn1Sequence.GetInstance(obj));
            }
            return null;
        }

        private ExtData(Asn1Sequence seq)
        {
            // A two-element sequence has left out the flag, so the value sits at index 1 and
            // critical takes its default of false.
            if (seq.Count == 2)
            {
                this.extnId = DerObjectIdentifier.GetInstance(seq[0]);
                this.critical = DerBoolean.False;
                this.extnValue = (DerOctetString)Asn1OctetString.GetInstance(seq[1]);
                return;
            }
            if (seq.Count == 3)
            {
                this.extnId = DerObjectIdentifier.GetInstance(seq[0]);
                this.critical = DerBoolean.GetInstance(seq[1]);
                this.extnValue = (DerOctetString)Asn1OctetString.GetInstance(seq[2]);
                return;
            }
            // Any other element count, such as 1 or 4, is rejected.
            throw new ArgumentException("sequence wrong size for a ExtData", "seq");
        }

        public ExtData(DerObjectIdentifier extnId, DerOctetString extnValue, DerBoolean critical)
        {
            if (extnId == null)
            {
                throw new ArgumentNullException("extnId");
            }
            if (extnValue == null)
            {
                throw new ArgumentNullException("extnValue");
            }
            if (critical == null)
            {
                throw new ArgumentNullException("critical");
            }
            this.extnId = extnId;
            this.extnValue = extnValue;
            this.critical = critical;
        }

        /// <summary>
        /// Uses the default flag of false and checks only the two parts it is given.
        /// </summary>
        public ExtData(DerObjectIdentifier extnId, DerOctetString extnValue)
        {
            if (extnId == null)
            {
                throw new ArgumentNullException("extnId");
            }
            if (extnValue == null)
            {
                throw new ArgumentNullException("extnValue");
            }
            this.extnId = extnId;
            this.extnValue = extnValue;
            this.critical = DerBoolean.False;
        }

        public override Asn1Object ToAsn1Object()
        {
            // The flag is written even when it is false, so a two-element input re-encodes as
            // three elements.
            Asn1EncodableVector v = new Asn1EncodableVector(new Asn1Encodable[] { extnId, critical, extnValue });
            return new DerSequence(v);
        }
    }
}
