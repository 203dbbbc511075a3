// Stand-in for Universal.WindowTools of the outside Universal library, which can't be had here.
using System.Globalization;
using System.Windows;

namespace Universal;

public static class WindowTools
{
    /// <summary>
    /// The window's place and size as "left;top;width;height".
    /// </summary>
    public static string SaveLocation(Window window) =>
        string.Join(";", new[] { window.Left, window.Top, window.Width, window.Height }.Select(v => v.ToString(CultureInfo.InvariantCulture)));

    /// <summary>
    /// Puts a place saved by <see cref="SaveLocation"/> back, only where it lies on the screen.
    /// </summary>
    public static void RestoreLocationWithinScreen(Window window, string location)
    {
        double[] v = (location ?? "").Split(';')
            .Select(p => double.TryParse(p, NumberStyles.Float, CultureInfo.InvariantCulture, out double d) ? d : double.NaN).ToArray();
        if (v.Length != 4 || v.Any(double.IsNaN))
            return;
        Rect screen = new Rect(SystemParameters.VirtualScreenLeft, SystemParameters.VirtualScreenTop,
                               SystemParameters.VirtualScreenWidth, SystemParameters.VirtualScreenHeight);
        if (screen.Contains(new Rect(v[0], v[1], v[2], v[3])))
        {
            window.Left = v[0];
            window.Top = v[1];
            window.Width = v[2];
            window.Height = v[3];
        }
    }
}
