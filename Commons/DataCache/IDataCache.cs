namespace com.aldalin.brasalor.Commons.DataCache
{
	/// <summary>
	/// A value kept after its first load. SetValue replaces the kept value, and Dirty makes the next
	/// read of Value load it again.
	/// </summary>
	public interface IDataCache<T>
	{
		T Value { get; }

		void SetValue(T value);

		void Dirty();
	}
}
