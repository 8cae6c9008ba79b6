/*
 * Loads color swatch tables from comma-separated text files into lists of ColorInfo, and can write
 * such a list out as C# statements. A caller picks a column map: GetTableFromFile reads rows of
 * name, page, three coordinates and RGB bytes through one of the FieldIndicesLab arrays, while
 * GetMusellColorTableFromFile reads name, page number, index, RGB, value, chroma and hue. Both
 * store their result in the list exposed by ColorList, which GetPageNames walks in row order. The
 * first line of each file is read as a header and never becomes a row.
 */
using System;
using System.Windows;
using System.Windows.Controls;

using System.IO;
using System.Globalization;
using System.Collections.Generic;
using System.Windows.Media.Media3D;
namespace ColorPickerLib
{
  public partial class ColorTable
  {
    /// <summary>
    /// Number of logical fields per row in the Lab-style layout; it matches the length of
    /// FieldNames and of each FieldIndicesLab array.
    /// </summary>
    public const  int FIELDCOUNT = 8;
    List<ColorInfo> _colorList;

    public static string[] FieldNames = new string[]
    {
              
                "NAME",
                "PAGE",
                "L",    
                "a",  
                "b",
                "R",
                "G",
                "B",
    };
    /// <summary>
    /// Each array maps a logical field position (name, page, X, Y, Z, R, G, B) to a CSV column.
    /// With this one, X is taken from column 4, Y from column 2 and Z from column 3.
    /// </summary>
    public static int[] FieldIndicesLab1 = new int[]
    {
               0, 1, 4, 2, 3,5,6,7,
    };

    /// <summary>
    /// Same mapping for a wider layout: name from column 3, page from column 4, X from column 2, Y
    /// and Z from columns 5 and 6, and RGB from columns 7 to 9.
    /// </summary>
    public static int[] FieldIndicesLab2 = new int[]
      {
               3, 4, 2, 5, 6,7,8,9 ,
      };
    /// <summary>
    /// Like FieldIndicesLab2, except that Y and Z come from columns 9 and 10 and RGB from columns
    /// 11 to 13.
    /// </summary>
    public static int[] FieldIndicesLab3 = new int[]
      {
               3, 4, 2, 9, 10,11,12,13 ,
      };
    /// <summary>
    /// Identity mapping; ReadMusellColorTable reads only its first nine entries.
    /// </summary>
    public static int[] FieldIndicesMusell = new int[]
{
               0, 1, 2,3,4,5,6,7,8,9 ,
};

    /// <summary>
    /// Setup is left to InitColorTable; the GetXxxFromFile methods later replace the list from
    /// disk.
    /// </summary>
    public ColorTable()
    {
      InitColorTable();
    }

    public List<ColorInfo> ColorList
    {
      get { return _colorList; }
    }
    public bool GetTableFromFile(string fileName, int[] fieldIndices)
    {
      // Because _colorList is passed as out, it is overwritten even when reading fails, so an
      // unopenable or empty file leaves ColorList null.
      bool res = ReadColorTable(fileName, fieldIndices, out _colorList);
      return res;
    }
    public bool GetMusellColorTableFromFile(string fileName)
    {
      bool res = ReadMusellColorTable(fileName, FieldIndicesMusell, out _colorList);
      return res;
    }

