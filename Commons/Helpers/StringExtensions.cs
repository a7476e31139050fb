namespace com.aldalin.brasalor.Commons.Helpers.CommonObjects
{
	public static class StringExtensions
	{
		/// <summary>
		/// string.Format with the receiver as the format.
		/// </summary>
		public static string FillWith(this string format, params object[] parameters)
		{
			return string.Format(format, parameters);
		}

		/// <summary>
		/// Keeps at most maxLength characters; a shorter string is returned as it is.
		/// </summary>
		public static string Truncate(this string source, int maxLength)
		{
			return source.Length <= maxLength ? source : source.Substring(0, maxLength);
		}
	}
}
