/// <summary>
/// Math helpers on double for the big stat and gold values.
/// </summary>
public static class GMath
{
    public static int Max(int a, int b)
    {
        return a > b ? a : b;
    }

    public static double Max(double a, double b)
    {
        return a > b ? a : b;
    }

    public static double Pow(double x, double y)
    {
        return System.Math.Pow(x, y);
    }
}
