/*
 * Sorts strings so that those made of the prefix followed by an integer come first, in numeric
 * order, and all the others follow in default string order. Equal numbers fall back to string
 * order.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace com.aldalin.brasalordriver.ApplicationCommons.Helpers
{
	public static class SortExtensions
	{
		public static IEnumerable<string> OrderAsNumeric(this IEnumerable<string> source, string prefix)
		{
			return source.Select(x =>
				{
					if (x.StartsWith(prefix, StringComparison.OrdinalIgnoreCase))
					{
						var valueToParse = x.Substring(prefix.Length);
						int valueInt;
						if (int.TryParse(valueToParse, out valueInt))
						{
							return new {
								SortValue = (int?) valueInt,
								ActualValue = x
							};
						}

						return new {
							SortValue = default(int?),
							ActualValue = x
						};
					}
					return new {
						SortValue = default(int?),
						ActualValue = x
					};
				}).OrderByDescending(x => x.SortValue.HasValue)
				.ThenBy(x => x.SortValue)
				.ThenBy(x => x.ActualValue)
				.Select(x => x.ActualValue);
		}
	}
}
