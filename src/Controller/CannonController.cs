namespace Controller
{
    /// <summary>
    /// Keeps the cannon of the player's ship shown in the port in step with the ship's stats.
    /// </summary>
    public static class CannonController
    {
        public static void Refresh()
        {
            if (Scene.PortScene.Instance == null || Scene.PortScene.Instance.myShip == null || UserDataManager.Instance.CurrentShipMatchDatas == null)
                return;

            Scene.PortScene.Instance.myShip.CharacterCannon.Init(UserDataManager.Instance.CurrentShipMatchDatas.Data);
        }
    }
}
