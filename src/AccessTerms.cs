/// <summary>
/// The terms a new player accepts before signing in, read from the text table.
/// </summary>
public class AccessTerms
{
	public const int InfoAIndex = 903;

	public Metadata.Text InfoA;

	public void Load()
	{
		InfoA = TableDataManager.GetMetadata<Metadata.Text>(new Metadata.Text.Key(Enums.TextCategory.System, InfoAIndex));
	}
}
