/*
 * Holds the palette list and answers lookups on it by name, id, external id, color, origin and
 * type. Changes and most queries take one private lock, and change events go out through the event
 * aggregator after the lock is released, so handlers run without holding it. Query methods return
 * a new list or a single palette, while Palettes hands out the live list itself.
 */
using System.Collections.Generic;
using System.Linq;
using WelroLio.Core.ColorObjects;
using WelroLio.Core.Config;
using WelroLio.Core.Events;

namespace WelroLio.Core.Models
{
    [InjectedSingleton]
    public class PaletteListModel : IPaletteListModel
    {
        private readonly IEventAggregatorWrapper _eventAggregator;
        private readonly IList<IPalette> _palettes;
        /// <summary>
        /// Guards every add, insert, remove, replace and most lookups; Palettes, PaletteCount,
        /// HasPalettes and ContainsPalette read the list without it.
        /// </summary>
        private readonly object _lockObject = new object();

        public PaletteListModel( IEventAggregatorWrapper eventAggregator )
        {
            _eventAggregator = eventAggregator;
            _palettes = new List<IPalette>();
        }

        #region [ IPaletteListModel ]

        public IList<IPalette> Palettes
        {
            get
            {
                return _palettes;
            }
        }

        public bool HasPalettes 
        { 
            get
            {
                return PaletteCount > 0;
            }
        }

        public int PaletteCount
        {
            get
            {
                return _palettes.Count;
            }
        }

        public void AddPalette( IPalette palette )
        {
            lock ( _lockObject )
            {
                Palettes.Add( palette );
            }

            // Published outside the lock, once per call, with no duplicate check: adding the same
            // palette twice keeps two entries and sends two events.
            _eventAggregator.Publish( new PaletteAddedToListEventPayload( palette ) );
        }

        public void AddPalettes( IEnumerable<IPalette> palettes )
        {
            // Each palette is locked and announced separately, so handlers can see the list
            // part-way through a batch.
            foreach ( var eachPalette in palettes )
            {
                AddPalette( eachPalette );
            }
        }

        public void InsertPalette( int index, IPalette palette )
        {
            lock ( _lockObject )
            {
                Palettes.Insert( index, palette );
            }

            // Announced with the same added-to-list event as AddPalette.
            _eventAggregator.Publish(new PaletteAddedToListEventPayload(palette));
        }

        public void RemovePalette( IPalette palette )
        {
            bool paletteWasRemoved;
            lock ( _lockObject )
            {
                paletteWasRemoved = Palettes.Remove( palette );
            }

            // No event is sent when the palette was not in the list; Remove drops only the first
            // equal entry.
            if ( paletteWasRemoved )
            {
                _eventAggregator.Publish( new PaletteRemovedFromListEventPayload( palette ) );
            }
        }

        public void ReplacePalette( IPalette palette, IPalette replacementPalette )
        {
            int index;
            lock ( _lockObject )
            {
                // The index is taken before removal so the replacement lands in the same slot; for
                // example, replacing B with D in [A, B, C] gives index 1, removal leaves [A, C],
                // and inserting at 1 gives [A, D, C].
                index = Palettes.IndexOf( palette );
                if ( Palettes.Remove( palette ) )
                {
                    Palettes.Insert( index , replacementPalette );
                }
                else
                {
                    // Returning here leaves the lock and skips the event when the palette is not
                    // in the list.
                    return;
                }
            }

            _eventAggregator.Publish( new PaletteReplacedInListEventPayload( palette, replacementPalette ) );
        }

        public bool AllInitialPalettesLoaded { get; set; }

        public IList<IPalette> GetPalettesOfType( PaletteOrigins paletteOrigin, PaletteTypes paletteType )
        {
            IList<IPalette> palettes;
            lock ( _lockObject )
            {
                // NotSet works as a wildcard for either filter, so passing NotSet for both returns
                // a copy of the whole list.
                palettes = Palettes.Where( 
                    palette => (paletteOrigin == PaletteOrigins.NotSet || paletteOrigin == palette.PaletteOrigin) &&
                            (paletteType == PaletteTypes.NotSet || paletteType == palette.PaletteType) ).ToList();
            }

            return palettes;
        }

        public IPalette GetFirstPaletteNamed( string paletteName, params PaletteTypes[] paletteTypes )
        {
            IPalette firstPalette;
            lock ( _lockObject )
            {
                // Name matching is exact and case-sensitive; an empty paletteTypes array accepts
                // any type, otherwise the palette's type must be one of those given.
                firstPalette = Palettes.Where( 
                    eachPalette => eachPalette.Name == paletteName 
                        && (paletteTypes.Length == 0 
                            || paletteTypes.Contains(eachPalette.PaletteType))).FirstOrDefault();
            }

            return firstPalette;
        }

        public bool ContainsPalette( IPalette palette )
        {
            return Palettes.Contains( palette );
        }

        public IPalette GetPaletteWithExternalId( string externalObjectId )
        {
            IPalette foundPalette;
            lock ( _lockObject )
            {
                foundPalette = Palettes.FirstOrDefault( x => x.ExternalObjectId == externalObjectId );
            }
            return foundPalette;
        }

        public IPalette GetPaletteWithColor( IColor color )
        {
            IPalette foundPalette;
            lock ( _lockObject )
            {
                foundPalette = Palettes.FirstOrDefault( x => x.Colors.Contains( color ) );
            }
            return foundPalette;
        }

        public IPalette GetPaletteWithId( string objectId, PaletteOrigins paletteOrigin, PaletteTypes paletteType )
        {
            IPalette foundPalette;
            lock ( _lockObject )
            {
                // Unlike GetAllPalettesWithId, the object id compares case-insensitively with
                // invariant culture; a NotSet origin or type matches any value.
                foundPalette = Palettes.FirstOrDefault(x => string.Equals(objectId, x.ObjectId, System.StringComparison.InvariantCultureIgnoreCase)
                    && (paletteOrigin == PaletteOrigins.NotSet || x.PaletteOrigin == paletteOrigin)
                    && (paletteType == PaletteTypes.NotSet || x.PaletteType == paletteType));
            }
            return foundPalette;
        }

        public IPalette GetSystemPaletteWithId( string objectId )
        {
            return GetPaletteWithId( objectId, PaletteOrigins.NotSet, PaletteTypes.System );
        }

        public IList<IPalette> GetAllPalettesWithId( string objectId )
        {
            IList<IPalette> foundPalettes;
            lock ( _lockObject )
            {
                foundPalettes = Palettes.Where( palette => palette.ObjectId == objectId ).ToList();
            }

            return foundPalettes;
        }

        public bool HasPaletteWithId(string objectId, PaletteOrigins paletteOrigin, PaletteTypes paletteType)
        {
            return GetPaletteWithId( objectId, paletteOrigin, paletteType ) != null;
        }

        public bool HasSystemPaletteWithId(string objectId)
        {
            return GetSystemPaletteWithId( objectId ) != null;
        }

        public bool IsDependentOrDerivedFromDependent( IPalette palette )
        {
            // Master standards are never dependent; only user-created user palettes are checked
            // further, and everything else counts as not dependent.
            if ( palette.IsMasterStandard )
            {
                return false;
            }

            if ( palette.IsUserCreatedUserPalette ) //requires look up of original palette
            {
                // The palette found under ContextPaletteObjectId decides: only the first match is
                // checked, and no match gives false.
                var masterPalettes = GetAllPalettesWithId(palette.ContextPaletteObjectId);
                return masterPalettes.Count > 0 && masterPalettes[0].IsMasterStandard == false;
            }

            return false;
        }

        #endregion
    }
}
