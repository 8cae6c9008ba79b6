/*
 * Runs a relation job as numbered work units, each producing one palette. Configure stores the
 * source colour and parent palette, rewinds the unit index and calls the ConfigureWorker hook.
 * Callers then call DoWork until IsWorkComplete, which compares the index with TotalWorkUnits,
 * asked of the subclass on every check.
 */
using System.Collections.Generic;
using System.Reflection;
using WelroLio.Core.ColorObjects;
using log4net;

namespace WelroLio.Core.Relations
{
	/// <summary>
	/// Provides an abstraction for doing some (possibly lengthy) work and allowing a client
	/// to track progress.
	/// </summary>
	public abstract class BaseRelationWorker : IRelationWorker
	{
		private static readonly ILog Log = LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);
		private static readonly bool IsLogDebugEnabled = Log.IsDebugEnabled;

		private int _currentWorkIndex;
		private List<Palette> _supportingPalettes;

		protected Color SourceColor { get; private set; }

		protected Palette ParentPalette { get; private set; }

		public void Configure(Color sourceColor, Palette parentPalette)
		{
			SourceColor = sourceColor;
			ParentPalette = parentPalette;
			_currentWorkIndex = 0;
			ConfigureWorker();
		}

		protected virtual void ConfigureWorker()
		{
		}

		/// <summary>
		/// Flattens the given lists into one list sorted by palette type and name, replacing any
		/// earlier set.
		/// </summary>
		public void ConfigureSupportingPalettes(params IList<Palette>[] supportingPalettes)
		{
			_supportingPalettes = new List<Palette>();

			foreach (var palettes in supportingPalettes)
			{
				_supportingPalettes.AddRange(palettes);
			}

			_supportingPalettes.SortByPaletteTypeAndName();
		}

		protected IList<Palette> SupportingPalettes
		{
			get { return _supportingPalettes; }
		}

		protected abstract int GetTotalWorkUnits();
		protected abstract Palette DoWorkUnit(int currentWorkIndex);

		public int TotalWorkUnits
		{
			get { return GetTotalWorkUnits(); }
		}

		/// <summary>
		/// Once every unit is done, returns null without advancing the index.
		/// </summary>
		public Palette DoWork()
		{
			if (IsWorkComplete)
			{
				if (IsLogDebugEnabled) Log.Debug("Should not call DoWork after work is complete.");
				return null;
			}

			var palette = DoWorkUnit(_currentWorkIndex);
            _currentWorkIndex++;

			return palette;
		}

		public bool IsWorkComplete
		{
			get { return _currentWorkIndex >= TotalWorkUnits; }
		}

		protected Color CloneSourceColor()
		{
			return SourceColor.Clone(true);
		}
	}
}
