/*
 * Drives the map tool's main menu panel. Most buttons play the "Close" animation and then show
 * another panel. The yard and mast buttons instead toggle a small sub-state held in CurState, and
 * state changes are ignored while isPlaying is set. Back and Escape both check the boarding crew,
 * snapshot the edited ship into the selected preset and send every preset to the server. A
 * self-PvP button runs the same save and then loads a battle against preset slot 3.
 */
using UnityEngine;
using UI;
using System.Collections.Generic;
using Schema;
using Scene;
using Enums;

namespace UI
{
    [UIManager.UIAtt("MaptoolMainPanel")]
    public class MaptoolMainPanel : UI
    {
        /// <summary>
        /// Sub-states kept in CurState. The yard and mast buttons only toggle among Yard, Mast and
        /// YardMastPop, and the move button sets Move.
        /// </summary>
        public enum MaptoolUI
        {
            Normal,
            YardMastPop,
            Yard,
            Mast,
            Move
        }
        /// <summary>
        /// Serialized, so its starting value comes from the inspector. Within this class
        /// ChangeState is the only writer.
        /// </summary>
        [SerializeField]
        MaptoolUI CurState;

        Animator animator;

        [SerializeField]
        GameObject DefenceTip;
        /// <summary>
        /// Set by AniStared and cleared by AniFinished. While it is true, ChangeState drops every
        /// request.
        /// </summary>
        bool isPlaying;

        public override bool IsStackable()
        {
            return true;
        }

        /// <summary>
        /// Escape goes through the same crew check and preset save as the back button, so
        /// IsSavePossible can refuse it too.
        /// </summary>
        public override void OnClickEscape()
        {
            OnBackButtonClick();
        }

        /// <summary>
        /// Stores the dismissal in ClientOption and saves it at once, so Awake keeps the tip hidden
        /// on every later open.
        /// </summary>
        public void CloseDefenceTip()
        {
            DefenceTip.SetActive(false);
            ClientOption.Instance.DefenceTip = true;
            ClientOption.Instance.Save();
        }

        /// <summary>
        /// The Animator must sit on this same GameObject, because Close, ReturnOpen and this method
        /// all use the reference cached here.
        /// </summary>
        void Awake()
        {
            animator = gameObject.GetComponent<Animator>();
            animator.Play("Open");

            // Defence Tip
            if (ClientOption.Instance.DefenceTip)
            {
                DefenceTip.SetActive(false);
            }
        }

        void AniStared()
        {
            isPlaying = true;
        }

        void AniFinished()
        {
            isPlaying = false;
        }

        /// <summary>
        /// Silently ignores the new state while an animation is flagged as playing, so a click made
        /// during a transition changes nothing.
        /// </summary>
        public void ChangeState(MaptoolUI s)
        {
            if (isPlaying == true)
                return;

            CurState = s;
        }

        /// <summary>
        /// Picks the object in the scene first, then sets Move, starts the close animation and
        /// shows the edit panel.
        /// </summary>
        public void OnMoveButtonClick()
        {
            MapToolScene.Instance.OnPickObj();
            ChangeState(MaptoolUI.Move);
            Close();
            UIManager.Instance.Show<MapToolEditPanel>();
        }

        public void OnYardMastButtonClick()
        {
            Close();
            UIManager.Instance.Show<MapToolYardMastListPanel>();
        }

        /// <summary>
        /// Sets SkipOnce on the animator's DestroyOnAniStateExit behaviour before replaying "Open",
        /// so the panel can be reopened from the state it was in.
        /// </summary>
        public void ReturnOpen()
        {
           animator.GetBehaviour<Util.DestroyOnAniStateExit>().SkipOnce = true;
           animator.Play("Open");
        }

        /// <summary>
        /// Only starts the "Close" animation. This method does not hide or destroy the panel
        /// itself.
        /// </summary>
        public void Close()
        {
           animator.Play("Close");
        }

        /// <summary>
        /// Toggles between Yard and YardMastPop. From Normal, Mast or Move nothing happens; for
        /// example, CurState Mast stays Mast.
        /// </summary>
        public void OnYardButtonClick()
        {
            if (CurState == MaptoolUI.Yard)
                ChangeState(MaptoolUI.YardMastPop);
            else if (CurState == MaptoolUI.YardMastPop)
                ChangeState(MaptoolUI.Yard);
        }