    /// <summary>
    /// Returns false only when the file cannot be opened or has no header line. Row parsing is
    /// outside the try, so a short or malformed row throws instead. Every row needs more columns
    /// than the largest value in fieldIndices.
    /// </summary>
    public static bool ReadColorTable(string fileName, int[] fieldIndices,out List<ColorInfo> colorList)
    {
      string line="";
      colorList = null;
      StreamReader sr;
      try
      {     
        sr = new StreamReader(fileName);
        line = sr.ReadLine();
        if (line == null)
        {
          sr.Close();
          return false;
        }
      }
      catch (Exception )
      {
        return false;
      }
      string[] strarr = line.Split(',');

      int colorIndex = 0;

      colorList= new List<ColorInfo>();
      while ((line = sr.ReadLine()) != null)
      {
        string[] colorArr = line.Split(',');
        colorIndex = 0;
        string name = colorArr[fieldIndices[colorIndex++]];
        string page = colorArr[fieldIndices[colorIndex++]];
        // Coordinates are parsed with the invariant culture, so the decimal separator must be a
        // period. The RGB bytes use the current culture and must lie in 0 to 255.
        double X = double.Parse(colorArr[fieldIndices[colorIndex++]], CultureInfo.InvariantCulture);
        double Y = double.Parse(colorArr[fieldIndices[colorIndex++]], CultureInfo.InvariantCulture);
        double Z = double.Parse(colorArr[fieldIndices[colorIndex++]], CultureInfo.InvariantCulture);
        byte r = byte.Parse(colorArr[fieldIndices[colorIndex++]]);
        byte g = byte.Parse(colorArr[fieldIndices[colorIndex++]]);
        byte b = byte.Parse(colorArr[fieldIndices[colorIndex++]]);
        ColorInfo colInfo = new ColorInfo(name, page, X, Y, Z, r, g, b);
        colorList.Add(colInfo);
      }
      sr.Close();
      double xMin = 10000;
      double xMax = -10000;
      double yMin = 10000;
      double yMax = -10000;
      double zMin = 10000;
      double zMax = -10000;

      foreach (ColorInfo col in colorList)
      {
        if (col.X < xMin)
        {
          xMin = col.X;
        }
        if (col.X > xMax)
        {
          xMax = col.X;
        }
        if (col.Y < yMin)
        {
          yMin = col.Y;
        }
        if (col.Y > yMax)
        {
          yMax = col.Y;
        }
        if (col.Z < zMin)
        {
          zMin = col.Z;
        }
        if (col.Z > zMax)
        {
          zMax = col.Z;
        }
      }
      return true;
    }
    public static bool ReadMusellColorTable(string fileName, int[] fieldIndices, out List<ColorInfo> colorList)
    {
      string line = "";
      colorList = null;
      StreamReader sr;
      try
      {
        sr = new StreamReader(fileName);
        line = sr.ReadLine();
        if (line == null)
        {
          sr.Close();
          return false;
        }
      }
      catch (Exception)
      {
        return false;
      }
      string[] strarr = line.Split(',');

      int colorIndex = 0;

      colorList = new List<ColorInfo>();
      while ((line = sr.ReadLine()) != null)
      {
        string[] colorArr = line.Split(',');
        int colIndex = 0;

        string name = colorArr[fieldIndices[colIndex++]];     //0

        int  pageIndex = 0;
        // A page column that is not an integer stops reading. The rows parsed so far are kept, and
        // the method still returns true.
        if (! int.TryParse(colorArr[fieldIndices[colIndex++]], out pageIndex))     //1
        {
          break;
        }
        int index = int.Parse(colorArr[fieldIndices[colIndex++]]);  //2


        byte  R = byte.Parse(colorArr[fieldIndices[colIndex++]]);   //3
        byte   G = byte.Parse(colorArr[fieldIndices[colIndex++]]);  //4
        byte B = byte.Parse(colorArr[fieldIndices[colIndex++]]);    //5


        double value = double.Parse(colorArr[fieldIndices[colIndex++]], CultureInfo.InvariantCulture);     //6
        double chroma = double.Parse(colorArr[fieldIndices[colIndex++]], CultureInfo.InvariantCulture);
        double hue = double.Parse(colorArr[fieldIndices[colIndex++]], CultureInfo.InvariantCulture);

        // colorIndex numbers the accepted rows from 0, so the first data row gets 0 and the second
        // gets 1.
        ColorInfo colInfo = new ColorInfo(colorIndex,name,   pageIndex,  index,   value,   chroma,
          hue,   R,   G,   B);
        colorList.Add(colInfo);
        colorIndex++;
      }
      sr.Close();
      double xMin = 10000;
      double xMax = -10000;
      double yMin = 10000;
      double yMax = -10000;
      double zMin = 10000;
      double zMax = -10000;

      foreach (ColorInfo col in colorList)
      {
        if (col.X < xMin)
        {
          xMin = col.X;
        }
        if (col.X > xMax)
        {
          xMax = col.X;
        }
        if (col.Y < yMin)
        {
          yMin = col.Y;
        }
        if (col.Y > yMax)
        {
          yMax = col.Y;
        }
        if (col.Z < zMin)
        {
          zMin = col.Z;
        }
        if (col.Z > zMax)
        {
          zMax = col.Z;
        }
      }
      return true;
    }


