/*
 * Builds the ASN.1 structures of an electronic seal (SESeal) and of a seal signature
 * (SES_Signature), and reads their fields back. Each Create…Struct method validates plain
 * arguments, wraps them in DER objects and returns a new structure. Its Create… twin returns the
 * same structure's DER bytes, so parts can be built bottom-up and nested into larger ones. Parsing
 * and getters share two fields: GetDerSESeal, GetBase64SESeal and CreateSESealStruct set the seal,
 * and GetDerSignature and GetBase64Signature set the signature. Getters then walk down from those
 * stored objects, so one of these calls or a constructor must come first.
 */
using System;
using System.Security.Cryptography;
using System.Security.Cryptography.X509Certificates;
using Org.BouncyCastle.Asn1;
using Org.BouncyCastle.Crypto.Digests;
using Org.BouncyCastle.Utilities;
using Org.BouncyCastle.Utilities.IO;
using Org.BouncyCastle.Crypto;
using Org.BouncyCastle.Asn1.X509;
using Org.BouncyCastle.Math;
using Org.BouncyCastle.Security;
using Org.BouncyCastle.X509.Store;
using Org.BouncyCastle.Utilities.Collections;
using Org.BouncyCastle.Cms;
using Org.BouncyCastle.Pkcs;
using System.Collections.Generic;
using Org.BouncyCastle.X509;
using System.Text;

namespace iTextSharp.text.pdf.security
{
    /// <summary>
    /// Builds seal (SESeal) and seal-signature (SES_Signature) structures and reads fields back
    /// from the ones held here. Seal getters need seal to be set and signature getters need sign to
    /// be set, by a constructor or a GetDer/GetBase64 call; otherwise they throw
    /// ArgumentNullException.
    /// </summary>
    public class SESealOP
    {
        /// <summary>
        /// The seal that every seal getter walks down from. It is replaced by the constructors,
        /// GetDerSESeal, GetBase64SESeal and CreateSESealStruct.
        /// </summary>
        private SESeal seal = null;                                // SESeal  结构
        private SES_Header header = null;                           // SES_Header 结构
        private SES_SealInfo sealInfo = null;                           // SES_SealInfo 结构
        private SES_SignInfo signInfo = null;                           // SES_SignInfo 结构
        private SES_ESPropertyInfo property = null;                           // SES_ESPropertyInfo 结构
        private SES_ESPictrueInfo picture = null;                           // SES_ESPictrueInfo 结构
        /// <summary>
        /// The signature read by GetToSign and the GetSES_Signature… getters. It is replaced only
        /// by the constructors, GetDerSignature and GetBase64Signature; CreateSES_SignatureStruct
        /// does not set it.
        /// </summary>
        private SES_Signature sign = null;                           // SES_Signatrue 结构
        private SES_PlainInfo plainInfo = null;                           // SES_PlainInfo 结构

        /// <summary>
        /// Either argument may be null. The matching getters then throw ArgumentNullException until
        /// a parse call sets the field.
        /// </summary>
        public SESealOP(SESeal seal, SES_Signature sign)
        {
            this.seal = seal;
            this.sign = sign;
        }

        // 复制构造函数
        public SESealOP(SESealOP sealOperation)
        {
            // Only the two references are assigned, so both instances share the same seal and
            // signature objects.
            this.seal = sealOperation.seal;
            this.sign = sealOperation.sign;
        }

        // 析构
        public void Dispose()
        {
            // Only drops the references. Afterwards seal and signature getters throw until a new
            // object is parsed or created.
            if (seal != null)
            {
                seal = null;
            }

            if (sign != null)
            {
                sign = null;
            }
        }

