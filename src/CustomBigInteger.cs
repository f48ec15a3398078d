/*
 * Adds, subtracts and parses large integers held as 70 little-endian 32-bit words with a live word
 * count, the top bit of word 69 serving as the sign. Doubles are converted by formatting them
 * invariantly, trimming the text to its integer digits and handing that to the same decimal parser
 * the string constructors reach. Pluses and Minus change this object in place and take strings or
 * doubles by converting them first.
 */
using System;
using System.Globalization;
using System.Text;

public class CustomBigInteger : BigInteger2
{
    public CustomBigInteger() : base() { }
    public CustomBigInteger(long value) : base(value) { }
    public CustomBigInteger(ulong value) : base(value) { }
    public CustomBigInteger(CustomBigInteger value) : base(value) { }
    public CustomBigInteger(string value, int radix) : base(value, radix) { }
    public CustomBigInteger(string value) : base(value, 10) { }
    /// <summary>
    /// The base default constructor runs first, then SetDouble replaces its words.
    /// </summary>
    public CustomBigInteger(double value) => SetDouble(value);

    public static implicit operator CustomBigInteger(double value) => new CustomBigInteger(value);

    public void Pluses(string value) => this.Pluses(new CustomBigInteger(value));

    public void Pluses(double value) => this.Pluses(new CustomBigInteger(value));

    /// <summary>
    /// Works on the longer of the two word counts, adding word by word and carrying bit 32 upward.
    /// </summary>
    public void Pluses(BigInteger2 big)
    {
        dataLength = dataLength > big.dataLength ? dataLength : big.dataLength;
        long result = 0;
        for (int i = 0; i < dataLength; i++)
        {
            long s = (long)data[i] + (long)big.getData[i] + result;
            // The carry is 0 or 1, since two words plus a carry fit in 33 bits.
            result = s >> 32;
            data[i] = (uint)(s & 0xFFFFFFFF);
        }

        // At the full 70 words there is no slot above, so the carry is dropped.
        if (result != 0 && dataLength < 70)
        {
            data[dataLength] = (uint)result;
            dataLength++;
        }

        // Zero top words are trimmed, but at least one word always stays.
        while (dataLength > 1 && data[dataLength - 1] == 0)
            dataLength--;

        int lastPos = 69;
        if ((data[lastPos] & 0x80000000) == (big.getData[lastPos] & 0x80000000) &&
            (data[lastPos] & 0x80000000) != (data[lastPos] & 0x80000000))
            throw new ArithmeticException();
    }

    public void Minus(string value) => this.Minus(new CustomBigInteger(value));

    public void Minus(double value) => this.Minus(new CustomBigInteger(value));

    public void Minus(BigInteger2 big)
    {
        dataLength = dataLength > big.dataLength ? dataLength : big.dataLength;
        long result = 0;
        for (int i = 0; i < dataLength; i++)
        {
            // Subtracts word by word; a negative sum means the next word owes a borrow of 1.
            long s = (long)data[i] - (long)big.getData[i] - result;
            data[i] = (uint)(s & 0xFFFFFFFF);

            if (s < 0)
                result = 1;
            else
                result = 0;
        }

        // A borrow out of the top word means the result is negative, so every unused word is set
        // to all ones to extend the two's-complement sign through word 69.
        if (result != 0)
        {
            for (int i = dataLength; i < 70; i++)
                data[i] = 0xFFFFFFFF;
            dataLength = 70;
        }

        while (dataLength > 1 && data[dataLength - 1] == 0)
            dataLength--;

        int lastPos = 69;
        if ((data[lastPos] & 0x80000000) != (big.getData[lastPos] & 0x80000000) &&
            (data[lastPos] & 0x80000000) != (data[lastPos] & 0x80000000))
            throw new ArithmeticException();
    }

    public void SetDouble(double value)
    {
        // A large double such as 1.5E+20 has pos0 3 and offset 1, so exp becomes 20 - 2 + 1 = 19
        // and "15" gets 19 zeros; a negative exponent instead truncates the digits, so 1.5E-05
        // becomes "0".
        var str = value.ToString(CultureInfo.InvariantCulture);
        int pos0 = str.LastIndexOf('E');

        if (pos0 == -1)
        {
            int dot = str.IndexOf('.');
            var whole = dot == -1 ? str : str.Substring(0, dot);
            SetData(whole == "-0" ? "0" : whole, 10);
        }
        else
        {
            int exp = int.Parse(str.Substring(pos0 + 1), CultureInfo.InvariantCulture);
            var tmp = str.Substring(0, pos0).Replace(".", string.Empty);

            var sb = new StringBuilder(tmp);
            int offset = str.IndexOf('.') >= 0 ? str.LastIndexOf('.') : pos0 - 1;
            exp -= pos0 - offset;
            exp++;
            if (exp < 0)
                sb.Length = Math.Max(0, sb.Length + exp);
            while (exp-- > 0)
                sb.Append("0");

            var digits = sb.ToString();
            // Truncating a negative like "-15" can leave just "-", which is also mapped to zero.
            SetData(digits.Length == 0 || digits == "-" ? "0" : digits, 10);
        }
    }

    private void SetData(string value, int radix)
    {
        BigInteger2 multiplier = new BigInteger2(1);
        BigInteger2 result = new BigInteger2();

        value = value.ToUpper().Trim();
        int limit = 0;

        if (value[0] == '-')
            limit = 1;

        // Digits are read from least significant, each multiplied by a running power of the radix;
        // for a negative string each digit is negated so the sum builds up negative.
        for (int i = value.Length - 1; i >= limit; i--)
        {
            int posVal = value[i];

            if (posVal >= '0' && posVal <= '9')
                posVal -= '0';
            else if (posVal >= 'A' && posVal <= 'Z')
                posVal = (posVal - 'A') + 10;
            else
                posVal = 9999999;


            if (posVal >= radix)
                throw new ArithmeticException("Invalid string in constructor.");
            else
            {
                if (value[0] == '-')
                    posVal = -posVal;

                result += multiplier * (BigInteger2)posVal;

                // The power is not raised past the last digit, avoiding an extra multiplication.
                if (((i - 1) >= limit))
                    multiplier *= (BigInteger2)radix;
            }
        }

        // The sign of the sum must match the text, or the value did not fit in 70 words.
        if (value[0] == '-')
        {
            if ((result.getData[69] & 0x80000000) == 0)
                throw new ArithmeticException("Negative underflow in constructor.");
        }
        else
        {
            if ((result.getData[69] & 0x80000000) != 0)
                throw new ArithmeticException("Positive overflow in constructor.");
        }

        data = new uint[70];

        for (int i = 0; i < result.dataLength; i++)
            data[i] = result.getData[i];

        dataLength = result.dataLength;
    }

    /// <summary>
    /// Parses the text this object's ToString produces, so its precision is limited to a double's.
    /// </summary>
    public double DoubleValue() => double.Parse(this.ToString());
}