    /// <summary>
    /// ONLY TO BE USED ONCE
    /// Writes a c# file from the colorTable List
    /// </summary>
    /// <param name="fileName"></param>
    /// <param name="_colorList"></param>
    /// <returns></returns>
    static bool WriteColorTable(string fileName, ref  List<ColorInfo> _colorList)
    {
      // The output is C# source: one declaration line, then one Add call with an object
      // initializer per row.
      if (_colorList == null)
      {
        return false;
      }

    
      // Opening the writer replaces any existing file of that name.
      StreamWriter sw = new StreamWriter(fileName);
      string line = "List<ColorInfo> _colorList = new List<ColorInfo>();";
      sw.WriteLine(line);
      for (int i = 0; i < _colorList.Count; i++)
      {
        line = "_colorList.Add(new ColorInfo() {";
        // Numbers are formatted by string.Format with the current culture. Page and Name are
        // wrapped in quotes as string literals.
        line += string.Format(" Page=\"{0}\", Name=\"{1}\", X={2}, Y={3}, Z={4}, R={5}, G={6}, B={7}"
          , _colorList[i].Page, _colorList[i].Name,
          _colorList[i].X, _colorList[i].Y, _colorList[i].Z,
          _colorList[i].R, _colorList[i].G, _colorList[i].B);
        string str = line + "});";
        sw.WriteLine(str);
      }
      sw.Close();
      return true;
    }
    /// <summary>
    /// Produces the same generated-source shape as WriteColorTable. Each row is added to
    /// _colorListMunsell and also carries Index, Value and Chroma, with Z, X and Y written after
    /// the RGB bytes.
    /// </summary>
    static bool WriteMunsellColorTable(string fileName, ref  List<ColorInfo> _colorList)
    {
      if (_colorList == null)
      {
        return false;
      }

      StreamWriter sw = new StreamWriter(fileName, false);
      string line = "List<ColorInfo> _colorList = new List<ColorInfo>();";
      sw.WriteLine(line);
      for (int i = 0; i < _colorList.Count; i++)
      {
        line = "_colorListMunsell.Add(new ColorInfo() {";
        line += string.Format(" Name=\"{0}\", Page=\"{1}\", Index={2}, Value={3}, Chroma={4}, R={5}, G={6}, B={7}, Z={8}, X={9}, Y={10}"         
          ,_colorList[i].Name, _colorList[i].Page,
          _colorList[i].Index, _colorList[i].Value,
          _colorList[i].Chroma, _colorList[i].R,
          _colorList[i].G, _colorList[i].B,
          _colorList[i].Z, _colorList[i].X, _colorList[i].Y);
        string str = line + "});";
        sw.WriteLine(str);
      }
      sw.Close();
      return true;
    }
    /// <summary>
    /// Adds a page name each time it differs from the previous row's page, so it assumes rows are
    /// grouped by page. Pages A, A, B, A yield A, B, A.
    /// </summary>
    List<string> GetPageNames()
    {
      string curPage = "";

      List<string> pageList = new List<string>();

      foreach (ColorInfo col in _colorList)
      {
        if (col.Page != curPage)
        {
          pageList.Add(col.Page);
          curPage = col.Page;
        }
      }
      return pageList;
    }
    private static List<ColorInfo> _colorListMunsell;
   
  }
}
