/*
 * Keeps the list of color-difference tolerances: four built-in system entries, one per calculation
 * method, with fixed identifiers and thresholds from the defaults provider, followed by custom
 * tolerances read from storage. The list is built once in the constructor, lookups search it in
 * order, and saving writes back only the custom entries.
 */
using System.Linq;
using WelroLio.Core.Config;
using WelroLio.Core.ColorObjects;
using WelroLio.Core.StateTrackers;
using System.Collections.Generic;
using WelroLio.Core.ImportExport.AppExport;

namespace WelroLio.Core.Models
{
    [InjectedSingleton]
	public class DeltaEToleranceListModel : IDeltaEToleranceListModel, IDefaultDeltaEToleranceProvider
	{
		private readonly IDeltaEDefaultsProvider _deltaEDefaultsProvider;
        private readonly IDeltaEToleranceReaderWriter _deltaEToleranceReaderWriter;

		public DeltaEToleranceListModel(IDeltaEDefaultsProvider deltaEDefaultsProvider, IDeltaECalculationNameConverter deltaECalculationNameConverter, IDeltaEToleranceReaderWriter deltaEToleranceReaderWriter)
        {
			_deltaEDefaultsProvider = deltaEDefaultsProvider;
            _deltaEToleranceReaderWriter = deltaEToleranceReaderWriter;
            // The name converter is used only during this initialization and is not kept.
            InitDefaultTolerances(deltaECalculationNameConverter);
		}

        private void InitDefaultTolerances(IDeltaECalculationNameConverter deltaECalculationNameConverter)
        {
            Tolerances = new List<IDeltaETolerance>
                {
                    new DeltaETolerance(DeltaECalculations.LabCH, 0.0){ObjectId = "5FEACEDA-3D17-4663-9185-7968FC999B58"},
                    new DeltaETolerance(DeltaECalculations.CMC, 0.0){ObjectId = "FD1FC164-CE2A-47bb-AE27-A1452A76A675"},
                    new DeltaETolerance(DeltaECalculations.CIE94, 0.0){ObjectId = "C0B88807-F67F-4667-9201-48423ED40258"},
                    new DeltaETolerance(DeltaECalculations.CIE2000, 0.0){ObjectId = "47A1EB2E-F5E8-4817-A1A7-50608FF0DC5F"}
                };
            // Names and both gamut thresholds are filled only for the four built-in entries;
            // stored tolerances keep whatever values the reader gives them.
            foreach (var tolerance in Tolerances)
            {
                tolerance.Name = deltaECalculationNameConverter.GetDeltaEStringFromEnum(tolerance.DeltaECalculation);
                tolerance.DisplayGamutThreshold = _deltaEDefaultsProvider.DefaultDeltaEDisplayGamutThreshold;
                tolerance.BridgeGamutThreshold = _deltaEDefaultsProvider.DefaultDeltaEBridgeGamutThreshold;
            }

            var storedTolerances = _deltaEToleranceReaderWriter.ReadTolerances();
            // A null result from storage leaves just the four built-in entries.
            if (storedTolerances != null)
            {
                foreach (var tolerance in storedTolerances)
                {
                    Tolerances.Add(tolerance);
                }
            }
        }

        public IList<IDeltaETolerance> Tolerances { get; private set; }

        public IDeltaETolerance FindByObjectId(string id)
        {
            // Returns null when no identifier matches; the string comparison is ordinal and
            // case-sensitive.
            return Tolerances.FirstOrDefault(tolerance => tolerance.ObjectId == id);
        }

        public void SaveDeltaETolerances()
        {
            var tolerancesToSave = Tolerances.Where(deltaETolerance => deltaETolerance.IsCustomTolerance).ToList();
            _deltaEToleranceReaderWriter.WriteDeltaETolerances(tolerancesToSave);
        }

        public DeltaETolerance DefaultTolerance
        {
            // Because the built-in entries come first, a default calculation among the four
            // returns its built-in entry. First throws if nothing matches, and the cast throws if
            // the match is not a DeltaETolerance.
            get { return (DeltaETolerance)Tolerances.First(x => x.DeltaECalculation == _deltaEDefaultsProvider.DefaultDeltaECalculation); }
        }

        public DeltaETolerance GetDefaultTolerance(DeltaECalculations deltaECalculation)
        {
            // Unlike DefaultTolerance, this filters to system entries explicitly, so custom
            // tolerances are never returned.
            return (DeltaETolerance)Tolerances.First(x => x.IsSystemTolerance && x.DeltaECalculation == deltaECalculation);
        }
	}
}
