/*
 * Static helpers for moving and clearing array ranges, and for setting, clearing and reading
 * single bits in 32- and 64-bit masks.
 */
using System;
using UnityEngine;


namespace FastCollections
{
    public static class Shortcuts
    {
        public static void Shift(Array array, int min, int max, int shiftAmount)
        {
            if (shiftAmount == 0)
                return;

            // Moves max - min elements from min to min + shiftAmount, and Array.Copy handles the
            // overlap; for example, min 2, max 5 and shift 1 move indices 2–4 to 3–5.
            Array.Copy(array, min, array, min + shiftAmount, max - min);
        }

        public static void ClearArray(Array array)
        {
            Array.Clear(array, 0, array.Length);
        }

        public static void SetBitTrue(ref UInt64 mask, int bitIndex)
        {
            // The shift count is taken modulo 64, so bitIndex 64 addresses bit 0.
            mask |= (UInt64)1 << bitIndex;
        }
        public static void SetBitFalse(ref UInt64 mask, int bitIndex)
        {
            mask &= ~((UInt64)1 << bitIndex);
        }
        public static bool GetBit(UInt64 mask, int bitIndex)
        {
            return (mask & ((UInt64)1 << bitIndex)) != 0;
        }


        public static void SetBitTrue(ref UInt32 mask, int bitIndex)
        {
            mask |= (UInt32)1 << bitIndex;
        }
        public static void SetBitFalse(ref UInt32 mask, int bitIndex)
        {
            mask &= ~((UInt32)1 << bitIndex);
        }
        public static bool GetBit(UInt32 mask, int bitIndex)
        {
            return (mask & (1 << bitIndex)) != 0;
        }
    }
}
