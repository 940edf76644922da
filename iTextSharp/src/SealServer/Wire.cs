/*
 * Data holders for JSON exchanged with a seal service, where GetQrResult writes itself out as JSON
 * and the other classes fill themselves from JSON. Every FromJsonString works the same way:
 * Json.NET parses the text into a fresh instance of the same type, and the caller's instance then
 * takes its values, by assigning public fields directly or through HxUtil.PropertiesCopy. Nested
 * objects, such as the Custom inside GetSesealGgzyOut or the lists inside position, are filled
 * during the one outer parse, not through their own FromJsonString. Each FromJsonString returns 0
 * on success and -1 when anything throws.
 */
using System.Collections.Generic;

using Newtonsoft.Json;

using HxPdfSignLib;
namespace SealServer
{
    /// <summary>
    /// Json.NET reads and writes the public properties and public fields, and by default ignores
    /// private fields such as Qrcodeid, so JSON keys reach the QR values only through qrcodeid and
    /// qrstatus.
    /// </summary>
    public class Custom : IParamOutJson
    {
        private string Qrcodeid;  //二维码ID
        private string Qrstatus;  //二维码状态

        /// <summary>
        /// 二维码ID
        /// </summary>
        public string qrcodeid
        {
            get { return Qrcodeid; }
            set { this.Qrcodeid = value; }
        }

        /// <summary>
        /// 二维码状态
        /// </summary>
        public string qrstatus
        {
            get { return Qrstatus; }
            set { this.Qrstatus = value; }
        }
        /// <summary>
        /// These fields start as empty objects, so a JSON document that omits a key leaves an empty
        /// list or default object rather than null; a key given as null does set the field to null.
        /// </summary>
        public List<Seals> Seals = new List<Seals>();
        public Qrinfo qrinfo = new Qrinfo();  //二维码信息
        public CertObject certobject = new CertObject();  //盖章后摘要及证书数据
        public int FromJsonString(string json)
        {
            try
            {
                // If the JSON text is the literal null, rsp is null, the next line throws
                // NullReferenceException, and the method returns -1 with nothing changed.
                Custom rsp = (Custom)JsonConvert.DeserializeObject(json, typeof(Custom));
                // Seals, qrinfo and certobject are public fields, so they are assigned directly.
                this.Seals = rsp.Seals;
                this.qrinfo = rsp.qrinfo;
                this.certobject = rsp.certobject;
                HxUtil.PropertiesCopy<Custom, Custom>(this, rsp);
                return 0;

            }
            catch
            {
                // Malformed JSON, a type mismatch such as text for an int, or a failure inside
                // PropertiesCopy are all reduced to -1, so callers must check the return value.
                return -1;
            }
        }
    }
    /// <summary>
    /// Both members are replaced by the parsed instance's references, so objects a caller took
    /// earlier from custom or Status are no longer part of this instance after a successful call.
    /// </summary>
    public class GetSesealGgzyOut : IParamOutJson
    {
        public Custom custom = new Custom();  //自定义信息
        public Status Status = new Status();
        public int FromJsonString(string json)
        {
            try
            {
                GetSesealGgzyOut rsp = (GetSesealGgzyOut)JsonConvert.DeserializeObject(json, typeof(GetSesealGgzyOut));
                this.Status = rsp.Status;
                custom = rsp.custom;
                return 0;
            }
            catch
            {
                return -1;
            }
        }
    }
    /// <summary>
    /// 二维码生成结果
    /// </summary>
    public class GetQrResult : IParamInJson
    {
        private int Code;    //错误码
        private string State;  //扫描状态：10扫描成功，-10扫描出错
        private string Value;  //value内容

        /// <summary>
        /// Only Value is set, so a fresh instance serializes as {"code":0,"state":null,"value":""}.
        /// </summary>
        public GetQrResult()
        {
            Value = "";
        }
        /// <summary>
        /// 错误码
        /// </summary>
        public int code
        {
            get { return Code; }
            set { this.Code = value; }
        }
        /// <summary>
        /// 扫描状态：10扫描成功，-10扫描出错
        /// </summary>
        public string state
        {
            get { return State; }
            set { this.State = value; }
        }
        /// <summary>
        /// value内容
        /// </summary>
        public string value
        {
            get { return Value; }
            set { this.Value = value; }
        }
        public string ToJsonString()
        {
            return JsonConvert.SerializeObject(this);
        }
    }
    /// <summary>
    /// When no key matches exactly, Json.NET matches JSON keys to properties without regard to
    /// case, so a key such as endPage still reaches EndPage.
    /// </summary>
    public class continuousPage : IParamOutJson
    {
        private int endPage;  //结束页
        private int pageWidth;  //骑缝章覆盖页的宽度
        private int sealWidth;  //单个章图片的宽度
        private string sealid;  //印章ID
        private int startPage;  //开始页
        private float x;  //骑缝平盖X坐标
        private float y;  //骑缝平盖Y坐标

