/*
 * Shows the settings and rewards for one selectable level of a Hgihkurd run and sends the start
 * request for it. Start opens on the last played level, and SetHgihkurdLevel fills every label
 * from that level's metadata, locks or unlocks the start button, and rebuilds the reward slots.
 * The level buttons only pass a step to SetHgihkurdLevel, which clamps it. Both start handlers
 * read curMetadata, so they depend on Start having run first. Closing plays a close animation, and
 * the panel is hidden when that animation ends.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using Data;
using Enums;

namespace UI
{
	[UIManager.UIAtt("HgihkurdInfoPanel")]
	public class HgihkurdInfoPanel : UI
	{
		/// <summary>
		/// Flame effect attached to this panel; it stays null until OnEffectLoad runs.
		/// </summary>
		private Effect.BaseEffect effect;

		[SerializeField]
		private UIImageText hgihkurdLevelImageText;
		[SerializeField]
		private UIImageText stageCountImageText;
		[SerializeField]
		private UIImageText pirateLevelImageText;
		[SerializeField]
		private UIImageText nomalPriceImageText;
		/// <summary>
		/// Template slot that is cloned once for each reward; the template itself is never added to
		/// coinlSlots.
		/// </summary>
		[SerializeField]
		private HgihkurdInfoPanelSlot coinlSlot;
		[SerializeField]
		private Transform rewardList;
		[SerializeField]
		private GameObject startBtn;

		/// <summary>
		/// Slots cloned for the level now shown; they are destroyed and the list is cleared each
		/// time the level changes.
		/// </summary>
		private List<HgihkurdInfoPanelSlot> coinlSlots = new List<HgihkurdInfoPanelSlot> ();

		/// <summary>
		/// Set when closing starts so that a late OnEffectLoad does not create an effect on a
		/// closing panel.
		/// </summary>
		private bool isDestroyed;

		public override bool IsStackable ()
		{
			return true;
		}

		public override void OnClickEscape ()
		{
			OnClickCloseButton ();
		}

		private void Start ()
		{
			SetHgihkurdLevel (ClientOption.Instance.LastPlayedHgihkurd);

			ResourceManagerNew.Instance.Load (this, true);

			OnEffectLoad ();
		}

		private void OnEffectLoad ()
		{
			if (isDestroyed) {
				return;
			}

			GameObject prefab = ResourceManagerNew.Instance.Load<GameObject> ("effect.unity3d", "Effect_Hgihkurd_Flame");
			effect = Effect.BaseEffect.CreateEffectFromPrefab (prefab, this.gameObject, this.gameObject);
		}

		private int currentLevel;

		private Metadata.HgihkurdLevel curMetadata;

		private void SetHgihkurdLevel (int level)
		{
			// Clamps the level to 1..table count, so with 10 levels a request for 0 shows level 1
			// and a request for 12 shows level 10.
			level = Mathf.Max (level, 1);
			level = Mathf.Min (level, TableDataManager.GetMetadatas<Metadata.HgihkurdLevel> ().Count);

			// currentLevel is 0 only before the first call, so the first call always fills the
			// panel, and later clicks that clamp to the same level do nothing.
			if (currentLevel != 0 && currentLevel == level) {
				return;
			}

			currentLevel = level;

			curMetadata = TableDataManager.GetMetadata<Metadata.HgihkurdLevel> (currentLevel);

			hgihkurdLevelImageText.SetNum (currentLevel);
			stageCountImageText.SetNum (curMetadata.StageCount);
			pirateLevelImageText.SetNum (curMetadata.LvPlus);
			nomalPriceImageText.SetNum (curMetadata.NormalGold);

			// The level is open up to one stage past the highest clear: with HighKurdClear 3,
			// StageLv 4 is playable, while StageLv 5 turns the level text red and hides the start
			// button.
			if (ClientOption.Instance.HighKurdClear + 1 < curMetadata.StageLv) {
				hgihkurdLevelImageText.SetColor (Color.red);
				startBtn.SetActive (false);
			} else {
				hgihkurdLevelImageText.SetColor (Color.white);
				startBtn.SetActive (true);
			}

			foreach (var slot in coinlSlots) {
				GameObject.Destroy (slot.gameObject);
			}

			coinlSlots.Clear ();

			// Each of the three reward entries gets its own slot only when it is set, so a level
			// can show zero to three slots.
			if (curMetadata.RewardList.Reward1 != null) {
				HgihkurdInfoPanelSlot c = GameObject.Instantiate<HgihkurdInfoPanelSlot> (coinlSlot);
				c.Init (curMetadata.RewardList.Reward1, currentLevel);
				c.transform.SetParent (rewardList, false);
				c.gameObject.SetActive (true);
				coinlSlots.Add (c);
			}

			if (curMetadata.RewardList.Reward2 != null) {
				HgihkurdInfoPanelSlot c = GameObject.Instantiate<HgihkurdInfoPanelSlot> (coinlSlot);
				c.Init (curMetadata.RewardList.Reward2, currentLevel);
				c.transform.SetParent (rewardList, false);
				c.gameObject.SetActive (true);
				coinlSlots.Add (c);
			}

			if (curMetadata.RewardList.Reward3 != null) {
				HgihkurdInfoPanelSlot c = GameObject.Instantiate<HgihkurdInfoPanelSlot> (coinlSlot);
				c.Init (curMetadata.RewardList.Reward3, currentLevel);
				c.transform.SetParent (rewardList, false);
				c.gameObject.SetActive (true);
				coinlSlots.Add (c);
			}
		}

		/// <summary>
		/// The level argument is a step added to the current level, for example -1 or +1, and
		/// SetHgihkurdLevel clamps the result.
		/// </summary>
		public void OnClickLevelChangeButton (int level)
		{
			SetHgihkurdLevel (currentLevel + level);
		}

		public void OnClickNormalHgihkurdStart ()
		{
			// The client checks the cost before sending; when money is short it shows a system
			// message popup and sends nothing.
			if (UserDataManager.Instance.GameMoney < curMetadata.NormalGold) {
				UIManager.Instance.Create<UIPopup> ()
					.Init (UIPopup.PopupStyle.CommonOk)
					.SetText (0, TextCategory.System, 4);
				return;
			}

			Message.Module.Play.HgihkurdStart g = new Message.Module.Play.HgihkurdStart {
				Id = curMetadata.StageLv,
				LvPlus = false
			};
			Galrolio.Network.Write (g);
		}

		/// <summary>
		/// Same as the normal start, but it checks HardGold and sends LvPlus = true.
		/// </summary>
		public void OnClickReinforceHgihkurdStart ()
		{
			if (UserDataManager.Instance.GameMoney < curMetadata.HardGold) {
				UIManager.Instance.Create<UIPopup> ()
					.Init (UIPopup.PopupStyle.CommonOk)
					.SetText (0, TextCategory.System, 4);
				return;
			}

			Message.Module.Play.HgihkurdStart g = new Message.Module.Play.HgihkurdStart {
				Id = curMetadata.StageLv,
				LvPlus = true
			};
			Galrolio.Network.Write (g);
		}

		public void OnClickCloseButton ()
		{
			// Close runs as the callback of the close animation, so the panel is hidden only after
			// that animation finishes.
			SyncAnimation.OnCloseAnim (gameObject, Close);
			isDestroyed = true;

			if (effect != null) {
				effect.OffAllLooping ();
				effect.PlayAnimation ("Effect_Hgihkurd_Flame_Close");
			}
		}

		private void Close ()
		{
			UIManager.Instance.Hide<HgihkurdInfoPanel> ();
		}

		private void OnDestroy ()
		{
		}
	}
}
