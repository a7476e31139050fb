using System;
using System.Linq;
using System.Reflection;

namespace com.aldalin.brasalor.Commons.Reflections.Assemblies
{
	public static class AssemblyHelper
	{
		/// <summary>
		/// The first attribute of type T declared on the assembly, or null.
		/// </summary>
		public static T GetAttribute<T>(Assembly assembly) where T : Attribute
		{
			return assembly.GetCustomAttributes(typeof(T), false).Cast<T>().FirstOrDefault();
		}

		/// <summary>
		/// The assembly version as "v1.2.3.4".
		/// </summary>
		public static string FetchVersionDescription(Assembly assembly)
		{
			return "v" + assembly.GetName().Version;
		}
	}
}
