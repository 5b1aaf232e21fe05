/*
 * Runs the pirate and item management screen as a state machine driven by an Animator. ChangeState
 * caches one BaseState per type and stores it as NextState with its data. It then either swaps at
 * once or plays the Closing animation, and OnStateExit does the swap to CurState when Closing
 * ends. The states switch the left and right ChildPanel tabs through ChangeLeftPanel and
 * ChangeRightPanel, and button handlers forward input to CurState or open sub-panels. isAnimating
 * blocks most input while an animation plays, and Init must run before any input because most
 * handlers dereference CurState.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;
using Metadata;
using Schema;
using Data;
using Enums;

namespace UI.PiratesManage
{
	[UIManager.UIAtt("PiratesManagePanel")]
	public class PiratesManagePanel : UI
	{
		/// <summary>
		/// Chooses the layout for the title and the class toggles: Left shows the guide text,
		/// Center hides it.
		/// </summary>
		public enum UIPosType { Left, Center }
		#region   參數宣告區域

		/// <summary>
		/// 等級未達到時使用的cell Icon
		/// </summary>
		[SerializeField]
		public Material grayScale;

		/// <summary>
		/// 海賊管理按鈕
		/// </summary>
		[SerializeField]
		public GameObject PiratesManageButtons;

		/// <summary>
		/// 海賊列表
		/// </summary>
		[SerializeField]
		public GameObject PiratesListStateButton;

		/// <summary>
		/// 海賊最愛
		/// </summary>
		[SerializeField]
		public GameObject PiratesFvorateStateButton;

		/// <summary>
		/// 海賊組合
		/// </summary>
		[SerializeField]
		public Image PiratesCombineStateButton;

		/// <summary>
		/// 海賊進化
		/// </summary>
		[SerializeField]
		public Image PiratesEvolutionStateButton;

		/// <summary>
		/// 海賊覺醒
		/// </summary>
		[SerializeField]
		public Image PiratesAwakeStateButton;

		/// <summary>
		/// 海賊裝備
		/// </summary>
		[SerializeField]
		public GameObject PiratesEquipItemStateButton;

		/// <summary>
		/// 海賊使用(訓練,)
		/// </summary>
		[SerializeField]
		public GameObject PiratesUseItemStateButton;

		/// <summary>
		/// 海賊販賣
		/// </summary>
		[SerializeField]
		public GameObject PiratesSellStateButton;

		/// <summary>
		/// 道具管理按鈕
		/// </summary>
		[SerializeField]
		public GameObject ItemManageButtons;

		/// <summary>
		/// 道具列表
		/// </summary>
		[SerializeField]
		public GameObject ItemListStateButton;

		/// <summary>
		/// 道具販賣
		/// </summary>
		[SerializeField]
		public GameObject ItemSellStateButton;

		/// <summary>
		///道具強化
		/// </summary>
		[SerializeField]
		public GameObject ItemEnhanceStateButton;

		/// <summary>
		/// 關閉按鈕
		/// </summary>
		[SerializeField]
		public GameObject closeButton;

		/// <summary>
		/// 上一個狀態按鈕
		/// </summary>
		[SerializeField]
		public GameObject preStateButton;

		/// <summary>
		/// 確認按鈕
		/// </summary>
		[SerializeField]
		public GameObject ConfirmButton;

		#region left panel parameter setting

		[SerializeField]
		public GameObject TitleLeftBord;

		[SerializeField]
		public GameObject TitleCenterBord;

		[SerializeField]
		public UnityEngine.UI.Text TileText;

		[SerializeField]
		public UnityEngine.UI.Text GuideText;

		#region LeftCharacterListOptionTap parameters

		[SerializeField]
		public UIImageText characterNum;

		[SerializeField]
		public UIImageText storageSize;

		#endregion LeftCharacterListOptionTap parameters

		#region LeftCurrentCharacterInfoTap parameters

		[SerializeField]
		public UIImageText curSelectPirateNum;

		[SerializeField]
		public UIImageText maxSelectCharacterNum;

		#endregion LeftCurrentCharacterInfoTap parameters

		[SerializeField]
		public Transform TypeCullingPivotCenter;

		[SerializeField]
		public Transform TypeCullingPivotLeft;

		[SerializeField]
		public GameObject PirateClassCullingToggles;

		[SerializeField]
		public GameObject ItemClassCullingToggles;

		[SerializeField]
		public GameObject PirateTapButtonInItemTap;

		[SerializeField]
		public GameObject ItemTapButtonPirateTap;

		#endregion

		#region class object

		[SerializeField]
		public LeftCharacterListOptionTap leftCharacterListOptionTap;

		[SerializeField]
		public LeftCurrentCharacterTap leftCurrentCharacterInfoTap;

		[SerializeField]
		public LeftPiratesPreset leftPiratesPreset;

		[SerializeField]
		public LeftItemListOptionTap leftItemListOptionTap;

		[SerializeField]
		public RightCharacterInfoTap rightCharacterInfoTap;

		[SerializeField]
		public RightCharacterListTap rightCharacterListTap;

		[SerializeField]
		public RightItemListTap rightItemListTap;

		#endregion

		/// <summary>
		/// Fetched in Awake; its StateEventCaster behaviours call OnStateExit whenever an animation
		/// state ends.
		/// </summary>
		private Animator animator;
		/// <summary>
		/// Static, so the cached state objects are shared by every panel instance and survive the
		/// panel being hidden. Each state type gets one instance, created on first request and
		/// never removed.
		/// </summary>
		public static Dictionary<System.Type, BaseState> States = new Dictionary<System.Type, BaseState>();
		/// <summary>
		/// The tab currently shown; ChangeLeftPanel and ChangeRightPanel replace these, and
		/// PreState forwards back-navigation to them.
		/// </summary>
		private ChildPanel activedLeftPanel;
		private ChildPanel activedRightPanel;
		/// <summary>
		/// CurState receives input and Update. NextState is the pending target set by ChangeState
		/// and becomes CurState only in OnStateChage, so the two differ while a Closing animation
		/// runs.
		/// </summary>
		public BaseState CurState;
		public BaseState NextState;
		/// <summary>
		/// Handed to NextState.OnStartState when the swap happens.
		/// </summary>
		private object nextStateData;
		/// <summary>
		/// Set by RefreshByUserMessege just before NetworkCalback runs.
		/// </summary>
		public object MessegeData;

		/// <summary>
		/// Reset to false on every state swap.
		/// </summary>
		public bool IsReturn;
		/// <summary>
		/// isOpened becomes true when Opening ends and false when Closing ends with a state change.
		/// isAnimating is true from PlayOpen or PlayClose until any animation state exits.
		/// </summary>
		public bool isOpened = false;
		public bool isAnimating = false;

		#endregion

		#region ScrollView控制區域

		/// <summary>
		/// panel mask object
		/// </summary>
		[SerializeField]
		private RectTransform maskRectTransform;

		/// <summary>
		/// Half the mask size and the inverse of its world scale, computed once in Awake, so later
		/// changes to the mask's size or scale do not reach GetScrollMinMax.
		/// </summary>
		private Vector2 calcedRectValue;
		private Vector2 calcedScaleValue;
		/// <summary>
		/// RefreshByUserMessege invokes this only while the panel exists and the delegate is
		/// non-null.
		/// </summary>
		public Calback NetworkCalback;
		public delegate void Calback();

		#endregion

		public override bool IsStackable()
		{
			return true;
		}

		/// <summary>
		/// Back takes priority over close; when neither button is active the key does nothing.
		/// </summary>
		public override void OnClickEscape()
		{
			if (preStateButton.activeSelf)
			{
				OnClickPreState();
			}
			else if (closeButton.activeSelf)
			{
				OnClickClose();
			}
		}
		/// <summary>
		/// Null entries in the behaviour array are skipped.
		/// </summary>
		void Awake()
		{
			animator = gameObject.GetComponent<Animator>();
			var events = animator.GetBehaviours<StateEventCaster>();
			foreach (StateEventCaster c in events)
			{
				if (c == null)
				{
					continue;
				}
				c.SetExitEvent(OnStateExit);
			}

			calcedRectValue.x = maskRectTransform.rect.width * 0.5f;
			calcedRectValue.y = maskRectTransform.rect.height * 0.5f;
			calcedScaleValue.x = 1 / maskRectTransform.lossyScale.x;
			calcedScaleValue.y = 1 / maskRectTransform.lossyScale.y;
		}
		/// <summary>
		/// Converts the transform's world position into mask units by dividing by the mask's lossy
		/// scale, then spans half the mask on each side. Example: a mask of 800x600 at scale 0.5
		/// and position (100, 50) gives centre (200, 100), min (-200, -200) and max (600, 400).
		/// </summary>
		public void GetScrollMinMax(Transform transform, ref Vector2 minPos, ref Vector2 maxPos)
		{
			minPos.x = transform.position.x * calcedScaleValue.x - calcedRectValue.x;
			minPos.y = transform.position.y * calcedScaleValue.y - calcedRectValue.y;
			maxPos.x = transform.position.x * calcedScaleValue.x + calcedRectValue.x;
			maxPos.y = transform.position.y * calcedScaleValue.y + calcedRectValue.y;

		}
		/// <summary>
		/// Does nothing until the first state has been set.
		/// </summary>
		void Update()
		{
			if (CurState == null)
			{
				return;
			}

			CurState.Update();
		}

		/// <summary>
		/// Gray material is applied to the awake, combine and evolution buttons when the user level
		/// is below that feature's open level. All shared buttons and count boards are then hidden
		/// so the starting state can enable only what it needs.
		/// </summary>
		public void Init(System.Type state, object data = null)
		{
			if (UserDataManager.Instance.UserLevel < Config.OpenLevel.Awake)
			{
				PiratesAwakeStateButton.material = grayScale;
			}
			if (UserDataManager.Instance.UserLevel < Config.OpenLevel.Combine)
			{
				PiratesCombineStateButton.material = grayScale;
			}
			if (UserDataManager.Instance.UserLevel < Config.OpenLevel.Evolution)
			{
				PiratesEvolutionStateButton.material = grayScale;
			}

			PiratesManageButtons.SetActive(false);
			ItemManageButtons.SetActive(false);
			closeButton.SetActive(false);
			preStateButton.SetActive(false);
			ConfirmButton.SetActive(false);
			DisableAllCountBord();
			// The direct OnStateChage after ChangeState makes the first state start at once
			// instead of waiting for a Closing animation.
			ChangeState(state, data, true);
			OnStateChage();
		}
		/// <summary>
		/// A null type returns without changing anything. A new type is created with
		/// Activator.CreateInstance, so it needs a parameterless constructor.
		/// </summary>
		public void ChangeState(System.Type subType, object data = null, bool panelScrollClose = true)
		{
			if (subType == null)
			{
				return;
			}
			// When the panel is open and a state is active, the swap is deferred: PlayClose starts
			// Closing, and OnStateExit calls OnStateChage when it ends.
			if (isOpened && panelScrollClose && CurState != null)
			{
				PlayClose();
			}

			BaseState state = null;
			if (!States.TryGetValue(subType, out state))
			{
				state = System.Activator.CreateInstance(subType) as BaseState;
				States.Add(subType, state);
			}

			if (state == null)
			{
				return;
			}
			NextState = state;
			// Init(this) runs on every request, including for states already cached.
			NextState.Init(this);
			nextStateData = data;
			// With panelScrollClose false, the swap happens at once and no animation plays.
			if (!panelScrollClose)
			{
				OnStateChage();
			}

			return;
		}

		/// <summary>
		/// All four left tabs are hidden first, then the requested one is shown. OnStateChange goes
		/// to the tab being replaced, not to the new one, and a tab requested again is hidden,
		/// shown and notified. leftPanel must not be null.
		/// </summary>
		public void ChangeLeftPanel(ChildPanel leftPanel)
		{
			leftCharacterListOptionTap.SetActive(false);
			leftCurrentCharacterInfoTap.SetActive(false);
			leftPiratesPreset.SetActive(false);
			leftItemListOptionTap.SetActive(false);

			if (activedLeftPanel != null)
			{
				activedLeftPanel.SetActive(false);
			}

			leftPanel.SetActive(true);

			if (activedLeftPanel != null)
			{
				activedLeftPanel.OnStateChange();
			}

			activedLeftPanel = leftPanel;
		}
		/// <summary>
		/// Same sequence as ChangeLeftPanel, applied to the three right-side tabs.
		/// </summary>
		public void ChangeRightPanel(ChildPanel rightPanel)
		{
			rightCharacterInfoTap.SetActive(false);
			rightCharacterListTap.SetActive(false);
			rightItemListTap.SetActive(false);

			if (activedRightPanel != null)
			{
				activedRightPanel.SetActive(false);
			}

			rightPanel.SetActive(true);

			if (activedRightPanel != null)
			{
				activedRightPanel.OnStateChange();
			}

			activedRightPanel = rightPanel;
		}
		/// <summary>
		/// Every child tab is told the panel is hiding before the panel is hidden. The in-port
		/// panel is shown again only when the current scene is PortScene, and CurState must be set
		/// because OnClose is called last.
		/// </summary>
		public void OnClickClose()
		{
			leftPiratesPreset.OnMainPanelHide();
			leftCharacterListOptionTap.OnMainPanelHide();
			leftCurrentCharacterInfoTap.OnMainPanelHide();
			leftItemListOptionTap.OnMainPanelHide();

			rightCharacterInfoTap.OnMainPanelHide();
			rightCharacterListTap.OnMainPanelHide();
			rightItemListTap.OnMainPanelHide();

			if (SceneManager.Instance.CurrentScene.GetType() == typeof(Scene.PortScene))
			{
				UIManager.Instance.Show<InPortPanel>();
			}

			UIManager.Instance.Hide<PiratesManagePanel>();
			CurState.OnClose();
		}
		/// <summary>
		/// Ignored during an animation; back-navigation goes to the left tab, then the right tab,
		/// then the state.
		/// </summary>
		void PreState()
		{
			if (isAnimating)
			{
				return;
			}

			if (activedLeftPanel != null)
			{
				activedLeftPanel.OnPreState();
			}
			if (activedRightPanel != null)
			{
				activedRightPanel.OnPreState();
			}
			if (CurState != null)
			{
				CurState.PreState();
			}
		}
		public void OnClickPreState()
		{
			PreState();
		}

		/// <summary>
		/// isAnimating stays true until OnStateExit runs at the animation's end.
		/// </summary>
		public void PlayOpen()
		{
			animator.Play("Opening");
			isAnimating = true;
		}
		public void PlayClose()
		{
			animator.Play("Closing");
			isAnimating = true;
		}

		/// <summary>
		/// Any state exit clears isAnimating. When Closing ends and NextState differs from
		/// CurState, the panel is marked closed and the swap runs; when they match, the state is
		/// only told the scroll closed. The right tab is then notified that the panel closed.
		/// </summary>
		void OnStateExit(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
		{
			isAnimating = false;
			if (stateInfo.IsName("Opening"))
			{
				isOpened = true;
			}
			if (stateInfo.IsName("Closing"))
			{
				if (CurState != null)
				{
					if (NextState != CurState)
					{
						isOpened = false;
						OnStateChage();
					}
					else
					{
						CurState.OnScrollClosed();
					}
				}
				if (activedRightPanel != null)
				{
					activedRightPanel.OnPanelClosed(NextState != CurState);
				}
			}
		}
		/// <summary>
		/// Runs the old state's OnExitState, then the new state's OnStartState with the pending
		/// data, then OnFirstState only if no state existed before. CurState is assigned last, so
		/// during OnStartState it still refers to the outgoing state.
		/// </summary>
		void OnStateChage()
		{
			if (CurState != null)
			{
				CurState.OnExitState();
			}

			// Any exception from OnStartState is discarded, so the swap still completes and
			// CurState is replaced.
			try
			{
				NextState.OnStartState(nextStateData);
			}
			catch
			{
			}
			
			if (CurState == null)
			{
				NextState.OnFirstState();
			}
			IsReturn = false;
			CurState = NextState;
		}

		/// <summary>
		/// Toggles the parents of the count texts, so each whole board is hidden along with its
		/// number.
		/// </summary>
		public void DisableAllCountBord()
		{
			characterNum.transform.parent.gameObject.SetActive(false);
			curSelectPirateNum.transform.parent.gameObject.SetActive(false);
		}
		public void EnablePirateNum()
		{
			characterNum.transform.parent.gameObject.SetActive(true);
			curSelectPirateNum.transform.parent.gameObject.SetActive(false);
		}
		/// <summary>
		/// -1 means keep the current maximum; any other value, including 0, overwrites it.
		/// </summary>
		public void EnableSelectionNum(int size = -1)
		{
			characterNum.transform.parent.gameObject.SetActive(false);
			curSelectPirateNum.transform.parent.gameObject.SetActive(true);
			if (size != -1)
			{
				maxSelectCharacterNum.SetNum(size);
			}
		}

		/// <summary>
		/// Center moves the title under the center board and hides the guide text's
		/// great-grandparent; Left does the opposite. In both cases the title string is then read
		/// from the System text category at tableIndex.
		/// </summary>
		public void SetTitle(int tableIndex, UIPosType titleType)
		{

			switch (titleType)
			{
				case UIPosType.Center:
					TitleLeftBord.SetActive(false);
					TitleCenterBord.SetActive(true);
					TileText.transform.parent.SetParent(TitleCenterBord.transform);
					TileText.transform.parent.transform.localPosition = Vector3.zero;
					GuideText.transform.parent.parent.parent.gameObject.SetActive(false);
					break;
				case UIPosType.Left:
					TitleLeftBord.SetActive(true);
					TitleCenterBord.SetActive(false);
					TileText.transform.parent.SetParent(TitleLeftBord.transform);
					TileText.transform.parent.transform.localPosition = Vector3.zero;
					GuideText.transform.parent.parent.parent.gameObject.SetActive(true);
					break;
			}
			TileText.text = TableDataManager.GetMetadata<Metadata.Text>(new Metadata.Text.Key(Enums.TextCategory.System, tableIndex)).GetText();
		}
		/// <summary>
		/// The toggle group is moved under the matching pivot and its local position zeroed so it
		/// sits exactly on the pivot, then it is shown.
		/// </summary>
		public void ToggleActivate(GameObject classCullingToggles, UIPosType titleType)
		{
			switch (titleType)
			{
				case UIPosType.Center:
					classCullingToggles.transform.SetParent(TypeCullingPivotCenter);
					classCullingToggles.transform.localPosition = Vector3.zero;
					break;
				case UIPosType.Left:
					classCullingToggles.transform.SetParent(TypeCullingPivotLeft);
					classCullingToggles.transform.localPosition = Vector3.zero;
					break;
			}
			classCullingToggles.SetActive(true);
		}

		#region event

		/// <summary>
		/// Forwarded to CurState unless an animation is running.
		/// </summary>
		public void OnClickConfirm()
		{
			if (isAnimating)
			{
				return;
			}

			CurState.OnConfirm();
		}

		/// <summary>
		/// Both slot overloads forward to the state's OnSelectCoin.
		/// </summary>
		public void OnSlotSelected(UIPiratesManagePirateSlot slot)
		{
			if (isAnimating)
			{
				return;
			}

			CurState.OnSelectCoin(slot);
		}

		public void OnSlotSelected(UIPiratesManageItemSlot slot)
		{
			if (isAnimating)
			{
				return;
			}
			CurState.OnSelectCoin(slot);
		}
		/// <summary>
		/// Only isAnimating is checked here. Pressed while already in ItemListState, it plays
		/// Closing, and because NextState then equals CurState, OnScrollClosed runs instead of a
		/// swap.
		/// </summary>
		public void OnClickItemTap()
		{
			if (isAnimating)
			{
				return;
			}
			ChangeState(typeof(ItemListState));
		}

		/// <summary>
		/// Returns when CurState already has the target type, so reselecting the active tab does
		/// not restart the close animation.
		/// </summary>
		public void OnClickItemList()
		{
			if (CurState.GetType() == typeof(ItemListState))
			{
				return;
			}
			ChangeState(typeof(ItemListState));
		}

		public void OnClickItemSell()
		{
			if (CurState.GetType() == typeof(ItemSellState))
			{
				return;
			}
			ChangeState(typeof(ItemSellState));
		}

		public void OnClickItemEnhance()
		{
			if (CurState.GetType() == typeof(ItemEnhanceState))
			{
				return;
			}
			ChangeState(typeof(ItemEnhanceState));
		}

		public void OnClickPirateTap()
		{
			if (isAnimating)
			{
				return;
			}

			ChangeState(typeof(PirateListState));
		}

		public void OnClickPirateList()
		{
			if (isAnimating)
			{
				return;
			}
			if (CurState.GetType() == typeof(PirateListState))
			{
				return;
			}
			ChangeState(typeof(PirateListState));
		}

		/// <summary>
		/// From the info view, a favorite message is sent through PirateFavoriteState instead of
		/// changing state.
		/// </summary>
		public void OnClickPirateFavorite()
		{
			if (CurState.GetType() == typeof(PirateFavoriteState))
			{
				return;
			}
			if (CurState.GetType() == typeof(PirateInfoState))
			{
				PirateFavoriteState.SendFavoriteMessege();
			}
			else
			{
				ChangeState(typeof(PirateFavoriteState));
			}
		}

		/// <summary>
		/// Re-shows the character spine that the sub-panel handlers below hide before opening their
		/// panels.
		/// </summary>
		void SubPanelCallBack()
		{
			leftCurrentCharacterInfoTap.SpineCharacterForUI.gameObject.SetActive(true);
		}
		/// <summary>
		/// Returns silently below the evolution open level or when HaveMaterial fails. Otherwise it
		/// hides the left tab's spine and opens the evolution panel with the character and its
		/// material list.
		/// </summary>
		public void OnClickPirateEvolution()
		{
			if (UserDataManager.Instance.UserLevel < Config.OpenLevel.Evolution)
			{
				return;
			}
			var materialList = PirateEvolutionPanel_New.GetMaterialList(leftCurrentCharacterInfoTap.data);
			if (!PirateEvolutionPanel_New.HaveMaterial(leftCurrentCharacterInfoTap.data, materialList))
			{
				return;
			}
			leftCurrentCharacterInfoTap.SetSpineActive(false);
			UIManager.Instance.Show<PirateEvolutionPanel_New>().Init(leftCurrentCharacterInfoTap.data, materialList);

		}
		public void OnClickPirateCombine()
		{
			if (UserDataManager.Instance.UserLevel < Config.OpenLevel.Combine)
			{
				return;
			}
			// A pirate that is a favorite, currently boarding or part of a preset cannot be
			// combined; an OK popup with System text 744 is shown instead.
			if (rightCharacterInfoTap.data.schemadata.Favorite || UserDataManager.Instance.BoardingCharacterDatas.ContainsKey(rightCharacterInfoTap.data.schemadata.UID) || UserDataManager.Instance.IsInPreset(rightCharacterInfoTap.data.schemadata.UID))
			{
				var popup = UIManager.Instance.Create<UIPopup>();
				var ui = popup.Init(UIPopup.PopupStyle.CommonOk);
				ui.SetText(0, Enums.TextCategory.System, 744);
				return;
			}
			var materialList = PirateCombinePanel_New.GetMaterialList(leftCurrentCharacterInfoTap.data);
			if (!PirateCombinePanel_New.HaveMaterial(leftCurrentCharacterInfoTap.data, materialList, true))
			{
				return;
			}
			leftCurrentCharacterInfoTap.SetSpineActive(false);
			UIManager.Instance.Show<PirateCombinePanel_New>().Init(leftCurrentCharacterInfoTap.data, materialList);
		}
		public void OnClickPirateAwake()
		{
			if (UserDataManager.Instance.UserLevel < Config.OpenLevel.Awake)
			{
				return;
			}

			// A grade below 3 gets an OK popup and stops before the material check.
			if (leftCurrentCharacterInfoTap.data.Rank.Grade < 3)
			{
				var popup = UIManager.Instance.Create<UIPopup>();
				var ui = popup.Init(UIPopup.PopupStyle.CommonOk);
				ui.SetText(0, Enums.TextCategory.System, 528);
				return;
			}

			if (!PirateAwakePanel_New.CheckMaterial())
			{
				return;
			}
			leftCurrentCharacterInfoTap.SetSpineActive(false);
			UIManager.Instance.Show<PirateAwakePanel_New>().Init(leftCurrentCharacterInfoTap.data);
		}

		/// <summary>
		/// Opens the equip sub-panel after the material check, unless CurState is already
		/// PirateItemEquipState.
		/// </summary>
		public void OnClickPirateItemEquip()
		{
			if (CurState.GetType() == typeof(PirateItemEquipState))
			{
				return;
			}
			var materialList = PirateItemEquipPanel_New.GetMaterialList(leftCurrentCharacterInfoTap.data);
			if (!PirateItemEquipPanel_New.HaveMaterial(leftCurrentCharacterInfoTap.data, materialList))
			{
				return;
			}
			leftCurrentCharacterInfoTap.SetSpineActive(false);
			UIManager.Instance.Show<PirateItemEquipPanel_New>().Init(leftCurrentCharacterInfoTap.data, materialList);
		}

		/// <summary>
		/// From the info view, the shown character is passed as state data so the use-item state
		/// starts on it; otherwise the state starts with no data.
		/// </summary>
		public void OnClickPirateItemUse()
		{
			if (CurState.GetType() == typeof(PirateItemUseState))
			{
				return;
			}

			if (CurState.GetType() == typeof(PirateInfoState))
			{
				ChangeState(typeof(PirateItemUseState), leftCurrentCharacterInfoTap.data);
			}
			else
			{
				ChangeState(typeof(PirateItemUseState));
			}

		}

		/// <summary>
		/// From the info view, a sale is attempted directly through PirateSellState; otherwise the
		/// sell state is entered.
		/// </summary>
		public void OnClickPirateSell()
		{
			if (CurState.GetType() == typeof(PirateSellState))
			{
				return;
			}
			if (CurState.GetType() == typeof(PirateInfoState))
			{
				PirateSellState.OnTrySell();
			}
			else
			{
				ChangeState(typeof(PirateSellState));
			}
		}

		/// <summary>
		/// Static entry point: nothing happens unless the panel exists and NetworkCalback is set.
		/// MessegeData is stored before the call so the callback can read it.
		/// </summary>
		public static void RefreshByUserMessege(object MessegeData = null)
		{
			PiratesManagePanel instance;
			if (!UIManager.Instance.TryGetPanel<PiratesManagePanel>(out instance))
			{
				return;
			}
			if (instance.NetworkCalback == null)
			{
				return;
			}
			instance.MessegeData = MessegeData;
			instance.NetworkCalback();
		}

		/// <summary>
		/// Shows PirateCoinShopPanel and initializes its normal shop with the fixed arguments
		/// below.
		/// </summary>
		public void OnClickExtendStorage()
		{
			var panel = UIManager.Instance.Show<PirateCoinShopPanel>();
			panel.InitNormalShop(5, 1);
		}
		#endregion

	}

}
