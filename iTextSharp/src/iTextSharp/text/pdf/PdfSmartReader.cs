/*
 * Reads objects held inside compressed object streams, caching each stream's bytes so that later
 * reads from the same stream skip GetStreamBytes. The overriding ReadOneObjStm builds a key from
 * the stream's length, offset and type, fetches the bytes on a miss, and hands them to the
 * byte-array overload. That overload parses the header of the stream, points the shared tokenizer
 * at the selected object and parses it. GetCacheReport summarizes hits and entries.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;

namespace iTextSharp.text.pdf
{
  public class PdfSmartReader : PdfReader
  {
    /// <summary>
    /// Stream bytes keyed by length, offset and type; entries are only added here.
    /// </summary>
    private Dictionary<string, byte[]> cache = new Dictionary<string, byte[]>();
    /// <summary>
    /// Counts lookups whose key was already cached.
    /// </summary>
    private int cacheHits = 0;

    public PdfSmartReader(string filename)
      : this(filename, (byte[])null)
    {
    }

    public PdfSmartReader(string filename, byte[] ownerPassword)
      : base(filename, ownerPassword)
    {
    }

    public PdfSmartReader(byte[] pdfIn)
      : this(pdfIn, (byte[])null)
    {
    }

    public PdfSmartReader(byte[] pdfIn, byte[] ownerPassword)
      : base(pdfIn, ownerPassword)
    {
    }

    public PdfSmartReader(string filename, Org.BouncyCastle.X509.X509Certificate certificate, Org.BouncyCastle.Crypto.ICipherParameters certificateKey)
      : base(filename, certificate, certificateKey)
    {
    }

    public PdfSmartReader(Uri url)
      : this(url, (byte[])null)
    {
    }

    public PdfSmartReader(Uri url, byte[] ownerPassword)
      : base(url, ownerPassword)
    {
    }

    public PdfSmartReader(Stream isp, byte[] ownerPassword)
      : base(isp, ownerPassword)
    {
    }

    public PdfSmartReader(Stream isp)
      : this(isp, (byte[])null)
    {
    }

    public PdfSmartReader(RandomAccessFileOrArray raf, byte[] ownerPassword)
      : base(raf, ownerPassword)
    {
    }

    public PdfSmartReader(PdfReader reader)
      : base(reader)
    {
    }

    public string GetCacheReport()
    {
      return "Cache hit " + cacheHits + " time(s), with " + cache.Keys.Count + " entries.";
    }

    /** Get a compressed object
     * @param stream the stream containing the object
     * @param idx the index in the stream
     * @return the object
     */
    protected internal override PdfObject ReadOneObjStm(PRStream stream, int idx)
    {
      try
      {
        string key = string.Empty;
        // Streams with equal length, offset and type share one entry; length 120 and offset 4500
        // give a key starting "120-4500-".
        key = key + stream.Length + "-" + stream.Offset + "-" + stream.Type;
        if (!cache.ContainsKey(key))
        {
          cache.Add(key, GetStreamBytes(stream, tokens.File));
        }
        else
        {
          ++cacheHits;
        }
        return ReadOneObjStm(cache[key], stream, idx);
      }
      catch (Exception e1)
      {
        // Logs, then rethrows the original exception unchanged.
        Debug.WriteLine("PdfSmartReader error: " + e1);
        throw;
      }
    }

    protected internal virtual PdfObject ReadOneObjStm(byte[] b, PRStream stream, int idx)
    {
      // /First is added to each header offset to give a position within the bytes.
      int first = stream.GetAsNumber(PdfName.FIRST).IntValue;
      PRTokeniser saveTokens = tokens;
      // ReadPRObject parses from the tokens field, so it is pointed at the cached bytes and
      // restored in finally, even on error.
      tokens = new PRTokeniser(b);
      try
      {
        int address = 0;
        bool ok = true;
        // The loop reads idx+1 number pairs and keeps the last offset; for idx 1 with second pair
        // "7 35" and /First 40, address is 75.
        ++idx;
        for (int k = 0; k < idx; ++k)
        {
          ok = tokens.NextToken();
          if (ok == false)
          {
            break;
          }
          if (tokens.TokenType != PRTokeniser.TK_NUMBER)
          {
            ok = false;
            break;
          }
          ok = tokens.NextToken();
          if (ok == false)
          {
            break;
          }
          if (tokens.TokenType != PRTokeniser.TK_NUMBER)
          {
            ok = false;
            break;
          }
          address = tokens.IntValue + first;
        }
        // Running out of tokens or meeting a non-number before the entry ends here.
        if (!ok)
          throw new iTextSharp.text.exceptions.InvalidPdfException("Error reading ObjStm");
        tokens.Seek(address);
        return ReadPRObject();
      }
      finally
      {
        tokens = saveTokens;
      }
    }
  }
}
