using System;

namespace iTextSharp.text.io
{
    /// <summary>
    /// Random access to the bytes of a source, as BufferedFileSource gives them.
    /// </summary>
    public interface IRandomAccessSource : IDisposable
    {
        long Length { get; }

        int Get(long position);

        int Get(long position, byte[] bytes, int off, int len);

        void Close();
    }
}
