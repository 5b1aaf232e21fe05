// Stands in for the IGAWorks analytics and LiveOps plug-ins (Android and iOS): every call does nothing.
namespace IgaworksUnityAOS
{
	public class IgaworksUnityPluginAOS
	{
		public static void InitPlugin()
		{
		}

		public class Common
		{
			public static void setUserId(string userId)
			{
			}

			public static void setReferralUrlForFacebook(string url)
			{
			}
		}

		public class LiveOps
		{
			public static void initialize()
			{
			}

			public static void resume()
			{
			}

			public static void enableService(bool enable)
			{
			}

			public static void setTargetingData(string key, bool value)
			{
			}

			public static void setNotificationIconStyle(string smallIcon, string largeIcon, string color)
			{
			}

			public static void requestPopupResource()
			{
			}

			public static void showPopUp(string spaceKey)
			{
			}
		}
	}
}

public class LiveOpsPluginIOS
{
	public static void LiveOpsPopupGetPopups()
	{
	}
}
