/*
 * Exposes a native seal and signature library to managed code through static methods. Extern
 * declarations bind each native entry point, and the public wrappers either pass arguments
 * straight through or turn a native status code into a value or an exception. Seal and signature
 * data reach the native side through InitSESeal and InitSESSignature. The seal and signature
 * getters take no handle, so they read that native state and make sense only after the matching
 * Init call. Variable-length results use two calls: one with a null buffer to learn the size, then
 * one with an array of that size. A status of zero means success.
 */
using System;
using System.Text;
using System.Xml.Serialization;
using System.Runtime.InteropServices;

namespace iTextSharp.text.pdf.security {
    /// <summary>
    /// This class gives some information about a Seal.
    /// </summary>
    public class SeSealInfo
    {
        //印章数据操作接口

        [DllImport("ESealApi.dll")]
        public static extern UInt32 XInitSESeal(byte[] szSealData, UInt32 iSealDataLen);
        /// <summary>
        /// Pairs with XInitSESeal; FreeSESeal is its only managed caller.
        /// </summary>
        [DllImport("ESealApi.dll")]
        public static extern void XFreeSESeal();
        [DllImport("ESealApi.dll")]
        public static extern UInt32 XVerifySESeal();

        /// <summary>
        /// Takes the signature bytes and their length. VerifySESSignature and the XGetSeS/XGetSe
        /// getters below take no signature argument, so they work on what this call hands over.
        /// </summary>
        [DllImport("ESealApi.dll")]
        public static extern UInt32 XInitSESSignature(byte[] szSignature, UInt32 iSignatureLen);
        [DllImport("ESealApi.dll")]
        public static extern void XFreeSESSignature();
        /// <summary>
        /// Inputs are the seal data and a hash. The result goes into the caller-supplied
        /// pSignature, and iSignatureLen is passed by reference so a length can come back.
        /// </summary>
        [DllImport("ESealApi.dll")]
        public static extern UInt32 XMakeSESSignature(byte[] szSealData, UInt32 iSealDataLen, 
            byte[] szHash, UInt32 iHashLen, byte[] pSignature, ref UInt32 iSignatureLen);
        [DllImport("ESealApi.dll")]
        public static extern UInt32 XVerifySESSignature();


        /// <summary>
        /// Buffer-and-length pair: the ref length is both input and output. This is what lets the
        /// wrappers below pass null first to query the size.
        /// </summary>
        [DllImport("ESealApi.dll")]
        public static extern UInt32 XGetSealEsID(byte[] szSealEsID, ref UInt32 iSealEsIDLen);
        [DllImport("ESealApi.dll")]
        public static extern UInt32 XGetSealName(byte[] szSealName, ref UInt32 iSealNameLen);
        /// <summary>
        /// Scalar getters like this one write their value through a ref UInt32 and return a status
        /// code separately.
        /// </summary>
        [DllImport("ESealApi.dll")]
        public static extern UInt32 XGetSealStartTime(ref UInt32 iSealStartTime);
        [DllImport("ESealApi.dll")]
        public static extern UInt32 XGetSealEndTime(ref UInt32 iSealEndTime);
        [DllImport("ESealApi.dll")]
        public static extern UInt32 XGetSealType(ref UInt32 iSealType);
        [DllImport("ESealApi.dll")]
        public static extern UInt32 XGetSealUserCertNum(ref UInt32 iSealUserCertNum);
        /// <summary>
        /// Indexed by iIndex; GetSealUserCertNum reports how many user certificates the seal holds.
        /// </summary>
        [DllImport("ESealApi.dll")]
        public static extern UInt32 XGetSealUserCert(UInt32 iIndex, byte[] szUserCert, ref UInt32 iUserCertLen);
        [DllImport("ESealApi.dll")]
        public static extern UInt32 XGetSealPicData(byte[] szSealPic, ref UInt32 iSealPicLen);
        [DllImport("ESealApi.dll")]
        public static extern UInt32 XGetSealPicWidth(ref UInt32 iSealPicWidth);
        [DllImport("ESealApi.dll")]
        public static extern UInt32 XGetSealPicHeight(ref UInt32 iSealPicHeight);
        [DllImport("ESealApi.dll")]
        public static extern UInt32 XGetSealSignCert(byte[] szSealCert, ref UInt32 iSealCertLen);
        [DllImport("ESealApi.dll")]
        public static extern UInt32 XGetSealSignAlg(ref UInt32 iSealSignAlg);
        [DllImport("ESealApi.dll")]
        public static extern UInt32 XGetSealHashAlg(ref UInt32 iHashAlg);
        [DllImport("ESealApi.dll")]
        public static extern UInt32 XGetSeSVersion(ref UInt32 iSeSVersion);
        [DllImport("ESealApi.dll")]
        public static extern UInt32 XGetSeSTime(ref UInt32 iSignTime);
        [DllImport("ESealApi.dll")]
        public static extern UInt32 XGetSeSDataHash(byte[] szDataHash, ref UInt32 iDataHashLen);
        [DllImport("ESealApi.dll")]
        public static extern UInt32 XGetSeSignAlg(ref UInt32 iSeSignAlg);
        [DllImport("ESealApi.dll")]
        public static extern UInt32 XGetSeHashAlg(ref UInt32 iSeHashAlg);
        [DllImport("ESealApi.dll")]
        public static extern UInt32 XGetSeSignCert(byte[] szCert, ref UInt32 iCertLen);

