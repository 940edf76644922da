namespace iTextSharp.text.pdf
{
    /// <summary>
    /// A dictionary of type Category holding an event name with category and optional-content
    /// names. The constructor keeps the given objects by reference and never writes them into the
    /// dictionary's own entries.
    /// </summary>
    public class PdfCategory : PdfDictionary
    {
        private PdfObject _eventNameObj;
        private PdfArray _categoryNames;
        private PdfArray _ocgNames;

        /// <summary>
        /// Any argument may be null, and it is stored as given.
        /// </summary>
        public PdfCategory(PdfObject eventNameObj, PdfArray categoryNames, PdfArray ocgNames)
            : base(iTextSharp.text.pdf.PdfName.Category)
        {
            _eventNameObj = eventNameObj;
            _categoryNames = categoryNames;
            _ocgNames = ocgNames;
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
            }
        }
    }
}
