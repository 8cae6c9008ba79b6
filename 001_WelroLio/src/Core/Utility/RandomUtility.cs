using System;
using WelroLio.Core.Config;

namespace WelroLio.Core.Utility
{
	/// <summary>
	/// One shared random source, so values drawn in quick succession do not repeat.
	/// </summary>
	[InjectedSingleton]
	public class RandomUtility : IRandomUtility
	{
		private readonly Random _random = new Random();

		public int Next()
		{
			lock (_random)
				return _random.Next();
		}

		public int Next(int maxValue)
		{
			lock (_random)
				return _random.Next(maxValue);
		}

		public int Next(int minValue, int maxValue)
		{
			lock (_random)
				return _random.Next(minValue, maxValue);
		}
	}
}
