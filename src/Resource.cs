/*
 * Each property builds a new Bitmap from the embedded resource found through Resource's namespace,
 * so every get returns a separate instance that the caller owns and should dispose.
 */
using System.Drawing;

namespace ExtBrowser
{
    /// <summary>
    /// The tree's icons, embedded from Resources\*.png (blank 16x16 placeholder art).
    /// </summary>
    internal static class Resource
    {
        public static Bitmap Event
        {
            // The manifest name is the type's namespace plus this string.
            get { return new Bitmap(typeof(Resource), "Resources.Event.png"); }
        }

        public static Bitmap Library
        {
            get { return new Bitmap(typeof(Resource), "Resources.Library.png"); }
        }

        public static Bitmap Method
        {
            get { return new Bitmap(typeof(Resource), "Resources.Method.png"); }
        }

        public static Bitmap Object
        {
            get { return new Bitmap(typeof(Resource), "Resources.Object.png"); }
        }

        public static Bitmap Property
        {
            get { return new Bitmap(typeof(Resource), "Resources.Property.png"); }
        }
    }
}
