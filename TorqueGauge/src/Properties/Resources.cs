using System.Drawing;

namespace Properties
{
    /// <summary>The context menu's icons: blank placeholders, as the art is missing.</summary>
    internal static class Resources
    {
        internal static Bitmap Color { get { return new Bitmap(16, 16); } }
        internal static Bitmap Lock { get { return new Bitmap(16, 16); } }
        internal static Bitmap Target { get { return new Bitmap(16, 16); } }
        internal static Bitmap Delete { get { return new Bitmap(16, 16); } }
    }
}