        /// <summary>
        /// Mirror of OnYardButtonClick for Mast. From Yard, Normal or Move the state is left
        /// unchanged.
        /// </summary>
        public void OnMastButtonClick()
        {
            if (CurState == MaptoolUI.Mast)
                ChangeState(MaptoolUI.YardMastPop);
            else if (CurState == MaptoolUI.YardMastPop)
                ChangeState(MaptoolUI.Mast);
        }

        public void OnMapObjButtonClick()
        {
            Close();
            UIManager.Instance.Show<MapToolMapObjectPanel>();
        }

        public void OnCharacterButtonClick()
        {
            Close();
            UIManager.Instance.Get<MapToolCharacterListPanel>().Open();
        }

        public void OnAppearanceButtonClick()
        {
            Close();
            UIManager.Instance.Show<ThemeManagePanel>();
        }

        public void OnUpgradeButtonClick()
        {
            Close();
            UIManager.Instance.Show<MapToolSpellPanel>();
        }

        /// <summary>
        /// Shows a fading System text and returns false when the crew is not ready. The zero check
        /// runs first so an empty crew gets its own message. For example, with a limit of 3, a crew
        /// of 0 shows text 92 and a crew of 2 shows text 98.
        /// </summary>
        bool IsSavePossible()
        {
            // ~. 탑승한 멤버가 없을 때.
            if( UserDataManager.Instance.BoardingCharacterDatas.Count == 0 )
            {
                FadeTextPanel fadeTextPanel = UIManager.Instance.Show<FadeTextPanel>();
                fadeTextPanel.Init( TableDataManager.GetMetadata<Metadata.Text>
                    ( new Metadata.Text.Key( Enums.TextCategory.System, 92 ) ) );
                return false;
            }

            // ~. 탑승 인원수가 부족할 때.
            if( UserDataManager.Instance.BoardingCharacterDatas.Count < MapToolScene.Instance.BoardingCharacterLimitOfScript )
            {
                FadeTextPanel fadeTextPanel = UIManager.Instance.Show<FadeTextPanel>();
                fadeTextPanel.Init( TableDataManager.GetMetadata<Metadata.Text>
                    ( new Metadata.Text.Key( Enums.TextCategory.System, 98 ) ) );
                return false;
            }

            return true;
        }       

        /// <summary>
        /// Stops without saving if IsSavePossible fails. Otherwise it marks the scene change,
        /// writes the live ship into the selected slot, reselects that slot and sends all presets.
        /// </summary>
        public void OnBackButtonClick()
        {
            if( IsSavePossible() == false )
            {
                return;
            }

            MapToolScene.Instance.IsSceneChange = true;

            //backup
            Schema.Data.Preset backup = MapToolScene.Instance.GetMyShip().SaveShipNetwork();
            // The snapshot is stamped with the selected slot before it is stored, so the preset
            // and its key agree.
            backup.Slot = UserDataManager.Instance.SelectedPresetSlot;
            UserDataManager.Instance.SetPreset(UserDataManager.Instance.SelectedPresetSlot, backup);

            //Save
            UserDataManager.Instance.SeletPreset(UserDataManager.Instance.SelectedPresetSlot);
            // The message carries the selected slot plus every preset in ShipPresets, not just the
            // one that was edited.
            Message.Module.Port.SaveShips saveShipMessage = new Message.Module.Port.SaveShips();
            saveShipMessage.SelectSlot = UserDataManager.Instance.SelectedPresetSlot;
            foreach (KeyValuePair<int, Schema.Data.Preset> preset in UserDataManager.Instance.ShipPresets)
            {
                saveShipMessage.Presets.Add(preset.Value);
            }
            Galrolio.Network.Write(saveShipMessage, true);
            // CashedPresets receives the same list instance that was placed in the outgoing
            // message.
            Galrolio.Port.CashedPresets = saveShipMessage.Presets;
        }

        /// <summary>
        /// Looks up the MastConfig row by index, prepares a new mast or yard at the centre of the
        /// view, then hides the panel.
        /// </summary>
        public void OnCreateMastYard(int index)
        {
            Metadata.MastConfig data = TableDataManager.GetMetadata<Metadata.MastConfig>(index);

            MapToolPrepareObj.MapToolObj type;

            // Only MastType.Mast maps to Mast; every other type is prepared as a Yard.
            if (data.Type == Enums.ShipObj.MastType.Mast)
                type = MapToolPrepareObj.MapToolObj.Mast;
            else
                type = MapToolPrepareObj.MapToolObj.Yard;

            MapToolScene.Instance.PrepareObject( index, type , 1, 0 );
            MapToolScene.Instance.PrepareObjectCenterPos();

            // Deactivates the panel immediately instead of playing the close animation.
            gameObject.SetActive(false);
        }

