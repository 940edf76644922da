/*
 * Tests additions to the PDF engine: XMP schemas for PDF/A, the PdfCategory and PdfOpenAction
 * objects, the VUtil object lookup, random reads from BufferedFileSource, and two SupportClass
 * helpers. The PDF tests write small files with TestFiles.MakePdf into a new folder. Where output
 * matters, they stamp and read the file back, so they check the stored dictionaries rather than
 * the objects in memory.
 */
using System;
using System.IO;
using System.Xml;
using iTextSharp.text.io;
using iTextSharp.text.pdf;
using iTextSharp.text.xml.xmp;
using Org.BouncyCastle.Crypto.Digests;
using Xunit;

namespace Security.Tests
{
    public class EngineAdditionTests
    {
        [Fact]
        public void PdfA2SchemaDeclaresPartTwoAndTakesPartAndConformance()
        {
            var schema = new PdfA2Schema();
            // A new PdfA2Schema already declares part 2, and AddPart and AddConformance set the
            // entries that ToString writes.
            Assert.Contains("<pdfaid:part>2</pdfaid:part>", schema.ToString());
            schema.AddPart("3");
            schema.AddConformance("B");
            Assert.Contains("<pdfaid:part>3</pdfaid:part>", schema.ToString());
            Assert.Contains("<pdfaid:conformance>B</pdfaid:conformance>", schema.ToString());
        }

        [Fact]
        public void ExtensionSchemasGiveWellFormedMarkupOfThreeSchemas()
        {
            foreach (XmpSchema schema in new XmpSchema[] { new PdfA1SchemaExtension(), new PdfA2SchemaExtension() })
            {
                var xml = new XmlDocument();
                // The markup is a fragment, so it is wrapped in an element that declares rdf and
                // the schema's own namespaces before parsing. A load error would mean the markup
                // is not well formed.
                xml.LoadXml("<x xmlns:rdf=\"http://www.w3.org/1999/02/22-rdf-syntax-ns#\" " + schema.Xmlns + ">" + schema + "</x>");
                var prefixes = xml.GetElementsByTagName("pdfaSchema:prefix");
                // Both extensions must list the same three schemas, in this prefix order.
                Assert.Equal(new[] { "pdf", "xmpMM", "pdfaid" }, new[] { prefixes[0].InnerText, prefixes[1].InnerText, prefixes[2].InnerText });
            }
        }

        [Fact]
        public void CategoryWritesItsEventCategoryAndOcgEntries()
        {
            var folder = TestFiles.NewFolder();
            var path = Path.Combine(folder, "a.pdf");
            TestFiles.MakePdf(path, 0, "x");
            var reader = new PdfReader(path);
            var category = new PdfCategory(PdfName.View, null, null);
            category.CategoryNames = new PdfArray(PdfName.Zoom);
            category.OCGNames = new PdfArray(new PdfString("layer"));
            // The category goes into the page's /As array so that stamping writes it, and reading
            // b.pdf back checks what was serialized.
            reader.GetPageN(1).Put(PdfName.As, new PdfArray(category));
            using (var stream = new FileStream(Path.Combine(folder, "b.pdf"), FileMode.Create))
                new PdfStamper(reader, stream).Close();

            var written = new PdfReader(Path.Combine(folder, "b.pdf")).GetPageN(1).GetAsArray(PdfName.As).GetAsDict(0);
            Assert.Equal(PdfName.Category, written.Get(PdfName.TYPE));
            Assert.Equal(PdfName.View, written.Get(PdfName.Event));
            Assert.Equal(PdfName.Zoom, written.GetAsArray(PdfName.Category)[0]);
            Assert.Equal("layer", written.GetAsArray(PdfName.Ocgs).GetAsString(0).ToUnicodeString());
        }

        [Fact]
        public void FindObjectFollowsIndirectReferences()
        {
            var path = Path.Combine(TestFiles.NewFolder(), "a.pdf");
            TestFiles.MakePdf(path, 0, "x");
            var reader = new PdfReader(path);
            // A page reference resolves to the page dictionary. Null, and an object that is not
            // the requested type, give null instead of throwing.
            var page = VUtil.FindObject<PdfDictionary>(reader.GetPageOrigRef(1));
            Assert.Equal(PdfName.Page, page.Get(PdfName.TYPE));
            Assert.Null(VUtil.FindObject<PdfDictionary>(null));
            Assert.Null(VUtil.FindObject<PdfDictionary>(new PdfNumber(1)));
        }