        //一些辅助函数接口
        [DllImport("ESealApi.dll")]
        public static extern UInt32 XDigest(UInt32 ulType, byte[] szData, UInt32 ulDataLen, byte[] szCert, UInt32 iCertLen, byte[] szDigest, ref UInt32 iDigestLen);
        [DllImport("ESealApi.dll")]
        public static extern UInt32 XGetSignCertFromUKey(byte[] szCert, ref UInt32 iCertLen);
        [DllImport("ESealApi.dll")]
        public static extern UInt32 XGetSealDataFromUKey(byte[] szSealData, ref UInt32 iSealDataLen);
        [DllImport("ESealApi.dll")]
        public static extern UInt32 XGetGMTime(ref UInt32 iTime);
        /// <summary>
        /// Takes the certificate as Base64 text bytes plus their length. ulStatus is a result
        /// separate from the returned status code; VerifySeal checks both.
        /// </summary>
        [DllImport("ESealApi.dll")]
        public static extern UInt32 XGetCertStatus(byte[] szCertB64, UInt32 ulCertB64Len, ref UInt32 ulStatus);
        /// <summary>
        /// Returns nothing, so SetServerIPAddr has no way to report a failure.
        /// </summary>
        [DllImport("ESealApi.dll")]
        public static extern void XSetServerIPAddr(byte[] szIPAddr, UInt32 ulPort);
        [DllImport("ESealApi.dll")]
        public static extern UInt32 XSignData(byte[] szData, UInt32 ulData, byte[] szSign, ref UInt32 iSignLen);
        [DllImport("ESealApi.dll")]
        public static extern UInt32 XVerifyPin(byte[] szCertBase);
        [DllImport("ESealApi.dll")]
        public static extern UInt32 XGetSealDataFromSrv(byte[] szSeal, ref UInt32 iSealLen);
        /// <summary>
        /// Every input travels with an explicit length, and the only result is the status code.
        /// </summary>
        [DllImport("ESealApi.dll")]
        public static extern UInt32 XVerifySM2Sign(byte[] szCert, UInt32 iCertLen,
                byte[] szSrc, UInt32 iSrcLen, byte[] szSig, UInt32 iSigLen);
        [DllImport("ESealApi.dll")]
        public static extern UInt32 XReadSealNameList(byte[] szSealNames, ref UInt32 iSealNamesLen);
        [DllImport("ESealApi.dll")]
        public static extern UInt32 XGetSealStatus(byte[] szSealID, ref UInt32 iSealStatus, ref UInt32 iTime);

