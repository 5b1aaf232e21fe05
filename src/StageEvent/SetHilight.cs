using UnityEngine;

namespace StageEvent
{
    /// <summary>
    /// Lifts a button above the screen and waits until the player presses it.
    /// Params: [1] the path of the object holding the button.
    /// </summary>
    public class SetHilight : StageEvent
    {
        string targetPath;
        bool finished;

        public SetHilight()
        {
        }

        public override void Init(string[] paramStrins)
        {
            targetPath = paramStrins[1];
        }

        public override void Start()
        {
            GameObject target = GameObject.Find(targetPath);
            if (target == null)
            {
                Util.Debug.LogError("SetHilight target not found : " + targetPath);
                finished = true;
                return;
            }

            UIManager.Instance.Show<UI.HighlightPanel>().Init(this, target);
        }

        public void Finish()
        {
            finished = true;
        }

        public override bool Check()
        {
            return finished;
        }
    }
}
