// Stand-in for Android.Graphics and Android.Graphics.Drawables: colours as ARGB values, typefaces and bitmaps
// as plain records, drawables that carry the resource id or colour they were made from. Nothing is drawn.
using System;
using System.Globalization;
using Android.Content.Res;

namespace Android.Graphics
{
    public struct Color : IEquatable<Color>
    {
        private readonly int _argb;

        public Color(int argb)
        {
            _argb = argb;
        }

        public Color(int r, int g, int b) : this(r, g, b, 255)
        {
        }

        public Color(int r, int g, int b, int a)
        {
            _argb = ((a & 0xFF) << 24) | ((r & 0xFF) << 16) | ((g & 0xFF) << 8) | (b & 0xFF);
        }

        public byte A => (byte)((_argb >> 24) & 0xFF);
        public byte R => (byte)((_argb >> 16) & 0xFF);
        public byte G => (byte)((_argb >> 8) & 0xFF);
        public byte B => (byte)(_argb & 0xFF);

        public int ToArgb() => _argb;

        public static Color Black => new Color(unchecked((int)0xFF000000));
        public static Color Gray => new Color(unchecked((int)0xFF808080));
        public static Color LightBlue => new Color(unchecked((int)0xFFADD8E6));
        public static Color LightGray => new Color(unchecked((int)0xFFD3D3D3));
        public static Color Red => new Color(unchecked((int)0xFFFF0000));
        public static Color Transparent => new Color(0);
        public static Color White => new Color(unchecked((int)0xFFFFFFFF));

        public static Color Rgb(int red, int green, int blue) => new Color(red, green, blue);

        public static Color Argb(int alpha, int red, int green, int blue) => new Color(red, green, blue, alpha);

        /// <summary>Parses "#RRGGBB" or "#AARRGGBB".</summary>
        public static Color ParseColor(string colorString)
        {
            // Only hex forms parse. Names such as "red", which Android accepts, fail here, and a
            // bad hex digit throws FormatException from uint.Parse rather than
            // IllegalArgumentException.
            if (string.IsNullOrEmpty(colorString) || colorString[0] != '#' || (colorString.Length != 7 && colorString.Length != 9))
                throw new Java.Lang.IllegalArgumentException("Unknown color");
            var value = uint.Parse(colorString.Substring(1), NumberStyles.HexNumber, CultureInfo.InvariantCulture);
            if (colorString.Length == 7)
                value |= 0xFF000000;
            return new Color(unchecked((int)value));
        }

        public bool Equals(Color other) => _argb == other._argb;

        public override bool Equals(object obj) => obj is Color other && Equals(other);

        public override int GetHashCode() => _argb;

        public static bool operator ==(Color left, Color right) => left.Equals(right);

        public static bool operator !=(Color left, Color right) => !left.Equals(right);

        public override string ToString() => "#" + _argb.ToString("X8", CultureInfo.InvariantCulture);
    }

    public enum TypefaceStyle
    {
        Normal = 0,
        Bold = 1,
        Italic = 2,
        BoldItalic = 3,
    }

    public class Typeface : Java.Lang.Object
    {
        private Typeface(string name, TypefaceStyle style)
        {
            Name = name;
            Style = style;
        }

        public static Typeface Default { get; } = new Typeface("sans-serif", TypefaceStyle.Normal);

        public static Typeface Serif { get; } = new Typeface("serif", TypefaceStyle.Normal);

        public TypefaceStyle Style { get; }

        /// <summary>Stand-in only: the family or asset path it came from.</summary>
        public string Name { get; }

        /// <summary>Fails, as on a device, when the font asset is missing.</summary>
        public static Typeface CreateFromAsset(AssetManager mgr, string path)
        {
            // The asset is only opened and closed and is never read as a font, so any file that
            // opens gives a Typeface, with its path as Name.
            using (mgr.Open(path))
            {
            }
            return new Typeface(path, TypefaceStyle.Normal);
        }
    }

    public enum Format
    {
        Opaque = -1,
        Transparent = -2,
        Translucent = -3,
    }

    public class Bitmap : Java.Lang.Object
    {
        internal Bitmap()
        {
        }

        /// <summary>Stand-in only: the bytes it was decoded from (none when it came from a resource).</summary>
        public byte[] Bytes { get; internal set; }

        /// <summary>Stand-in only: the resource it was decoded from (0 when it came from bytes).</summary>
        public int ResourceId { get; internal set; }
    }

    public static class BitmapFactory
    {
        public static Bitmap DecodeByteArray(byte[] data, int offset, int length)
        {
            // Nothing is decoded, so any bytes give a Bitmap, where Android returns null for data
            // that is not an image.
            var bytes = new byte[length];
            Array.Copy(data, offset, bytes, 0, length);
            return new Bitmap { Bytes = bytes };
        }

        /// <summary>
        /// The resources and opts are ignored, so InJustDecodeBounds still returns a Bitmap, where
        /// Android returns null.
        /// </summary>
        public static Bitmap DecodeResource(Resources res, int id, Options opts) => new Bitmap { ResourceId = id };

        public class Options : Java.Lang.Object
        {
            public bool InJustDecodeBounds { get; set; }

            public int InSampleSize { get; set; }
        }
    }

    public class Paint : Java.Lang.Object
    {
        public Color Color { get; set; }
    }
}

namespace Android.Graphics.Drawables
{
    public class Drawable : Java.Lang.Object
    {
        /// <summary>Stand-in only: the resource id it was loaded from (0 for a colour or a bitmap).</summary>
        public int ResourceId { get; internal set; }
    }

    public class ColorDrawable : Drawable
    {
        public ColorDrawable(Color color)
        {
            Color = color;
        }

        public Color Color { get; set; }
    }

    public class BitmapDrawable : Drawable
    {
        public BitmapDrawable(Bitmap bitmap)
        {
            Bitmap = bitmap;
        }

        public Bitmap Bitmap { get; }
    }
}