        public int EndPage
        {
            get { return endPage; }
            set { this.endPage = value; }
        }

        public int PageWidth
        {
            get { return pageWidth; }
            set { this.pageWidth = value; }
        }

        public int SealWidth
        {
            get { return sealWidth; }
            set { this.sealWidth = value; }
        }

        public string Sealid
        {
            get { return sealid; }
            set { this.sealid = value; }
        }

        public int StartPage
        {
            get { return startPage; }
            set { this.startPage = value; }
        }

        public float X
        {
            get { return x; }
            set { this.x = value; }
        }

        public float Y
        {
            get { return y; }
            set { this.y = value; }
        }
        public int FromJsonString(string json)
        {
            try
            {
                // The class has no public fields, so this instance is updated only through the
                // PropertiesCopy call.
                continuousPage rsp = (continuousPage)JsonConvert.DeserializeObject(json, typeof(continuousPage));
                HxUtil.PropertiesCopy<continuousPage, continuousPage>(this, rsp);
                return 0;
            }
            catch
            {
                return -1;
            }
        }
    }

    /// <summary>
    /// Nothing here checks that Pagebegin is at most Pageend or that the sizes are positive; the
    /// values are whatever the JSON supplies.
    /// </summary>
    public class qfdata : IParamOutJson
    {
        private int pageend;  //结束页
        private int sealWidth;  //单个章图片的宽度
        private string sealid;  //印章ID
        private int pagebegin;  //开始页
        private int blocksize;  //分页大小
        private int lastsize;   //最后一页大小

        public int Pageend
        {
            get { return pageend; }
            set { this.pageend = value; }
        }
        public int SealWidth
        {
            get { return sealWidth; }
            set { this.sealWidth = value; }
        }

        public string Sealid
        {
            get { return sealid; }
            set { this.sealid = value; }
        }
        public int Pagebegin
        {
            get { return pagebegin; }
            set { this.pagebegin = value; }
        }
        public int Blocksize
        {
            get { return blocksize; }
            set { this.blocksize = value; }
        }

        public int Lastsize
        {
            get { return lastsize; }
            set { this.lastsize = value; }
        }
        public int FromJsonString(string json)
        {
            try
            {
                qfdata rsp = (qfdata)JsonConvert.DeserializeObject(json, typeof(qfdata));
                HxUtil.PropertiesCopy<qfdata, qfdata>(this, rsp);
                return 0;
            }
            catch
            {
                return -1;
            }
        }
    }
    public class position : IParamOutJson
    {

        /// <summary>
        /// Each parse replaces these lists by reference instead of merging them, so a second
        /// FromJsonString call drops the lists from the first.
        /// </summary>
        public List<qfdata> qfdata = new List<qfdata>();
        public List<data> data = new List<data>();
        public List<continuousPage> continuousPage = new List<continuousPage>();
        public int FromJsonString(string json)
        {
            try
            {
                position rsp = (position)JsonConvert.DeserializeObject(json, typeof(position));
                this.qfdata = rsp.qfdata;
                this.data = rsp.data;
                this.continuousPage = rsp.continuousPage;
                return 0;
            }
            catch
            {
                return -1;
            }
        }
    }
    public class GetHashDateParam : IParamOutJson
    {
        public position position = new position();  //印章位置
        private string appid;  //OAuth认证key
        private string filepath;  //文件路径
        private string secret;  //OAuth认证secret
        private string serverurl;  //服务器URL
        private string timeappid;  //时间戳服务器OAuth认证key
        private string timesecert;  //时间戳服务器OAuth认证secret
        private string timesvrurl;  //时间戳服务器URL


        public string Appid
        {
            get { return appid; }
            set { this.appid = value; }
        }

        public string Filepath
        {
            get { return filepath; }
            set { this.filepath = value; }
        }
        public string Secret
        {
            get { return secret; }
            set { this.secret = value; }
        }

        public string Serverurl
        {
            get { return serverurl; }
            set { this.serverurl = value; }
        }
        public string Timeappid
        {
            get { return timeappid; }
            set { this.timeappid = value; }
        }

        public string Timesecert
        {
            get { return timesecert; }
            set { this.timesecert = value; }
        }

        public string Timesvrurl
        {
            get { return timesvrurl; }
            set { this.timesvrurl = value; }
        }

        public int FromJsonString(string json)
        {
            try
            {
                // If the JSON text is null, reading rsp.position throws before any member is
                // assigned, so the instance stays unchanged.
                GetHashDateParam rsp = (GetHashDateParam)JsonConvert.DeserializeObject(json, typeof(GetHashDateParam));
                this.position = rsp.position;
                HxUtil.PropertiesCopy<GetHashDateParam, GetHashDateParam>(this, rsp);
                return 0;
            }
            catch
            {
                return -1;
            }
        }
    }
}
