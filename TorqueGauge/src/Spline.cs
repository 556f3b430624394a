/// <summary>
/// The natural cubic spline through the points (x[i], y[i]), x ascending: the gauge maps the
/// simulator's values to its scale with it.
/// </summary>
public static class Spline
{
    /// <summary>The second derivatives of the spline at each point, 0 at both ends.</summary>
    public static double[] initializeSpline(double[] x, double[] y)
    {
        int n = x.Length;
        double[] y2 = new double[n];
        double[] u = new double[n];

        for (int i = 1; i < n - 1; i++)
        {
            double sig = (x[i] - x[i - 1]) / (x[i + 1] - x[i - 1]);
            double p = sig * y2[i - 1] + 2.0;
            y2[i] = (sig - 1.0) / p;
            u[i] = (y[i + 1] - y[i]) / (x[i + 1] - x[i]) - (y[i] - y[i - 1]) / (x[i] - x[i - 1]);
            u[i] = (6.0 * u[i] / (x[i + 1] - x[i - 1]) - sig * u[i - 1]) / p;
        }

        for (int k = n - 2; k >= 0; k--)
        {
            y2[k] = y2[k] * y2[k + 1] + u[k];
        }
        return y2;
    }

    /// <summary>The spline's value at v; beyond the table the end pieces go on.</summary>
    public static double getNewSpline(double[] x, double[] y, double[] y2, double v)
    {
        int lo = 0;
        int hi = x.Length - 1;
        while (hi - lo > 1)
        {
            int mid = (hi + lo) / 2;
            if (x[mid] > v)
                hi = mid;
            else
                lo = mid;
        }

        double h = x[hi] - x[lo];
        double a = (x[hi] - v) / h;
        double b = (v - x[lo]) / h;
        return a * y[lo] + b * y[hi] + ((a * a * a - a) * y2[lo] + (b * b * b - b) * y2[hi]) * (h * h) / 6.0;
    }
}