        //服务器签章接口函数
        [DllImport("ESealApi.dll")]
        public static extern UInt32 XCreateSocket(UInt32 iType);
        [DllImport("ESealApi.dll")]
        public static extern UInt32 XCloseSocket();
        /// <summary>
        /// Returns void; any outcome is visible only through szErrInfo and the updated iErrInfoLen,
        /// which GetErrInfo decodes.
        /// </summary>
        [DllImport("ESealApi.dll")]
        public static extern void XGetSealError(UInt32 iErrCode, byte[] szErrInfo, ref UInt32 iErrInfoLen);
        [DllImport("ESealApi.dll")]
        public static extern UInt32 XGetPdfDataFromServer(byte[] szSessionID, byte[] szLocalPdfPath, ref UInt32 iLocalPdfPathLen);
        [DllImport("ESealApi.dll")]
        public static extern UInt32 XGetPdfDiffDataFromServer(byte[] pSessionID, UInt32 iSignedNum, ref UInt32 iSignCount,
            byte[] szDiffData, ref UInt32 iDiffDataLen);
        /// <summary>
        /// The permission ID comes back as a 64-bit value, unlike the 32-bit outputs elsewhere.
        /// XReleasePermission takes it in the same width, while XCSignByServer takes a permission
        /// ID as bytes.
        /// </summary>
        [DllImport("ESealApi.dll")]
        public static extern UInt32 XGetPermissionIDFromServer(byte[] szSessionID, UInt32 iSignedNum, ref UInt64 iPermissionID,
            byte[] szDiffData, ref UInt32 iDiffDataLen);
        [DllImport("ESealApi.dll")]
        public static extern UInt32 XSaveDiffDataToServer(byte[] szSessionID, byte[] szIncreaseID, byte[] szDiffData, UInt32 iDiffDataLen, byte[] szStamperInfo);
        [DllImport("ESealApi.dll")]
        public static extern UInt32 XRegisterCSign(byte[] szPdfUrl, byte[] szSessionID, UInt32 iIsUkey, byte[] szIDNum,
            byte[] szSignCoordinate, byte[] szKeyword, UInt32 iTimeout, byte[] szPdfHash, byte[] szCallBackUrl);
        [DllImport("ESealApi.dll")]
        public static extern UInt32 XGetSignerInfo(byte[] szSealID, byte[] szSessionID, byte[] szSignerInfo, ref UInt32 iSignerInfo);
        /// <summary>
        /// szIncreaseID has no length argument, so the caller must pass an array big enough for
        /// whatever the native side writes.
        /// </summary>
        [DllImport("ESealApi.dll")]
        public static extern UInt32 XGetIncreaseID(byte[] szSignerInfo, UInt32 iIndex, byte[] szIncreaseID);
        [DllImport("ESealApi.dll")]
        public static extern UInt32 XCSignByServer(byte[] szSessionID, byte[] szPermissionID, byte[] szSealID);
        [DllImport("ESealApi.dll")]
        public static extern UInt32 XReleasePermission(byte[] szSessionID, UInt64 iPermissionID);
        [DllImport("ESealApi.dll")]
        public static extern UInt32 XGetIncreaseDataID(byte[] szSessionID, byte[] szCertSN, byte[] szIncreaseDataID, ref UInt32 iIncreaseDataIDLen);
        [DllImport("ESealApi.dll")]
        public static extern UInt32 XGetSignedPdfFromServer(byte[] szSessionID, byte[] szLocalPdfPath, ref UInt32 iLocalPdfPathLen);
        [DllImport("ESealApi.dll")]
        public static extern UInt32 XVerifyCert(byte[] szCertBuf, UInt32 iCertBufLen);

        /// <summary>
        /// Hands the raw seal bytes to the native library with iSealLen unchanged, so iSealLen must
        /// not exceed szSeal.Length. A return of 0 is the precondition for every seal getter below.
        /// </summary>
        public static UInt32 InitSESeal(Byte[] szSeal, UInt32 iSealLen)
        {
            return XInitSESeal(szSeal, iSealLen);
        }
        /// <summary>
        /// Pairs with InitSESeal; it forwards with no status, so the caller gets no result to
        /// check.
        /// </summary>
        public static void FreeSESeal()
        {
            XFreeSESeal();
        }
        /// <summary>
        /// Verifies the signature of the seal loaded by InitSESeal.
        /// </summary>
        public static UInt32 VerifySESealSignature()//印章完整性验证
        {
            return XVerifySESeal();
        }

