/*
 * Download notice popup. Awake chooses its message from the client language, and it closes by
 * playing its close animation before destroying itself.
 */
using UnityEngine;
using UnityEngine.UI;

public class UIDownLoad : MonoBehaviour
{
    
    [SerializeField]
    public Text Text;

    void Awake()
    {
        switch (ClientOption.Instance.Language)
        {
            case SystemLanguage.English:        this.Text.text = "Downloading data. Check your WiFi environment."; break;
            case SystemLanguage.Chinese:
            case SystemLanguage.ChineseSimplified:   this.Text.text = "正在下载数据。请检查是否连接WIFI。"; break;
            case SystemLanguage.ChineseTraditional:  this.Text.text = "正在下載資料。請檢查是否連結WIFI。"; break;
            case SystemLanguage.Japanese:            this.Text.text = "データをダウンロードします。Wi-Fi接続を確認してください。"; break;
            // Korean, and every language without its own case, gets the English message.
            default:                            this.Text.text = "Downloading data. Check your WiFi environment."; break;
        }
    }

    public void ClosePopup()
    {
        // DestroySelf is handed to the close animation as its callback rather than called
        // directly.
        SyncAnimation.OnCloseAnim(this.gameObject, DestroySelf);
    }

    public void DestroySelf()
    {
        Destroy(this.gameObject);
    }

}