        // 从DER格式的编码中获取印章签名结构，返回签名结构指针，供以下接口解析结构使用
        public SESeal GetDerSESeal(Byte[] rawData)
        {
            Asn1InputStream dis;
            Asn1Sequence asn1;

            if (rawData == null)
            {
                throw new ArgumentNullException("rawData");
            }

            // Only the first ASN.1 object in the bytes is read. The cast throws
            // InvalidCastException if that object is not a SEQUENCE.
            dis = new Asn1InputStream(rawData);
            asn1 = (Asn1Sequence)dis.ReadObject();

            // 初始化，包括分配存储空间和初始化成员等
            this.seal = SESeal.GetInstance(asn1);
            return this.seal;
        }

        // 从DER格式的编码中获取平面数据结构，返回待签数据结构指针，供以下接口解析结构使用
        // pdf中明文的解析，只包含一个文件
        public SES_PlainInfo GetDerPlainInfo(Byte[] rawData)
        {
            Asn1InputStream dis;
            Asn1Sequence asn1Seq;

            if (rawData == null)
            {
                throw new ArgumentNullException("rawData");
            }

            dis = new Asn1InputStream(rawData);
            asn1Seq = (Asn1Sequence)dis.ReadObject();
            // Parsed the same way as GetDerSESeal, but kept in a separate field, so it does not
            // affect the seal getters.
            this.plainInfo = SES_PlainInfo.GetInstance(asn1Seq);
            return this.plainInfo;
        }

        // 从BASE64的编码中获取印章签名结构，返回签名结构指针，供以下接口解析结构使用
        public SESeal GetBase64SESeal(string strBase64Data)
        {
            // Invalid Base64 throws FormatException from Convert before any ASN.1 parsing; null
            // also throws from Convert.
            return this.GetDerSESeal(Convert.FromBase64String(strBase64Data));
        }

        // 根据三个结构，生成印章签名结构体SESeal，返回SESeal结构指针供创建印章接口使用
        public SESeal CreateSESealStruct(SES_SealInfo esealInfo, SES_SignInfo signInfo)
        {
            // Storing the new seal makes the Get methods read it afterwards.
            this.seal = new SESeal(esealInfo, signInfo);
            return this.seal;
        }

        // 根据三个结构，生成印章签名结构体SESeal，返回DER格式编码的印章
        public Byte[] CreateSESeal(SES_SealInfo esealInfo, SES_SignInfo signInfo)
        {
            // Goes through CreateSESealStruct, so the stored seal is replaced here as well.
            return CreateSESealStruct(esealInfo, signInfo).GetDerEncoded();
        }

        // CreateSES_Header(),根据结构成员，创建印章头结构体SES_Header， 返回SES_Header结构指针
        public SES_Header CreateSES_HeaderStruct(string id, int version, string vid)
        {
            DerIA5String derID = null;
            DerInteger derVersion = null;
            DerIA5String derVID = null;

            // Empty strings are rejected like null, and both cases throw ArgumentNullException.
            if (id == null || id.Equals(""))
            {
                throw new ArgumentNullException("id");
            }

            // The version must be at least 1. Zero or a negative value throws
            // ArgumentNullException even though nothing is null.
            if (version <= 0)
            {
                throw new ArgumentNullException("version");
            }

            if (vid == null || vid.Equals(""))
            {
                throw new ArgumentNullException("vid");
            }

            derID = new DerIA5String(id);
            derVersion = new DerInteger(version);
            derVID = new DerIA5String(vid);

            // The header is returned but not stored. It reaches the seal only when passed to
            // CreateSES_SealInfoStruct.
            return new SES_Header(derID, derVersion, derVID);

        }

        // CreateSES_Header(),根据结构成员，创建印章头结构体SES_Header,返回DER格式编码的印章
        public Byte[] CreateSES_Header(string id, int version, string vid)
        {
            return CreateSES_HeaderStruct(id, version, vid).GetDerEncoded();
        }

