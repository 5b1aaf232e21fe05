using UnityEngine;

namespace StageEvent
{
    /// <summary>
    /// Points the tutorial finger at an object and goes on. Params: [1] the path of the object, or
    /// Off to take the finger away; [2] Top, Bot or Drag, the finger that points.
    /// </summary>
    public class Finger : StageEvent
    {
        string targetPath;
        string finger;

        public Finger()
        {
        }

        public override void Init(string[] paramStrins)
        {
            targetPath = paramStrins[1];
            finger = paramStrins.Length > 2 ? paramStrins[2] : "Top";
        }

        public override void Start()
        {
            if (targetPath == "Off")
            {
                UIManager.Instance.Hide<UI.UITutorialFingerPanel>();
                return;
            }

            UI.UITutorialFingerPanel panel = UIManager.Instance.Show<UI.UITutorialFingerPanel>();
            GameObject target = GameObject.Find(targetPath);
            if (target != null)
                panel.transform.position = target.transform.position;

            if (finger == "Drag")
                panel.OnDragFinger();
            else if (finger == "Bot")
                panel.OnBotFinger();
            else
                panel.OnTopFinger();
        }
    }
}
