/*
 * Shows rewarded and interstitial ads and turns each outcome into a reward message or a popup.
 * Start waits for Unity Ads before it configures AdColony and Google Mobile Ads.
 * ShowInstantStepRewardAds and ShowBoonAds record the pending reward in NowAdsType, then request a
 * Unity Ads video, and a failed Unity video falls back to AdColony. Both result paths hide the
 * blocking panel and end in AdsFinished, AdsSkipped or AdsFailed.
 */
using UnityEngine;
using System.Collections;
using System;
using System.Collections.Generic;
using Schema.Enums;

public class AdsManager : MonoBehaviour
{
    enum AdsType
    {
        None = 0,
        InstantStep,
        Boon,
    }
    /// <summary>
    /// Set just before a rewarded Unity video is requested and read by AdsFinished to choose the
    /// reward type; AdsFinished, AdsSkipped and AdsFailed each set it back to None.
    /// </summary>
    private AdsType NowAdsType = AdsType.None;
    public string AdColonyAppId;
    public string AdColonyZone;

    public static AdsManager Instance = null;
    public bool DisableGoogleMobileAds = true;

    /// <summary>
    /// Each cooldown starts at the UTC time the manager is created, so the first reward request
    /// passes its check.
    /// </summary>
    public DateTime NextBoonAdsTime = DateTime.UtcNow;
    public DateTime NextInstantStepAdsTime = DateTime.UtcNow;
    public int InstantStepAdsId { get; internal set; }

	/// <summary>
	/// MaxValue means no free-user ad has been scheduled yet; ShowFreeUserAds replaces it with the
	/// current time on the first eligible call without showing anything.
	/// </summary>
	public DateTime NextFreeUserAdsDate = DateTime.MaxValue;

    void Awake()
    {
        AdsManager.Instance = this;
    }

    IEnumerator Start()
    {
        // Polls every half second until Unity Ads is both initialized and ready, so the AdColony
        // and Google setup below runs only after that.
        while (
            !UnityEngine.Advertisements.Advertisement.isInitialized ||
            !UnityEngine.Advertisements.Advertisement.IsReady())
        {
            yield return new WaitForSeconds(0.5f);
        }

        AdColonyAppId = "YOUR_ADCOLONY_APP_ID";
        AdColonyZone = "YOUR_ADCOLONY_ZONE_ID";

        AdColony.Configure("1.0", AdColonyAppId, new string[] { AdColonyZone });

        AdColony.OnVideoStarted = OnVideoStarted;
        AdColony.OnVideoFinished = OnVideoFinished;

        GoogleMobileAd.Init();
    }

    /// <summary>
    /// AdColony completion callback: true grants the pending reward through AdsFinished, false
    /// shows the failure popup.
    /// </summary>
    void OnVideoFinished(bool ad_shown)
    {
        UIManager.Instance.Hide<UI.TempBlockPanel>();
        if (ad_shown)
        {
            AdsFinished();
        }
        else
        {
            AdsFailed();
        }
    }

    void OnVideoStarted()
    {
        UIManager.Instance.Show<UI.TempBlockPanel>();
    }

    void Update()
    {
    }

    /// <summary>
    /// Shows an interstitial at most once per 15 minutes, only with ads enabled
    /// (DisableGoogleMobileAds defaults to true) and tutorial step 6 or more. The first eligible
    /// call only arms the timer, so the first ad comes on the second eligible call, and the one
    /// after that at least 15 minutes later.
    /// </summary>
    public void ShowFreeUserAds()
    {
        if (UserDataManager.Instance == null)
            return;

        if (DisableGoogleMobileAds)
            return;

        if (UserDataManager.Instance.TutorialStep < 6)
        {
            return;
        }

        if (NextFreeUserAdsDate == DateTime.MaxValue)
        {
            NextFreeUserAdsDate = DateTime.UtcNow;
            return;
        }

        if (NextFreeUserAdsDate > DateTime.UtcNow)
            return;

        NextFreeUserAdsDate = DateTime.UtcNow.AddMinutes(15);

        ShowGoogleMobileAds();
    }

