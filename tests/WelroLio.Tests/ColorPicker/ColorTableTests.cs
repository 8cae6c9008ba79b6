/*
 * Tests ColorTable's CSV readers: the wide layout through each of its three Lab column sets, and
 * the Munsell layout that stops at a non-numeric value. It also covers ReadColorTable on missing,
 * empty and header-only files, and the built-in tables. Each test instance gets its own temporary
 * file, which GetTempFileName creates empty and Dispose deletes.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using ColorPickerLib;
using Xunit;

namespace WelroLio.Tests.ColorPicker
{
    public class ColorTableTests : IDisposable
    {
        readonly string _file = Path.GetTempFileName();

        public void Dispose()
        {
            File.Delete(_file);
        }

        /// <summary>A row of the wide export: 40 columns, page in 0, name in 3, three Lab sets, sRGB in 37-39.</summary>
        static string WideRow(string page, string name, double[] lab1, double[] lab2, double[] lab3, int r, int g, int b)
        {
            // Every cell not set below stays "0". The three Lab sets start at columns 4, 14 and
            // 24.
            var cells = Enumerable.Repeat("0", 40).ToArray();
            cells[0] = page;
            cells[3] = name;
            Array.ConvertAll(lab1, v => v.ToString()).CopyTo(cells, 4);
            Array.ConvertAll(lab2, v => v.ToString()).CopyTo(cells, 14);
            Array.ConvertAll(lab3, v => v.ToString()).CopyTo(cells, 24);
            cells[37] = r.ToString();
            cells[38] = g.ToString();
            cells[39] = b.ToString();
            return string.Join(",", cells);
        }

        [Fact]
        public void GetTableFromFileReadsEachLabColumnSetOfTheWideLayout()
        {
            File.WriteAllLines(_file, new[]
            {
                string.Join(",", ColorTable.FieldNames),
                WideRow("Reds", "Red 1", new[] { 42.1, 53.38, 28.19 }, new[] { 41.0, 55.0, 26.0 }, new[] { 40.0, 57.0, 24.0 }, 175, 54, 60),
                WideRow("Blues", "Blue 1", new[] { 28.78, 14.18, -50.3 }, new[] { 29.0, 13.0, -51.0 }, new[] { 30.0, 12.0, -52.0 }, 56, 61, 150),
            });
            var table = new ColorTable();

            var layouts = new[] { ColorTable.FieldIndicesLab1, ColorTable.FieldIndicesLab2, ColorTable.FieldIndicesLab3 };
            var expectedRedLab = new[] { new[] { 42.1, 53.38, 28.19 }, new[] { 41.0, 55.0, 26.0 }, new[] { 40.0, 57.0, 24.0 } };
            // The same table reads the file once for each layout and still holds two colours, so
            // each read replaces the list. Lab comes back as Z, X, Y for L, a, b.
            for (int i = 0; i < layouts.Length; i++)
            {
                Assert.True(table.GetTableFromFile(_file, layouts[i]));
                Assert.Equal(2, table.ColorList.Count);
                ColorInfo red = table.ColorList[0];
                Assert.Equal("Reds", red.Page);
                Assert.Equal("Red 1", red.Name);
                Assert.Equal(expectedRedLab[i], new[] { red.Z, red.X, red.Y });
                Assert.Equal(new byte[] { 175, 54, 60 }, new[] { red.R, red.G, red.B });
            }
        }

        [Fact]
        public void GetMusellColorTableFromFileReadsTheMunsellLayoutAndStopsAtANonNumericValue()
        {
            // name, -, -, -, value, chroma, -, ..., sRGB in 11-13, L a b in 14-16
            File.WriteAllLines(_file, new[]
            {
                "Name,c1,c2,c3,Value,Chroma,c6,c7,c8,c9,c10,R,G,B,L,a,b",
                "5R 4/12,,,,4,12,,,,,,175,54,60,42.1,53.38,28.19",
                "5B 5/8,,,,5,8,,,,,,8,133,161,51.04,-28.63,-28.64",
                "Total,,,,n/a,0,,,,,,0,0,0,0,0,0",
                "N 5/0,,,,5,0,,,,,,122,122,121,50.87,-0.15,-0.27",
            });
            var table = new ColorTable();

            // The "Total" row has "n/a" as its value, so reading ends there and the "N 5/0" row
            // after it is never read, leaving two colours.
            Assert.True(table.GetMusellColorTableFromFile(_file));

            Assert.Equal(2, table.ColorList.Count);
            ColorInfo blue = table.ColorList[1];
            Assert.Equal("5B 5/8", blue.Name);
            Assert.Equal("5B", blue.Page);
            // Indices count rows from zero, and the page is the code before its space.
            Assert.Equal(1, blue.Index);
            Assert.Equal(5, blue.Value);
            Assert.Equal(8, blue.Chroma);
            Assert.Equal(new[] { 51.04, -28.63, -28.64 }, new[] { blue.Z, blue.X, blue.Y });
            Assert.Equal(new byte[] { 8, 133, 161 }, new[] { blue.R, blue.G, blue.B });
        }

        [Fact]
        public void ReadColorTableTellsAMissingOrEmptyFileFromAHeaderOnlyFile()
        {
            List<ColorInfo> colors;
            // A missing file and the empty temporary file both give false with a null list. A
            // header line alone gives true with an empty list.
            Assert.False(ColorTable.ReadColorTable(_file + ".missing", ColorTable.FieldIndicesLab1, out colors));
            Assert.Null(colors);

            Assert.False(ColorTable.ReadColorTable(_file, ColorTable.FieldIndicesLab1, out colors));
            Assert.Null(colors);

            File.WriteAllText(_file, "Page,a,b,ZENVIRA Color\n");
            Assert.True(ColorTable.ReadColorTable(_file, ColorTable.FieldIndicesLab1, out colors));
            Assert.Empty(colors);
        }

        [Fact]
        public void TheBuiltInTablesAreLoaded()
        {
            var table = new ColorTable();

            // The built-in tables give 24 colours over 4 pages. Every Munsell entry is named with
            // its page, a space and the rest of its code.
            Assert.Equal(24, table.ColorList.Count);
            Assert.Equal(4, table.ColorList.Select(c => c.Page).Distinct().Count());
            Assert.NotEmpty(ColorTable.MunsellColorTable);
            Assert.All(ColorTable.MunsellColorTable, c => Assert.StartsWith(c.Page + " ", c.Name));
        }
    }
}