        /// <summary>
        /// Runs checks in a fixed order and stops at the first non-zero result. It verifies the
        /// seal signature, then, unless type is 0, the validity window, then the status of the
        /// seal's signing certificate, then the status of strUsrCert. It returns 0 only when every
        /// step passes.
        /// </summary>
        public static UInt32 VerifySeal(string strUsrCert, UInt32 type)
        {

            uint iRtn = XVerifySESeal();
            if (iRtn != 0)
                return iRtn;
            // With type 0 only the seal's own signature is checked; any other value also runs the
            // time and certificate checks.
            if (type == 0) return iRtn;

            uint iNow = 0;
            // The current time comes from the native library rather than the local clock, and is
            // compared directly with the seal's start and end values.
            iRtn = XGetGMTime(ref iNow);
            if (iRtn != 0)
                return iRtn;
            uint iSealStartDate = 0;
            uint iSealEndDate = 0;
            XGetSealStartTime(ref iSealStartDate);
            XGetSealEndTime(ref iSealEndDate);
            // Both bounds are inclusive: with start 100 and end 200, a now of 200 passes and a now
            // of 201 returns 1. Start and end begin at 0, so if the reads leave them unchanged,
            // any now above 0 returns 1.
            if (iNow < iSealStartDate || iNow > iSealEndDate)
                return 1;


            uint ulCertLen = 0;
            // Size query: the null buffer makes the native call report the certificate length in
            // ulCertLen, which sizes pSignCert on the next line.
            iRtn = XGetSealSignCert(null, ref ulCertLen);
            if (iRtn != 0)
                return iRtn;
            byte[] pSignCert = new byte[ulCertLen];
            XGetSealSignCert(pSignCert, ref ulCertLen);
            // XGetCertStatus takes the certificate as Base64 text. The raw bytes are therefore
            // encoded to Base64 and then to bytes with the default code page.
            String strCert = Convert.ToBase64String(pSignCert);
            byte[] tmp = System.Text.Encoding.Default.GetBytes(strCert);
            uint status = 0;
            iRtn = XGetCertStatus(tmp, (uint)tmp.Length, ref status);
            if (iRtn != 0) return iRtn;
            // A non-zero certificate status becomes the method result, in the same channel as
            // native error codes. Callers cannot tell the two apart by value alone.
            if (status != 0) return status;

            status = 0;
            // strUsrCert goes to the same status query as strCert, so it is Base64 text, turned
            // into bytes with the default code page.
            iRtn = XGetCertStatus(System.Text.Encoding.Default.GetBytes(strUsrCert), (uint)strUsrCert.Length, ref status);
            if (iRtn != 0) return iRtn;
            if (status != 0) return status;

            return 0;
        }

        /// <summary>
        /// Loads signature bytes into the native side. VerifySESSignature and the signature getters
        /// such as GetSeSVersion and GetSeSTime then read from it.
        /// </summary>
        public static UInt32 InitSESSignature(byte[] data, UInt32 datalen)
        {
            return XInitSESSignature(data, datalen);
        }

        public static void FreeSESSignature()
        {
            XFreeSESSignature();
        }

        /// <summary>
        /// Straight pass-through: the caller allocates pSignature, and iSignatureLen is passed by
        /// reference so the caller can read the resulting length from it.
        /// </summary>
        public static UInt32 MakeSESSignature(byte[] szSealData, UInt32 iSealDataLen, 
            byte[] szHash, UInt32 iHashLen, byte[] pSignature, ref UInt32 iSignatureLen)
        {
            return XMakeSESSignature(szSealData, iSealDataLen, szHash, iHashLen, pSignature, ref iSignatureLen);
        }
        
        /// <summary>
        /// Checks the signature loaded by InitSESSignature. A result of 0 means success, and
        /// GetErrInfo can turn any other code into text.
        /// </summary>
        public static UInt32 VerifySESSignature()
        {
            return XVerifySESSignature();
        }


        /***************获取印章信息***************************/

        public static byte[] GetSealEsID()
        {

            // Two-call pattern: the first call only reports the length. A non-zero status throws
            // with the code as eight hex digits, so 0x1A appears as 0x0000001A.
            uint ulSealEsIDLen = 0;
            uint iRtn = XGetSealEsID(null, ref ulSealEsIDLen);
            if (iRtn != 0)
                throw new Exception(String.Format("获取印章ID失败,错误码：0x{0:X8}", iRtn));
            byte[] pSealEsID = new byte[ulSealEsIDLen];
            // The second call fills the array sized by the first.
            XGetSealEsID(pSealEsID, ref ulSealEsIDLen);
            return pSealEsID;
        }

