/*
 * Value calls the loader only while the loaded flag is false, so a loader that returns null or
 * default still runs once until Dirty clears the flag.
 */
using System;

namespace com.aldalin.brasalor.Commons.DataCache
{
	public class DataCache<T> : IDataCache<T>
	{
		private readonly Func<T> loader;
		private bool loaded;
		private T value;

		public DataCache(Func<T> loader)
		{
			this.loader = loader;
		}

		public T Value
		{
			get
			{
				if (!loaded)
				{
					value = loader();
					loaded = true;
				}

				return value;
			}
		}

		public void SetValue(T newValue)
		{
			value = newValue;
			loaded = true;
		}

		public void Dirty()
		{
			loaded = false;
		}
	}
}
