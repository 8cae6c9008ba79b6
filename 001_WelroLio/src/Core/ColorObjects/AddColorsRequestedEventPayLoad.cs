namespace WelroLio.Core.ColorObjects
{
    using System.Collections.Generic;
    using WelroLio.Core.Models;

    /// <summary>
    /// Event payload used to notify any Project Model tasks that a new color has been created.  This event is raised by the DTP interface
    /// </summary>
    [IsImmutable]
    public class AddColorsRequestedEventPayload : ModelContextEventPayloadBase
    {
        #region Public Constructors

        /// <summary>
        /// The palette and colors are kept by reference; the list passed in is not copied.
        /// </summary>
        public AddColorsRequestedEventPayload(IModelContext modelContext, IPalette palette, IList<IColor> colors) : base(modelContext)
        {
            this.Palette = palette;
            this.Colors = colors;
        }

        #endregion

        #region Public Properties

        public IPalette Palette { get; private set; }

        public IList<IColor> Colors { get; private set; }

        #endregion
    }
}
