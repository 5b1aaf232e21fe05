namespace UI.PiratesManage
{
    /// <summary>
    /// Equipping runs in PirateItemEquipPanel_New; the manage panel only tests for this state.
    /// </summary>
    public class PirateItemEquipState : BaseState
    {
    }
}
