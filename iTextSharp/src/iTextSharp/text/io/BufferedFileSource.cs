/*
 * Serves random-position reads from a file stream through one cached window of bytes. Each read
 * takes what it can from the window, then seeks to the first byte not yet served, reads a fresh
 * chunk into the window and copies the rest from it. A refill replaces the whole window, so only
 * the latest chunk is kept.
 */
using System;
using System.IO;

namespace iTextSharp.text.io {

    public class BufferedFileSource : IRandomAccessSource {

        private class BinarySourceBuffer {
            public long Position;

            public int Length;

            public byte[] Buffer = new byte[0];

            public int Get(long position, byte[] bytes, int off, int len) {
                if (position >= Position && position < Position + Length) {
                    // Example: with a window at 100 of length 50, a request at 140 for 20 bytes
                    // copies min(150 - 140, 20) = 10 bytes.
                    int readCount = (int)Math.Min(Position + Length - position, len);
                    if (readCount > 0) {
                        Array.Copy(Buffer, position - Position, bytes, off, readCount);
                    }
                    return readCount;
                }
                // A position outside the window yields 0, so the caller reads everything from the
                // file.
                return 0;
            }

            public void Put(long position, byte[] bytes, int len) {
                Position = position;
                Length = len;
                Buffer = new byte[len];
                Array.Copy(bytes, Buffer, len);
            }
        }

        private readonly FileStream _fs;
        private readonly BinarySourceBuffer _cBuffer;
        private const int BufferSize = 16384;

        public BufferedFileSource(FileStream fs) {
            _fs = fs;
            _cBuffer = new BinarySourceBuffer();
        }

        public void Dispose() {
            _fs.Dispose();
        }

        public long Length {
            get {
                return _fs.Length;
            }
        }

        public int Get(long position) {
            var ret = new byte[1];
            int n = Get(position, ret, 0, 1);
            // -1 marks a position at or past the end of the file.
            if (n <= 0) return -1;
            return ret[0];
        }

        public int Get(long position, byte[] bytes, int off, int len) {
            int readCount = _cBuffer.Get(position, bytes, off, len);
            len -= readCount;
            off += readCount;
            position += readCount;
            int readCount2 = 0;
            if (len > 0) {
                // At least 16384 bytes are read, so nearby later reads can hit the cache; larger
                // requests get a buffer that holds them whole.
                var buff = new byte[Math.Max(BufferSize, len)];
                _fs.Seek(position, SeekOrigin.Begin);
                int count = _fs.Read(buff, 0, buff.Length);
                // At the end of the file the bytes already served from the cache are returned, or
                // -1 when there are none.
                if (count == 0) return readCount > 0 ? readCount : -1;
                _cBuffer.Put(position, buff, count);
                // A short read near the end can leave fewer than len bytes, so the total may be
                // less than requested.
                readCount2 = _cBuffer.Get(position, bytes, off, len);
            }
            return readCount + readCount2;
        }

        public void Close() {
            _fs.Close();
        }
        
    }
}