        public static byte[] GetSealName()
        {

            uint ulSealNameLen = 0;
            // Returns raw bytes rather than a string, so the caller chooses the text encoding.
            uint iRtn = XGetSealName(null, ref ulSealNameLen);
            if (iRtn != 0)
                throw new Exception(String.Format("获取印章名称失败,错误码：0x{0:X8}", iRtn));
            byte[] pSealName = new byte[ulSealNameLen];
            XGetSealName(pSealName, ref ulSealNameLen);
            return pSealName;
        }
        //印章起始时间
        public static uint GetSealStartTime(ref uint iSealStartTime)
        {
            // Unlike the throwing getters, this returns the status code and delivers the time
            // through the ref argument, so it never throws.
            return XGetSealStartTime(ref iSealStartTime);
        }
        //获取印章失效时间
        public static uint GetSealEndTime(ref uint iSealEndTime)
        {
            // Same shape as GetSealStartTime: the status is returned and the value arrives by
            // reference.
            return XGetSealEndTime(ref iSealEndTime);
        }
        //印章类型
        public static uint GetSealType()
        {
            // The output starts at 0 and any non-zero status throws, so a returned type always
            // comes from a successful native call.
            uint ulSealType = 0;
            uint iRtn = XGetSealType(ref ulSealType);
            if (iRtn != 0)
                throw new Exception(String.Format("获取印章类型失败,错误码：0x{0:X8}", iRtn));
            return ulSealType;
        }
        public static uint GetSealUserCertNum()
        {
            uint iUserCertNum = 0;
            // Same throw-on-failure shape as GetSealType; the count tells callers which iIndex
            // values to try with GetSealUserCert.
            uint iRtn = XGetSealUserCertNum(ref iUserCertNum);
            if (iRtn != 0)
                throw new Exception(String.Format("获取印章的用户证书数量失败,错误码：0x{0:X8}", iRtn));
            return iUserCertNum;
        }
        public static byte[] GetSealUserCert(uint iIndex)
        {

            uint ulUserCertLen = 0;
            // iIndex goes to both the size query and the fill call, so both address the same
            // certificate.
            uint iRtn = XGetSealUserCert(iIndex, null, ref ulUserCertLen);
            if (iRtn != 0)
                throw new Exception(String.Format("获取印章用户证书失败,错误码：0x{0:X8}", iRtn));
            byte[] pUserCert = new byte[ulUserCertLen];
            XGetSealUserCert(iIndex, pUserCert, ref ulUserCertLen);
            return pUserCert;
        }
        //印章图片数据
        public static byte[] GetSealPicData()
        {
            uint ulPicLen = 0;
            // Only the image bytes come back; the dimensions come from GetSealPicWidth and
            // GetSealPicHeight.
            uint iRtn = XGetSealPicData(null, ref ulPicLen);
            if (iRtn != 0)
                throw new Exception(String.Format("获取印章图片失败,错误码：0x{0:X8}", iRtn));
            byte[] pSealPic = new byte[ulPicLen];
            XGetSealPicData(pSealPic, ref ulPicLen);
            return pSealPic;
        }
        //印章宽度
        public static uint GetSealPicWidth()
        {
            uint ulPicWidth = 0;
            // Width and height are separate native calls, and each throws on its own failure.
            uint iRtn = XGetSealPicWidth(ref ulPicWidth);
            if (iRtn != 0)
                throw new Exception(String.Format("获取印章宽度失败,错误码：0x{0:X8}", iRtn));
            return ulPicWidth;
        }
        //印章高度
        public static uint GetSealPicHeight()
        {
            uint ulPicHeight = 0;
            uint iRtn = XGetSealPicHeight(ref ulPicHeight);
            if (iRtn != 0)
                throw new Exception(String.Format("获取印章高度失败,错误码：0x{0:X8}", iRtn));
            return ulPicHeight;
        }
        public static byte[] GetSealSignCert()
        {

            uint ulSignCertLen = 0;
            // These are the same native bytes VerifySeal fetches before encoding them to Base64
            // for the status query.
            uint iRtn = XGetSealSignCert(null, ref ulSignCertLen);
            if (iRtn != 0)
                throw new Exception(String.Format("获取印章签名证书失败,错误码：0x{0:X8}", iRtn));
            byte[] pSignCert = new byte[ulSignCertLen];
            XGetSealSignCert(pSignCert, ref ulSignCertLen);
            return pSignCert;
        }

