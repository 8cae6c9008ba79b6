/*
 * Event arguments for changes to color indexes: a removal carries the list of removed indexes, and
 * an addition carries a target index and a count of added indexes.
 */
using System;

namespace WelroLio.Core.ColorObjects
{
	public class ColorIndexesRemovedEventArgs : EventArgs
	{
		public ColorIndexesRemovedEventArgs(System.Collections.Generic.List<int> removedIndexes)
		{
			RemovedIndexes = removedIndexes;
		}

		public System.Collections.Generic.List<int> RemovedIndexes { get; set; }
	}

	public class ColorIndexesAddedEventArgs : EventArgs
	{
		public ColorIndexesAddedEventArgs(int targetIndex, int indexCount)
		{
			TargetIndex = targetIndex;
			IndexCount = indexCount;
		}

		public int TargetIndex { get; set; }

		public int IndexCount { get; set; }
	}
}
