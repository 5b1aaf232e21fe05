namespace StageEvent
{
	/// <summary>
	/// One step of a stage event script. Init gets the step's line split into fields (field 0 is
	/// the step's name); Start begins it and the script moves on once Check passes.
	/// </summary>
	public abstract class StageEvent
	{
		public virtual void Init(string[] paramStrins)
		{
		}

		public virtual void Start()
		{
		}

		public virtual bool Check()
		{
			return true;
		}

		public virtual void Destroy()
		{
		}
	}
}
