using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Records the player's commands of a battle, with the fixed-step time and random state of each,
/// for the server to keep; plays a kept battle back by giving the same commands to the cannon at
/// the same steps once the replay scene has started (OnCheckRandomTrace).
/// </summary>
public class ReplayManager : MonoBehaviour
{
	public static ReplayManager Instance;

	public int saveSeed;

	Replay replay = new Replay();
	float curTime = 0;
	bool dontSave = false;
	bool checkTrace = false;
	int playIndex = 0;

	void Awake()
	{
		Instance = this;
		GameObject.DontDestroyOnLoad(this);
	}

	void FixedUpdate()
	{
		curTime += Time.fixedDeltaTime;

		if (!checkTrace || Scene.InGameScene.Instance == null)
			return;

		while (playIndex < replay.Actions.Count && replay.Actions[playIndex].Time <= curTime)
		{
			if (playIndex < replay.RandomTrace.Count && replay.RandomTrace[playIndex] != Util.Random.GetSeed())
				Util.Debug.LogError("Replay | random state differs at action " + playIndex);
			DoAction(replay.Actions[playIndex++]);
		}
	}

	void DoAction(Replay.Action action)
	{
		CharacterCannon cannon = Scene.InGameScene.Instance.myShip.CharacterCannon;
		switch (action.Type)
		{
		case Replay.ActionType.LoadCharacter:
			foreach (Character c in CharacterManager.Instance.CharacterList)
			{
				if (c != null && c.GetUID() == action.Value1)
				{
					cannon.MsgLoadCharacter(c);
					break;
				}
			}
			break;
		case Replay.ActionType.FireCharacter:
			cannon.MsgFireCharacter(action.Value2, action.Value3, action.Value4, action.Value5);
			break;
		case Replay.ActionType.DoSpell:
			cannon.MsgOnSpell(action.Value1, action.Value2, action.Value3);
			break;
		case Replay.ActionType.SwitchCannonSlot:
			cannon.MsgCannonSlotChange();
			break;
		case Replay.ActionType.DiselectCharacter:
			cannon.MsgDiseletCharacter();
			break;
		case Replay.ActionType.SpellChange:
			Scene.InGameScene.Instance.OnSpellClick(action.Value1);
			break;
		case Replay.ActionType.Withdraw:
			SceneManager.Instance.LoadScene<Scene.PortScene>(new Scene.PortScene.Option());
			break;
		}
	}

	/// <summary>
	/// Starts recording a battle of myShip; the enemy is taken as the server sent it, in
	/// ToServerReplay.
	/// </summary>
	public void InitShipData(SerialData.Ship myShip, SerialData.Ship enemyShip, int lvPlus, int rankPlus, int seed, int enemyLevel)
	{
		replay = new Replay();
		replay.AtkShip = ShipMap.ConvertShipSerialDataToServer(myShip);
		replay.LvPlus = lvPlus;
		replay.RankPlus = rankPlus;
		replay.Seed = seed;
		replay.EnemyLevel = enemyLevel;
		saveSeed = seed;
		dontSave = false;
		checkTrace = false;
		curTime = 0;
	}

	public void SaveAction(Replay.ActionType type, int value1, int value2, int value3, int value4, int value5)
	{
		if (dontSave)
			return;

		replay.Actions.Add(new Replay.Action { Time = curTime, Type = type, Value1 = value1, Value2 = value2, Value3 = value3, Value4 = value4, Value5 = value5 });
		replay.RandomTrace.Add(Util.Random.GetSeed());
	}

	/// <summary>
	/// The recorded battle for the server, with the enemy as the server sent it.
	/// </summary>
	public string ToServerReplay(Schema.Data.Preset enemyPreset)
	{
		replay.DefShip = enemyPreset;
		return Galrolio.Network.Compress(replay);
	}

	/// <summary>
	/// Reads a kept battle and opens the replay scene on it.
	/// </summary>
	public void LoadReplayData(string data)
	{
		replay = Galrolio.Network.Decompress<Replay>(data);
		saveSeed = replay.Seed;
		dontSave = true;
		checkTrace = false;

		GlobalSave.Instance.RegionEnemyLvPlus = replay.LvPlus;
		GlobalSave.Instance.RegionEnemyRankPlus = replay.RankPlus;
		GlobalSave.Instance.pvpEnemyLevel = replay.EnemyLevel;
		GlobalSave.Instance.listPvpCharacter = new List<Schema.Data.Character>(replay.AtkShip.AllCharacters);
		GlobalSave.Instance.listPvpCharacter.AddRange(replay.DefShip.AllCharacters);

		Scene.InGameScene.SceneOption = new Scene.InGameScene.Option();
		Scene.InGameScene.SceneOption.RegionReplayPVP = new Scene.InGameScene.Option.RegionReplayPVPOption();
		Scene.InGameScene.SceneOption.RegionReplayPVP.AtkShipSerialData = ShipMap.ConvertShipServerToSerialData(replay.AtkShip);
		Scene.InGameScene.SceneOption.RegionReplayPVP.DefShipSerialData = ShipMap.ConvertShipServerToSerialData(replay.DefShip);
		Scene.InGameScene.SceneOption.Mode = Enums.Ingame.GameMode.RegionReplayPVP;
		Scene.InGameScene.SceneOption.IniterType = typeof(Scene.InGameScene.RegionReplayPVPIniter);
		SceneManager.Instance.LoadScene<Scene.InGameScene>();
	}

	public float GetCurTime()
	{
		return curTime;
	}

	public void TimerReset()
	{
		curTime = 0;
		playIndex = 0;
	}

	public void DontSaveReplay()
	{
		dontSave = true;
	}

	public void ClearRandomTrace()
	{
		replay.RandomTrace.Clear();
	}

	/// <summary>
	/// From here on the loaded commands are played, each checked against its random state.
	/// </summary>
	public void OnCheckRandomTrace()
	{
		checkTrace = true;
	}

	public void ClearAction()
	{
		replay.Actions.Clear();
		replay.RandomTrace.Clear();
		checkTrace = false;
		playIndex = 0;
	}
}