        public static uint GetSealSignAlg()
        {
            uint ulSignAlg = 0;
            uint iRtn = XGetSealSignAlg(ref ulSignAlg);
            if (iRtn != 0)
                throw new Exception(String.Format("获取印章签名算法失败,错误码：0x{0:X8}", iRtn));
            return ulSignAlg;
        }

        public static uint GetSealDigestAlg()
        {
            uint ulDigestAlg = 0;
            // Wraps XGetSealHashAlg; the seal-side algorithm, as opposed to GetSeDigestAlg's
            // signature-side one.
            uint iRtn = XGetSealHashAlg(ref ulDigestAlg);
            if (iRtn != 0)
                throw new Exception(String.Format("获取印章摘要算法失败,错误码：0x{0:X8}", iRtn));
            return ulDigestAlg;
        }

        /***************获取印章信息结束***************************/

        /***************签章信息 start***************************/
        public static uint GetSeSVersion()
        {

            uint ulSeSVersion = 0;
            // Reads from the signature loaded by InitSESSignature, not from the seal.
            uint iRtn = XGetSeSVersion(ref ulSeSVersion);
            if (iRtn != 0)
                throw new Exception(String.Format("获取签章版本失败,错误码：0x{0:X8}", iRtn));
            return ulSeSVersion;
        }
        public static uint GetSeSTime()
        {

            uint ulSignTime = 0;
            // The value is returned as the raw UInt32 from the native call, with no conversion to
            // DateTime.
            uint iRtn = XGetSeSTime(ref ulSignTime);
            if (iRtn != 0)
                throw new Exception(String.Format("获取签章时间失败,错误码：0x{0:X8}", iRtn));
            return ulSignTime;
        }


        public static uint GetSeSDataHash(byte[] szDataHash, ref uint iDataHashLen)
        {
            // A pass-through rather than a size-query wrapper. The caller supplies the buffer and
            // handles the status code, and can use the same null-then-sized calls the byte getters
            // here use.
            return (XGetSeSDataHash(szDataHash, ref iDataHashLen));
        }

        public static uint GetSeSignAlg()
        {
            uint ulSeSignAlg = 0;
            // Signature-side counterpart of GetSealSignAlg; it reads the loaded signature, not the
            // seal.
            uint iRtn = XGetSeSignAlg(ref ulSeSignAlg);
            if (iRtn != 0)
                throw new Exception(String.Format("获取签章签名算法失败,错误码：0x{0:X8}", iRtn));
            return ulSeSignAlg;
        }

        public static uint GetSeDigestAlg()
        {
            uint ulSeDigestAlg = 0;
            uint iRtn = XGetSeHashAlg(ref ulSeDigestAlg);
            if (iRtn != 0)
                throw new Exception(String.Format("获取印章摘要算法失败,错误码：0x{0:X8}", iRtn));
            return ulSeDigestAlg;
        }
        public static byte[] GetSeSignCert()
        {

            uint ulCertLen = 0;
            // Same two-call pattern as GetSealSignCert, but it reads the certificate carried by
            // the loaded signature.
            uint iRtn = XGetSeSignCert(null, ref ulCertLen);
            if (iRtn != 0)
                throw new Exception(String.Format("获取印章制章人证书失败,错误码：0x{0:X8}", iRtn));
            byte[] pCert = new byte[ulCertLen];
            XGetSeSignCert(pCert, ref ulCertLen);
            return pCert;
        }
        /***************签章信息 end***************************/

        /***************一些辅助函数 start***************************/
        public static UInt32 Digest(UInt32 ulType, byte[] szData, UInt32 ulDataLen, byte[] szCert, UInt32 iCertLen, byte[] szDigest, ref UInt32 iDigestLen)
        {
            // ulType is forwarded unchanged along with the data and certificate buffers. The
            // digest is written into the caller's szDigest, and its length comes back through
            // iDigestLen.
            return XDigest(ulType, szData, ulDataLen, szCert, iCertLen, szDigest, ref iDigestLen);
        }

