// Stand-in for an engine member: the served engine (iTextSharp.LGPLv2.Core) has no
// PdfWriter.AddNamedDestinations(map, pageOffset), which MergePDF calls. This extension method
// adds it and hands the work on to the engine's SimpleNamedDestination.
using System.util;

namespace iTextSharp.text.pdf
{
    public static class PdfWriterNamedDestinations
    {
        /// <summary>
        /// Adds each named destination of map ("page XYZ left top zoom", as
        /// SimpleNamedDestination.GetNamedDestination gives it) to the catalog's Dests, its page
        /// moved by pageOffset.
        /// </summary>
        public static void AddNamedDestinations(this PdfWriter writer, INullValueDictionary<string, string> map, int pageOffset)
        {
            var shifted = new NullValueDictionary<string, string>();
            foreach (var entry in map)
            {
                var space = entry.Value.IndexOf(' ');
                var page = int.Parse(space < 0 ? entry.Value : entry.Value.Substring(0, space));
                shifted[entry.Key] = (page + pageOffset) + (space < 0 ? "" : entry.Value.Substring(space));
            }
            var dests = writer.ExtraCatalog.GetAsDict(PdfName.Dests);
            if (dests == null)
            {
                dests = new PdfDictionary();
                writer.ExtraCatalog.Put(PdfName.Dests, dests);
            }
            dests.Merge(SimpleNamedDestination.OutputNamedDestinationAsNames(shifted, writer));
        }
    }
}
