// Stand-in for an engine member: the served engine (iTextSharp.LGPLv2.Core) has no
// PdfWriter.AddNamedDestinations(map, pageOffset), which MergePDF calls. This extension method
// adds it and hands the work on to the engine's SimpleNamedDestination.
using System;
using System.Collections.Generic;
using System.util;

namespace iTextSharp.text.pdf
{
    public static class PdfWriterNamedDestinations
    {
        /// <summary>
        /// Adds each named destination of map ("page XYZ left top zoom", as
        /// SimpleNamedDestination.GetNamedDestination gives it) to the document, its page moved by
        /// pageOffset. A name the document already has takes the new destination.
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
            // The engine parses the strings into [page /XYZ left top zoom] arrays; they join the
            // entries of the catalog's Names/Dests tree, kept as one leaf sorted by name.
            var arrays = SimpleNamedDestination.OutputNamedDestinationAsNames(shifted, writer);
            var names = writer.ExtraCatalog.GetAsDict(PdfName.Names) ?? new PdfDictionary();
            var dests = names.GetAsDict(PdfName.Dests) ?? new PdfDictionary();
            var leaf = dests.GetAsArray(PdfName.Names) ?? new PdfArray();
            var entries = new SortedDictionary<string, PdfObject>(StringComparer.Ordinal);
            for (int i = 0; i < leaf.Size; i += 2)
                entries[leaf.GetAsString(i).ToUnicodeString()] = leaf[i + 1];
            foreach (var name in arrays.Keys)
                entries[PdfName.DecodeName(name.ToString())] = arrays.Get(name);
            leaf = new PdfArray();
            foreach (var entry in entries)
            {
                leaf.Add(new PdfString(entry.Key));
                leaf.Add(entry.Value);
            }
            dests.Put(PdfName.Names, leaf);
            names.Put(PdfName.Dests, dests);
            writer.ExtraCatalog.Put(PdfName.Names, names);
        }
    }
}
