/*
 * Returns obj as T, following indirect references through PdfReader until a T appears; otherwise
 * gives default(T).
 */
namespace iTextSharp.text.pdf
{
    public static class VUtil
    {
        public static T FindObject<T>(object obj)
        {
            if (obj == null)
            {
                return default(T);
            }
            if (obj is T)
            {
                return (T)obj;
            }
            // An argument that is neither T nor a PdfObject throws InvalidCastException here.
            PdfObject o = (PdfObject)obj;
            if (o.IsIndirect())
            {
                return FindObject<T>(PdfReader.GetPdfObject(o));
            }
            return default(T);
        }
    }
}
