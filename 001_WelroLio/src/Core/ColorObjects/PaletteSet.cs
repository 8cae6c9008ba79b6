/*
 * Groups palettes into a named, identified set that acts as a bridge item of the PaletteSet mode.
 * Its palette list is created on first access, which lets the constructor add the given palettes.
 * The bridge members say the set has no backing file: path, version and name are null and the
 * location is NotSet.
 */
using System;
using System.Collections.Generic;
using WelroLio.Core.Utility;
using WelroLio.Core.Config;

namespace WelroLio.Core.ColorObjects
{
    public class PaletteSet : 
        NamedIdentifiedObjectBase,
        INamedBridgeItem
    {
        #region Fields

        List<Palette> _palettes;

        #endregion // Fields

        #region Constructors

        /// <summary>
        /// With no arguments the set starts empty; the Palettes getter creates the list before
        /// AddRange runs.
        /// </summary>
        public PaletteSet(params Palette[] palettes)
        {
            Palettes.AddRange(palettes);
        }

        #endregion // Constructors

        #region Properties

        public PaletteSetTypes PaletteSetType { get; set; }

        #endregion // Properties

        #region INamedAvailableItem Members

        /// <summary>
        /// Always reports the set as available.
        /// </summary>
        public bool IsAvailable
        {
            get { return true; }
        }

        #endregion

        #region INamedBridgeItem Members

        BridgeToModes INamedBridgeItem.BridgeToMode
        {
            get { return BridgeToModes.PaletteSet; }
        }

        bool INamedBridgeItem.IsMissingOnLocalSystem { get; set; }

        string INamedBridgeItem.FilePath
        {
            get { return null; }
        }

        string INamedBridgeItem.FileVersion
        {
            get { return null; }
        }

        ItemFileLocations INamedBridgeItem.FileLocation => ItemFileLocations.NotSet;

        string INamedBridgeItem.FileName => null;

        #endregion // INamedBridgeItem Members

        #region INamedName Members

        /// <summary>
        /// Returns Name unchanged.
        /// </summary>
        public string UnfilteredName
        {
            get { return Name; }
        }

        #endregion

        #region Lazy-loaded Properties
        /// <summary>
        /// Creates the list on first read, so callers never get null.
        /// </summary>
        public List<Palette> Palettes
        {
            get { return _palettes ?? (_palettes = new List<Palette>()); }
        }
        #endregion // Lazy-loaded Properties

        #region Add/Contains
        public void AddPalette(Palette palette)
        {
            Palettes.Add(palette);
        }

        public bool Contains(Palette palette)
        {
            return Palettes.Contains(palette);
        }
        #endregion // Add/Contains
    }
}
