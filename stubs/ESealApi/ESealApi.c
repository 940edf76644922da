/*
 * Stand-in for ESealApi.dll, the vendor's native seal SDK that SeSealInfo calls. Built with gcc
 * into libESealApi.so, which Mono loads for "ESealApi.dll". It exports every function SeSealInfo
 * declares, with its signature:
 * - it keeps one seal (XInitSESeal, DER as SESealOP writes it) and one seal signature
 *   (XInitSESSignature) and answers their getters from their fields; a getter given a null buffer
 *   gives the length it needs;
 * - XVerifySESeal and XVerifySESSignature check the signature over the DER of SES_SealInfo or of
 *   TBS_Sign with the certificate it holds (libcrypto);
 * - algorithms are numbered as libcrypto numbers them (NIDs): the signature algorithm of the
 *   seal, its digest algorithm, and the digest that XDigest makes;
 * - there is no UKey device and no seal server here: those calls give ERR_NO_DEVICE or
 *   ERR_NO_SERVER, which XGetSealError explains.
 */
#include <stdint.h>
#include <stdio.h>
#include <stdlib.h>
#include <string.h>
#include <time.h>
#include <openssl/evp.h>
#include <openssl/objects.h>
#include <openssl/x509.h>

#define ERR_PARAM     0x0A000001u
#define ERR_NOT_INIT  0x0A000002u
#define ERR_FORMAT    0x0A000003u
#define ERR_BUFFER    0x0A000004u
#define ERR_INDEX     0x0A000005u
#define ERR_VERIFY    0x0A000006u
#define ERR_CERT      0x0A000007u
#define ERR_ALG       0x0A000008u
#define ERR_NO_DEVICE 0x0A000009u
#define ERR_NO_SERVER 0x0A00000Au

typedef struct { const unsigned char *all, *val; size_t all_len, len; int tag; } tlv;

typedef struct { unsigned char *der; size_t len; tlv top; } held;

static held seal, sign;

/* Reads one DER element at *p, before end, and moves *p past it. */
static int der_next(const unsigned char **p, const unsigned char *end, tlv *t)
{
    const unsigned char *q = *p;
    size_t len = 0;
    if (end - q < 2) return 0;
    t->all = q;
    t->tag = *q++;
    if (*q & 0x80) {
        int n = *q++ & 0x7f;
        if (n == 0 || n > 4 || end - q < n) return 0;
        while (n--) len = (len << 8) | *q++;
    } else {
        len = *q++;
    }
    if ((size_t)(end - q) < len) return 0;
    t->val = q;
    t->len = len;
    t->all_len = (size_t)(q - t->all) + len;
    *p = q + len;
    return 1;
}

/* The child at index of a constructed element. */
static int der_child(const tlv *parent, int index, tlv *out)
{
    const unsigned char *p = parent->val, *end = parent->val + parent->len;
    if (!(parent->tag & 0x20)) return 0;
    for (int i = 0; i <= index; i++)
        if (!der_next(&p, end, out)) return 0;
    return 1;
}

/* The element below the held top at a path of child indexes. */
static int at(const held *h, tlv *out, int n, const int *path)
{
    if (!h->der) return 0;
    *out = h->top;
    for (int i = 0; i < n; i++) {
        tlv child;
        if (!der_child(out, path[i], &child)) return 0;
        *out = child;
    }
    return 1;
}

#define AT(h, out, ...) at(h, out, sizeof((int[]){__VA_ARGS__}) / sizeof(int), (int[]){__VA_ARGS__})

static uint32_t load(held *h, const unsigned char *data, uint32_t len)
{
    const unsigned char *p;
    if (!data || !len) return ERR_PARAM;
    free(h->der);
    h->der = malloc(len);
    memcpy(h->der, data, len);
    h->len = len;
    p = h->der;
    if (!der_next(&p, h->der + len, &h->top) || h->top.tag != 0x30) {
        free(h->der);
        h->der = NULL;
        return ERR_FORMAT;
    }
    return 0;
}

static void drop(held *h)
{
    free(h->der);
    h->der = NULL;
}

/* Copies len bytes to buf, or with a null buf gives only the length. */
static uint32_t give(const void *data, size_t len, unsigned char *buf, uint32_t *buf_len)
{
    if (!buf_len) return ERR_PARAM;
    if (buf) {
        if (*buf_len < len) {
            *buf_len = (uint32_t)len;
            return ERR_BUFFER;
        }
        memcpy(buf, data, len);
    }
    *buf_len = (uint32_t)len;
    return 0;
}

