// Stand-in for an engine member: the served engine (iTextSharp.LGPLv2.Core) has no
// PdfReader.MakeRemoteNamedDestinationsLocal(), which MergePDF calls. This extension method adds
// it on the engine's own objects.
namespace iTextSharp.text.pdf
{
    public static class PdfReaderRemoteDestinations
    {
        /// <summary>
        /// Turns each link annotation whose GoToR action names a destination that this document
        /// holds into a local GoTo to that name.
        /// </summary>
        public static void MakeRemoteNamedDestinationsLocal(this PdfReader reader)
        {
            var names = reader.GetNamedDestination(false);
            for (int page = 1; page <= reader.NumberOfPages; page++)
            {
                var annots = reader.GetPageN(page).GetAsArray(PdfName.Annots);
                if (annots == null)
                    continue;
                for (int i = 0; i < annots.Size; i++)
                {
                    var annot = annots.GetAsDict(i);
                    var action = annot == null ? null : annot.GetAsDict(PdfName.A);
                    if (action == null || !PdfName.Link.Equals(annot.Get(PdfName.Subtype)) || !PdfName.Gotor.Equals(action.Get(PdfName.S)))
                        continue;
                    var dest = PdfReader.GetPdfObject(action.Get(PdfName.D));
                    var name = dest is PdfString ? ((PdfString)dest).ToUnicodeString() : dest is PdfName ? PdfName.DecodeName(dest.ToString()) : null;
                    if (name != null && names.ContainsKey(name))
                    {
                        action.Remove(PdfName.F);
                        action.Remove(PdfName.Newwindow);
                        action.Put(PdfName.S, PdfName.Goto);
                    }
                }
            }
        }
    }
}
