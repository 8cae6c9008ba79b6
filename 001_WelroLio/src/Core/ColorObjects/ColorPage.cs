/*
 * A named, numbered page grouping colors, such as one page of a color book; its color list is
 * created only when first read or added to.
 */
namespace WelroLio.Core.ColorObjects
{
    using System;
    using System.Collections.Generic;
    using WelroLio.Core.Utility;

    public class ColorPage : IColorPage
    {
        private IList<IColor> _colors;

        public string Name { get; set; }

        public override string ToString()
        {
            return this.Name;
        }

        public int PageNumber { get; set; }

        public IList<IColor> Colors
        {
            get { return ((_colors) ?? (this.GenerateColors())); }
        }

        private IList<IColor> GenerateColors()
        {
            return (this._colors = new List<IColor>());
        }

        public bool HasColors
        {
            // Reads the field, so asking whether a page has colors never creates the list.
            get { return ((_colors != null) && (_colors.Count > 0)); }
        }

        public void AddColor(IColor color)
        {
            this.Colors.Add(color);
        }

        #region Clone Support

        object ICloneable.Clone()
        {
            return (this.Clone());
        }

        public IColorPage Clone()
        {
            // Create the actual clone and return it.
            ColorPage newInstance = (ColorPage)this.MemberwiseClone();

            // MemberwiseClone would leave both pages sharing one list, so the copy gets its own
            // list filled with this page's colors.
            if (_colors != null)
            {
                newInstance.GenerateColors();
                newInstance.Colors.AddRange(this.Colors);
            }

            return newInstance;
        }

        #endregion
    }
}
