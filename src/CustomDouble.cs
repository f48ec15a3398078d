using System;
using System.Globalization;

/// <summary>
/// Short text for big numbers: below 1000 the number itself, then one decimal (truncated) with a unit suffix:
/// K, M, B, T, then aa, ab, ... az, ba, ... for each further factor of 1000 (1234567 gives "1.2M").
/// </summary>
public class CustomDouble
{
    static readonly string[] units = { "", "K", "M", "B", "T" };

    public double value;

    public CustomDouble()
    {
    }

    public CustomDouble(double v)
    {
        value = v;
    }

    public CustomDouble(string v)
    {
        double.TryParse(v, NumberStyles.Float, CultureInfo.InvariantCulture, out value);
    }

    public void Set(double v)
    {
        value = v;
    }

    public string toString
    {
        get
        {
            if (double.IsNaN(value) || double.IsInfinity(value))
                return value.ToString(CultureInfo.InvariantCulture);

            double abs = Math.Abs(value);
            if (abs < 1000)
                return value.ToString("0.##", CultureInfo.InvariantCulture);

            int tier = (int)Math.Floor(Math.Log10(abs) / 3);
            double shown = Math.Floor(abs / Math.Pow(1000, tier) * 10) / 10;
            // Rounding in Log10 can leave the value one tier short or long.
            if (shown >= 1000) { tier++; shown = Math.Floor(shown / 100) / 10; }
            else if (shown < 1) { tier--; shown = Math.Floor(abs / Math.Pow(1000, tier) * 10) / 10; }

            return (value < 0 ? "-" : "") + shown.ToString("0.0", CultureInfo.InvariantCulture) + Unit(tier);
        }
    }

    static string Unit(int tier)
    {
        if (tier < units.Length)
            return units[tier];

        int n = tier - units.Length;
        return ((char)('a' + n / 26)).ToString() + (char)('a' + n % 26);
    }
}
