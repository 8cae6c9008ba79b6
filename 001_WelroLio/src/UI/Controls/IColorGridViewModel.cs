/*
 * Exposes the grid's colors as a list of rows.
 */
using System.Collections.Generic;
using WelroLio.Core.ColorObjects;

namespace WelroLio.UI.Controls
{
	public interface IColorGridViewModel : IColorGridViewModelBase
	{
		IList<IColorGridRow> ColorGridRows { get; }
	}
}
