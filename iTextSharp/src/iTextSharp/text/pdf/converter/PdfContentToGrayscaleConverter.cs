using System.Collections.Generic;
using System.IO;

namespace iTextSharp.text.pdf.converter
{
    /// <summary>
    /// Rewrites the colours of a page's content stream as grays of the same luminance. Text,
    /// paths and every other operator stay as they are.
    /// </summary>
    public class PdfContentToGrayscaleConverter
    {
        public void Convert(PdfReader reader, int page)
        {
            var parser = new PdfContentParser(new PrTokeniser(reader.GetPageContent(page)));
            var output = new MemoryStream();
            // Components of the colour space the content set for fill [0] and stroke [1]: 3 for
            // DeviceRGB, 4 for DeviceCMYK, 0 for anything else.
            var spaces = new int[2];
            var saved = new Stack<int[]>();
            var operands = new List<PdfObject>();
            while (parser.Parse(operands).Count > 0)
            {
                var op = operands[operands.Count - 1].ToString();
                var stroke = op == "RG" || op == "K" || op == "CS" || op == "SC" || op == "SCN" ? 1 : 0;
                var count = operands.Count - 1;
                if (op == "q")
                    saved.Push((int[])spaces.Clone());
                else if (op == "Q" && saved.Count > 0)
                    spaces = saved.Pop();
                else if (op == "rg" || op == "RG" || op == "k" || op == "K")
                {
                    spaces[stroke] = count;
                    operands = Gray(operands, count, stroke == 1 ? "G" : "g");
                }
                else if (op == "g" || op == "G")
                    spaces[stroke] = 0;
                else if (op == "cs" || op == "CS")
                {
                    spaces[stroke] = PdfName.Devicergb.Equals(operands[0]) ? 3 : PdfName.Devicecmyk.Equals(operands[0]) ? 4 : 0;
                    if (spaces[stroke] != 0)
                        operands[0] = PdfName.Devicegray;
                }
                else if ((op == "sc" || op == "scn" || op == "SC" || op == "SCN") && count == spaces[stroke])
                    operands = Gray(operands, count, op);
                for (int i = 0; i < operands.Count; i++)
                {
                    operands[i].ToPdf(null, output);
                    output.WriteByte((byte)(i == operands.Count - 1 ? '\n' : ' '));
                }
            }
            reader.SetPageContent(page, output.ToArray());
        }

        /// <summary>
        /// One gray operand of the luminance of the RGB (3) or CMYK (4) operands, then op.
        /// </summary>
        private static List<PdfObject> Gray(List<PdfObject> operands, int count, string op)
        {
            var c = new float[count];
            for (int i = 0; i < count; i++)
                c[i] = ((PdfNumber)operands[i]).FloatValue;
            if (count == 4)
                c = new[] { (1 - c[0]) * (1 - c[3]), (1 - c[1]) * (1 - c[3]), (1 - c[2]) * (1 - c[3]) };
            var gray = 0.30f * c[0] + 0.59f * c[1] + 0.11f * c[2];
            return new List<PdfObject> { new PdfNumber(gray), new PdfLiteral(op) };
        }
    }
}
