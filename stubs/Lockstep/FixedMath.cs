// Replacement for the Lockstep framework's fixed-point math: 16.16 numbers in a long, 65536 is 1.0.
namespace Lockstep
{
    public static class FixedMath
    {
        public const int SHIFT_AMOUNT = 16;
        public const long One = 1L << SHIFT_AMOUNT;

        public static long Create(long integer)
        {
            return integer << SHIFT_AMOUNT;
        }

        public static long Create(float value)
        {
            return (long)System.Math.Round(value * One);
        }

        public static int ToInt(long f)
        {
            return (int)(f >> SHIFT_AMOUNT);
        }

        public static float ToFloat(long f)
        {
            return f / (float)One;
        }

        public static long Mul(long a, long b)
        {
            return (a * b) >> SHIFT_AMOUNT;
        }

        public static long Div(long a, long b)
        {
            return (a << SHIFT_AMOUNT) / b;
        }

        public static long Clamp(long value, long min, long max)
        {
            return value < min ? min : (value > max ? max : value);
        }

        /// <summary>
        /// Square root of a fixed-point number by Newton's method on integers.
        /// </summary>
        public static long Sqrt(long f)
        {
            if (f <= 0)
                return 0;
            long n = f << SHIFT_AMOUNT;
            long x = n;
            long y = (x + 1) >> 1;
            while (y < x)
            {
                x = y;
                y = (x + n / x) >> 1;
            }
            return x;
        }
    }
}