        public static UInt32 GetSignCertFromUKey(Byte[] szCert, ref UInt32 iCertLen)
        {
            // A buffer-and-length pass-through: the caller owns the array, the size query and the
            // status check.
            return (XGetSignCertFromUKey(szCert, ref iCertLen));
        }
        public static UInt32 GetSealDataFromUKey(Byte[] szSealData, ref UInt32 iSealDataLen)
        {
            return (XGetSealDataFromUKey(szSealData, ref iSealDataLen));
        }

        public static UInt32 GetGMTime(ref UInt32 iTime)
        {
            return (XGetGMTime(ref iTime));
        }

        public static UInt32 GetCertStatus(Byte[] szCertB64, UInt32 iCertB64Len, ref UInt32 ulStatus)
        {
            return (XGetCertStatus(szCertB64, iCertB64Len, ref ulStatus));
        }

        public static void SetServerIPAddr(byte[] szIPAddr, UInt32 ulPort)
        {
            // szIPAddr is forwarded as raw bytes, so its encoding and any terminator are up to the
            // caller.
            XSetServerIPAddr(szIPAddr, ulPort);
        }

        public static UInt32 SignData(byte[] szData, UInt32 ulData, byte[] szSign, ref UInt32 iSignLen)
        {
            // The caller sizes szSign; iSignLen is by reference so the signature length can come
            // back.
            return XSignData(szData, ulData, szSign, ref iSignLen);
        }

        public static UInt32 VerifyPin(byte[] szCertBase)
        {
            // szCertBase has no length argument, so its extent is left to the native side.
            return XVerifyPin(szCertBase);
        }

        public static UInt32 GetSealDataFromSrv(byte[] szSeal, ref UInt32 iSealLen)
        {
            return XGetSealDataFromSrv(szSeal, ref iSealLen);
        }

        public static UInt32 VerifySM2Sign(byte[] szCert, UInt32 iCertLen,
                byte[] szSrc, UInt32 iSrcLen, byte[] szSig, UInt32 iSigLen)
        {
            // Forwards all six arguments in order and returns only the status code.
            return XVerifySM2Sign(szCert, iCertLen, szSrc, iSrcLen, szSig, iSigLen);
        }

        public static UInt32 ReadSealNameList(byte[] szSealNames, ref UInt32 iSealNamesLen)
        {
            return XReadSealNameList(szSealNames, ref iSealNamesLen);
        }

        public static UInt32 GetSealStatus(byte[] szSealID, ref UInt32 iSealStatus, ref UInt32 iTime)
        {
            // szSealID carries no length; the status and time both come back through the ref
            // arguments.
            return XGetSealStatus(szSealID, ref iSealStatus, ref iTime);
        }
        /***************一些辅助函数 end***************************/


        /***************服务器签章主要接口 start***************************/

        public static UInt32 GetPdfDataFromServer(byte[] szSessionID, byte[] szLocalPdfPath, ref UInt32 iLocalPdfPathLen)
        {
            // szLocalPdfPath is paired with a ref length, following the buffer-and-length
            // convention of the getters above.
            return XGetPdfDataFromServer(szSessionID, szLocalPdfPath, ref iLocalPdfPathLen);
        }
        public static UInt32 GetPdfDiffDataFromServer(byte[] pSessionID, UInt32 iSignedNum, ref UInt32 iSignCount,
            byte[] szDiffData, ref UInt32 iDiffDataLen)
        {
            // iSignedNum goes in by value, while iSignCount and iDiffDataLen come back by
            // reference alongside the diff buffer.
            return XGetPdfDiffDataFromServer(pSessionID, iSignedNum, ref iSignCount, szDiffData, ref iDiffDataLen);
        }
        public static UInt32 GetPermissionIDFromServer(byte[] szSessionID, UInt32 iSignedNum, ref UInt64 iPermissionID,
            byte[] szDiffData, ref UInt32 iDiffDataLen)
        {
            // The diff buffer and its ref length sit beside the 64-bit permission ID that
            // ReleasePermission later takes.
            return XGetPermissionIDFromServer(szSessionID, iSignedNum, ref iPermissionID, szDiffData, ref iDiffDataLen);
        }

