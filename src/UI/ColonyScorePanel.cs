namespace UI
{
    /// <summary>
    /// Colony score box of the in-game deck panel, laid out in the view; no code drives it.
    /// </summary>
    public class ColonyScorePanel : UI
    {
    }
}