        // CreateSES_SealInfo(),根据结构成员，创建SES_SealInfo,返回SES_SealInfo
        public SES_SealInfo CreateSES_SealInfoStruct(SES_Header header, string esId, SES_ESPropertyInfo property, SES_ESPictrueInfo picture, byte[] data)
        {
            Asn1InputStream dis;
            Asn1Sequence asn1;
            DerIA5String derEsID = null;
            ExtData[] extDatas = null;
            int count, i;


            if (header == null)
            {
                throw new ArgumentNullException("header");
            }

            if (esId == null || esId.Equals(""))
            {
                throw new ArgumentNullException("esId");
            }

            if (property == null)
            {
                throw new ArgumentNullException("property");
            }

            if (picture == null)
            {
                throw new ArgumentNullException("picture");
            }

            derEsID = new DerIA5String(esId);

            // Extension data is optional. When given, it must be the DER encoding of one SEQUENCE,
            // and each element becomes one ExtData. A sequence of two elements gives an array of
            // length 2, and an empty sequence gives a zero-length array. Null data leaves the
            // array null.
            if (data != null)
            {
                dis = new Asn1InputStream(data);
                asn1 = (Asn1Sequence)dis.ReadObject();

                count = asn1.Count;
                extDatas = new ExtData[count];
                for (i = 0; i < count; i++)
                {
                    extDatas[i] = ExtData.GetInstance(asn1[i]);
                }
            }

            // The result is not stored. Pass it to CreateSESealStruct to make it readable through
            // the getters.
            return new SES_SealInfo(header, derEsID, property, picture, extDatas);
        }

        // CreateSES_SealInfo(),根据结构成员，生成SES_SealInfo, 返回DER格式编码
        public byte[] CreateSES_SealInfo(SES_Header header, string esId, SES_ESPropertyInfo property, SES_ESPictrueInfo picture, byte[] data)
        {
            return CreateSES_SealInfoStruct(header, esId, property, picture, data).GetDerEncoded();
        }



        // CreateSES_ESPropertyInfo(),根据结构成员，生成印章属性结构SES_ESPropertyInfo,通过指针返回
        public SES_ESPropertyInfo CreateSES_ESPropertyInfoStruct(int type, string name, byte[] cert, string createDate, string validStart, string validEnd)
        {
            DerInteger derType = null;
            DerUtf8String derName = null;
            DateTime createDt, validStartDt, validEndDt;
            DerUtcTime derCreateTime = null;
            DerUtcTime derValidStartTime = null;
            DerUtcTime derValidEndTime = null;

            // 非法参数检查, cert检查
            if (type <= 0 || name == null || name.Equals("") || cert == null ||
                createDate == null || createDate.Equals("") || validStart == null || validStart.Equals("") ||
                validEnd == null || validEnd.Equals(""))
            {
                throw new ArgumentNullException("invalid parameter");
            }

            // 整型变量转化
            derType = new DerInteger(type);
            derName = new DerUtf8String(name);


            // 日期格式转化
            try
            {
                // A parse failure is rethrown as a plain Exception carrying only the message, so
                // callers cannot catch FormatException here.
                createDt = Convert.ToDateTime(createDate);
                // Convert.ToDateTime parses with the current culture, so the same date string can
                // be accepted or rejected, or read differently, depending on the machine's culture
                // settings.
                validStartDt = Convert.ToDateTime(validStart);
                validEndDt = Convert.ToDateTime(validEnd);
            }
            catch (Exception e)
            {
                throw new Exception(e.Message);
            }

            // 证书编码格式转化
            Asn1InputStream dis = new Asn1InputStream(cert);
            // Parsing the certificate bytes makes malformed data throw here. So does a top-level
            // object that does not read as a DerSequence.
            DerSequence str = (DerSequence)dis.ReadObject();
            // Exactly one certificate is stored: the given bytes wrapped whole in an OCTET STRING.
            // GetSES_SealCerts returns them as Base64.
            DerOctetString[] derCerts = new DerOctetString[1];
            derCerts[0] = new DerOctetString(cert);

            // UTCTime stores a two-digit year, and this limit makes the two digits map to the
            // hundred years ending in 2049. So each date must fall between 1950 and 2049.
            derCreateTime = new DerUtcTime(createDt, 2049);
            derValidStartTime = new DerUtcTime(validStartDt, 2049);
            derValidEndTime = new DerUtcTime(validEndDt, 2049);

            return new SES_ESPropertyInfo(derType, derName, derCerts, derCreateTime, derValidStartTime, derValidEndTime);
        }

