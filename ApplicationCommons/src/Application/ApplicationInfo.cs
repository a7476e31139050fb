/*
 * Reads identity data from the assembly that declares T: its GuidAttribute value, and a
 * description built from its title and AssemblyHelper's version text. Nothing is cached, so each
 * property read looks at the assembly's attributes again.
 */
using System.Reflection;
using System.Runtime.InteropServices;
using com.aldalin.brasalor.Commons.Reflections.Assemblies;

namespace com.aldalin.brasalordriver.ApplicationCommons.Application
{
	public static class ApplicationInfo<T>
	{
		public static Assembly ApplicationAssembly
		{
			get
			{
				return typeof(T).Assembly;
			}
		}

		public static string ApplicationGuid
		{
			get
			{
				var customAttributes = ApplicationAssembly.GetCustomAttributes(typeof(GuidAttribute), false);
				// An assembly without a GuidAttribute yields an empty string instead of throwing.
				if (customAttributes.Length == 0)
				{
					return string.Empty;
				}

				return ((GuidAttribute) customAttributes[0]).Value;
			}
		}

		public static string ApplicationDescription
		{
			get 
			{
				var titleDescription = AssemblyHelper.GetAttribute<AssemblyTitleAttribute>(ApplicationAssembly);
				var versionDescription = AssemblyHelper.FetchVersionDescription(ApplicationAssembly);
				return titleDescription.Title +" "+ versionDescription; 
			}
		}
	}
}
