/*
 * Copies a selected label's text into the shown Ip field and the static IP string.
 */
using UnityEngine;
using static UIManager;
using UnityEngine.UI;


public class ServerSelectLivePanel : MonoBehaviour
{
    [SerializeField]
    Text Ip;

    public static string IP;

    void Start()
    {
        
    }

    public void OnSelectLive(Text text)
    {
        Ip.text = text.text;
        IP = text.text;
    }
}
