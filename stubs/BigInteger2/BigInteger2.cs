// Stand-in for BigInteger2, the vendored big-integer class that src/CustomBigInteger.cs extends: a signed integer
// held in 70 little-endian 32-bit words in two's complement (the sign is bit 31 of word 69). dataLength counts the
// words in use (the highest non-zero word + 1, at least 1, so 70 for any negative value); words above it are zero.
using System;
using System.Text;

public class BigInteger2
{
    protected const int maxLength = 70;

    protected uint[] data;
    public int dataLength;

    public uint[] getData { get { return data; } }

    public BigInteger2()
    {
        data = new uint[maxLength];
        dataLength = 1;
    }

    public BigInteger2(long value) : this()
    {
        data[0] = (uint)value;
        data[1] = (uint)(value >> 32);
        for (int i = 2; i < maxLength; i++) data[i] = value < 0 ? 0xFFFFFFFF : 0;
        Trim();
    }

    public BigInteger2(ulong value) : this()
    {
        data[0] = (uint)value;
        data[1] = (uint)(value >> 32);
        Trim();
    }

    public BigInteger2(BigInteger2 value) : this()
    {
        Array.Copy(value.data, data, maxLength);
        dataLength = value.dataLength;
    }

    /// <summary>Digits 0-9 and letters (either case) up to the radix, with an optional leading '-'.</summary>
    public BigInteger2(string value, int radix) : this()
    {
        value = value.Trim().ToUpperInvariant();
        bool negative = value.StartsWith("-");
        int start = negative ? 1 : 0;
        if (value.Length <= start) throw new ArithmeticException("Invalid string in constructor.");
        for (int i = start; i < value.Length; i++)
        {
            char c = value[i];
            int digit = c >= '0' && c <= '9' ? c - '0' : c >= 'A' && c <= 'Z' ? c - 'A' + 10 : int.MaxValue;
            if (digit >= radix) throw new ArithmeticException("Invalid string in constructor.");
            // data = data * radix + digit on the magnitude.
            ulong carry = (ulong)digit;
            for (int w = 0; w < maxLength; w++)
            {
                ulong v = (ulong)data[w] * (ulong)radix + carry;
                data[w] = (uint)v;
                carry = v >> 32;
            }
            if (carry != 0 || IsNegative) throw new ArithmeticException("Positive overflow in constructor.");
        }
        if (negative) Negate();
        Trim();
    }

    // Written as an explicit cast in CustomBigInteger; an implicit one would make CustomBigInteger.Pluses(int)
    // ambiguous between Pluses(double) and Pluses(BigInteger2).
    public static explicit operator BigInteger2(long value) { return new BigInteger2(value); }

    public static BigInteger2 operator +(BigInteger2 a, BigInteger2 b)
    {
        var r = new BigInteger2();
        ulong carry = 0;
        for (int i = 0; i < maxLength; i++)
        {
            ulong s = (ulong)a.data[i] + b.data[i] + carry;
            r.data[i] = (uint)s;
            carry = s >> 32;
        }
        if (a.IsNegative == b.IsNegative && r.IsNegative != a.IsNegative) throw new ArithmeticException("Addition overflow.");
        r.Trim();
        return r;
    }

    public static BigInteger2 operator *(BigInteger2 a, BigInteger2 b)
    {
        uint[] x = a.Magnitude(), y = b.Magnitude();
        var product = new ulong[maxLength * 2 + 1];
        for (int i = 0; i < maxLength; i++)
        {
            if (x[i] == 0) continue;
            ulong carry = 0;
            for (int j = 0; j < maxLength; j++)
            {
                ulong v = (ulong)x[i] * y[j] + (uint)product[i + j] + carry;
                product[i + j] = (uint)v;
                carry = v >> 32;
            }
            product[i + maxLength] = carry;
        }
        var r = new BigInteger2();
        for (int i = 0; i < maxLength; i++) r.data[i] = (uint)product[i];
        for (int i = maxLength; i < product.Length; i++)
            if (product[i] != 0) throw new ArithmeticException("Multiplication overflow.");
        if (r.IsNegative) throw new ArithmeticException("Multiplication overflow.");
        if (a.IsNegative != b.IsNegative) r.Negate();
        r.Trim();
        return r;
    }

    public static bool operator <(BigInteger2 a, BigInteger2 b) { return Compare(a, b) < 0; }
    public static bool operator >(BigInteger2 a, BigInteger2 b) { return Compare(a, b) > 0; }
    // For comparisons with a number (moneys[i] < 0), which the explicit conversion above does not allow.
    public static bool operator <(BigInteger2 a, long b) { return Compare(a, new BigInteger2(b)) < 0; }
    public static bool operator >(BigInteger2 a, long b) { return Compare(a, new BigInteger2(b)) > 0; }

    /// <summary>Base 10, with a leading '-' for negative values.</summary>
    public override string ToString()
    {
        uint[] mag = Magnitude();
        var sb = new StringBuilder();
        int top = maxLength - 1;
        while (true)
        {
            while (top > 0 && mag[top] == 0) top--;
            if (top == 0 && mag[0] < 1000000000) { sb.Insert(0, mag[0]); break; }
            // mag /= 10^9; the remainder gives the next nine digits.
            ulong rem = 0;
            for (int i = top; i >= 0; i--)
            {
                ulong cur = (rem << 32) | mag[i];
                mag[i] = (uint)(cur / 1000000000);
                rem = cur % 1000000000;
            }
            sb.Insert(0, rem.ToString("D9"));
        }
        if (IsNegative) sb.Insert(0, '-');
        return sb.ToString();
    }

    bool IsNegative { get { return (data[maxLength - 1] & 0x80000000) != 0; } }

    static int Compare(BigInteger2 a, BigInteger2 b)
    {
        if (a.IsNegative != b.IsNegative) return a.IsNegative ? -1 : 1;
        for (int i = maxLength - 1; i >= 0; i--)
            if (a.data[i] != b.data[i]) return a.data[i] < b.data[i] ? -1 : 1;
        return 0;
    }

    void Negate()
    {
        ulong carry = 1;
        for (int i = 0; i < maxLength; i++)
        {
            ulong v = (ulong)(~data[i]) + carry;
            data[i] = (uint)v;
            carry = v >> 32;
        }
    }

    uint[] Magnitude()
    {
        var copy = new BigInteger2(this);
        if (copy.IsNegative) copy.Negate();
        return copy.data;
    }

    void Trim()
    {
        dataLength = maxLength;
        while (dataLength > 1 && data[dataLength - 1] == 0) dataLength--;
    }
}
