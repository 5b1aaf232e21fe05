/*
 * Coin slot that shows one pirate card. When clicked, it reports itself to the awakening panel
 * passed to Init, so Init must run before any click.
 */
using Data;
using static UIManager;
using UnityEngine;

namespace UI
{
    /// <summary>
    /// 세력
    /// </summary>
    [UIAtt(PrefabName)]
    public class PirateAwakePirateSlot_New : UICoinSlot
    {
        public const string PrefabName = "PirateAwakePirateSlot_New";

        // Panel_References
        PirateAwakePanel_New mainPanel;

        public void Init(Card data, PirateAwakePanel_New mainPanel)
        {
            this.mainPanel = mainPanel;
            // Card 초기화
            base.Init(data);
        }

        public void OnClick()
        {
            // 클릭시 Panel에 내 정보 전달
            mainPanel.SelectPirateSlot(this);
        }
        
    }
}
