/// <summary>
/// Handed to a coroutine so the starter can poll when its work is over.
/// </summary>
public class CoroutineChecker
{
	public bool IsDone = false;
}
