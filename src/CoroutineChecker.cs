public class CoroutineChecker
{
	public bool IsDone;
}
