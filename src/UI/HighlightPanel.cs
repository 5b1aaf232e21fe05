/*
 * Lifts a target object out of its hierarchy so it draws on a separate layer, and routes the
 * target's button click back to the command that asked for the highlight. Init reverts any
 * previous target and records the target's parent and layer. It then relayers the target and
 * reparents it under either the highlight canvas or syncParent, keeping its world position. A
 * click finishes the caster and hides the panel. RevertTarget undoes the parent, layer and
 * listener changes, and OnDestroy runs it.
 */
using UnityEngine;
using UnityEngine.UI;

namespace UI
{
    [UIManager.UIAtt("HighlightPanel")]
    public class HighlightPanel : UI
    {
        [SerializeField]
        private GameObject highlightSpace;
        [SerializeField]
        private Transform highlightCavas;

        [SerializeField]
        private Util.SyncPosition syncParent;

        private Transform originarParent;
        private GameObject targetObject;
        private int targetLayer;

        private Button targetButton;
        private UnityEngine.Events.UnityAction targetEvent;

        private StageEvent.SetHilight caster;
        private Vector3 savePos;

        private void Awake()
        {
            // Detaches highlightSpace to the scene root so it does not follow this panel;
            // OnDestroy removes it explicitly.
            highlightSpace.transform.parent = null;
        }

        /// <summary>
        /// The target or one of its children must hold a Button, because the click listener is
        /// attached to the first Button found.
        /// </summary>
        public void Init(StageEvent.SetHilight caster, GameObject targetObject)
        {
            //이전 타겟을 되돌려 놓습니다.
            RevertTarget();

            //명령을 내린 객체.
            this.caster = caster;

            //하이라이트할 대상.
            this.targetObject = targetObject;

            // Saved before SetLayer overwrites it, so RevertTarget can restore the original layer.
            targetLayer = targetObject.layer;

            //하이라이트할 대상의 부모를 저장해둡니다.
            originarParent = targetObject.transform.parent;

            //타겟 이벤트.
            targetEvent = new UnityEngine.Events.UnityAction(OnClick);

            //타겟 버튼.
            targetButton = targetObject.GetComponentInChildren<Button>();

            //타겟 이벤트 연결.
            targetButton.onClick.AddListener(targetEvent);

            //소속을 바꾸고 레이어를 HighLight용으로 바꿉니다.
            SetLayer(targetObject.transform, 11);

            //위치를 저장해 둔 뒤
            savePos = targetObject.transform.position;

            //기존 소속에서 이탈하게 됩니다.
            //(Stencil로 인한 캐치마스크 문제를 해결해보려 합니다. ) 
            if (originarParent == null)
            {
                //null인 경우는 부모가 없는 경우 입니다.
                syncParent.enabled = false;
                // With no parent, the target goes straight under the highlight canvas and the sync
                // component stays off.
                targetObject.transform.parent = highlightCavas;
                targetObject.transform.position = savePos;
            }
            else
            {
                syncParent.enabled = true;
                syncParent.Init(originarParent.gameObject, false);

                // worldPositionStays is false, so the local transform is kept, and the next line
                // puts the object back at its saved world position.
                targetObject.transform.SetParent(syncParent.transform, false);
                targetObject.transform.position = savePos;
            }
        }

        void SetLayer(Transform parent, int layer)
        {
            // Recurses depth-first, so the whole subtree ends up on the given layer.
            parent.gameObject.layer = layer;
            for (int i = 0; i < parent.childCount; ++i)
            {
                SetLayer(parent.GetChild(i), layer);
            }
        }

        public void OnClick()
        {
            // caster may be null; the panel still hides.
            if (caster != null)
            {
                caster.Finish();
            }
            UIManager.Instance.Hide<HighlightPanel>();
        }

        private void RevertTarget()
        {
            // Only acts once a target has been set. SetParent's default keeps the world position
            // when the target returns to its original parent.
            if (targetObject != null)
            {
                //타겟을 다시 되돌립니다.
                targetObject.transform.SetParent(originarParent);

                //레이어를 되돌립니다.
                SetLayer(targetObject.transform, targetLayer);

                //이벤트 연결을 삭제합니다..
                targetButton.onClick.RemoveListener(targetEvent);

                syncParent.enabled = false;
            }
        }

        private void OnDestroy()
        {
            // Undoes the target changes before destroying the detached highlight space.
            RevertTarget();
            Destroy(highlightSpace);
        }
    }
}
// EOF
