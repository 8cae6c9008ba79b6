/*
 * Declares disposable auto-bridge state: the list of bridge target items, a settable selected
 * item, a non-cloned item property, and flags for whether auto-bridging is required or enabled.
 */
using System;
using System.Collections.Generic;
using WelroLio.Core.ColorObjects;

namespace WelroLio.Core.StateTrackers
{
	public interface IAutoBridgeToStateTracker : IDisposable
	{
		List<INamedBridgeItem> AutoBridgeToItems { get; }
		INamedBridgeItem AutoBridgeToItem { get; set; }
		INamedBridgeItem NonClonedAutoBridgeToItem { get; }

		bool IsAutoBridgeToRequired { get; }
		bool IsAutoBridgeToEnabled { get; }
	}
}
