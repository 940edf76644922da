namespace iTextSharp.text.xml.xmp {
    /// <summary>
    /// An implementation of an XmpSchema for the PDF/A schema.
    /// This schema is not part of the XMP Specification,
    /// but makes it possible to add PDF/A identification
    /// to an XMP Toolkit.
    /// </summary>
    public class PdfA2Schema : XmpSchema {
        /**
         * The default XPath Id for this schema.
         */
        public const string DEFAULT_XPATH_ID = "pdfaid";
        /**
         * The default XPath URI for this schema.
         */
        public const string DEFAULT_XPATH_URI = "http://www.aiim.org/pdfa/ns/id/";

        /** Property pdfaid:part */
        public const string PART = DEFAULT_XPATH_ID + ":part";
        /** Property pdfaid:conformance */
        public const string CONFORMANCE = DEFAULT_XPATH_ID + ":conformance";


        /**
         * Constructs a PDFAXMP schema.
         */
        public PdfA2Schema() : base("xmlns:" + DEFAULT_XPATH_ID + "=\"" + DEFAULT_XPATH_URI + "\"") {
            // Every instance starts out declaring part 2; AddPart can overwrite it, since the
            // indexer replaces the value stored under the same key.
            AddPart("2");
        }

        /**
         * Adds information about the part of the PDF/A standard.
         * @param part
         */
        public void AddPart(string part) {
            // Stored under the prefixed key "pdfaid:part", so the value is written with the pdfaid
            // prefix declared in the constructor.
            this[PART] = part;
        }

        /**
         * Adds information about the conformance.
         * Both "A" (A Conformance) and "B" (B Conformance) are allowed.
         */
        public void AddConformance(string conformance) {
            // The value is stored as given, with no check that it is "A" or "B"; until this is
            // called no conformance property is set at all.
            this[CONFORMANCE] = conformance;
        }
    }
}
