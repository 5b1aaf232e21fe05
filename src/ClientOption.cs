/*
 * Holds the player's client settings as one static instance saved to and loaded from a binary file
 * under the persistent data path. Load must run before Save, because Save writes the static
 * Instance rather than the object it is called on. Both end by reapplying the UI font. On first
 * run, Load picks a language from the device and then sets the frame rate from Low.
 */
using System;
using System.Runtime.Serialization.Formatters.Binary;
using UnityEngine;

using Metadata;
using static Enums.Ingame;
using Enums;


using Util;
using JAPAPI = Client.Unity;

[Serializable]
public class ClientOption
{
	/// <summary>
	/// Assigned only by Load; Save persists this object, not its receiver.
	/// </summary>
	public static ClientOption Instance;

	public bool IsConfirmAccessTerm;
	public SystemLanguage Language;
    public bool EffectSound = true;
    public bool BackgroundSound = true;
    public bool PushAlram = true;
	public bool IsWIFIDownLoad;
    public bool InfoPublic = true;
    
    public int LastPlayedHgihkurd;

    public bool Low;

    public int PlusCash;
    public int PlusRudder;
    public int PlusGold;
    public int PlusMagicBeer;
    public int PlusCheat;

    public int UserCnt;

    public CannonMode cannonMode;

    public int HighKurdClear;

    public bool DefenceTip;
    public bool AutoTip;

    public int WantedEventStep;
    public bool colonyTip;

    public ClientOption() {
        cannonMode = CannonMode.Point;
    }

	public void Save()
	{
		BinaryFile.Save(Application.persistentDataPath + "/Optio.dt", Instance);
        SetFont();
    }

	public static void Load()
	{
		var temp = BinaryFile.TempFileLoad<ClientOption>(Application.persistentDataPath + "/Optio.dt");

		if (temp == null)
		{
			Util.Debug.Log("ClientOption - Load  =  null");
			Instance = new ClientOption();

            // Maps the device language onto the supported set, e.g. ChineseSimplified becomes
            // Chinese, and an unlisted language such as French becomes English.
            switch (Application.systemLanguage)
            {
                default:
                    Instance.Language = SystemLanguage.English;
                    break;
                case SystemLanguage.Korean:
                    Instance.Language = SystemLanguage.Korean;
                    break;
                case SystemLanguage.ChineseSimplified:
                case SystemLanguage.Chinese:
                    Instance.Language = SystemLanguage.Chinese;
                    break;
                case SystemLanguage.ChineseTraditional:
                    Instance.Language = SystemLanguage.ChineseTraditional;
                    break;
                case SystemLanguage.Japanese:
                    Instance.Language = SystemLanguage.Japanese;
                    break;
            }
		}
		else
		{
			Util.Debug.Log("ClientOption - serialdata");
			Instance = temp;
		}		
        SetFont();
        // Low mode caps the target at 35 frames per second instead of 60.
        if (Instance.Low)
        {
            Application.targetFrameRate = 35;
        }
        else
        {
            Application.targetFrameRate = 60;
        }
	}

    public static void SetFont()
    {
        // Returns quietly until both the global save and the table data exist, so an early call
        // from Load may change nothing.
        if (GlobalSave.Instance == null || !TableDataManager.IsLoaded)
            return;
        
        // The font name is read from the Setting text entry with key 2.
        var font = TableDataManager.GetMetadata<Metadata.Text>(
            new Metadata.Text.Key(TextCategory.Setting, 2)).GetText();
        GlobalSave.Instance.MainFont.fontNames = new string[] { font };

        var texts = UIManager.Instance.gameObject.transform.GetComponentsInChildren<UnityEngine.UI.Text>();
        // Notifying every Text under the UI root makes labels already on screen rebuild with the
        // new font.
        foreach(var text in texts)
        {
            text.FontTextureChanged();
        }
    }
}
