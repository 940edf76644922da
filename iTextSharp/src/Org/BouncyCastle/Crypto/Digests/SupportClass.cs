/*
 * Emulates a logical right shift on signed int and long values; the overloads that take a long
 * shift count truncate it to int and delegate.
 */
namespace Org.BouncyCastle.Crypto.Digests
{
    public class SupportClass
    {
        public static int URShift(int number, int bits)
        {
            if (number >= 0)
                return number >> bits;
            else
                return (number >> bits) + (2 << ~bits);
        }
        public static int URShift(int number, long bits)
        {
            return URShift(number, (int)bits);
        }
        public static long URShift(long number, int bits)
        {
            if (number >= 0)
                return number >> bits;
            else
                return (number >> bits) + (2L << ~bits);
        }
        public static long URShift(long number, long bits)
        {
           return URShift(number, (int) bits);
        }
    }
}
