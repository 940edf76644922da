namespace iTextSharp.text.pdf
{
    /// <summary>
    /// A dictionary of type Category holding an event name with category and optional-content
    /// names, written into its own entries /Event, /Category and /OCGs whenever they are set.
    /// </summary>
    public class PdfCategory : PdfDictionary
    {
        private PdfObject _eventNameObj;
        private PdfArray _categoryNames;
        private PdfArray _ocgNames;

        /// <summary>
        /// Any argument may be null; a null value leaves its entry out.
        /// </summary>
        public PdfCategory(PdfObject eventNameObj, PdfArray categoryNames, PdfArray ocgNames)
            : base(iTextSharp.text.pdf.PdfName.Category)
        {
            EventNameObj = eventNameObj;
            CategoryNames = categoryNames;
            OCGNames = ocgNames;
        }
        public PdfObject EventNameObj
        {
            get
            {
                return _eventNameObj;
            }
            set
            {
                this._eventNameObj = value;
                Put(PdfName.Event, value);
            }
        }
        public PdfArray CategoryNames
        {
            get
            {
                return _categoryNames;
            }
            set
            {
                this._categoryNames = value;
                Put(PdfName.Category, value);
            }
        }
        public PdfArray OCGNames
        {
            get
            {
                return _ocgNames;
            }
            set
            {
                this._ocgNames = value;
                Put(PdfName.Ocgs, value);
            }
        }
    }
}