static uint32_t give_field(const held *h, int found, const tlv *t, int skip, unsigned char *buf, uint32_t *len)
{
    if (!h->der) return ERR_NOT_INIT;
    if (!found || t->len < (size_t)skip) return ERR_FORMAT;
    return give(t->val + skip, t->len - skip, buf, len);
}

static uint32_t give_int(const held *h, int found, const tlv *t, uint32_t *value)
{
    if (!h->der) return ERR_NOT_INIT;
    if (!found || t->tag != 0x02 || t->len > 4) return ERR_FORMAT;
    if (!value) return ERR_PARAM;
    *value = 0;
    for (size_t i = 0; i < t->len; i++) *value = (*value << 8) | t->val[i];
    return 0;
}

/* Seconds since 1970 of a UTCTime (YYMMDDHHMMSSZ) or GeneralizedTime (YYYYMMDDHHMMSSZ) text. */
static uint32_t give_time(const held *h, int found, const unsigned char *text, size_t len, uint32_t *value)
{
    struct tm tm;
    char s[16];
    int y;
    if (!h->der) return ERR_NOT_INIT;
    if (!found || (len != 13 && len != 15) || !value) return ERR_FORMAT;
    memcpy(s, text, len);
    s[len] = 0;
    memset(&tm, 0, sizeof tm);
    if (len == 13) {
        if (sscanf(s, "%2d%2d%2d%2d%2d%2d", &y, &tm.tm_mon, &tm.tm_mday, &tm.tm_hour, &tm.tm_min, &tm.tm_sec) != 6) return ERR_FORMAT;
        y += y < 50 ? 2000 : 1900;
    } else if (sscanf(s, "%4d%2d%2d%2d%2d%2d", &y, &tm.tm_mon, &tm.tm_mday, &tm.tm_hour, &tm.tm_min, &tm.tm_sec) != 6) {
        return ERR_FORMAT;
    }
    tm.tm_year = y - 1900;
    tm.tm_mon -= 1;
    *value = (uint32_t)timegm(&tm);
    return 0;
}

static int oid_nid(const tlv *oid)
{
    const unsigned char *p = oid->all;
    ASN1_OBJECT *obj = d2i_ASN1_OBJECT(NULL, &p, (long)oid->all_len);
    int nid = obj ? OBJ_obj2nid(obj) : NID_undef;
    ASN1_OBJECT_free(obj);
    return nid;
}

static uint32_t give_alg(const held *h, int found, const tlv *oid, int digest, uint32_t *value)
{
    int nid, md, pkey;
    if (!h->der) return ERR_NOT_INIT;
    if (!found || oid->tag != 0x06 || !value) return ERR_FORMAT;
    nid = oid_nid(oid);
    if (nid == NID_undef) return ERR_ALG;
    if (digest) {
        if (!OBJ_find_sigid_algs(nid, &md, &pkey)) return ERR_ALG;
        nid = md;
    }
    *value = (uint32_t)nid;
    return 0;
}

/* Checks the BIT STRING signature over data with the DER certificate and signature OID. */
static uint32_t verify(const held *h, const tlv *data, const tlv *cert, const tlv *alg, const tlv *sig)
{
    const unsigned char *p = cert->val;
    X509 *x = d2i_X509(NULL, &p, (long)cert->len);
    int md, pkey, ok = 0;
    EVP_MD_CTX *ctx;
    if (!h->der) return ERR_NOT_INIT;
    if (!x) return ERR_CERT;
    if (!OBJ_find_sigid_algs(oid_nid(alg), &md, &pkey)) {
        X509_free(x);
        return ERR_ALG;
    }
    ctx = EVP_MD_CTX_new();
    if (sig->len > 1 && EVP_DigestVerifyInit(ctx, NULL, EVP_get_digestbynid(md), NULL, X509_get0_pubkey(x)) == 1)
        ok = EVP_DigestVerify(ctx, sig->val + 1, sig->len - 1, data->all, data->all_len) == 1;
    EVP_MD_CTX_free(ctx);
    X509_free(x);
    return ok ? 0 : ERR_VERIFY;
}

/* ---- the seal: SESeal { SES_SealInfo, SES_SignInfo } ---- */

uint32_t XInitSESeal(const unsigned char *data, uint32_t len) { return load(&seal, data, len); }
void XFreeSESeal(void) { drop(&seal); }

uint32_t XVerifySESeal(void)
{
    tlv info, cert, alg, sig;
    if (!seal.der) return ERR_NOT_INIT;
    if (!AT(&seal, &info, 0) || !AT(&seal, &cert, 1, 0) || !AT(&seal, &alg, 1, 1) || !AT(&seal, &sig, 1, 2)) return ERR_FORMAT;
    return verify(&seal, &info, &cert, &alg, &sig);
}

