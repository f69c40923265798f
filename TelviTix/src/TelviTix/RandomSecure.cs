/*
 * Random integers come from a cryptographic generator: four random bytes become an int, and
 * bounded requests reduce unsigned samples into a half-open range, redrawing some samples so every
 * value is equally likely.
 */
using System;
using System.Security.Cryptography;
namespace TelviTix
{
    public class RandomSecure
    {
        private readonly RNGCryptoServiceProvider _rngProvider = new RNGCryptoServiceProvider();

        /// <summary>
        /// 获取随机数
        /// </summary>
        /// <returns></returns>
        public int Next()
        {
            byte[] array = new byte[4];
            _rngProvider.GetBytes(array);
            int value = BitConverter.ToInt32(array, 0);
            return value;
        }

        /// <summary>
        /// 产生0到<paramref name="maximumValue"/>范围内的一个整型随机数
        /// </summary>
        /// <param name="maximumValue">最大值</param>
        public int Next(int maximumValue)
        {
            return Next(0, maximumValue);
        }

        /// <summary>
        /// 产生<paramref name="minimumValue"/>到<paramref name="maximumValue"/>范围内的一个整型随机数
        /// </summary>
        /// <param name="minimumValue">最小值</param>
        /// <param name="maximumValue">最大值</param>
        public int Next(int minimumValue, int maximumValue)
        {
            if (minimumValue > maximumValue)
                throw new ArgumentOutOfRangeException(nameof(minimumValue));
            if (minimumValue == maximumValue)
                return minimumValue;
            // Computing in long avoids overflow, e.g. int.MinValue to int.MaxValue gives range
            // 4294967295.
            long range = (long)maximumValue - minimumValue;
            // Limit is the largest multiple of range not above 2^32, e.g. range 3 gives
            // 4294967295, so only that sample is redrawn.
            long limit = 0x100000000L - 0x100000000L % range;
            long sample;
            do
            {
                sample = (uint)Next();
            } while (sample >= limit);
            // The result is at most maximumValue minus one.
            return (int)(minimumValue + sample % range);
        }
    }
}
