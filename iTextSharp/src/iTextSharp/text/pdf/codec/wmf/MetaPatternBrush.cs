/*
 * Reads a pattern-brush record from a metafile stream and reduces it to a plain brush. Init pulls
 * words in record order from InputMeta. A 1-bit DIB pattern with an RGB palette becomes a solid
 * brush whose colour is the average of its two palette entries. Every other pattern becomes a null
 * brush.
 */
using System;
using System.util;
using iTextSharp.text.pdf;
namespace iTextSharp.text.pdf.codec.wmf {
    /** Represents a pattern brush.
     */
    public class MetaPatternBrush : MetaBrush {
        public const int DIB_RGB_COLORS = 0;
        public const int BI_BITCOUNT_1 = 1;
        public const int BI_RGB = 0;
        protected int numVariableWords;
        protected int colorUsage;

        public MetaPatternBrush(int numWords) {
            numVariableWords = numWords;
        }
 
        public override void Init(InputMeta meta) {
            style = meta.ReadWord();
            colorUsage = meta.ReadWord();
            if (style == BS_DIBPATTERN) {
                // Only a 40-byte header is parsed; any other length skips straight to the
                // null-brush fallback.
                int headerLen = meta.ReadInt();
                if (headerLen == 40) {
                    // Each header field is read even when unused, so the stream reaches the
                    // palette that follows.
                    int width = meta.ReadInt();
                    int height = meta.ReadInt();
                    int planes = meta.ReadWord();
                    int bitCount = meta.ReadWord();
                    int compression = meta.ReadInt();
                    int size = meta.ReadInt();
                    int xPels = meta.ReadInt();
                    int yPels = meta.ReadInt();
                    int numClrUsed = meta.ReadInt();
                    int numClrImportant = meta.ReadInt();
                    // A 1-bit bitmap has exactly two palette entries, read next as packed ints.
                    if (bitCount == 1 && colorUsage == DIB_RGB_COLORS) {
                        int clr0 = meta.ReadInt();
                        int clr1 = meta.ReadInt();
                        style = BS_SOLID;
                        color = BlendRGB(clr0, clr1);
                        hatch = HS_HORIZONTAL;
                        return;
                    }
                }
            }
            // Reached for any non-DIB style, unknown header length, other bit depth or palette
            // usage.
            style = BS_NULL;
        }
        
        /// <summary>
        /// Blends two packed colours channel by channel, with blue in the low byte as in a DIB
        /// palette entry.
        /// </summary>
        protected static BaseColor BlendRGB(int rgbColor1, int rgbColor2) {
            // Example: red bytes 0xFF and 0x00 give 127.5, which Math.Round rounds to the even
            // value 128.
            int red1 = (rgbColor1 & 0xFF0000) >> 16;
            int red2 = (rgbColor2 & 0xFF0000) >> 16;
            byte red = (byte)System.Math.Round((float)red1 / 2 + (float)red2 / 2);

            int green1 = (rgbColor1 & 0x00FF00) >> 8;
            int green2 = (rgbColor2 & 0x00FF00) >> 8;
            byte green = (byte)System.Math.Round((float)green1 / 2 + (float)green2 / 2);
            
            int blue1 = rgbColor1 & 0x0000FF;
            int blue2 = rgbColor2 & 0x0000FF;
            byte blue = (byte)System.Math.Round((float)blue1 / 2 + (float)blue2 / 2);
            return new BaseColor(red, green, blue);
        }
    }
}
