using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Runs stage event scripts: text assets of data_event.unity3d, one step a line, its fields
/// separated by commas, the first field naming a StageEvent class. Steps run one after another.
/// </summary>
public class StageEventManager : MonoBehaviour
{
	public static StageEventManager Instance;

	private List<StageEvent.StageEvent> events = new List<StageEvent.StageEvent>();
	private StageEvent.StageEvent current;

	public bool IsRunning
	{
		get { return current != null || events.Count > 0; }
	}

	void Awake()
	{
		Instance = this;
	}

	/// <summary>
	/// "0" in a table's event column means no event, as in its other columns. A script loaded
	/// again, as a logbook chapter's is at its start, begins anew.
	/// </summary>
	public void LoadEvent(string eventName)
	{
		if (string.IsNullOrEmpty(eventName) || eventName == "0")
			return;
		TerminateEvent();

		TextAsset script = ResourceManagerNew.Instance.Load("data_event.unity3d", eventName, typeof(TextAsset)) as TextAsset;
		if (script == null)
		{
			Util.Debug.LogError("StageEvent not found : " + eventName);
			return;
		}

		foreach (string line in script.text.Split('\n'))
		{
			string trimmed = line.Trim();
			if (trimmed.Length == 0 || trimmed.StartsWith("//"))
				continue;

			string[] fields = trimmed.Split(',');
			for (int i = 0; i < fields.Length; i++)
				fields[i] = fields[i].Trim();

			Type type = Type.GetType("StageEvent." + fields[0]);
			if (type == null || !typeof(StageEvent.StageEvent).IsAssignableFrom(type))
			{
				Util.Debug.LogError("StageEvent unknown step : " + eventName + " " + fields[0]);
				continue;
			}

			StageEvent.StageEvent step = (StageEvent.StageEvent)Activator.CreateInstance(type);
			step.Init(fields);
			events.Add(step);
		}
	}

	/// <summary>
	/// Starts the tutorial script of the scene just loaded, once per tutorial.
	/// </summary>
	public void SceneTutorialCheck()
	{
		string sceneName = SceneManager.Instance.CurrentScene.GetType().Name;
		foreach (Metadata.Tutorial tutorial in TableDataManager.GetMetadatas<Metadata.Tutorial>())
		{
			if (tutorial.Scene != sceneName || UserDataManager.Instance.GetIsTutorialComplete(tutorial.Id))
				continue;

			UserDataManager.Instance.TutorialComplete(tutorial.Id);
			LoadEvent(tutorial.Script);
		}
	}

	/// <summary>
	/// Drops the running script and the steps still waiting.
	/// </summary>
	public void TerminateEvent()
	{
		if (current != null)
			current.Destroy();
		current = null;
		events.Clear();
	}

	public void RelationTalk_BattleStart()
	{
		foreach (Metadata.RelationChar relation in TableDataManager.GetMetadatas<Metadata.RelationChar>())
		{
			if (relation.State == Enums.Pirate.RelationCharType.BattleStart)
				RelationTalk(relation);
		}
	}

	/// <summary>
	/// A character just placed in the dockyard talks with a partner who is there too.
	/// </summary>
	public void RelationTalk_DockYard(int charId)
	{
		foreach (Metadata.RelationChar relation in TableDataManager.GetMetadatas<Metadata.RelationChar>())
		{
			if (relation.State == Enums.Pirate.RelationCharType.Dockyard && (relation.Char1 == charId || relation.Char2 == charId))
				RelationTalk(relation);
		}
	}

	/// <summary>
	/// Both characters of the relation, when both are on the field, say their lines and play their
	/// animations.
	/// </summary>
	private void RelationTalk(Metadata.RelationChar relation)
	{
		Character first = FindCharacter(relation.Char1);
		Character second = FindCharacter(relation.Char2);
		if (first == null || second == null)
			return;

		StageEvent.DialCloud.TalkPopup(relation.Char1, relation.Talk1);
		StageEvent.DialCloud.TalkPopup(relation.Char2, relation.Talk2);
		if (!string.IsNullOrEmpty(relation.Ani1))
			first.ForcedAnimation(relation.Ani1);
		if (!string.IsNullOrEmpty(relation.Ani2))
			second.ForcedAnimation(relation.Ani2);
	}

	private Character FindCharacter(int id)
	{
		foreach (Character character in CharacterManager.Instance.CharacterList)
		{
			if (character != null && character.metadata.Id == id)
				return character;
		}
		return null;
	}

	void Update()
	{
		while (true)
		{
			if (current == null)
			{
				if (events.Count == 0)
					return;
				current = events[0];
				events.RemoveAt(0);
				current.Start();
			}

			if (!current.Check())
				return;

			current.Destroy();
			current = null;
		}
	}
}