    public void ShowUnityAds()
    {
        // The blocking panel stays up until HandleShowResultUnityAds hides it.
        UIManager.Instance.Show<UI.TempBlockPanel>();
        var show_options = new UnityEngine.Advertisements.ShowOptions();
        show_options.resultCallback = HandleShowResultUnityAds;

        UnityEngine.Advertisements.Advertisement.Show("rewardedVideo", show_options);
    }

    public void ShowGoogleMobileAds()
    {
        GoogleMobileAd.StartInterstitialAd();
    }

    public void ShowAdColony()
    {
        if (AdColony.IsVideoAvailable(AdColonyZone))
            AdColony.ShowVideoAd(AdColonyZone);
        else
            AdsFailed();
    }

    public void Show()
    {
        ShowUnityAds();
    }

    /// <summary>
    /// Before the cooldown time, shows a notice popup instead of an ad; otherwise marks InstantStep
    /// as pending before requesting the video.
    /// </summary>
    public void ShowInstantStepRewardAds()
    {
        if (NextInstantStepAdsTime > DateTime.UtcNow)
        {
            var popup = UIManager.Instance.Create<UI.UIPopup>();
            var popup_style = popup.Init(UI.UIPopup.PopupStyle.CommonOk) as UI.Popup.DefualtPopupStyle;
            popup_style.SetText(0, Enums.TextCategory.System, 785);
        }
        else
        {
            NowAdsType = AdsType.InstantStep;
            ShowUnityAds();
        }
    }

    /// <summary>
    /// Same check as the instant-step path, using NextBoonAdsTime and marking Boon as pending.
    /// </summary>
    public void ShowBoonAds()
    {
        if (NextBoonAdsTime > DateTime.UtcNow)
        {
            var popup = UIManager.Instance.Create<UI.UIPopup>();
            var popup_style = popup.Init(UI.UIPopup.PopupStyle.CommonOk) as UI.Popup.DefualtPopupStyle;
            popup_style.SetText(0, Enums.TextCategory.System, 785);
        }
        else
        {
            NowAdsType = AdsType.Boon;
            ShowUnityAds();
        }
    }

    public void HandleShowResultUnityAds(UnityEngine.Advertisements.ShowResult result)
    {
        UIManager.Instance.Hide<UI.TempBlockPanel>();

        switch (result)
        {
            case UnityEngine.Advertisements.ShowResult.Finished:
                {
                    AdsFinished();
                }break;

            case UnityEngine.Advertisements.ShowResult.Skipped:
                {
                    AdsSkipped();
                }break;
            // NowAdsType is left as it is here, so a finished AdColony video still grants the same
            // reward through OnVideoFinished.
            case UnityEngine.Advertisements.ShowResult.Failed:
                {
                    //unity 실패시 adcolony 재생
                    ShowAdColony();
                }break;
        }
    }

    /// <summary>
    /// Sends one RewardAds message for the pending type; with NowAdsType None no message is sent.
    /// </summary>
    void AdsFinished()
    {
        switch (NowAdsType)
        {
            case AdsType.InstantStep:
                {
                    Galrolio.Network.Write(new Message.Module.Synchronize.RewardAds()
                    {
                        Type = (Schema.Enums.Ads.Type)Ads.Type.InstantStep,
                    }, true);
                    break;
                }
            case AdsType.Boon:
                {
                    Galrolio.Network.Write(new Message.Module.Synchronize.RewardAds()
                    {
                        Type = (Schema.Enums.Ads.Type)Ads.Type.Boon,
                    }, true);
                    break;
                }
        }
        NowAdsType = AdsType.None;
    }

    void AdsSkipped()
    {
        var popup = UIManager.Instance.Create<UI.UIPopup>();
        var popup_style = popup.Init(UI.UIPopup.PopupStyle.CommonOk) as UI.Popup.DefualtPopupStyle;
        popup_style.SetText(0, Enums.TextCategory.System, 788);

        NowAdsType = AdsType.None;
    }

    /// <summary>
    /// Also reached when AdColony has no video available after a Unity failure.
    /// </summary>
    void AdsFailed()
    {
        var popup = UIManager.Instance.Create<UI.UIPopup>();
        var popup_style = popup.Init(UI.UIPopup.PopupStyle.CommonOk) as UI.Popup.DefualtPopupStyle;
        popup_style.SetText(0, Enums.TextCategory.System, 786);

        NowAdsType = AdsType.None;
    }
}
