/*
 * Holds fixed version strings for the Android and iOS builds.
 */
namespace LorleMex
{
	public class BuildVersion
	{
		public const string ANDROID_VERSION = "2.5";
		public const string IOS_VERSION = "2.2";
	}
}