        [Fact]
        public void OpenActionReadsAndUpdatesThePageOfDestinationAndAction()
        {
            var path = Path.Combine(TestFiles.NewFolder(), "a.pdf");
            TestFiles.MakePdf(path, 0, "one", "two");
            var reader = new PdfReader(path);
            var first = (PrIndirectReference)reader.GetPageOrigRef(1);
            var second = (PrIndirectReference)reader.GetPageOrigRef(2);
            var destination = new PdfDestination(PdfDestination.FIT);
            destination.AddPage(first);
            var action = new PdfAction();
            // The action's D array holds the page reference first, then /Fit, as a destination
            // array does.
            action.Put(PdfName.D, new PdfArray(new PdfObject[] { first, PdfName.Fit }));

            var open = new PdfOpenAction { Action = action };
            Assert.Same(first, open.GetDestinationPageRef());
            Assert.Same(action, open.ToPdf());
            // Once Destination is set, ToPdf gives it instead of the action; an open action with
            // neither gives PdfNull.
            open.Destination = destination;
            Assert.Same(destination, open.ToPdf());
            // The update changes the page in both the action's D array and the destination. Size
            // staying 2 (page plus /Fit) shows the old page was replaced rather than joined by the
            // new one.
            open.UpdateDestinationPageRef(second);
            Assert.Same(second, open.GetDestinationPageRef());
            Assert.Same(second, action.GetAsArray(PdfName.D)[0]);
            Assert.Equal(2, destination.Size);
            Assert.IsType<PdfNull>(new PdfOpenAction().ToPdf());
            // A destination without a page gives no page reference.
            Assert.Null(new PdfOpenAction { Destination = new PdfDestination(PdfDestination.FIT) }.GetDestinationPageRef());
        }

        [Fact]
        public void BufferedFileSourceReadsThroughItsCachedBlock()
        {
            var path = Path.Combine(TestFiles.NewFolder(), "data.bin");
            var data = new byte[40000];
            new Random(1).NextBytes(data);
            File.WriteAllBytes(path, data);
            // 40000 bytes from a generator seeded with 1, so the data repeats from run to run and
            // the reads at 100, 16000 and 16300 hit positions far apart.
            using (IRandomAccessSource source = new BufferedFileSource(File.OpenRead(path)))
            {
                Assert.Equal(40000, source.Length);
                Assert.Equal(data[100], source.Get(100));
                Assert.Equal(data[16000], source.Get(16000));
                var bytes = new byte[200];
                Assert.Equal(200, source.Get(16300, bytes, 0, 200));
                Assert.Equal(new ArraySegment<byte>(data, 16300, 200), new ArraySegment<byte>(bytes));
                Assert.Equal(data[39999], source.Get(39999));
                // Past the end, the single-byte Get gives -1. Ranged reads near the end give only
                // what is left: from 39900 just 40000 - 39900 = 100 of the 200 asked, and from the
                // end -1.
                Assert.Equal(-1, source.Get(40000));
                Assert.Equal(100, source.Get(39900, bytes, 0, 200));
                Assert.Equal(50, source.Get(39950, bytes, 0, 100));
                Assert.Equal(-1, source.Get(40000, bytes, 0, 10));
            }
        }

        [Fact]
        public void UnsignedShiftAndMd5()
        {
            // Unsigned right shift: -8 is 0xFFFFFFF8, and shifting in a zero gives 0x7FFFFFFC =
            // 2147483644. The long form likewise gives 2^63 - 4, and positive values shift as with
            // >>.
            Assert.Equal(2147483644, SupportClass.URShift(-8, 1));
            Assert.Equal(9223372036854775804L, SupportClass.URShift(-8L, 1));
            Assert.Equal(4, SupportClass.URShift(8, 1));
            // The MD5 result is compared as lowercase hex, with the dashes from BitConverter
            // removed.
            Assert.Equal("900150983cd24fb0d6963f7d28e17f72", BitConverter.ToString(srcbc.crypto.digests.DigestAlgorithms.GetMd5Digest(new byte[] { 97, 98, 99 })).Replace("-", "").ToLower());
        }
    }
}
