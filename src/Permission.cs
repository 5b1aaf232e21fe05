/*
 * Three permission flags are shared by Start, the request callback and Update. Start fills them:
 * devices below API level 23 are treated as already granted, and otherwise PermissionsManager is
 * asked. If any permission is missing, Start shows one combined localized dialog. Closing that
 * dialog either opens the app settings page and quits, or subscribes
 * HandleActionPermissionsRequestCompleted and requests all three permissions. The callback sets
 * the flags only when no requested permission came back denied, and Update polls them every frame.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Gate scene: loads TitleScene only once storage and account permissions are all granted.
/// Missing ones are asked for after a dialog explains them; any denial ends with a dialog that
/// quits the app.
/// </summary>
public class Permission : MonoBehaviour
{

    /// <summary>
    /// Update reads these every frame, and all three must be true before TitleScene loads. In the
    /// code shown, only Start and the permission callback write them.
    /// </summary>
    private bool READ_EXTERNAL_STORAGE = false;
    private bool WRITE_EXTERNAL_STORAGE = false;
    private bool GET_ACCOUNTS = false;

    private static System.Action<AndroidDialogResult> js;

    /// <summary>
    /// Runs when the plugin reports the outcome of RequestPermissions. A single denied entry shows
    /// the quit dialog and leaves the flags unchanged. Otherwise all three flags are set together,
    /// so the next Update moves on to TitleScene.
    /// </summary>
    void HandleActionPermissionsRequestCompleted(AN_GrantPermissionsResult res)
    {
        // Unsubscribes first, so each subscription made in the dialog callback handles exactly one
        // result.
        PermissionsManager.ActionPermissionsRequestCompleted -= HandleActionPermissionsRequestCompleted;

        // The loop returns at the first denial, so entries after it are neither logged nor
        // checked.
        foreach (KeyValuePair<AN_Permission, AN_PermissionState> res_Permission in res.RequestedPermissionsState)
        {
            AN_PermissionState result = res_Permission.Value;
            Debug.Log("HandleActionPermissionsRequestCompleted " + res_Permission.Key + " : " + res_Permission.Value);

            // 拒绝就退出游戏
            if(result == AN_PermissionState.PermissionDenied)
            {
                PermissionDenied();
                return;
            }
        }

        READ_EXTERNAL_STORAGE = true;
        WRITE_EXTERNAL_STORAGE = true;
        GET_ACCOUNTS = true;
    }

    /// <summary>
    /// Each text getter switches on the device language. Chinese and ChineseSimplified share one
    /// string, and any language not listed falls through to the English text after the switch.
    /// </summary>
    string getGetAccountText()
    {
        switch(Application.systemLanguage)
        {
            case SystemLanguage.Korean:
                return "[GET_ACCOUNT]\r\n계정정보를 구글게임서비스아이디로 저장하기 위하여 토큰을 사용합니다.";
            case SystemLanguage.English:
                return "[GET_ACCOUNT]\r\nUse tokens to save the account information to a Google game service ID.";
            case SystemLanguage.ChineseSimplified:
            case SystemLanguage.Chinese:
                return "[GET_ACCOUNT]\r\n为了使用Google Game服务的帐号来存储帐号资料系统将使用Token。";
            case SystemLanguage.ChineseTraditional:
                return "[GET_ACCOUNT]\r\n為了使用Google Game服務的帳號來存儲帳號資料系統將使用Token。";
            case SystemLanguage.Japanese:
                return "[GET_ACCOUNT]\r\nアカウント情報をGoogle ゲームサービスのIDで保存するためにトークンを利用します。";
        }

        return "[GET_ACCOUNT]\r\nUse tokens to save the account information to a Google game service ID.";
    }

    string getWriteExternalStorageText()
    {
        switch (Application.systemLanguage)
        {
            case SystemLanguage.Korean:
                return "[WRITE_EXTERNAL_STORAGE]\r\n게임데이터를 파일형태로 저장하기 위하여 저장권한을 요구합니다.";
            case SystemLanguage.English:
                return "[WRITE_EXTERNAL_STORAGE]\r\nProper permissions required to save game data as a file.";
            case SystemLanguage.ChineseSimplified:
            case SystemLanguage.Chinese:
                return "[WRITE_EXTERNAL_STORAGE]\r\n为了存储档案形式的游戏档系统送出存储授权请求。";
            case SystemLanguage.ChineseTraditional:
                return "[WRITE_EXTERNAL_STORAGE]\r\n為了存儲檔案形式的遊戲檔系統送出存儲授權請求。";
            case SystemLanguage.Japanese:
                return "[WRITE_EXTERNAL_STORAGE]\r\nゲームデータをファイル形式で保存するために保存権限がリクエストされます。";
        }

        return "[WRITE_EXTERNAL_STORAGE]\r\nProper permissions required to save game data as a file.";
    }

    string getReadExternalStorageText()
    {
        switch (Application.systemLanguage)
        {
            case SystemLanguage.Korean:
                return "[READ_EXTERNAL_STORAGE]\r\n파일형태의 게임데이터를 로드하기 위하여 로드권한을 요구합니다.";
            case SystemLanguage.English:
                return "[READ_EXTERNAL_STORAGE]\r\nProper permissions required to load the game data from a file.";
            case SystemLanguage.ChineseSimplified:
            case SystemLanguage.Chinese:
                return "[READ_EXTERNAL_STORAGE]\r\n为了读取档案形式的游戏档系统送出读取授权请求。";
            case SystemLanguage.ChineseTraditional:
                return "[READ_EXTERNAL_STORAGE]\r\n為了讀取檔案形式的遊戲檔系統送出讀取授權請求。";
            case SystemLanguage.Japanese:
                return "[READ_EXTERNAL_STORAGE]\r\nファイル形式のゲームデータを読み込むために読み込み権限がリクエストされます。";
        }

        return "[READ_EXTERNAL_STORAGE]\r\nProper permissions required to load the game data from a file.";
    }

    /// <summary>
    /// This closing text is used both in the combined request dialog and in the denial dialog.
    /// </summary>
    string getRequireText()
    {
        switch (Application.systemLanguage)
        {
            case SystemLanguage.Korean:
                return "재실행하여 권한을 수락해 주세요. " +
                "`다시 묻지 않기`를 체크하셨다면 폰 앱설정 - 톤톤해적단에서 확인 가능합니다.";
            case SystemLanguage.English:
                return "Please restart the game and accept the conditions." +
                    "If you have selected 'Do not ask again', please go to the app settings - TonTonPirates on your phone.";
            case SystemLanguage.ChineseSimplified:
            case SystemLanguage.Chinese:
                return "请接受授权请求。" +
                    "若已选择了不再问我选项，就可以在APP设置- TonTon海盗团 里确认内容。";
            case SystemLanguage.ChineseTraditional:
                return "請接受授權請求。" +
                    "若已選擇了不再問我選項，就可以在APP設置- TonTon海盜團 裡確認內容。";
            case SystemLanguage.Japanese:
                return "再実行して権限を承諾してください。質問非表示にチェックを入れた場合、端末のアプリ設定 - トントン海賊団 にて確認できます。";
        }

        return "Please restart the game and accept the conditions." +
          "If you have selected 'Do not ask again', please go to the app settings - TonTonPirates on your phone.";
    }

    /// <summary>
    /// Passed as an extra argument to AndroidMessage.Create, but only in the dialog variant that
    /// leads to the settings page.
    /// </summary>
    string getPermissionSettingText()
    {
        switch (Application.systemLanguage)
        {
            case SystemLanguage.Korean:
                return "권한설정";
            case SystemLanguage.English:
                return "Set permissions";
            case SystemLanguage.ChineseSimplified:
            case SystemLanguage.Chinese:
                return "授权";
            case SystemLanguage.ChineseTraditional:
                return "授權";
            case SystemLanguage.Japanese:
                return "権限の設定";
        }

        return "Set permissions";
    }

    /// <summary>
    /// Whatever result the dialog reports, its completion handler quits the application, so a
    /// denial never leads to the scene load in Update.
    /// </summary>
    void PermissionDenied()
    {
        AndroidMessage msg = AndroidMessage.Create("Permission", getRequireText(), AndroidDialogTheme.ThemeHoloLight);
        msg.ActionComplete
            += (result) =>
            {
                Application.Quit();
            };
    }

    // Use this for initialization
    void Start()
    {
        Debug.Log("OS - " + SystemInfo.operatingSystem);

        // Takes the three characters after the first hyphen in the OS description and parses them
        // as the API level. If there is no hyphen, IndexOf gives -1 and the slice starts at index
        // 0. int.Parse throws when the slice is not a number, which ends the rest of Start.
        int apiLevel = int.Parse(SystemInfo.operatingSystem.Substring(SystemInfo.operatingSystem.IndexOf("-") + 1, 3));

        Debug.Log("API Level = " + apiLevel);

        // Below level 23 no runtime request is made; every flag is set, so the next Update loads
        // TitleScene.
        if (apiLevel < 23)
        {
            READ_EXTERNAL_STORAGE = true;
            WRITE_EXTERNAL_STORAGE = true;
            GET_ACCOUNTS = true;
        }
        else
        {
            // From level 23 up, each flag reflects the current grant state. When all three are
            // already granted, no dialog is shown and Update proceeds at once.
            GET_ACCOUNTS = PermissionsManager.IsPermissionGranted(AN_Permission.GET_ACCOUNTS);
            READ_EXTERNAL_STORAGE = PermissionsManager.IsPermissionGranted(AN_Permission.READ_EXTERNAL_STORAGE);
            WRITE_EXTERNAL_STORAGE = PermissionsManager.IsPermissionGranted(AN_Permission.WRITE_EXTERNAL_STORAGE);

            Debug.Log("Permission " + "GET_ACCOUNTS " + GET_ACCOUNTS);
            Debug.Log("Permission " + "READ_EXTERNAL_STORAGE " + READ_EXTERNAL_STORAGE);
            Debug.Log("Permission " + "WRITE_EXTERNAL_STORAGE " + WRITE_EXTERNAL_STORAGE);


            if (!READ_EXTERNAL_STORAGE
                || !WRITE_EXTERNAL_STORAGE
                || !GET_ACCOUNTS
                )
            {
                // Starts true and is ANDed with each permission's answer, so one false among the
                // three sends the user to the settings branch. For example, true, false, true
                // gives false.
                bool ShouldShow = true;
                ShouldShow &= PermissionsManager.ShouldShowRequestPermission(AN_Permission.GET_ACCOUNTS);
                ShouldShow &= PermissionsManager.ShouldShowRequestPermission(AN_Permission.READ_EXTERNAL_STORAGE);
                ShouldShow &= PermissionsManager.ShouldShowRequestPermission(AN_Permission.WRITE_EXTERNAL_STORAGE);

                AndroidMessage msg;

                // 물어 보지 않기일 경우 처리
                if (ShouldShow == false)
                {
                    // Only this variant passes getPermissionSettingText; the message body is the
                    // same in both branches.
                    msg = AndroidMessage.Create("Permission", 
                        getGetAccountText()
                        + "\r\n\r\n"
                        + getWriteExternalStorageText()
                        + "\r\n\r\n"
                        + getReadExternalStorageText()
                        + "\r\n\r\n"
                        + getRequireText(), getPermissionSettingText(), AndroidDialogTheme.ThemeHoloLight);
                }
                else
                {
                    msg = AndroidMessage.Create("Permission", 
                        getGetAccountText()
                        + "\r\n\r\n"
                        + getWriteExternalStorageText()
                        + "\r\n\r\n"
                        + getReadExternalStorageText()
                        + "\r\n\r\n"
                        + getRequireText(), AndroidDialogTheme.ThemeHoloLight);
                }
                // The lambda captures ShouldShow, so the branch chosen above is also the one taken
                // when the dialog completes. The result value itself is not inspected.
                msg.ActionComplete
                    += (result) =>
                    {
                        if (!ShouldShow)
                        {
                            AndroidNativeUtility.OpenSettingsPage(AN_SettingsPage.APPLICATION_DETAILS_SETTINGS);

                            // The app quits; the user has to relaunch after granting in the settings.
                            Application.Quit();
                        }
                        else
                        {
                            // The answer comes to HandleActionPermissionsRequestCompleted.
                            PermissionsManager.ActionPermissionsRequestCompleted += HandleActionPermissionsRequestCompleted;
                            // All three are requested together, including any that Start found
                            // already granted.
                            PermissionsManager.RequestPermissions(AN_Permission.GET_ACCOUNTS, AN_Permission.READ_EXTERNAL_STORAGE, AN_Permission.WRITE_EXTERNAL_STORAGE);
                        }
                    };
            }
        }
    }

    // Update is called once per frame
    void Update()
    {

        // Polled every frame. While any flag is false, for instance while a dialog is open or
        // after a denial, Update only logs.
        if ( READ_EXTERNAL_STORAGE 
            && WRITE_EXTERNAL_STORAGE
            && GET_ACCOUNTS
            )
        {
            // LoadScene is called on every frame the condition holds, until the scene actually
            // switches.
            UnityEngine.SceneManagement.SceneManager.LoadScene("TitleScene");
        }
        else
        {
            Debug.Log("Permission Not Ready");
        }
    }
}
