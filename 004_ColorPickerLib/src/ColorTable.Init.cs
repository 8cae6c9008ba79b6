/*
 * Fills the two built-in colour lists. The instance list holds 24 colours, six per page from "Row
 * 1" to "Row 4". The static Munsell list holds nine chips, whose Page, Value and Chroma come from
 * the Munsell notation in each chip's name. Every Munsell chip repeats the R, G, B and X, Y, Z
 * values of one entry in the instance list.
 */
using System.Collections.Generic;

namespace ColorPickerLib
{
  public partial class ColorTable
  {
    /// <summary>
    /// The built-in colour book, written by WriteColorTable from the 24 patches of the ColorChecker
    /// chart (CIELAB D50, sRGB), one page per chart row.
    /// </summary>
    void InitColorTable()
    {
      // A new list is assigned rather than an existing one cleared, so calling this again leaves
      // exactly 24 entries.
      _colorList = new List<ColorInfo>();
      // No Index is set on these entries, unlike the Munsell chips below.
      _colorList.Add(new ColorInfo() { Page="Row 1", Name="Dark skin", X=13.56, Y=14.06, Z=37.99, R=115, G=82, B=68});
      _colorList.Add(new ColorInfo() { Page="Row 1", Name="Light skin", X=18.13, Y=17.81, Z=65.71, R=194, G=150, B=130});
      _colorList.Add(new ColorInfo() { Page="Row 1", Name="Blue sky", X=-4.88, Y=-21.93, Z=49.93, R=98, G=122, B=157});
      _colorList.Add(new ColorInfo() { Page="Row 1", Name="Foliage", X=-13.1, Y=21.91, Z=43.14, R=87, G=108, B=67});
      _colorList.Add(new ColorInfo() { Page="Row 1", Name="Blue flower", X=8.84, Y=-25.4, Z=55.11, R=133, G=128, B=177});
      _colorList.Add(new ColorInfo() { Page="Row 1", Name="Bluish green", X=-33.4, Y=-0.2, Z=70.72, R=103, G=189, B=170});
      _colorList.Add(new ColorInfo() { Page="Row 2", Name="Orange", X=36.07, Y=57.1, Z=62.66, R=214, G=126, B=44});
      _colorList.Add(new ColorInfo() { Page="Row 2", Name="Purplish blue", X=10.41, Y=-45.96, Z=40.02, R=80, G=91, B=166});
      _colorList.Add(new ColorInfo() { Page="Row 2", Name="Moderate red", X=48.24, Y=16.25, Z=51.12, R=193, G=90, B=99});
      _colorList.Add(new ColorInfo() { Page="Row 2", Name="Purple", X=22.98, Y=-21.59, Z=30.33, R=94, G=60, B=108});
      _colorList.Add(new ColorInfo() { Page="Row 2", Name="Yellow green", X=-23.71, Y=57.26, Z=72.53, R=157, G=188, B=64});
      _colorList.Add(new ColorInfo() { Page="Row 2", Name="Orange yellow", X=19.36, Y=67.86, Z=71.94, R=224, G=163, B=46});
      _colorList.Add(new ColorInfo() { Page="Row 3", Name="Blue", X=14.18, Y=-50.3, Z=28.78, R=56, G=61, B=150});
      _colorList.Add(new ColorInfo() { Page="Row 3", Name="Green", X=-38.34, Y=31.37, Z=55.26, R=70, G=148, B=73});
      _colorList.Add(new ColorInfo() { Page="Row 3", Name="Red", X=53.38, Y=28.19, Z=42.1, R=175, G=54, B=60});
      _colorList.Add(new ColorInfo() { Page="Row 3", Name="Yellow", X=4.04, Y=79.82, Z=81.73, R=231, G=199, B=31});
      _colorList.Add(new ColorInfo() { Page="Row 3", Name="Magenta", X=49.99, Y=-14.57, Z=51.94, R=187, G=86, B=149});
      _colorList.Add(new ColorInfo() { Page="Row 3", Name="Cyan", X=-28.63, Y=-28.64, Z=51.04, R=8, G=133, B=161});
      // The Row 4 entries are the greys: R, G and B differ by at most one.
      _colorList.Add(new ColorInfo() { Page="Row 4", Name="White 9.5", X=-0.43, Y=1.19, Z=96.54, R=243, G=243, B=242});
      _colorList.Add(new ColorInfo() { Page="Row 4", Name="Neutral 8", X=-0.64, Y=-0.34, Z=81.26, R=200, G=200, B=200});
      _colorList.Add(new ColorInfo() { Page="Row 4", Name="Neutral 6.5", X=-0.73, Y=-0.5, Z=66.77, R=160, G=160, B=160});
      _colorList.Add(new ColorInfo() { Page="Row 4", Name="Neutral 5", X=-0.15, Y=-0.27, Z=50.87, R=122, G=122, B=121});
      _colorList.Add(new ColorInfo() { Page="Row 4", Name="Neutral 3.5", X=-0.42, Y=-1.23, Z=35.66, R=85, G=85, B=85});
      _colorList.Add(new ColorInfo() { Page="Row 4", Name="Black 2", X=-0.08, Y=-0.97, Z=20.46, R=52, G=52, B=52});
    }

