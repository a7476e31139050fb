using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace com.aldalin.brasalor.Commons.DataCache
{
	/// <summary>
	/// The source is enumerated on first use only; later enumerations read the kept list.
	/// </summary>
	public class EnumerationCache<T> : IEnumerable<T>
	{
		private readonly DataCache<List<T>> items;

		public EnumerationCache(Func<IEnumerable<T>> source)
		{
			items = new DataCache<List<T>>(() => source().ToList());
		}

		public IEnumerator<T> GetEnumerator()
		{
			return items.Value.GetEnumerator();
		}

		IEnumerator IEnumerable.GetEnumerator()
		{
			return GetEnumerator();
		}
	}
}
