/*
 * Holds one color swatch: a page label, a display name, three color-space coordinates (X and Y for
 * the red-green and yellow-blue axes, Z for luminosity), value, chroma, an index, and an RGB
 * color. The red, green and blue bytes are not stored separately. They are packed into a single
 * private integer, and the R, G and B properties pack and unpack through the static helpers below.
 */
using System;

namespace ColorPickerLib
{
	public class ColorInfo
	{
        public string Page { get; set; }
        public string Name { get; set; }
		public double X { get; set; }
		public double Y { get; set; }
		public double Z { get; set; }
        public int Value { get; set; }
        public int Chroma { get; set; }
        /// <summary>
        /// Packed as 0xRRGGBB. The R, G and B properties are the only way this value is read or
        /// written.
        /// </summary>
        int RGB { get; set; }
        public int Index { get; set; }

        public byte R { 
            get { return ColorInfo.PackedToRGB_R(RGB); }
            // Each setter repacks all three channels, reading the other two from their current
            // packed values. Setting R, then G, then B on a fresh object therefore builds up the
            // full color.
            set { RGB = ColorInfo.PackedRGB(value, G, B); } }
        public byte G { 
            get { return ColorInfo.PackedToRGB_G(RGB); }
            set { RGB = ColorInfo.PackedRGB(R, value, B); } }
        public byte B { 
            get { return ColorInfo.PackedToRGB_B(RGB); }
            set { RGB = ColorInfo.PackedRGB(R, G, value); } }

		public ColorInfo()
		{}
        // note that origCode is e.g. '10BK 3/2' format
		public ColorInfo(int index, string origCode, int value, int chroma, double L, double A, double B, byte red, byte green, byte blue)
		{
            Index = index;
            // Splitting "10BK 3/2" gives Page "10BK". A code with no space gives back the whole
            // code as Page.
            var stveParts = origCode.Split(new []{' '});
            Page = stveParts[0];
            Name = origCode;
			X = A;  // amount of red-green
			Y = B;  // amount of yellow-blue
			Z = L;	// luminosity
			Value = value;
			Chroma = chroma;
            R = red;
            G = green;
            // "this." is required because the double parameter named B hides the byte property
            // here.
            this.B = blue;
		}
		
		/// <summary>
		/// Index is not assigned by this overload or the next one, so it stays 0.
		/// </summary>
		public ColorInfo(string page, string name, double x, double y, double z, byte red, byte green, byte blue)
		{
            Page = page;
            Name = name;
			X = x;  // amount of red-green
			Y = y;  // amount of yellow-blue
			Z = z;	// luminosity
            R = red;
            G = green;
            B = blue;
            Value = 0;
            Chroma = 0;
		}
		
        public ColorInfo(string page, double x, double y, double z, byte r, byte g, byte b)
		{
            Page = page;
            Name = "";
            X = x;  // amount of red-green
            Y = y;  // amount of yellow-blue
            Z = z;  // luminosity
            R = r;
            G = g;
            B = b;
            Value = 0;
            Chroma = 0;
        }

        public static int PackedRGB(byte r, byte g, byte b)
        {
            // For r=255, g=128, b=0 the shifts give 0xFF0000 | 0x8000 | 0x00 = 0xFF8000.
            int rgb = r << 16;
            rgb |= g << 8;
            rgb |= b;
            return rgb;
        }
        
        static void PackedToRGB(int packRGB, out byte r, out byte g, out byte b)
        {
            // Each channel is masked out before it is shifted down, so bits above 0xFFFFFF never
            // reach the byte.
            int i = (packRGB & 0xff0000) >> 16;
            r = (byte)i;
            i = (packRGB & 0xff00) >> 8;
            g = (byte)i;
            i = (packRGB & 0xff);
            b = (byte)i;
        }
        static byte PackedToRGB_R(int packRGB)
        {
            int i = (packRGB & 0xff0000) >> 16;
            return (byte)i;
        }
        static byte PackedToRGB_G(int packRGB)
        {
            int i = (packRGB & 0xff00) >> 8;
            return (byte)i;
        }
        static byte PackedToRGB_B(int packRGB)
        {
            int i = (packRGB & 0xff);
            return (byte)i;
        }

        public override string ToString()
        {
            return this.Name;
        }
	}
}
