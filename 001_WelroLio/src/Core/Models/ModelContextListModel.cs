/*
 * Keeps the list of named model contexts and creates each one on first request, resolving its
 * models from the injection container. The constructor creates the primary context at once, so it
 * is first in the list and marked primary.
 */
using System.Collections.Generic;
using System.Linq;
using WelroLio.Core.Config;
using WelroLio.Core.ColorObjects;

namespace WelroLio.Core.Models
{
    [InjectedSingleton]
    public class ModelContextListModel : IModelContextListModel
    {
        private const string PrimaryContextName = "Primary";
        private readonly IInjectionContainer _injectionContainer;

        public ModelContextListModel(IInjectionContainer injectionContainer)
        {
            _injectionContainer = injectionContainer;

            //... create instances of lists ...
            ModelContexts = new List<IModelContext>();

            PrimaryContext = GetModelContext( PrimaryContextName );
            PrimaryContext.IsPrimary = true;
        }

        public IList<IModelContext> ModelContexts { get; private set; }

        public IModelContext GetModelContext( string name )
        {
            // Names match by exact, case-sensitive comparison; a repeated request returns the
            // existing context rather than adding a second one with the same name.
            var context = ModelContexts.FirstOrDefault( x => x.Name.Equals( name ) );
            if (context != null)
            {
                return context;
            }

            // Setting the selection models through the initializer links each of them back to the
            // new context.
            context = new ModelContext
            {
                Name = name,
                PaletteSelectionModel = _injectionContainer.GetInstance< IPaletteSelectionModel >(),
                DeltaEToleranceSelectionModel = _injectionContainer.GetInstance< IDeltaEToleranceSelectionModel >(),
                LightingSpecSelectionModel = _injectionContainer.GetInstance< ILightingSpecSelectionModel >(),
                PaletteFilterModel = _injectionContainer.GetInstance< IPaletteFilterModel >(),
                DisplayIndexProvider = _injectionContainer.GetInstance< Utility.ICurrentDisplayIndexProvider >(),
                BridgeToItemSelectionModel = _injectionContainer.GetInstance< IBridgeToItemSelectionModel >()
            };
            ModelContexts.Add( context );

            return context;
        }

        public IModelContext PrimaryContext { get; private set; }

        public bool HasModelContextWithSelectedPalette( IPalette palette )
        {
            // Compares by reference; passing null returns true when any context has no palette
            // selected.
            return ModelContexts.Any( x => ReferenceEquals( x.SelectedPalette, palette ) );
        }
    }
}