        // CreateSES_ESPropertyInfo(),根据结构成员，生成印章属性结构SES_ESPropertyInfo,通过指针返回
        public Byte[] CreateSES_ESPropertyInfo(int type, string name, byte[] cert, string createDate, string validStart, string validEnd)
        {
            return CreateSES_ESPropertyInfoStruct(type, name, cert, createDate, validStart, validEnd).GetDerEncoded();
        }



        // CreateSES_ESPictrueInfo(),根据结构成员，生成印章图片数据结构SES_ESPictrueInfo，通过指针返回
        public SES_ESPictrueInfo CreateSES_ESPictrueInfoStruct(string type, byte[] data, int width, int height)
        {
            DerIA5String derType = null;
            DerOctetString derData = null;
            DerInteger derWidth = null;
            DerInteger derHeight = null;

            // 非法参数检查， 图片数据长度
            if (type == null || type.Equals("") || data == null || width <= 0 || height <= 0)
            {
                // Width and height must be positive. The picture data may be an empty array, since
                // only null is rejected.
                throw new ArgumentNullException("invalid parameter");
            }

            // 整型变量转化
            derType = new DerIA5String(type);
            // The image bytes are stored unchanged as an OCTET STRING, and GetSES_SealPictureData
            // returns them as they were given.
            derData = new DerOctetString(data);
            derWidth = new DerInteger(width);
            derHeight = new DerInteger(height);


            // 生成图片结构SES_ESPictrueInfo并返回
            return new SES_ESPictrueInfo(derType, derData, derWidth, derHeight);
        }

        // CreateSES_ESPictrueInfo(),根据结构成员，生成印章图片数据结构SES_ESPictrueInfo，通过指针返回
        public Byte[] CreateSES_ESPictrueInfo(string type, byte[] data, int width, int height)
        {
            return CreateSES_ESPictrueInfoStruct(type, data, width, height).GetDerEncoded();
        }



        // CreateSES_SignInfo(),根据结构成员，生成印章签名结构SES_SignInfo,通过指针返回
        public SES_SignInfo CreateSES_SignInfoStruct(byte[] cert, string signLabel, byte[] signDate)
        {
            DerOctetString derCert = null;
            DerObjectIdentifier derSignLabel = null;
            DerBitString derSignDate = null;

            // 非法参数检查, cert检查
            if (cert == null || signLabel == null || signLabel.Equals("") || signDate == null)
            {
                throw new ArgumentNullException("invalid parameter");
            }

            derCert = new DerOctetString(cert);
            derSignLabel = new DerObjectIdentifier(signLabel);
            // The third argument becomes a BIT STRING with no unused bits. It is the component
            // that GetSES_SignData reads back as SignData.
            derSignDate = new DerBitString(signDate);

            return new SES_SignInfo(derCert, derSignLabel, derSignDate);
        }

        // CreateSES_SignInfo(),根据结构成员，生成印章签名结构SES_SignInfo,通过指针返回
        public Byte[] CreateSES_SignInfo(byte[] cert, string signLabel, byte[] signDate)
        {
            return CreateSES_SignInfoStruct(cert, signLabel, signDate).GetDerEncoded();
        }

        // GetSES_Header(),获取印章头结构，通过指针返回
        public SES_Header GetSES_Header()
        {
            if (seal == null)
            {
                throw new ArgumentNullException("invalid parameter");
            }

            // The header is reached through the seal's SES_SealInfo. The getters below follow the
            // same path, so each of them throws when no seal is set.
            return seal.SES_SealInfo.Header;
        }

