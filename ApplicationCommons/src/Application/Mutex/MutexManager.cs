/*
 * Creates a machine-wide named mutex keyed by T's assembly GUID to detect another running
 * instance. ObtainMutex must run before ReleaseMutex, which uses the stored instance.
 */
using System.Threading;

namespace com.aldalin.brasalordriver.ApplicationCommons.Application.Mutex
{
	public static class MutexManager<T>
	{
		#region Mutex

		private static System.Threading.Mutex Mutex { get; set; }

		#endregion

		#region MutexName

		public static string MutexName
		{
			get
			{
				return string.Format("Global\\{0}", ApplicationInfo<T>.ApplicationGuid);
			}
		}

		#endregion

		public static bool ObtainMutex()
		{
			bool isNewMutex;
			MutexManager<T>.Mutex = new System.Threading.Mutex(true, MutexManager<T>.MutexName, out isNewMutex);
			// False means the named mutex already existed, so this thread was not given ownership.
			return isNewMutex;
		}

		public static void ReleaseMutex()
		{
			MutexManager<T>.Mutex.ReleaseMutex();
		}
	}
}