        public static UInt32 SaveDiffDataToServer(byte[] szSessionID, byte[] szIncreaseID, byte[] szDiffData, UInt32 iDiffDataLen, byte[] szStamperInfo)
        {
            // Every argument is input; the only output is the status code.
            return XSaveDiffDataToServer(szSessionID, szIncreaseID, szDiffData, iDiffDataLen, szStamperInfo);
        }

        public static UInt32 RegisterCSign(byte[] szPdfUrl, byte[] szSessionID, UInt32 iIsUkey, byte[] szIDNum, byte[] szSignCoordinate,
            byte[] szKeyword, UInt32 iTimeout, byte[] szPdfHash, byte[] szCallBackUrl)
        {
            // Forwards nine inputs in order. iIsUkey and iTimeout are plain integers and the rest
            // are raw byte arrays, so string encoding is the caller's job.
            return XRegisterCSign(szPdfUrl, szSessionID, iIsUkey, szIDNum, szSignCoordinate, szKeyword, iTimeout, szPdfHash, szCallBackUrl);
        }

        public static UInt32 GetSignerInfo(byte[] szSealID, byte[] szSessionID, byte[] szSignerInfo, ref UInt32 iSignerInfo)
        {
            return XGetSignerInfo(szSealID, szSessionID, szSignerInfo, ref iSignerInfo);
        }

        public static UInt32 CreateSocket(UInt32 iType)
        {
            // iType is forwarded unchanged; the result is a status code, not a socket handle.
            return XCreateSocket(iType);
        }

        public static UInt32 GetIncreaseID(byte[] szSignerInfo, UInt32 iIndex, byte[] szIncreaseID)
        {
            // szIncreaseID needs a caller-sized buffer, since no length is passed.
            return XGetIncreaseID(szSignerInfo, iIndex, szIncreaseID);
        }
        public static UInt32 CSignByServer(byte[] szSessionID, byte[] szPermissionID, byte[] szSealID)
        {
            return XCSignByServer(szSessionID, szPermissionID, szSealID);
        }

        public static UInt32 ReleasePermission(byte[] szSessionID, UInt64 iPermissionID)
        {
            // Takes the permission ID in the 64-bit form GetPermissionIDFromServer returns.
            return XReleasePermission(szSessionID, iPermissionID);
        }

        public static UInt32 CloseSocket()
        {
            return XCloseSocket();
        }

        public static UInt32 GetIncreaseDataID(byte[] szSessionID, byte[] szCertSN, byte[] szIncreaseDataID, ref UInt32 iIncreaseDataIDLen)
        {
            // The output buffer szIncreaseDataID is paired with a ref length; the session ID and
            // certificate serial go in as raw bytes.
            return XGetIncreaseDataID(szSessionID, szCertSN, szIncreaseDataID, ref iIncreaseDataIDLen);
        }

        public static UInt32 GetSignedPdfFromServer(byte[] szSessionID, byte[] szLocalPdfPath, ref UInt32 iLocalPdfPathLen)
        {
            // Same shape as GetPdfDataFromServer: the session ID goes in, and a path buffer is
            // paired with a ref length.
            return XGetSignedPdfFromServer(szSessionID, szLocalPdfPath, ref iLocalPdfPathLen);
        }
        public static UInt32 VerifyCert(byte[] szCertBuf, UInt32 iCertBufLen)
        {
            // Only the buffer and its length go in, and only a status code comes out.
            return XVerifyCert(szCertBuf, iCertBufLen);
        }

        /**************获取错误信息***************************/
        public static String GetErrInfo(UInt32 iErrCode)
        {
            // The native call fills a fixed 128-byte buffer and reports the message length; that
            // many bytes are decoded with the system default code page.
            byte[] pErrInfo = new byte[128];
            UInt32 iErrInfoLen = 128;
            XGetSealError(iErrCode, pErrInfo, ref iErrInfoLen);
            // When the native call leaves the length at 0, the result is an empty string.
            string s = System.Text.Encoding.Default.GetString(pErrInfo, 0, (int)iErrInfoLen);
            return s;
        }
        /***************服务器签章主要接口 end***************************/

    }
}
