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

	public void LoadEvent(string eventName)
	{
		if (string.IsNullOrEmpty(eventName))
			return;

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
