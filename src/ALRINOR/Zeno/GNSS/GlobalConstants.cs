/*
 * Holds a degree-to-radian factor and a table-driven, bit-reversed CRC-32: the 256-entry table is
 * built once from the polynomial, then ComputeCRCValue folds each byte through it with no final
 * XOR.
 */
using System;

namespace ALRINOR.Zeno.GNSS
{
    /// <summary>
    /// Constants shared by the receiver code.
    /// </summary>
    internal static class GlobalConstants
    {
        public const double DegreesToRadiansFactor = Math.PI / 180.0;
    }

    /// <summary>
    /// The receiver's 32-bit CRC (polynomial 0xEDB88320, start value 0) over its binary messages.
    /// </summary>
    internal static class CRC32
    {
        private const uint CRC32_POLYNOMIAL = 0xEDB88320;

        private static uint[] s_arrTable = CreateTable();

        private static uint[] CreateTable()
        {
            uint[] arrTable = new uint[256];
            for (uint i = 0; i < 256; i++)
            {
                // Each entry is the CRC of its index byte alone, after eight shift-and-XOR steps.
                uint ulCRC = i;
                for (int j = 8; j > 0; j--)
                    ulCRC = (ulCRC & 1) != 0 ? (ulCRC >> 1) ^ CRC32_POLYNOMIAL : ulCRC >> 1;
                arrTable[i] = ulCRC;
            }
            return arrTable;
        }

        /// <summary>
        /// Only the first nCount bytes are covered; zero gives 0.
        /// </summary>
        public static uint ComputeCRCValue(byte[] arrBuffer, int nCount)
        {
            uint ulCRC = 0;
            for (int i = 0; i < nCount; i++)
                ulCRC = (ulCRC >> 8) ^ s_arrTable[(ulCRC ^ arrBuffer[i]) & 0xFF];
            return ulCRC;
        }
    }
}
