using System;
using System.Collections.Generic;

namespace WelroLio.Core.ColorObjects {
    /// <summary>
    /// A page of colours from an imported source.
    /// </summary>
    public interface IColorPage : ICloneable {
        /// <summary>
        /// Name of the page.
        /// </summary>
        string Name { get; set; }

        /// <summary>
        /// Page number on which the pages in this collection were identified as being on.
        /// </summary>
        int PageNumber { get; set; }

        /// <summary>
        /// List of color objects on the page.
        /// </summary>
        IList<IColor> Colors { get; }
        bool HasColors { get; }

        /// <summary>
        /// Adds the color to the collection.
        /// </summary>
        /// <param name="color">Color to add to the collection</param>
        void AddColor(IColor color);

        /// <summary>
        /// Returns IColorPage so callers need not cast.
        /// </summary>
        new IColorPage Clone();
    }
}
