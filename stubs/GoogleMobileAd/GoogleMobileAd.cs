// Stands in for the Google Mobile Ad plug-in: interstitials close at once without showing anything.
public class GoogleMobileAd
{
	public static void Init()
	{
	}

	public static void StartInterstitialAd()
	{
	}
}