        public void OnDecoButtonClick()
        {
            Close();
            UIManager.Instance.Show<MapToolDecoListPanel>();
        }

        public void OnShipBuyClick()
        {
            Close();
            UIManager.Instance.Show<MapToolShipPanel>();
        }

        /// <summary>
        /// Requires the same crew check as saving, plus an existing preset in slot 3, before it
        /// asks for confirmation.
        /// </summary>
        public void OnBattleMySelf()
        {
            //~. 함선 편성 불가능 상태(주포 무장등 장착 개수 불충분)일 때 PvP 시작 불가.
            if( IsSavePossible() == false )
            {
                return;
            }

            //~. 자신의 플리트가 3덱이 없다면 PvP 불가능.
            if( UserDataManager.Instance.ShipPresets.ContainsKey( 3 ) == false )
            {
                // Slot 3 is the opponent fleet, so without it a one-button popup shows System text
                // 702 and nothing else happens.
                UIPopup popUp = UIManager.Instance.Create<UIPopup>();
                global::UI.Popup.DefualtPopupStyle style = popUp.Init( UIPopup.PopupStyle.CommonOk );

                style.SetText( 0, Enums.TextCategory.System, 702 );
                return;
            }

            UIPopup UIpopUp = UIManager.Instance.Create<UIPopup>();
            global::UI.Popup.DefualtPopupStyle UIstyle = UIpopUp.Init(UIPopup.PopupStyle.CommonOkCancel);
            UIstyle.SetText(0, Enums.TextCategory.System, 701);
            // The OK handler repeats the back-button save and then configures and loads the battle
            // scene.
            UIstyle.AddButtonEvent(0, ()=>
            {
                // Set to false here, whereas the back-button path sets it to true.
                MapToolScene.Instance.IsSceneChange = false;

                //backup
                Schema.Data.Preset backup = MapToolScene.Instance.GetMyShip().SaveShipNetwork();
                backup.Slot = UserDataManager.Instance.SelectedPresetSlot;
                UserDataManager.Instance.SetPreset(UserDataManager.Instance.SelectedPresetSlot, backup);

                //Save
                UserDataManager.Instance.SeletPreset(UserDataManager.Instance.SelectedPresetSlot);
                Message.Module.Port.SaveShips saveShipMessage = new Message.Module.Port.SaveShips();
                saveShipMessage.SelectSlot = UserDataManager.Instance.SelectedPresetSlot;
                foreach (KeyValuePair<int, Schema.Data.Preset> preset in UserDataManager.Instance.ShipPresets)
                {
                    saveShipMessage.Presets.Add(preset.Value);
                }
                Galrolio.Network.Write(saveShipMessage, true);
                Galrolio.Port.CashedPresets = saveShipMessage.Presets;

                // The opponent is the player's own deck, so the enemy level is the player's own
                // level.
                GlobalSave.Instance.pvpEnemyLevel = UserDataManager.Instance.UserLevel;
                
                //함대전
                Scene.InGameScene.SceneOption = new Scene.InGameScene.Option();
                // Fills the newly created options before LoadScene is called: self PvP against
                // preset slot 3, RegionBattlePVP mode and the PVPSchemaIniter type.
                Scene.InGameScene.SceneOption.PVP = new Scene.InGameScene.Option.PVPOption();
                Scene.InGameScene.SceneOption.PVP.pvpType = Enums.Ingame.PvpType.Myself;
                Scene.InGameScene.SceneOption.PVP.pvpEnemyPreset = UserDataManager.Instance.ShipPresets[3]; // <-deck3과 싸우기.
                Scene.InGameScene.SceneOption.Mode = Enums.Ingame.GameMode.RegionBattlePVP;
                Scene.InGameScene.SceneOption.IniterType = typeof(Scene.InGameScene.PVPSchemaIniter);

                SceneManager.Instance.LoadScene<Scene.InGameScene>(null);
            }, true);
        }
    }
}
