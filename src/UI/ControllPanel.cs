using UnityEngine;
using UnityEngine.EventSystems;
using Scene;

namespace UI
{
    /// <summary>
    /// Full-screen touch surface. In battle, with a pirate loaded, a drag pulls the cannon back:
    /// the pull sets its angle and its power (half the screen height is full power) and letting go
    /// fires while the cannon is in view; in point mode a tap fires at the spot tapped. A tap with
    /// a spell selected casts it there. Any other drag moves the camera.
    /// </summary>
    [UIManager.UIAtt("ControllPanel")]
    public class ControllPanel : UI, IPointerDownHandler, IDragHandler, IPointerUpHandler
    {
        [SerializeField]
        private GameObject pointTarget;

        private bool aiming = false;

        public bool IsEnabled { get { return isActiveAndEnabled; } }

        public void OnColtrollEvent(string eventName)
        {
            if (eventName == "refresh")
                RefreshUI();
        }

        public override void RefreshUI()
        {
            CharacterCannon cannon = GetCannon();
            pointTarget.SetActive(cannon != null && cannon.IsLoaded && ClientOption.Instance.cannonMode == Enums.Ingame.CannonMode.Point);
        }

        CharacterCannon GetCannon()
        {
            if (InGameScene.Instance == null || InGameScene.Instance.myShip == null)
                return null;
            return InGameScene.Instance.myShip.CharacterCannon;
        }

        static Vector2 ToWorld(Vector2 screenPos)
        {
            return CameraManager.GetMainCamera().ScreenToWorldPoint(screenPos);
        }

        public void OnPointerDown(PointerEventData eventData)
        {
            CharacterCannon cannon = GetCannon();
            aiming = cannon != null && cannon.IsLoaded && InGameScene.Instance.GetState() == InGameScene.GameState.Battle;
            if (aiming)
                cannon.Pressed();
        }

        public void OnDrag(PointerEventData eventData)
        {
            if (!aiming)
            {
                Vector2 delta = ToWorld(eventData.position) - ToWorld(eventData.position - eventData.delta);
                CameraManager.Instance.IncPos(-delta);
                return;
            }

            CharacterCannon cannon = GetCannon();
            Vector2 pull = eventData.pressPosition - eventData.position;
            float angle = Mathf.Clamp(Mathf.Atan2(pull.y, pull.x) * Mathf.Rad2Deg, 0, 90);
            cannon.body.rotation = Quaternion.Euler(0, 0, angle);
            cannon.Power = Mathf.Clamp01(pull.magnitude / (Screen.height * 0.5f)) * cannon.MaxPower;
        }

        public void OnPointerUp(PointerEventData eventData)
        {
            CharacterCannon cannon = GetCannon();
            if (cannon == null)
                return;

            Vector2 world = ToWorld(eventData.position);
            if (aiming)
            {
                aiming = false;
                cannon.Dispressed();
                if (ClientOption.Instance.cannonMode == Enums.Ingame.CannonMode.Point)
                {
                    cannon.SetTargetPos(world);
                    Util.Math.FireInfo info = Util.Math.GetFireInfoFromTowPos(cannon.transform.position, world);
                    cannon.MsgFireCharacter((int)(info.PowerMag * 100), (int)(info.Angle * 100), (int)(world.x * 100), (int)(world.y * 100));
                }
                else if (InGameScene.Instance.IsFirePossible())
                    cannon.MsgFireCharacter();
            }
            else if (!eventData.dragging && InGameScene.Instance.GetCurSpellIndex() != -1)
            {
                cannon.MsgOnSpell((int)(world.x * 100), (int)(world.y * 100), 0);
            }
        }
    }
}
