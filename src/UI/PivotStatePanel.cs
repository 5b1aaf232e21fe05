/*
 * Turns off the loading and connecting texts once, when the component wakes, so both start hidden;
 * Update has an empty body.
 */
using UnityEngine;

namespace UI
{
    public class PivotStatePanel : MonoBehaviour
    {
        [SerializeField]
        private GameObject InfoParent;

        [SerializeField]
        private GameObject LoadText;

        [SerializeField]
        private GameObject ConnectText;

        private void Awake()
        {
            OffAllText();
        }

        private void Update()
        {

        }

        void OffAllText()
        {
            LoadText.SetActive(false);
            ConnectText.SetActive(false);
        }
    }
}
