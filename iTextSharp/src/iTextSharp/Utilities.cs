/*
 * Static helpers: a check for numeric text, BinaryFormatter round trips between objects or
 * string-keyed dictionaries and byte arrays, and a daily log writer with one file per thread. The
 * serialize and deserialize methods pair up, and each maps null input to null output. LOG_PATH is
 * the only shared state, and WriteLogFile reads it on every call.
 */
using System;
using System.Collections.Generic;
using System.Runtime.Serialization.Formatters.Binary;
using System.IO;
using System.Reflection;
using System.Diagnostics;
using System.Globalization;
using System.Threading;
namespace iTextSharp
{
    public class Utilities
    {
        /// <summary>
        /// The path is joined with a literal backslash, so it is Windows-style; WriteLogFile
        /// creates the folder on demand.
        /// </summary>
        public static string LOG_PATH = Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData) + @"\Huixin\HxItextV5\log";

        /// <summary>
        /// Null input throws at number.Length and empty input fails int.Parse; both are caught and
        /// give false.
        /// </summary>
        public static bool IsNumeric(string number)
        {
            try
            {
                // int.Parse only accepts values within the int range. Longer text is checked in
                // 8-character chunks, because any 8 digits (at most 99,999,999) fit in an int. For
                // example, "123456789012" is checked as "12345678" and "9012". A sign or white
                // space is allowed only at the ends of the whole text, as int.Parse allows it.
                if (number.Length > 8)
                {
                    for (int i = 0; i * 8 < number.Length; i++)
                    {
                        int chunkLength = number.Length - i * 8;
                        chunkLength = chunkLength >= 8 ? 8 : chunkLength;
                        string chunk = number.Substring(i * 8, chunkLength);
                        NumberStyles style = NumberStyles.None;
                        if (i == 0) style |= NumberStyles.AllowLeadingWhite | NumberStyles.AllowLeadingSign;
                        // Only the chunk that ends the text may carry trailing white space, so a
                        // space inside the text makes its chunk fail.
                        if (i * 8 + chunkLength == number.Length) style |= NumberStyles.AllowTrailingWhite;
                        int.Parse(chunk, style);
                    }
                }
                else
                {
                    int.Parse(number);
                }
                return true;
            }
            catch
            {
                return false;
            }
        }
        /// <summary>
        /// The object's type must be serializable by BinaryFormatter; a SerializationException is
        /// not caught and reaches the caller.
        /// </summary>
        public static byte[] SerializeObject(Object obj)
        {
            if (obj == null)
            {
                return null;
            }
            MemoryStream memStream = new MemoryStream();
            BinaryFormatter binFormatter = new BinaryFormatter();

            binFormatter.Serialize(memStream, obj);
            // Read starts from Position, so without this rewind it would copy nothing and the
            // array would stay all zeros.
            memStream.Position = 0;

            byte[] bytes = new byte[memStream.Length];
            memStream.Read(bytes, 0, bytes.Length);
            memStream.Close();

            return bytes;
        }
        public static Object DeserializeObject(byte[] bytes)
        {
            Object obj = null;
            if (bytes == null)
            {
                return obj;
            }

            MemoryStream memStream = new MemoryStream(bytes);
            memStream.Position = 0;
            BinaryFormatter binFormatter = new BinaryFormatter();
            obj = binFormatter.Deserialize(memStream);
            memStream.Close();
            return obj;
        }
        /// <summary>
        /// An empty dictionary gives null, so it comes back from DeserializeDic as null rather than
        /// empty; a null dictionary throws at dic.Count.
        /// </summary>
        public static byte[] SerializeDic(Dictionary<string, Object> dic)
        {
            if (dic.Count == 0)
            {
                return null;
            }
            MemoryStream memStream = new MemoryStream();
            BinaryFormatter binFormatter = new BinaryFormatter();
            binFormatter.Serialize(memStream, dic);
            memStream.Position = 0;
            byte[] bytes = new byte[memStream.Length];
            memStream.Read(bytes, 0, bytes.Length);
            return bytes;
        }
        public static Dictionary<string, object> DeserializeDic(byte[] bytes)
        {
            Dictionary<string, Object> dic = null;
            if (bytes == null)
            {
                return dic;
            }

            MemoryStream memStream = new MemoryStream(bytes);
            memStream.Position = 0;
            BinaryFormatter binFormatter = new BinaryFormatter();
            // A payload holding any other type throws InvalidCastException, which is not caught.
            dic = (Dictionary<string, object>)binFormatter.Deserialize(memStream);
            return dic;
        }
        /// <summary>
        /// Appends one timestamped line to a file named for the day and the thread's hash, such as
        /// LogFile-&lt;yyyy-MM-dd&gt;-12poolthread.txt for hash 12 on a pool thread, so threads
        /// write separate files; failures are rethrown.
        /// </summary>
        public static void WriteLogFile(string p_strLogMsg, bool p_bFlag)
        {
            try
            {
                StackTrace ss = new StackTrace();
                StackFrame sf = ss.GetFrame(1);
                MethodBase mb = sf.GetMethod();

                if (!Directory.Exists(LOG_PATH)) Directory.CreateDirectory(LOG_PATH);
                int threadid = Thread.CurrentThread.GetHashCode();
                string poolthread = Thread.CurrentThread.IsThreadPoolThread ? "poolthread" : "";
                string pathLogFile = LOG_PATH + "\\LogFile-" + DateTime.Now.ToString("yyyy-MM-dd") + "-" + threadid.ToString() + poolthread + ".txt";
                string strLogMsg = "[" + DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss:fff") + "]" + p_strLogMsg + Environment.NewLine;
                File.AppendAllText(pathLogFile, strLogMsg);
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }


    }
}
