/*
 * Declares a seven-member enum with default numbering starting at None.
 */
using System.util;
using iTextSharp.text;
using iTextSharp.text.pdf;

namespace iTextSharp.text.pdf
{
    public enum FormatCategory
    {
        /// <summary>
        /// None is zero, the default value, and Custom is six.
        /// </summary>
        None, Number, Date, Time, Special, Percent, Custom
    }

}
