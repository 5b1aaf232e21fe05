using System;
using System.Collections.Generic;

namespace Override.Achievements
{
	/// <summary>
	/// The player's progress in one achievement chain, named by the subclass (the Type of its
	/// rows). Records are the server's counters by key (0 for a plain counter, a region or card id
	/// otherwise); Completes holds the ids already rewarded. Metadata is the first step of the
	/// chain not yet completed, or null when there is none.
	/// </summary>
	public class Achievement
	{
		public Metadata.Achievement Metadata;
		public List<int> Completes = new List<int>();
		protected Dictionary<int, int> records = new Dictionary<int, int>();

		public void Initialize()
		{
			Metadata = null;
			if (!Enum.IsDefined(typeof(Schema.Enums.Achievement.Type), GetType().Name))
				return;

			Metadata = global::Metadata.Achievement.GetFirstAchievement((Schema.Enums.Achievement.Type)Enum.Parse(typeof(Schema.Enums.Achievement.Type), GetType().Name));
			while (Metadata != null && Completes.Contains(Metadata.Id))
				Metadata = TableDataManager.GetMetadata<global::Metadata.Achievement>(Metadata.Next);
		}

		public void SetData(Message.Module.Synchronize.UpdateAchievement msg)
		{
			records = new Dictionary<int, int>(msg.Records);
			Completes = new List<int>(msg.Completes);
			Initialize();
		}

		public int GetRecord(int key)
		{
			int value;
			records.TryGetValue(key, out value);
			return value;
		}
	}
}