        // GetSES_HeaderID(), 获取印章头结构的ID,通过指针返回
        public String GetSES_HeaderID()
        {
            SES_Header header = GetSES_Header();
            // GetString returns the IA5 text stored by CreateSES_HeaderStruct.
            return header.ID.GetString();
        }

        // GetSES_HeaderVersion(), 获取印章头结构的版本,通过指针返回
        public int GetSES_HeaderVersion()
        {
            SES_Header header = GetSES_Header();
            // IntValue keeps only the low 32 bits of a larger integer.
            return (header.Version).Value.IntValue;
        }

        // GetSES_HeaderVID(), 获取印章头结构的制作印章的应用系统标识,通过指针返回
        public String GetSES_HeaderVID()
        {
            SES_Header header = GetSES_Header();
            return header.VID.GetString();
        }

        // GetSES_SealInfo(),获取印章结构,通过指针返回
        public SES_SealInfo GetSES_SealInfo()
        {
            if (seal == null)
            {
                throw new ArgumentNullException("invalid parameter");
            }

            return seal.SES_SealInfo;
        }

        // GetSES_SealesID(),获取印章结构里的印章ID,通过指针返回
        public String GetSES_SealesID()
        {
            SES_SealInfo sealInfo = GetSES_SealInfo();

            // Returns the seal ID text that CreateSES_SealInfoStruct stored as esId.
            return sealInfo.esID.GetString();
        }

        // 获取印章属性结构指针
        private SES_ESPropertyInfo GetSES_SealPropertyInfo()
        {
            SES_SealInfo sealInfo = GetSES_SealInfo();

            return sealInfo.Property;
        }

        // GetSES_SealType(), 获取印章类别,通过指针返回
        public int GetSES_SealType()
        {
            SES_ESPropertyInfo property = GetSES_SealPropertyInfo();

            // IntValue keeps only the low 32 bits, so a type larger than int does not round-trip.
            return (property.Type).Value.IntValue;
        }

        // GetSES_SealName(), 获取制章人,通过指针返回
        public String GetSES_SealName()
        {
            SES_ESPropertyInfo property = GetSES_SealPropertyInfo();

            return property.Name.GetString();
        }

        // GetSES_SealCerts(), 获取使用者证书
        public List<String> GetSES_SealCerts()
        {
            SES_ESPropertyInfo property = GetSES_SealPropertyInfo();
            // Each element of Certificates is read as an OCTET STRING and its content returned as
            // Base64. For a seal built by CreateSES_ESPropertyInfoStruct the list holds one entry,
            // which encodes the whole cert array given there.
            DerSequence cert = property.Certificates;

            List<String> certStr = new List<string>();
            for (int i = 0; i < cert.Count; i++)
            {
                DerOctetString tmp = (DerOctetString)Asn1OctetString.GetInstance(cert[i]);
                certStr.Add(Convert.ToBase64String(tmp.GetOctets()));
            }

            return certStr;
        }

        // GetSES_SealCreateDate(), 获取印章制作日期,通过指针返回
        public String GetSES_SealCreateDate()
        {
            SES_ESPropertyInfo property = GetSES_SealPropertyInfo();
            // ToAdjustedDateTime expands the two-digit UTCTime year to a full year. In the format,
            // "/" and ":" are custom specifiers replaced by the current culture's date and time
            // separators, so the text can differ between machines.
            return property.CreateTime.ToAdjustedDateTime().ToString("yyyy/MM/dd HH:mm:ss");
        }

        // GetSES_SealValidStart(), 获取印章有效起始时间,通过指针返回
        public String GetSES_SealValidStart()
        {
            SES_ESPropertyInfo property = GetSES_SealPropertyInfo();
            return property.ValidStartTime.ToAdjustedDateTime().ToString("yyyy/MM/dd HH:mm:ss");
        }

        // GetSES_SealValidEnd(), 获取印章有效结束时间,通过指针返回
        public String GetSES_SealValidEnd()
        {
            SES_ESPropertyInfo property = GetSES_SealPropertyInfo();
            return property.ValidEndTime.ToAdjustedDateTime().ToString("yyyy/MM/dd HH:mm:ss");
        }

