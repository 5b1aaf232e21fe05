using UnityEngine;

namespace UI
{
    /// <summary>
    /// The stars a colony battle has earned so far, one object a star.
    /// </summary>
    [UIManager.UIAtt("ColonyStarPanel")]
    public class ColonyStarPanel : UI
    {
        [SerializeField]
        private GameObject[] stars;

        public void Init(int starPoint)
        {
            for (int i = 0; i < stars.Length; i++)
            {
                stars[i].SetActive(i < starPoint);
            }
        }
    }
}
