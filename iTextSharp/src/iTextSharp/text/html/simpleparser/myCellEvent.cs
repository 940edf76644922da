/*
 * Draws a black rounded-rectangle border around a table cell when the cell is laid out. The
 * constructors store the corner choice, radius and inset, and CellLayout reads them to stroke the
 * outline on the table's line canvas.
 */
using System.Drawing;

using iTextSharp.text;
using iTextSharp.text.pdf;

namespace iTextSharp.text.html.simpleparser
{
    public class myCellEvent : IPdfPCellEvent
    {
        private PdfContentByte.Corners _roundedCorners;
        private float _roundness;
        /// <summary>
        /// Inset from each cell edge: with fitness 2 and a cell from x=10 to x=110, the box starts
        /// at 12 and is 96 wide.
        /// </summary>
        private float _fitness;

        /// <summary>
        /// Defaults round every corner with radius 2 and no inset.
        /// </summary>
        public myCellEvent()
            : this(PdfContentByte.Corners.All, 2, 0)
        {
        }

        public myCellEvent(PdfContentByte.Corners roundedCorners)
            : this(roundedCorners, 2, 0)
        {
        }

        public myCellEvent(PdfContentByte.Corners roundedCorners, float roundness, float fitness)
        {
            _roundedCorners = roundedCorners;
            _roundness = roundness;
            _fitness = fitness;
        }

        public void CellLayout(PdfPCell cell, Rectangle position, PdfContentByte[] canvases)
        {
            // Draws on the line canvas, so the border shares the layer used for table lines.
            PdfContentByte cb = canvases[PdfPTable.LINECANVAS];
            // The colour is set before the path and restored after the stroke.
            cb.SaveState();
            cb.SetColorStroke(new BaseColor(Color.Black));
            cb.RoundRectangle(
              position.Left + _fitness,
              position.Bottom + _fitness,
              position.Right - position.Left - 2 * _fitness,
              position.Top - position.Bottom - 2 * _fitness,
              _roundness, _roundedCorners);
              // Strokes the outline only, leaving the cell interior unfilled.
              cb.Stroke();
              cb.RestoreState();
        }
    }
}
