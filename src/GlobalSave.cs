using UnityEngine;
using System;
using System.Collections.Generic;

/// <summary>
/// State kept for the whole session. Loads the client options as it wakes.
/// </summary>
public class GlobalSave : MonoBehaviour
{
	public static GlobalSave Instance;

	public Font MainFont;

	public int TutorialTip = -1;

	public enum AutoStateType
	{
		Normal,
		Exp,
		Special,
	}
	public AutoStateType AutoState = AutoStateType.Normal;
	public bool SuperAutoPlay = false;
	public bool IsAutoBoarding = false;
	public bool ScriptShowBackBtn = true;

	public int RegionEnemyLvPlus = 0;
	public int RegionEnemyRankPlus = 0;

	public Schema.Data.Preset pvpShipData = new Schema.Data.Preset();
	public List<Schema.Data.Character> listPvpCharacter;
	public int pvpIdx;
	public int pvpRegion;
	public int pvpEnemyLevel;
	public int PvpSpellUserLv;
	public string friendExhibitionName;

	public List<Schema.Data.RetryBoost> listRetryBoost = new List<Schema.Data.RetryBoost>();
	public List<int> listPremiumPack = new List<int>();

	public bool FirstPurchase = false;
	public DateTime FirstPurchaseExpire;
	public bool Region2X = false;
	public DateTime Region2XExpire;

	public int DailyId;
	public int DailyDay;
	public bool isDailyRewardOn = false;
	public int CashDay;
	public bool isCashRewardOn = false;
	public bool isCashRewardBuyPossible = false;

	public bool newAchievement = false;

	int fireCharacterCnt = 0;
	long coinModeScore = 0;

	void Awake()
	{
		// Instance is set first, so code run by ClientOption.Load can already reach it.
		Instance = this;
		ClientOption.Load();
	}

	public Schema.Data.Character GetPvpCharacterData(int uid)
	{
		// Returns null before a PvP list is set, or when no character has the uid.
		if (listPvpCharacter == null)
			return null;
		return listPvpCharacter.Find(c => c.UID == uid);
	}

	public int GetFireCharacterCnt()
	{
		return fireCharacterCnt;
	}

	public void IncFireCharacter()
	{
		fireCharacterCnt++;
	}

	public void ResetFireCharacterCnt()
	{
		fireCharacterCnt = 0;
	}

	public long GetCoinModeScore()
	{
		return coinModeScore;
	}

	/// <summary>
	/// The coin-mode panel, when shown, counts along.
	/// </summary>
	public void IncCoinModeScore(int coin)
	{
		// The total is a long, but the panel gets an int that wraps past int.MaxValue.
		coinModeScore += coin;
		UI.CoinModePanel panel;
		// With the panel closed, the score still counts; it just isn't shown.
		if (UIManager.Instance.TryGetPanel(out panel))
			panel.RefreshCoin((int)coinModeScore);
	}

	public void ResetCoinModeScore()
	{
		coinModeScore = 0;
	}
}