        public DateTime GetSES_SealValidStartDate()
        {
            SES_ESPropertyInfo property = GetSES_SealPropertyInfo();

            // Returns the DateTime itself rather than text, so callers can compare validity times
            // without parsing a culture-dependent string.
            return property.ValidStartTime.ToAdjustedDateTime();
        }

        public DateTime GetSES_SealValidEndDate()
        {
            // Same source as GetSES_SealValidEnd, but without string formatting.
            SES_ESPropertyInfo property = GetSES_SealPropertyInfo();

            return property.ValidEndTime.ToAdjustedDateTime();
        }

        // 获取印章图片数据结构指针
        private SES_ESPictrueInfo GetSES_SealPictureInfo()
        {
            SES_SealInfo sealInfo = GetSES_SealInfo();

            return sealInfo.Picture;
        }

        // GetSES_SealPictureType(), 获取印章图片类型,通过指针返回
        public String GetSES_SealPictureType()
        {
            SES_ESPictrueInfo picture = GetSES_SealPictureInfo();

            return picture.Type.GetString();
        }

        // GetSES_SealPictureData(), 获取印章图片数据,通过指针返回
        public byte[] GetSES_SealPictureData()
        {
            SES_ESPictrueInfo picture = GetSES_SealPictureInfo();

            // Returns the raw image bytes held in the OCTET STRING, with no tag or length.
            return picture.Data.GetOctets();
        }

        // 获取自定义扩展数据
        public ExtData[] GetSES_SealCustomData()
        {
            SES_SealInfo sealInfo = GetSES_SealInfo();
            // A seal without extension data gives an empty array.
            int num = sealInfo.ExtDatas == null ? 0 : sealInfo.ExtDatas.Count;
            ExtData[] extData = new ExtData[num];

            for (int i = 0; i < num; i++)
            {
                // Each stored element is converted to ExtData, so an element with a different
                // structure makes GetInstance fail.
                extData[i] = ExtData.GetInstance(sealInfo.ExtDatas[i]);
            }

            return extData;
        }

        // GetSealCustomData(), 从ASN.1的ExtData编码里获取自定义扩展数据 , 返回指针
        public byte[] getData(ExtData data)
        {
            // Returns the DER encoding of the whole ExtData structure, not only its inner value.
            return data.GetDerEncoded();
        }

        // 获取签名结构指针
        public SES_SignInfo GetSES_SignInfo()
        {
            if (seal == null)
            {
                throw new ArgumentNullException("invalid parameter");
            }

            // Signing info comes from the seal, not from the stored signature. A seal set by
            // CreateSESealStruct is enough to use these getters.
            return seal.SES_SignInfo;
        }

        // GetSES_SignCert(), 获取签名印章单位证书,通过指针返回
        public byte[] GetSES_SignCert()
        {
            SES_SignInfo signInfo = GetSES_SignInfo();

            // Returns the certificate bytes as stored in the OCTET STRING.
            return signInfo.Certificate.GetOctets();
        }

        // GetSES_SignAlgorithm(), 获取印章使用的签名算法,通过指针返回
        public String GetSES_SignAlgorithm()
        {
            SES_SignInfo signInfo = GetSES_SignInfo();

            // The algorithm is returned as its dotted object identifier string.
            return signInfo.SignatureAlgorithm.Id;
        }

        // GetSES_SignData(), 获取印章签名值,通过指针返回
        public byte[] GetSES_SignData()
        {
            // GetBytes returns the BIT STRING content bytes without the unused-bits count.
            SES_SignInfo signInfo = GetSES_SignInfo();

            return signInfo.SignData.GetBytes();

        }

