/*
 * Publishes the current display index and a change event that carries no arguments, so handlers
 * must read CurrentDisplayIndex to get the new value. The attribute names DisplayInfoModel.
 */
using System;
using WelroLio.Core.Config;

namespace WelroLio.Core.Utility
{
	[InjectByDefaultUsing(typeof(DisplayInfoModel))]
	public interface ICurrentDisplayIndexProvider
	{
		event Action CurrentDisplayIndexChanged;
		int CurrentDisplayIndex { get; }
	}
}