uint32_t XGetSealEsID(unsigned char *buf, uint32_t *len) { tlv t; int f = AT(&seal, &t, 0, 1); return give_field(&seal, f, &t, 0, buf, len); }
uint32_t XGetSealName(unsigned char *buf, uint32_t *len) { tlv t; int f = AT(&seal, &t, 0, 2, 1); return give_field(&seal, f, &t, 0, buf, len); }
uint32_t XGetSealType(uint32_t *v) { tlv t; int f = AT(&seal, &t, 0, 2, 0); return give_int(&seal, f, &t, v); }
uint32_t XGetSealStartTime(uint32_t *v) { tlv t; int f = AT(&seal, &t, 0, 2, 4); return give_time(&seal, f, t.val, t.len, v); }
uint32_t XGetSealEndTime(uint32_t *v) { tlv t; int f = AT(&seal, &t, 0, 2, 5); return give_time(&seal, f, t.val, t.len, v); }
uint32_t XGetSealPicData(unsigned char *buf, uint32_t *len) { tlv t; int f = AT(&seal, &t, 0, 3, 1); return give_field(&seal, f, &t, 0, buf, len); }
uint32_t XGetSealPicWidth(uint32_t *v) { tlv t; int f = AT(&seal, &t, 0, 3, 2); return give_int(&seal, f, &t, v); }
uint32_t XGetSealPicHeight(uint32_t *v) { tlv t; int f = AT(&seal, &t, 0, 3, 3); return give_int(&seal, f, &t, v); }
uint32_t XGetSealSignCert(unsigned char *buf, uint32_t *len) { tlv t; int f = AT(&seal, &t, 1, 0); return give_field(&seal, f, &t, 0, buf, len); }
uint32_t XGetSealSignAlg(uint32_t *v) { tlv t; int f = AT(&seal, &t, 1, 1); return give_alg(&seal, f, &t, 0, v); }
uint32_t XGetSealHashAlg(uint32_t *v) { tlv t; int f = AT(&seal, &t, 1, 1); return give_alg(&seal, f, &t, 1, v); }

uint32_t XGetSealUserCertNum(uint32_t *v)
{
    tlv list, cert;
    uint32_t n = 0;
    if (!seal.der) return ERR_NOT_INIT;
    if (!AT(&seal, &list, 0, 2, 2) || !v) return ERR_FORMAT;
    while (der_child(&list, (int)n, &cert)) n++;
    *v = n;
    return 0;
}

uint32_t XGetSealUserCert(uint32_t index, unsigned char *buf, uint32_t *len)
{
    tlv t;
    if (!seal.der) return ERR_NOT_INIT;
    if (!AT(&seal, &t, 0, 2, 2, (int)index)) return ERR_INDEX;
    return give(t.val, t.len, buf, len);
}

/* ---- the seal signature: SES_Signature { TBS_Sign, signature } ---- */

uint32_t XInitSESSignature(const unsigned char *data, uint32_t len) { return load(&sign, data, len); }
void XFreeSESSignature(void) { drop(&sign); }

uint32_t XVerifySESSignature(void)
{
    tlv tbs, cert, alg, sig;
    if (!sign.der) return ERR_NOT_INIT;
    if (!AT(&sign, &tbs, 0) || !AT(&sign, &cert, 0, 5) || !AT(&sign, &alg, 0, 6) || !AT(&sign, &sig, 1)) return ERR_FORMAT;
    return verify(&sign, &tbs, &cert, &alg, &sig);
}

uint32_t XGetSeSVersion(uint32_t *v) { tlv t; int f = AT(&sign, &t, 0, 0); return give_int(&sign, f, &t, v); }
uint32_t XGetSeSTime(uint32_t *v) { tlv t; int f = AT(&sign, &t, 0, 2); return give_time(&sign, f && t.len > 0, t.val + 1, t.len - 1, v); }
uint32_t XGetSeSDataHash(unsigned char *buf, uint32_t *len) { tlv t; int f = AT(&sign, &t, 0, 3); return give_field(&sign, f, &t, 1, buf, len); }
uint32_t XGetSeSignAlg(uint32_t *v) { tlv t; int f = AT(&sign, &t, 0, 6); return give_alg(&sign, f, &t, 0, v); }
uint32_t XGetSeHashAlg(uint32_t *v) { tlv t; int f = AT(&sign, &t, 0, 6); return give_alg(&sign, f, &t, 1, v); }
uint32_t XGetSeSignCert(unsigned char *buf, uint32_t *len) { tlv t; int f = AT(&sign, &t, 0, 5); return give_field(&sign, f, &t, 0, buf, len); }