    /// <summary>
    /// The built-in Munsell chips, written by WriteMunsellColorTable from the ColorChecker patches whose
    /// Munsell notation has a whole value and chroma; the list itself is made by the static constructor.
    /// </summary>
    static void InitMunsellColorTable()
    {
      // This appends to the static list rather than creating it, so each call adds nine more
      // chips. The first chip's values equal those of "Bluish green" above.
      _colorListMunsell.Add(new ColorInfo() { Name="2.5BG 7/6", Page="2.5BG", Index=0, Value=7, Chroma=6, R=103, G=189, B=170, Z=70.72, X=-33.4, Y=-0.2});
      // Name, Page, Value and Chroma agree in every chip: "5YR 6/11" splits into Page "5YR", Value
      // 6 and Chroma 11. Index counts up from 0 in the order the chips are added.
      _colorListMunsell.Add(new ColorInfo() { Name="5YR 6/11", Page="5YR", Index=1, Value=6, Chroma=11, R=214, G=126, B=44, Z=62.66, X=36.07, Y=57.1});
      _colorListMunsell.Add(new ColorInfo() { Name="2.5R 5/10", Page="2.5R", Index=2, Value=5, Chroma=10, R=193, G=90, B=99, Z=51.12, X=48.24, Y=16.25});
      _colorListMunsell.Add(new ColorInfo() { Name="5P 3/7", Page="5P", Index=3, Value=3, Chroma=7, R=94, G=60, B=108, Z=30.33, X=22.98, Y=-21.59});
      _colorListMunsell.Add(new ColorInfo() { Name="5R 4/12", Page="5R", Index=4, Value=4, Chroma=12, R=175, G=54, B=60, Z=42.1, X=53.38, Y=28.19});
      _colorListMunsell.Add(new ColorInfo() { Name="2.5RP 5/12", Page="2.5RP", Index=5, Value=5, Chroma=12, R=187, G=86, B=149, Z=51.94, X=49.99, Y=-14.57});
      _colorListMunsell.Add(new ColorInfo() { Name="5B 5/8", Page="5B", Index=6, Value=5, Chroma=8, R=8, G=133, B=161, Z=51.04, X=-28.63, Y=-28.64});
      // The two neutral chips share Page "N" and have Chroma 0, so that one page holds two chips.
      _colorListMunsell.Add(new ColorInfo() { Name="N 8/0", Page="N", Index=7, Value=8, Chroma=0, R=200, G=200, B=200, Z=81.26, X=-0.64, Y=-0.34});
      _colorListMunsell.Add(new ColorInfo() { Name="N 5/0", Page="N", Index=8, Value=5, Chroma=0, R=122, G=122, B=121, Z=50.87, X=-0.15, Y=-0.27});
    }
  }
}
