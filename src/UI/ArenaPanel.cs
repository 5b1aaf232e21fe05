using UnityEngine;

namespace UI
{
    /// <summary>
    /// The arena battle's wave and score: the total so far and the points the last hit added.
    /// </summary>
    [UIManager.UIAtt("ArenaPanel")]
    public class ArenaPanel : UI
    {
        [SerializeField]
        private UIImageText scoreText;

        [SerializeField]
        private UIImageText plusText;

        [SerializeField]
        private UIImageText waveText;

        public void Init()
        {
            scoreText.SetNum(UserDataManager.Instance.ArenaScore);
            plusText.gameObject.SetActive(false);
        }

        public void WaveNum(int wave)
        {
            waveText.SetNum(wave);
        }

        public void PlusEff(int score)
        {
            plusText.gameObject.SetActive(true);
            plusText.SetNum(score);
            scoreText.SetNum(UserDataManager.Instance.ArenaScore);
        }
    }
}
