/*
 * Produces the PDF/A extension-schema block of XMP metadata as a fixed XML fragment. The
 * constructor hands the base XmpSchema a string of three xmlns declarations (pdfaExtension,
 * pdfaSchema and pdfaProperty) joined by newline characters, rather than a single URI. ToString
 * returns the pdfaExtension:schemas element, which describes the pdf, xmpMM and pdfaid schemas and
 * their properties. ToString reads no field or base-class state, so values set on the object do
 * not change its output.
 */
using System;
using System.Text;

namespace iTextSharp.text.xml.xmp {
    /**
     * An extension schema is a schema definition format that an extension
     * developer uses to define the extension elements. The schema format
     * shows the extension developers what should be included in the
     * extension schema and how a document that conforms to this schema
     * should be written. Extension developers provide a schema description
     * file using an extension schema for each of the new extension
     * namespaces. For more info, see "Adobe Extensible Metadata Platform" (XMP),
     * p.65.
     */
    public class PdfA1SchemaExtension : XmpSchema {

        /**
         * The default XPath URI for the extension schema.
         */
        public const string DEFAULT_XPATH_URI = "xmlns:pdfaExtension=\"http://www.aiim.org/pdfa/ns/extension/\"\n"
             + "xmlns:pdfaSchema=\"http://www.aiim.org/pdfa/ns/schema#\"\n"
             + "xmlns:pdfaProperty=\"http://www.aiim.org/pdfa/ns/property#\"";

        /**
         * Constructs the extension schema.
         */
        public PdfA1SchemaExtension() : base(DEFAULT_XPATH_URI) {
        }

        /// <summary>
        /// Builds the fragment by appending literal tags in document order with nothing between
        /// them, so the result is one unbroken line. Every tag opened here is closed later in this
        /// method, and edits must keep that nesting balanced. The rdf prefix used throughout is not
        /// among the three declarations passed to the base constructor, so the fragment is
        /// well-formed only inside an element that already declares rdf.
        /// </summary>
        override public String ToString() {
            StringBuilder buf = new StringBuilder();
            buf.Append("<pdfaExtension:schemas>");
            // The rdf:Bag is an unordered RDF container with one rdf:li per described schema.
            // Three follow, for pdf, xmpMM and pdfaid.
            buf.Append("<rdf:Bag>");
            // parseType="Resource" makes the child elements properties of an anonymous resource,
            // so each entry needs no nested rdf:Description.
            buf.Append("<rdf:li rdf:parseType=\"Resource\">");
            buf.Append("<pdfaSchema:namespaceURI>http://ns.adobe.com/pdf/1.3/</pdfaSchema:namespaceURI>");
            buf.Append("<pdfaSchema:prefix>pdf</pdfaSchema:prefix>");
            buf.Append("<pdfaSchema:schema>Adobe PDF Schema</pdfaSchema:schema>");
            buf.Append("<pdfaSchema:property>");
            // A schema's properties sit in an ordered rdf:Seq. Each rdf:li lists category,
            // description, name and valueType in that order.
            buf.Append("<rdf:Seq>");
            buf.Append("<rdf:li rdf:parseType=\"Resource\">");
            buf.Append("<pdfaProperty:category>internal</pdfaProperty:category>");
            buf.Append("<pdfaProperty:description>A name object indicating whether the document has been modified to include trapping information</pdfaProperty:description>");
            buf.Append("<pdfaProperty:name>Trapped</pdfaProperty:name>");
            buf.Append("<pdfaProperty:valueType>Text</pdfaProperty:valueType>");
            buf.Append("</rdf:li>");
            buf.Append("</rdf:Seq>");
            buf.Append("</pdfaSchema:property>");
            buf.Append("</rdf:li>");
            buf.Append("<rdf:li rdf:parseType=\"Resource\">");
            buf.Append("<pdfaSchema:namespaceURI>http://ns.adobe.com/xap/1.0/mm/</pdfaSchema:namespaceURI>");
            buf.Append("<pdfaSchema:prefix>xmpMM</pdfaSchema:prefix>");
            buf.Append("<pdfaSchema:schema>XMP Media Management Schema</pdfaSchema:schema>");
            buf.Append("<pdfaSchema:property>");
            buf.Append("<rdf:Seq>");
            buf.Append("<rdf:li rdf:parseType=\"Resource\">");
            buf.Append("<pdfaProperty:category>internal</pdfaProperty:category>");
            buf.Append("<pdfaProperty:description>UUID based identifier for specific incarnation of a document</pdfaProperty:description>");
            buf.Append("<pdfaProperty:name>InstanceID</pdfaProperty:name>");
            buf.Append("<pdfaProperty:valueType>URI</pdfaProperty:valueType>");
            buf.Append("</rdf:li>");
            buf.Append("</rdf:Seq>");
            buf.Append("</pdfaSchema:property>");
            // Ends the xmpMM entry. A further schema description goes in as another complete
            // rdf:li block, placed anywhere before the Bag is closed.
            buf.Append("</rdf:li>");
            // part PDFA
            buf.Append("<rdf:li rdf:parseType=\"Resource\">");
            buf.Append("<pdfaSchema:namespaceURI>http://www.aiim.org/pdfa/ns/id/</pdfaSchema:namespaceURI>");
            buf.Append("<pdfaSchema:prefix>pdfaid</pdfaSchema:prefix>");
            buf.Append("<pdfaSchema:schema>PDF/A ID Schema</pdfaSchema:schema>");
            buf.Append("<pdfaSchema:property>");
            // The two entries above describe one property each, but this pdfaid Seq holds three:
            // part (Integer), then amd and conformance (Text).
            buf.Append("<rdf:Seq>");
            buf.Append("<rdf:li rdf:parseType=\"Resource\">");
            buf.Append("<pdfaProperty:category>internal</pdfaProperty:category>");
            buf.Append("<pdfaProperty:description>Part of PDF/A standard</pdfaProperty:description>");
            buf.Append("<pdfaProperty:name>part</pdfaProperty:name>");
            buf.Append("<pdfaProperty:valueType>Integer</pdfaProperty:valueType>");
            buf.Append("</rdf:li>");
            buf.Append("<rdf:li rdf:parseType=\"Resource\">");
            buf.Append("<pdfaProperty:category>internal</pdfaProperty:category>");
            buf.Append("<pdfaProperty:description>Amendment of PDF/A standard</pdfaProperty:description>");
            buf.Append("<pdfaProperty:name>amd</pdfaProperty:name>");
            buf.Append("<pdfaProperty:valueType>Text</pdfaProperty:valueType>");
            buf.Append("</rdf:li>");
            buf.Append("<rdf:li rdf:parseType=\"Resource\">");
            buf.Append("<pdfaProperty:category>internal</pdfaProperty:category>");
            buf.Append("<pdfaProperty:description>Conformance level of PDF/A standard</pdfaProperty:description>");
            buf.Append("<pdfaProperty:name>conformance</pdfaProperty:name>");
            buf.Append("<pdfaProperty:valueType>Text</pdfaProperty:valueType>");
            buf.Append("</rdf:li>");
            buf.Append("</rdf:Seq>");
            buf.Append("</pdfaSchema:property>");
            buf.Append("</rdf:li>");
            // Closing the Bag and then schemas mirrors the two openings at the start. The string
            // is built anew on every call.
            buf.Append("</rdf:Bag>");
            buf.Append("</pdfaExtension:schemas>");
            return buf.ToString();
        }
    }
}
