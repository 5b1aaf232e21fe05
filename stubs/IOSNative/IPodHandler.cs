// Stands in for the iOS music-player (iPod) listener plug-in: no other player ever plays here.
public class IPodHandler
{
	public static bool Active
	{
		get { return false; }
	}

	public static void RegisterUnityIPodCallbackListener()
	{
	}
}
