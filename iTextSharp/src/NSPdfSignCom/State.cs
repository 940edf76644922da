/*
 * Turns operation outcomes into user-facing Chinese status text drawn from one table of public
 * static strings. ExceptionToStateMsg first classifies an exception by its type and then by
 * substrings of its message, picking a fixed table entry or passing the raw message through. A
 * private lookup maps enum status codes to entries in the same table. The strings are mutable
 * statics, so reassigning one changes the text that every later lookup returns.
 */
using System;

namespace NSPdfSignCom
{
    public class State
    {
        /// <summary>
        /// Codes outside the enum fall to the default branch and get the unknown-error text; for
        /// example, a value of 99 cast to STATE_CODE does this. STATE_CODE_ERR_EXIST_OPENED returns
        /// the output-file-open message, not a constant with a matching name.
        /// </summary>
        private String GetStateMsg(STATE_CODE state)
        {
            String msg = "";
            switch (state)
            {
                case STATE_CODE.STATE_CODE_NULL:
                    msg = STR_NULL;
                    break;
                case STATE_CODE.STATE_CODE_SUCCEED:
                    msg = STR_SUCCEED;
                    break;
                case STATE_CODE.STATE_CODE_FAILED:
                    msg = STR_FAILED;
                    break;
                case STATE_CODE.STATE_CODE_ERR_UNKNOWN:
                    msg = STR_ERR_UNKNOWN;
                    break;
                case STATE_CODE.STATE_CODE_ERR_ENCRYPTED:
                    msg = STR_ERR_ENCRYPTED;
                    break;
                case STATE_CODE.STATE_CODE_ERR_SIGNED:
                    msg = STR_ERR_SIGNED;
                    break;
                case STATE_CODE.STATE_CODE_ERR_EXIST_OPENED:
                    msg = STR_ERR_OUTPUTOPENED;
                    break;
                case STATE_CODE.STATE_CODE_ERR_PSWD:
                    msg = STR_ERR_PSWD;
                    break;
                case STATE_CODE.STATE_CODE_ERR_PAGENUM:
                    msg = STR_ERR_PAGENUM;
                    break;
                case STATE_CODE.STATE_CODE_ERR_X:
                    msg = STR_ERR_X;
                    break;
                case STATE_CODE.STATE_CODE_ERR_Y:
                    msg = STR_ERR_Y;
                    break;
                case STATE_CODE.STATE_CODE_ERR_WIDTH:
                    msg = STR_ERR_WIDTH;
                    break;
                case STATE_CODE.STATE_CODE_ERR_HEIGHT:
                    msg = STR_ERR_HEIGHT;
                    break;
                case STATE_CODE.STATE_CODE_ERR_PATHINVALID:
                    msg = STR_ERR_PATHINVALID;
                    break;
                case STATE_CODE.STATE_CODE_ERR_SPELL:
                    msg = STR_ERR_SPELL;
                    break;
                default:
                    msg = STR_ERR_UNKNOWN;
                    break;
            }

            return msg;
        }
        /// <summary>
        /// Checks run top to bottom and the first match wins: a message containing both "already
        /// exists" and "another process" yields the existing-file text. Matching uses
        /// string.IndexOf(string), which is case-sensitive and culture-sensitive, so differently
        /// worded or differently cased exception text falls through to the raw message. A null ex
        /// fails the type test and then throws on ex.Message.
        /// </summary>
        public static String ExceptionToStateMsg(Exception ex)
        {
            String msg = "";
            
            // 逻辑错误，直接用提示消息
            if (ex is LogicException)
            { 
                msg = ex.Message;
            }
            // 签名过程中，发现已存在同名签名文件
            else if (ex.Message.IndexOf("already exists") >= 0)
            { 
                msg = STR_ERR_EXIST_FILE;
            }
            // 签名过程中，发现未找到源文件或时间戳证书
            else if (ex.Message.IndexOf("not found as file or resource") >= 0)
            { 
                msg = STR_ERR_NOTEXIST_FILE;
            }
            // 签名过程中，发现输出文件被其他进程打开
            else if (ex.Message.IndexOf("another process") >= 0)
            { 
                msg = STR_ERR_OUTPUTOPENED;
            }
            // 在ASN。1自定义解码格式解码过程中，发现PFX非预期格式
            else if (ex.Message.IndexOf("Bad certificate and key") >= 0)
            { 
                msg = STR_ERR_ENCRYPTED;
            }
            // 签名过程中，网络问题
            else if (ex.Message.IndexOf("The remote name could not be resolved:") >= 0 ||
                ex.Message.IndexOf("The underlying connection was closed") >= 0)
            {
                msg = STR_ERR_UNCONNTSA;
            }

            // 签名过程中，文件已口令加密
            else if (ex.Message.IndexOf("not opened with owner password") >= 0)
            {
                msg = STR_ERR_ENCRYPTED_EDITCOPY;
            }

            // 口令错误
            else if (ex.Message.IndexOf("密码不正确") >= 0)
            {
                msg = STR_ERR_PSWD;
            }

            // 其他错误、未知错误
            else
            { 
                // Unmatched messages are returned unchanged, so callers may receive English
                // library text mixed with the Chinese table entries.
                msg = ex.Message;
            }

            return msg;
        }
        /// <summary>
        /// These fields are not readonly, so any assignment is seen by all callers.
        /// STR_ERR_ENCRYPTED_EDITCOPY and STR_ERR_DECRYPTED_EDITCOPY currently hold identical text.
        /// </summary>
        public static String STR_WAITING = "等待。。。";
        public static String STR_SUCCEED = "成功 ^_^";
        public static String STR_PROCESSING = "执行中。。。";
        public static String STR_FAILED = "失败！";
        public static String STR_NULL = "";
        public static String STR_ERR_UNKNOWN = "未知错误！"; 
        public static String STR_ERR_UNKNOWN_CONTACT = "未知错误，请联系开发商解决！";
        public static String STR_ERR_UNCONNTSA = "无法连接到时间戳服务器！";
        public static String STR_ERR_ENCRYPTED = "文件已加密，无法执行！";
        public static String STR_ERR_ENCRYPTED_EDITCOPY = "文件已口令加密，无法执行！";
        public static String STR_ERR_DECRYPTED_EDITCOPY = "文件已口令加密，无法执行！";
        public static String STR_ERR_SIGNED = "文件已签名，无法执行！";
        public static String STR_ERR_SIGNED_LOCK = "文件已签名锁定，无法执行！";
        public static String STR_ERR_EXIST_FILE = "已存在同名输出文件，无法执行！";
        public static String STR_ERR_NOTEXIST_FILE = "未找到文件，无法执行！";
        public static String STR_ERR_OPENED = "文件被打开，无法执行！";
        public static String STR_ERR_OUTPUTOPENED = "已存在同名输出文件，且被其他进程打开，无法执行！";
        public static String STR_ERR_UNMATCH_CER = "证书非加密所用证书，无法执行！";
        public static String STR_ERR_PSWD = "密码 错误！";
        public static String STR_ERR_PAGENUM = "页码 错误！";
        public static String STR_ERR_X = "X坐标 错误！";
        public static String STR_ERR_Y = "Y坐标 错误！";
        public static String STR_ERR_WIDTH = "宽度 错误！";
        public static String STR_ERR_HEIGHT = "高度 错误！";
        public static String STR_ERR_PATHINVALID = "文件路径 错误！";
        public static String STR_ERR_SPELL = "输入错误！";

        /// <summary>
        /// Members are numbered from 0 in declaration order: NULL=0, SUCCEED=1, and so on to
        /// SPELL=14. Inserting a member in the middle shifts every later value. The enum is private
        /// to State because nested types default to private access.
        /// </summary>
        enum STATE_CODE
        {
            STATE_CODE_NULL = 0,
            STATE_CODE_SUCCEED,
            STATE_CODE_FAILED,
            STATE_CODE_ERR_UNKNOWN,
            STATE_CODE_ERR_ENCRYPTED,
            STATE_CODE_ERR_SIGNED,
            STATE_CODE_ERR_EXIST_OPENED,
            STATE_CODE_ERR_PSWD,
            STATE_CODE_ERR_PAGENUM,
            STATE_CODE_ERR_X,
            STATE_CODE_ERR_Y,
            STATE_CODE_ERR_WIDTH,
            STATE_CODE_ERR_HEIGHT,
            STATE_CODE_ERR_PATHINVALID,
            STATE_CODE_ERR_SPELL
        }
    }
}