        // 从DER格式的编码中获取印章签名结构，返回印章签名结构指针，供以下接口解析结构使用
        public SES_Signature GetDerSignature(Byte[] rawData)
        {
            if (rawData == null)
            {
                throw new ArgumentNullException("rawData");
            }

            Asn1InputStream dis = new Asn1InputStream(rawData);
            Asn1Sequence asn1Seq;

            // The first byte 0x31 is the SET tag with the constructed bit. Such input is read as a
            // SET whose first element is the signature SEQUENCE; any other first byte, typically
            // 0x30, is read as the SEQUENCE directly. An empty array throws
            // IndexOutOfRangeException here.
            if (rawData[0] == (Asn1Tags.Set | Asn1Tags.Constructed))
            {
                Asn1Set derSet = (Asn1Set)dis.ReadObject();
                asn1Seq = (Asn1Sequence)derSet[0];
            }
            else
            {
                asn1Seq = (Asn1Sequence)dis.ReadObject();
            }

            // Storing the parsed signature is what makes GetToSign and the GetSES_Signature…
            // getters work afterwards.
            this.sign = SES_Signature.GetInstance(asn1Seq);
            return this.sign;
        }

        // 从BASE64的编码中获取印章数据结构，返回印章签名结构指针，供以下接口解析结构使用
        public SES_Signature GetBase64Signature(String strBase64)
        {
            // Invalid Base64 throws FormatException from Convert before the tag check.
            return GetDerSignature(Convert.FromBase64String(strBase64));
        }

        // 根据成员，创建有签名结构，返回DER格式编码的待签结构TBS_Signature
        public byte[] CreateTBS_Sign(int version, SESeal seal, DerBitString timeStamp, byte[] dataHash, string propertyInfo, byte[] cert, string signAlgorithm)
        {
            return CreateTBS_SignStruct(version, seal, timeStamp, dataHash, propertyInfo, cert, signAlgorithm).GetDerEncoded();
        }

        // 根据成员，创建有签名结构，返回TBS_Sign结构指针
        public TBS_Sign CreateTBS_SignStruct(int version, SESeal seal, DerBitString timeStamp, byte[] dataHash, string propertyInfo, byte[] cert, string signAlgorithm)
        {
            DerBitString tmpDataHash = null;
            DerIA5String tmpPropertyInfo = null;
            DerOctetString tmpCert = null;
            DerObjectIdentifier tmpOid = null;

            // 非法参数检查
            if (version <= 0 || seal == null || timeStamp == null || cert == null ||
                signAlgorithm == null || dataHash == null || propertyInfo == null)
            {
                throw new ArgumentNullException("invalid parameter");
            }

            // The hash bytes become a BIT STRING with no unused bits, so GetSES_SignatureDataHash
            // returns the same bytes.
            tmpDataHash = new DerBitString(dataHash);
            tmpPropertyInfo = new DerIA5String(propertyInfo);
            tmpCert = new DerOctetString(cert);
            // signAlgorithm must be a dotted object identifier string, or the DerObjectIdentifier
            // constructor throws.
            tmpOid = new DerObjectIdentifier(signAlgorithm);


            // The timeStamp is taken as the caller's BIT STRING without conversion, and the seal
            // is nested whole.
            return new TBS_Sign(new DerInteger(version), seal, timeStamp, tmpDataHash, tmpPropertyInfo, tmpCert, tmpOid);
        }

        // 获取待签名结构指针
        public TBS_Sign GetToSign()
        {
            if (sign == null)
            {
                throw new ArgumentNullException("invalid parameter");
            }

            // The to-be-signed part comes from the stored signature, not from the stored seal.
            return sign.ToSign;
        }

