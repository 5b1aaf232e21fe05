/*
 * Shows the logo that matches the client language at startup. While asset bundles are still
 * downloading, it reveals waiting characters one by one at growing intervals. Once the download
 * reports complete, every character is hidden.
 */
using UnityEngine;
using UnityEngine.UI;

public class NLogoPanel : MonoBehaviour
{

    [SerializeField]
    GameObject logo_KR;

    [SerializeField]
    GameObject logo_EN;

    [SerializeField]
    GameObject logo_CN;

    [SerializeField]
    GameObject logo_TW;

    [SerializeField]
    GameObject logo_JP;

    [SerializeField]
    GameObject[] Characters;

    /// <summary>
    /// Delay before the next character appears. It doubles after each reveal, so with the default
    /// of 3 seconds the first character shows after 3 s, the second 6 s later and the third 12 s
    /// later.
    /// </summary>
    float timeMax = 3;
    float time;
    int index = 0;
    bool touch = false;

    void Awake()
    {
        switch (ClientOption.Instance.Language)
        {
            case SystemLanguage.Korean:         logo_KR.SetActive(true); break;
            case SystemLanguage.English:        logo_EN.SetActive(true); break;
            case SystemLanguage.Chinese:
            case SystemLanguage.ChineseSimplified:   logo_CN.SetActive(true); break;
            case SystemLanguage.ChineseTraditional:  logo_TW.SetActive(true); break;
            case SystemLanguage.Japanese:            logo_JP.SetActive(true); break;
            default:                            logo_EN.SetActive(true); break;
        }
    }


    void Update()
    {
        if (Characters == null)return;

        if( AssetBundleManager.IsDownLoadComplete() == false )
        {
            time += Time.deltaTime;
            if (time > timeMax)
            {
                time = 0;
                timeMax *= 2;
                // index keeps counting past the end of the array, so any extra intervals show
                // nothing.
                if (Characters.Length > index)
                {
                    Characters[index].SetActive(true);
                }
                index++;
            }
        }
        else
        {
            // touch makes the hiding loop run only on the first frame after completion is seen.
            if (touch == false)
            {
                for (int i = 0; i < Characters.Length; i++)
                {
                    Characters[i].SetActive(false);
                }
            }
            touch = true;
        }
    }
    
}