/* Making a seal signature needs the signer's key, which lives on the UKey. */
uint32_t XMakeSESSignature(const unsigned char *seal_data, uint32_t seal_len, const unsigned char *hash, uint32_t hash_len,
    unsigned char *out, uint32_t *out_len)
{
    (void)seal_data; (void)seal_len; (void)hash; (void)hash_len; (void)out; (void)out_len;
    return ERR_NO_DEVICE;
}

/* ---- helpers ---- */

uint32_t XDigest(uint32_t type, const unsigned char *data, uint32_t len, const unsigned char *cert, uint32_t cert_len,
    unsigned char *digest, uint32_t *digest_len)
{
    const EVP_MD *md = EVP_get_digestbynid((int)type);
    unsigned char out[EVP_MAX_MD_SIZE];
    unsigned int n;
    (void)cert; (void)cert_len;
    if (!md) return ERR_ALG;
    if (!data && len) return ERR_PARAM;
    if (!EVP_Digest(data, len, out, &n, md, NULL)) return ERR_ALG;
    return give(out, n, digest, digest_len);
}

uint32_t XGetGMTime(uint32_t *t)
{
    if (!t) return ERR_PARAM;
    *t = (uint32_t)time(NULL);
    return 0;
}

/* Status 0: the Base64 certificate parses and is inside its validity; 1 not yet valid; 2 expired;
 * 3 it does not parse. */
uint32_t XGetCertStatus(const unsigned char *b64, uint32_t len, uint32_t *status)
{
    unsigned char *der;
    const unsigned char *p;
    int n;
    X509 *x;
    if (!b64 || !status) return ERR_PARAM;
    der = malloc(len + 3);
    n = EVP_DecodeBlock(der, b64, (int)len);
    p = der;
    x = n > 0 ? d2i_X509(NULL, &p, n) : NULL;
    if (!x)
        *status = 3;
    else if (X509_cmp_current_time(X509_get0_notBefore(x)) > 0)
        *status = 1;
    else if (X509_cmp_current_time(X509_get0_notAfter(x)) < 0)
        *status = 2;
    else
        *status = 0;
    X509_free(x);
    free(der);
    return 0;
}

uint32_t XVerifyCert(const unsigned char *cert, uint32_t len)
{
    const unsigned char *p = cert;
    X509 *x = cert ? d2i_X509(NULL, &p, len) : NULL;
    uint32_t rc = !x ? ERR_CERT : X509_cmp_current_time(X509_get0_notBefore(x)) > 0 || X509_cmp_current_time(X509_get0_notAfter(x)) < 0 ? ERR_VERIFY : 0;
    X509_free(x);
    return rc;
}

uint32_t XVerifySM2Sign(const unsigned char *cert, uint32_t cert_len, const unsigned char *src, uint32_t src_len,
    const unsigned char *sig, uint32_t sig_len)
{
    const unsigned char *p = cert;
    X509 *x = cert ? d2i_X509(NULL, &p, cert_len) : NULL;
    EVP_MD_CTX *ctx;
    int md = NID_sha256, ok = 0;
    if (!x) return ERR_CERT;
    EVP_PKEY_get_default_digest_nid(X509_get0_pubkey(x), &md);
    ctx = EVP_MD_CTX_new();
    if (EVP_DigestVerifyInit(ctx, NULL, EVP_get_digestbynid(md), NULL, X509_get0_pubkey(x)) == 1)
        ok = EVP_DigestVerify(ctx, sig, sig_len, src, src_len) == 1;
    EVP_MD_CTX_free(ctx);
    X509_free(x);
    return ok ? 0 : ERR_VERIFY;
}

/* ---- the UKey device: none here ---- */

uint32_t XGetSignCertFromUKey(unsigned char *buf, uint32_t *len) { (void)buf; (void)len; return ERR_NO_DEVICE; }
uint32_t XGetSealDataFromUKey(unsigned char *buf, uint32_t *len) { (void)buf; (void)len; return ERR_NO_DEVICE; }
uint32_t XSignData(const unsigned char *data, uint32_t len, unsigned char *sig, uint32_t *sig_len) { (void)data; (void)len; (void)sig; (void)sig_len; return ERR_NO_DEVICE; }
uint32_t XVerifyPin(const unsigned char *cert) { (void)cert; return ERR_NO_DEVICE; }
uint32_t XReadSealNameList(unsigned char *buf, uint32_t *len) { (void)buf; (void)len; return ERR_NO_DEVICE; }

/* ---- the seal server: none here; the address given is kept ---- */

static char server_addr[64];
static uint32_t server_port;

