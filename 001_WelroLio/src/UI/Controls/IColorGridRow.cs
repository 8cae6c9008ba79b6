/*
 * Holds one row's list of colors, raises property changes, and offers a parameterless
 * NotifyColorChanged.
 */
using System.Collections.Generic;
using System.ComponentModel;
using WelroLio.Core.ColorObjects;

namespace WelroLio.UI.Controls
{
	public interface IColorGridRow : INotifyPropertyChanged
	{
		IList<IColor> Colors { get; }
		void NotifyColorChanged();
	}
}
