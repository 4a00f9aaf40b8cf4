/*
 * Reduces a neighbour bitmask to a canonical key and the transform index where that key was found,
 * so masks that differ only by rotation share one texture group, and in 8-bit mode also by
 * mirroring. 4-bit mode keeps only the 0xaa bits and tries rotations of 2, 4 and 6 bits. 8-bit
 * mode first normalises the other bits with FillAndMask, then tries rotations of 1 to 7 bits and
 * mirrors the odd ones with Reverse. The smallest result wins, and a tie keeps the earlier one.
 */
using System.Collections.Generic;
using UnityEngine;

public class TileValueMapper
{
    public readonly bool MaskSecondaryTypes;
    public TileValueMapper(bool maskSecondary)
    {
        this.MaskSecondaryTypes = maskSecondary;
    }

    public KeyValuePair<int, int> GetMappedValue(int x)
    {
        if (MaskSecondaryTypes)
            return MapValue4Bit(x);
        return MapValue8Bit (x);
    }

    public KeyValuePair<int, int> MapValue4Bit(int x)
    {
        // For example, 0x08 rotates to 0x20, 0x80 and 0x02, so the key is 2 (PathEnd) with
        // transform 6.
        x = x & 0xaa;
        int transpose = 0;
        int minHash = x;
        switch (x)
        {
            case 0x00:
                break;
            case 0xaa:
                break;
            default:
                for (int i = 1; i < 4; i++)
                {
                    int hash = Transpose (x, i * 2);
                    if (hash < minHash)
                    {
                        transpose = i * 2;
                        minHash = hash;
                    }
                }
                break;
        }
        return new KeyValuePair<int, int> (minHash, transpose);
    }

    public KeyValuePair<int, int> MapValue8Bit(int x)
    {
        x = x & 0xff;
        int transpose = 0;
        int minHash;
        // When none of the 0xaa bits are set the key is 0, and when all four are set it is 255,
        // whatever the other bits are.
        switch (x & 0xaa)
        {
            case 0x00:
                minHash = 0x00;
                break;
            case 0xaa:
                minHash = 0xff;
                break;
            default:
                minHash = FillAndMask (x);
                x = minHash;

                for (int i = 1; i < 8; i++)
                {
                    int hash = Transpose (i % 2 == 1 ? Reverse (x) : x, i);
                    if (hash < minHash)
                    {
                        transpose = i;
                        minHash = hash;
                    }
                }
                break;
        }
        return new KeyValuePair<int, int> (minHash, transpose);
    }

    int Transpose(int x, int p)
    {
        // Rotates left by p bits within a byte, so Transpose(0x81, 1) is 0x03. x must stay within
        // 0 to 255.
        return ((x << p) & 0xff) | (x >> (8 - p));
    }

    int Reverse(int x)
    {
        // Reverses the 8 bits of a byte using a multiply, a mask and a modulus of 1023; for
        // example, 0x01 becomes 0x80.
        return (int)(((long)x * 0x0202020202 & 0x010884422010) % 1023);
    }


    int FillAndMask(int x)
    {
        // Rotates by 2 bits up to four times until the 0xaa bits form a known pattern, then
        // adjusts the other bits and rotates back by the remaining (4 - i) * 2 bits, which
        // restores the original orientation. For 0x08: 0x20, 0x80, then 0x02 matches, and rotating
        // back by 2 returns 0x08. For 0x0b, the pattern 0x0a matches at once, bit 2 is set, and
        // bits above 4 are cleared, which gives 0x0f.
        for (int i = 0; i < 4; i++)
        {
            int transpose = (4 - i) * 2;


            switch(x & 0xaa)
            {
                case 0x02:
                    return Transpose (x & 0b111, transpose);
                case 0xa:
                    return Transpose ((x | 0b0100) & 0b11111, transpose);
                case 0x2a:
                    return Transpose ((x | 0b010100) & 0b1111111, transpose);
                case 0xaa:
                    return Transpose (x | 0b01010101, transpose);
                case 0x00:
                case 0x22:
                case 0x88:
                    return Transpose (x, transpose);
                default:
                    x = Transpose (x, 2);
                    break;
            }
        }
        return Transpose (x, 2);
    }

}
