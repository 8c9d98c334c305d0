namespace AlvoLin.Utils
{
    using System;
    using System.Runtime.InteropServices;

    /// <summary>
    /// The image helper.
    /// </summary>
    internal class ImageHelper
    {
        private static readonly uint[] mask_pixels = { 0x80, 0x40, 0x20, 0x10, 0x08, 0x04, 0x02, 0x01, 0x8000, 0x4000, 0x2000, 0x1000, 0x800, 0x400, 0x200, 0x100 };

        /// <summary>
        /// Make an int with Rgb byte values.
        /// </summary>
        /// <param name="r">The r component.</param>
        /// <param name="g">The g component.</param>
        /// <param name="b">The b component.</param>
        /// <returns>The int with Rgb value.</returns>
        public static int RGB(byte r, byte g, byte b)
        {
            // Red goes in the low byte, green in the next and blue in bits 16-23, the Win32
            // COLORREF layout. RGB(0x12, 0x34, 0x56) gives 0x563412.
            return ((b << 8 | g) << 8 | r);
        }

        /// <summary>
        ///  Make an int with Rgb int values.
        /// </summary>
        /// <param name="r">The r component.</param>
        /// <param name="g">The g component.</param>
        /// <param name="b">The b component.</param>
        /// <returns>The int with Rgb value.</returns>
        public static int RGB(int r, int g, int b)
        {
            // Masking keeps the low 8 bits, so 300 becomes 44 instead of failing on the byte cast.
            return RGB((byte)(r & 0xff), (byte)(g & 0xff), (byte)(0xff & b));
        }

        /// <summary>
        ///  Make an int Argb, using byte values.
        /// </summary>
        /// <param name="a">The alfa value.</param>
        /// <param name="r">The r value</param>
        /// <param name="g">The g value.</param>
        /// <param name="b">The b value.</param>
        /// <returns>The int argb value.</returns>
        public static int ARGB(byte a, byte r, byte g, byte b)
        {
            // Alpha goes in the top byte above blue, green and red. This is not the order of
            // Color.ToArgb. ARGB(0xFF, 0x12, 0x34, 0x56) gives 0xFF563412, which is negative as an
            // int whenever alpha is 0x80 or more.
            return ((a << 8 | b) << 8 | g) << 8 | r;
        }

        /// <summary>
        /// Make an int Argb, using int values.
        /// </summary>
        /// <param name="a">The alfa value.</param>
        /// <param name="r">The r value</param>
        /// <param name="g">The g value.</param>
        /// <param name="b">The b value.</param>
        /// <returns>The int argb value.</returns>
        public static int ARGB(int a, int r, int g, int b)
        {
            return ARGB((byte)(a & 0xff), (byte)(0xff & r), (byte)(0xff & g), (byte)(0xff & b));
        }

        /// <summary>
        /// Create an int from a .net color, using argb values.
        /// </summary>
        /// <param name="color">The .net specified color.</param>
        /// <returns>The int value.</returns>
        public static int ARGB(System.Drawing.Color color)
        {
            return ARGB(color.A, color.R, color.G, color.B);
        }

        /// <summary>
        ///  Create an int from a .net color, using rgb values.
        /// </summary>
        /// <param name="color">The .net specified color.</param>
        /// <returns>The int value.</returns>
        public static int RGB(System.Drawing.Color color)
        {
            // Alpha is dropped, so the result always has 0 in the top byte.
            return RGB(color.R, color.G, color.B);
        }

        /// <summary>
        ///  Get the r byte value from an int.
        /// </summary>
        /// <param name="rgb">The int value.</param>
        /// <returns>The r byte value.</returns>
        public static byte GetRValue(int rgb)
        {
            // Extract a byte from int, with a mask
            return (byte)(rgb & 0xFF);
        }

        /// <summary>
        ///  Get the g byte value from an int.
        /// </summary>
        /// <param name="rgb">The int value.</param>
        /// <returns>The g byte value.</returns>
        public static byte GetGValue(int rgb)
        {
            // The shift binds tighter than the mask, so this is (rgb >> 8) & 0xff.
            return (byte)(rgb >> 8 & 0xff);
        }

        /// <summary>
        ///  Get the b byte value from an int.
        /// </summary>
        /// <param name="rgb">The int value.</param>
        /// <returns>The b byte value.</returns>
        public static byte GetBValue(int rgb)
        {
            return (byte)((rgb >> 16) & 0xff);
        }

        /// <summary>
        ///  Create a color from an int value specifing Rgb components.
        /// </summary>
        /// <param name="rgb">The rbg int value</param>
        /// <returns>A .Net color based on the int value.</returns>
        public static System.Drawing.Color ColorFromRGB(int rgb)
        {
            // This is the inverse of RGB: 0x563412 yields R 0x12, G 0x34, B 0x56. The
            // three-argument FromArgb sets alpha to 255, and the top byte of rgb is ignored.
            return System.Drawing.Color.FromArgb(GetRValue(rgb), GetGValue(rgb), GetBValue(rgb));
        }

        /// <summary>
        ///  Create an IPictureDisp object from an Icon/Bitmap handle.
        /// </summary>
        /// <param name="hBitmap">The HBitmap value.</param>
        /// <returns>The IPictureDisp object.</returns>
        internal static stdole.IPictureDisp GetIPictureDispFromHandle(IntPtr hBitmap)
        {
            object result = null;
            System.Guid iidIDispatch = new Guid("00020400-0000-0000-C000-000000000046");
            Win32APILibrary.PICTDESC picDesc = new Win32APILibrary.PICTDESC(hBitmap);
            // The third argument 1 is the OLE fOwn flag, so the picture object takes over the
            // handle and destroys it when the picture is released. The caller must not free it as
            // well.
            Win32APILibrary.OleCreatePictureIndirect(ref picDesc, ref iidIDispatch, 1, ref result);
            // If result does not end up as an IPictureDisp, the cast yields null.
            return result as stdole.IPictureDisp;
        }

        /// <summary>
        ///  Load a bitmap from a ddl, using a handle and image index.
        /// </summary>
        /// <param name="libHandle">The module handle.</param>
        /// <param name="imageIndex">The image index.</param>
        /// <returns>The int value(the exception is zero), if is the hbitmap.</returns>
        internal static int LoadBitmapFromLibrary(int libHandle, int imageIndex)
        {
            int result = 0;
            // An index of zero or below never reaches LoadBitmap and returns 0, the same value
            // Win32 LoadBitmap gives when it fails.
            if (imageIndex > 0)
            {
                result = Win32APILibrary.LoadBitmap(libHandle, imageIndex);
            }
            return result;
        }
    }
}
