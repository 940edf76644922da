/*
 * Emits the PDF/A extension-schema description for XMP metadata as a constant XML fragment, the
 * same text, character for character, that PdfA1SchemaExtension produces. Through the constructor,
 * the base XmpSchema receives three xmlns declarations joined by newline characters rather than
 * one namespace URI. ToString then writes the pdfaExtension:schemas element, which lists the pdf,
 * xmpMM and pdfaid schemas with their properties. It uses no field or base-class state, so values
 * set on the instance never alter the result.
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
    public class PdfA2SchemaExtension : XmpSchema {

        /**
         * The default XPath URI for the extension schema.
         */
        public const string DEFAULT_XPATH_URI = "xmlns:pdfaExtension=\"http://www.aiim.org/pdfa/ns/extension/\"\n"
             + "xmlns:pdfaSchema=\"http://www.aiim.org/pdfa/ns/schema#\"\n"
             + "xmlns:pdfaProperty=\"http://www.aiim.org/pdfa/ns/property#\"";

        /**
         * Constructs the extension schema.
         */
        public PdfA2SchemaExtension() : base(DEFAULT_XPATH_URI) {
        }

        /// <summary>
        /// The method appends literal markup in document order with no separators, giving a
        /// single-line string. Each element opened here is closed before the return, and any edit
        /// must keep that nesting intact. The elements use the rdf prefix, which the three
        /// declarations from the constructor do not bind, so the fragment parses only when embedded
        /// where rdf is already declared.
        /// </summary>
        override public String ToString() {
            StringBuilder buf = new StringBuilder();
            buf.Append("<pdfaExtension:schemas>");
            // This unordered Bag gets one rdf:li per described schema: three in all, for pdf,
            // xmpMM and pdfaid.
            buf.Append("<rdf:Bag>");
            // With rdf:parseType="Resource", the children below become properties of an unnamed
            // resource without an explicit rdf:Description wrapper.
            buf.Append("<rdf:li rdf:parseType=\"Resource\">");
            buf.Append("<pdfaSchema:namespaceURI>http://ns.adobe.com/pdf/1.3/</pdfaSchema:namespaceURI>");
            buf.Append("<pdfaSchema:prefix>pdf</pdfaSchema:prefix>");
            buf.Append("<pdfaSchema:schema>Adobe PDF Schema</pdfaSchema:schema>");
            buf.Append("<pdfaSchema:property>");
            // Property descriptions go in an ordered rdf:Seq. Each entry gives category,
            // description, name and valueType in that sequence.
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
            // The second schema entry, xmpMM, declares only InstanceID, with a URI value type.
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
            buf.Append("</rdf:li>");
            // part PDFA
            buf.Append("<rdf:li rdf:parseType=\"Resource\">");
            buf.Append("<pdfaSchema:namespaceURI>http://www.aiim.org/pdfa/ns/id/</pdfaSchema:namespaceURI>");
            buf.Append("<pdfaSchema:prefix>pdfaid</pdfaSchema:prefix>");
            buf.Append("<pdfaSchema:schema>PDF/A ID Schema</pdfaSchema:schema>");
            buf.Append("<pdfaSchema:property>");
            // This pdfaid Seq is the only one in the method with several entries: part, typed
            // Integer, then amd and conformance, typed Text.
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
            // These two closing tags balance the Bag and schemas openings at the top. A new schema
            // belongs here as a complete rdf:li block, just before the Bag is closed.
            buf.Append("</rdf:Bag>");
            buf.Append("</pdfaExtension:schemas>");
            return buf.ToString();
        }
    }
}
