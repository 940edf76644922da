/*
 * Converts one HTML file into a PDF beside it. Main passes a single path to HTML2PDF, which reads
 * the HTML with the system default encoding and parses it through HtmlWorker into a Document.
 * PdfWriter writes that Document into a memory stream, whose bytes are saved under the same name
 * with a .pdf extension.
 */
using System;
using System.Text;
using iTextSharp.text;
using iTextSharp.text.html.simpleparser;
using iTextSharp.text.pdf;

using System.IO;

using System.Security;
using System.Security.Permissions;


using System.Security.Cryptography;


namespace iTextSharp
{
	static class Program
	{
		[ STAThread ]  // 執行緒設定為STA類型
		private static void Main( string[] args )
		{
            HTML2PDF(@"D:\VELNOVAN\itextsharpLib\itextsharp-5.0.6\發明專利申請書.htm");
		}
        
        public static void HTML2PDF(string htmlpath)
        {
            // For example, a file named report.htm becomes report.pdf in the same folder;
            // WriteAllBytes below replaces any existing file with that name.
            string pdfpath = Path.ChangeExtension(htmlpath, ".pdf");

            string htmlText = File.ReadAllText(htmlpath ,Encoding.Default ); //htm

            using (MemoryStream ms = new MemoryStream()) 
            {
                Document doc = new Document();

                // PDF中文字型執行設定
                string fontpath = Environment.GetFolderPath(Environment.SpecialFolder.System);
                DirectoryInfo di_fontpath = new DirectoryInfo(fontpath);
                // The parent of the System folder is the Windows directory, and the ",1" suffix
                // selects the second face inside the TrueType collection file.
                string fontfile = di_fontpath.Parent.FullName + @"\Fonts\mingliu.ttc,1"; //PMingLiU細明體
                FontFactory.Register(fontfile);

                //若則字型不會顯示                
                StyleSheet styles = new StyleSheet();
                styles.LoadTagStyle("body", "face", "新細明體");
                styles.LoadTagStyle("body", "encoding", BaseFont.IDENTITY_H);
                styles.LoadTagStyle("pdfFont", "face", "新細明體");
                
                // 加才能讀取結果內容的中文字型
                styles.LoadTagStyle("pdfFont", "encoding", BaseFont.IDENTITY_H );
                 
                // 以下為例方便此行指令用於尾部，若放於首部運行會導致有塊狀內文被隱藏了
                HtmlWorker htmlWorker = new HtmlWorker(doc);
                htmlWorker.Style = styles;
                
                StringReader sr = new StringReader(htmlText);
                
                // The writer must be attached before Open, or the document output never reaches
                // the stream.
                var writer = PdfWriter.GetInstance(doc, ms);
                doc.Open(); //開啟PDF文件
                
                // 傳統HTML轉PDF效果
                htmlWorker.Parse(sr);
                doc.Close();
                // Close has already flushed the finished PDF into the stream, and
                // MemoryStream.ToArray still returns its contents even after the stream is closed.
                File.WriteAllBytes(pdfpath, ms.ToArray());

            }

        }
        
        }

}
