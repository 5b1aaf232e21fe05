/*
 * Spell slot in the battle deck: Init creates a UICoinSpell under the pivot with the user's level
 * for that spell and keeps the slot index, and OnClick, in RegionBattlePVP only, resets the
 * panel's spell selection, reports the index to the scene and shows this slot's marker.
 */
using UnityEngine;
using Metadata;
namespace UI
{
    /// <summary>
    /// UI에 있는 단일 캐릭터 UI슬롯에 들어가는 스크립트
    /// </summary>
    public class UIInGameSpellSlot : UICoinSlot
    {
        private InGameDeckPanel inGameDeckPanel;

        private bool isPressed;

        private float pressCounter;

        private Metadata.Spell spellMetadata;
        
        [SerializeField]
        private GameObject Selected;

        public UICoinSpell Spell;

        private int index;

        public void SetSlotName(string name)
        {
            pivot.name = name;
        }

        public void Init(Metadata.Spell spellData, int id)
        {
            index = id;
            //패널 설정
            UIManager.Instance.TryGetPanel<InGameDeckPanel>(out inGameDeckPanel);

            //출력
            Spell = UIManager.Instance.Create<UICoinSpell>(pivot);
            Spell.Init(spellData, UserDataManager.Instance.GetSpellLv(spellData.Id));
            spellMetadata = spellData;

        }

        public void OnClick()
        {
            // Clicks do nothing without a current ship, without a scene instance, or outside
            // RegionBattlePVP.
            if (inGameDeckPanel.CurrentShip == null)
            {
                return;
            }

            if (Scene.InGameScene.Instance == null)
            {
                return;
            }

            if (Scene.InGameScene.Instance.CurMode != Enums.Ingame.GameMode.RegionBattlePVP)
            {
                return;
            }


            // The reset runs before the marker is shown, so this slot's own marker is not cleared
            // by it.
            inGameDeckPanel.SpellResetSelect();

            Scene.InGameScene.Instance.OnSpellClick(index);

            Selected.gameObject.SetActive(true); 
        }      
        
        public void DisSelected()
        {
            Selected.gameObject.SetActive(false);
        }

        
    }
}
