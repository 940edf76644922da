using Org.BouncyCastle.Crypto;
using Org.BouncyCastle.Security;

namespace srcbc.crypto.digests {
    public class DigestAlgorithms {
        /**
        * Gets a MessageDigest for the MD5 algorithm, from Bouncy Castle
        */
        public static IDigest GetMd5Digest() {
            return DigestUtilities.GetDigest("MD5");
        }

        /**
        * Computes the hash using the MD5 algorithm.
        * @param source the <CODE>byte</CODE> array to calculate the hash from
        * @return an hash as an array of <CODE>byte</CODE>
        * @since 4.0.3
        */
        public static byte[] GetMd5Digest(byte[] source){
            IDigest dig = DigestUtilities.GetDigest("MD5");
            // A null source throws here; an empty array is valid and gives the fixed MD5 of empty
            // input.
            dig.BlockUpdate(source, 0, source.Length);
            // MD5 output is always 16 bytes, so this buffer is 16 long.
            byte[] dataOutput = new byte[dig.GetDigestSize()];
            dig.DoFinal(dataOutput, 0);
            return dataOutput;
        }
    }
}
