/*
 * Reports whether the current thread's culture is simplified Chinese, reading and caching the
 * culture name on the first call.
 */
namespace System.util
{
	internal class OSVersion
	{
		private static string language = string.Empty;
		public static bool IsCnOs() {
			if (string.Empty == language)
				language = System.Threading.Thread.CurrentThread.CurrentCulture.Name;
			// Case-insensitive, so "ZH-cn" also matches.
			if (string.Compare(language, "zh-CN", true) == 0 || string.Compare(language, "zh-Hans", true) == 0)
				return(true);
			return(false);
		}
	}
}