void XSetServerIPAddr(const unsigned char *addr, uint32_t port)
{
    strncpy(server_addr, addr ? (const char *)addr : "", sizeof server_addr - 1);
    server_port = port;
}

uint32_t XCreateSocket(uint32_t type) { (void)type; return ERR_NO_SERVER; }
uint32_t XCloseSocket(void) { return ERR_NO_SERVER; }
uint32_t XGetSealDataFromSrv(unsigned char *buf, uint32_t *len) { (void)buf; (void)len; return ERR_NO_SERVER; }
uint32_t XGetSealStatus(const unsigned char *id, uint32_t *status, uint32_t *t) { (void)id; (void)status; (void)t; return ERR_NO_SERVER; }
uint32_t XGetPdfDataFromServer(const unsigned char *sid, unsigned char *path, uint32_t *len) { (void)sid; (void)path; (void)len; return ERR_NO_SERVER; }
uint32_t XGetPdfDiffDataFromServer(const unsigned char *sid, uint32_t n, uint32_t *count, unsigned char *buf, uint32_t *len) { (void)sid; (void)n; (void)count; (void)buf; (void)len; return ERR_NO_SERVER; }
uint32_t XGetPermissionIDFromServer(const unsigned char *sid, uint32_t n, uint64_t *id, unsigned char *buf, uint32_t *len) { (void)sid; (void)n; (void)id; (void)buf; (void)len; return ERR_NO_SERVER; }
uint32_t XSaveDiffDataToServer(const unsigned char *sid, const unsigned char *inc, const unsigned char *buf, uint32_t len, const unsigned char *stamper) { (void)sid; (void)inc; (void)buf; (void)len; (void)stamper; return ERR_NO_SERVER; }
uint32_t XRegisterCSign(const unsigned char *url, const unsigned char *sid, uint32_t ukey, const unsigned char *idnum, const unsigned char *coord,
    const unsigned char *keyword, uint32_t timeout, const unsigned char *hash, const unsigned char *callback)
{
    (void)url; (void)sid; (void)ukey; (void)idnum; (void)coord; (void)keyword; (void)timeout; (void)hash; (void)callback;
    return ERR_NO_SERVER;
}
uint32_t XGetSignerInfo(const unsigned char *seal_id, const unsigned char *sid, unsigned char *buf, uint32_t *len) { (void)seal_id; (void)sid; (void)buf; (void)len; return ERR_NO_SERVER; }
uint32_t XGetIncreaseID(const unsigned char *info, uint32_t index, unsigned char *out) { (void)info; (void)index; (void)out; return ERR_NO_SERVER; }
uint32_t XCSignByServer(const unsigned char *sid, const unsigned char *permission, const unsigned char *seal_id) { (void)sid; (void)permission; (void)seal_id; return ERR_NO_SERVER; }
uint32_t XReleasePermission(const unsigned char *sid, uint64_t id) { (void)sid; (void)id; return ERR_NO_SERVER; }
uint32_t XGetIncreaseDataID(const unsigned char *sid, const unsigned char *sn, unsigned char *buf, uint32_t *len) { (void)sid; (void)sn; (void)buf; (void)len; return ERR_NO_SERVER; }
uint32_t XGetSignedPdfFromServer(const unsigned char *sid, unsigned char *path, uint32_t *len) { (void)sid; (void)path; (void)len; return ERR_NO_SERVER; }

/* ---- error texts ---- */

void XGetSealError(uint32_t code, unsigned char *buf, uint32_t *len)
{
    const char *text;
    char server[128];
    switch (code) {
    case 0: text = "success"; break;
    case ERR_PARAM: text = "invalid parameter"; break;
    case ERR_NOT_INIT: text = "no seal or seal signature is loaded"; break;
    case ERR_FORMAT: text = "the data is not a seal or seal signature"; break;
    case ERR_BUFFER: text = "the buffer is too small"; break;
    case ERR_INDEX: text = "no certificate at that index"; break;
    case ERR_VERIFY: text = "the signature does not verify"; break;
    case ERR_CERT: text = "the certificate cannot be parsed"; break;
    case ERR_ALG: text = "unknown algorithm"; break;
    case ERR_NO_DEVICE: text = "no UKey device"; break;
    case ERR_NO_SERVER:
        snprintf(server, sizeof server, "no seal server at '%s:%u'", server_addr, server_port);
        text = server;
        break;
    default: text = "unknown error"; break;
    }
    if (buf && len && *len > 0) {
        strncpy((char *)buf, text, *len - 1);
        buf[*len - 1] = 0;
        *len = (uint32_t)strlen((char *)buf);
    }
}