        // CreateSES_Signatrue()， 根据成员，创建印章签名结构，返回签名结构指针 
        public SES_Signature CreateSES_SignatureStruct(int version, SESeal seal, DerBitString timeStamp, byte[] dataHash, string propertyInfo, byte[] cert, string signAlgorithm, byte[] signData)
        {
            // Repeats the to-be-signed checks and adds signData, so a null signature value fails
            // before any structure is built.
            if (version <= 0 || seal == null || timeStamp == null || cert == null ||
                signAlgorithm == null || dataHash == null || propertyInfo == null || signData == null)
            {
                throw new ArgumentNullException("invalid parameter");
            }

            // 待签结构TBS
            TBS_Sign tbs = CreateTBS_SignStruct(version, seal, timeStamp, dataHash, propertyInfo, cert, signAlgorithm);

            // 签名数据结构Signature
            DerBitString tmpSignData = new DerBitString(signData);

            // 创建印章签名结构SES_Signature
            return new SES_Signature(tbs, tmpSignData);
        }

        // CreateSES_Signatrue()， 根据成员，创建印章签名结构，返回DER格式编码的印章
        public byte[] CreateSES_Signature(int version, SESeal seal, DerBitString timeStamp, byte[] dataHash, string propertyInfo, byte[] cert, string signAlgorithm, byte[] signData)
        {
            return CreateSES_SignatureStruct(version, seal, timeStamp, dataHash, propertyInfo, cert, signAlgorithm, signData).GetDerEncoded();
        }

        // GetSES_SignatureVersion(), 获取待签名结构的版本
        public int GetSES_SignatureVersion()
        {
            if (sign == null)
            {
                throw new ArgumentNullException("invalid parameter");
            }

            // GetToSign repeats the null check, so this check only makes the failure happen before
            // GetToSign is called.
            return (GetToSign().Version).Value.IntValue;
        }

        // GetSES_SignatureSealInfo()，获取待签结构印章对象信息
        public SESeal GetSES_SignatureSealInfo()
        {
            if (sign == null)
            {
                throw new ArgumentNullException("invalid parameter");
            }

            // Returns the seal nested in the signature, which can differ from the seal the seal
            // getters read.
            return GetToSign().Seal;
        }

        // GetSES_SignatureTimeInfo()，获取签名时间信息
        public byte[] GetSES_SignatureTimeInfo()
        {
            if (sign == null)
            {
                throw new ArgumentNullException("invalid parameter");
            }

            // Returns the bytes of the caller-supplied timestamp BIT STRING, without the
            // unused-bits count.
            return GetToSign().TimeInfo.GetBytes();
        }

        // GetSES_SignatureDataHash()，获取杂凑数据
        public byte[] GetSES_SignatureDataHash()
        {
            if (sign == null)
            {
                throw new ArgumentNullException("invalid parameter");
            }

            // Returns the hash bytes stored by CreateTBS_SignStruct.
            return GetToSign().DataHash.GetBytes();
        }

        // GetSES_SignaturePropertyInfo()， 获取数据处理相关属性信息
        public string GetSES_SignaturePropertyInfo()
        {
            if (sign == null)
            {
                throw new ArgumentNullException("invalid parameter");
            }

            return GetToSign().PropertyInfo.ToString();
        }

        // GetSES_SignatureCert(),获取签名密钥证书
        public byte[] GetSES_SignatureCert()
        {
            if (sign == null)
            {
                throw new ArgumentNullException("invalid parameter");
            }

            // Returns the signer certificate bytes from the to-be-signed part, which can differ
            // from the certificates kept in the seal.
            return GetToSign().Cert.GetOctets();
        }

        // GetSES_SignatureAlgorithm(), 获取签名算法
        public string GetSES_SignatureAlgorithm()
        {
            if (sign == null)
            {
                throw new ArgumentNullException("invalid parameter");
            }

            // Returns the algorithm of the to-be-signed part as a dotted identifier string.
            return GetToSign().SignatureAlgorithm.Id;
        }

        // GetSES_SignatureData(),获取签名值信息
        public byte[] GetSES_SignatureData()
        {
            if (sign == null)
            {
                throw new ArgumentNullException("invalid parameter");
            }

            // The signature value sits beside the to-be-signed part, not inside it, so it is read
            // straight from the stored signature.
            return sign.Signature.GetBytes();
        }
    }
}
