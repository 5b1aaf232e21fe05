/// <summary>
/// Declares no members; it only marks the types that implement it.
/// </summary>
public interface FadeInterface
{
}
