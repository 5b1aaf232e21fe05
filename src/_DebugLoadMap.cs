/*
 * Inspector toggle that starts an in-game battle from a table row. Enemy chooses whether Id names
 * a region enemy or an extension. The matching metadata, the game mode and the initializer type go
 * into a fresh InGameScene.SceneOption, and then InGameScene is loaded. Because the flag clears
 * first, an Id with no row still fires only once.
 */
using UnityEngine;

using Scene;
using static Enums.Ingame;
using Util;

public class _DebugLoadMap : MonoBehaviour
{
    public enum EnemyType
    {
        Region,
        Extension,
    }

	public bool active;
	public EnemyType Enemy;
	public int Id;

    // Update is called once per frame
    void Update()
    {
        if (!active)
            return;

        // Cleared before any lookup, so an unknown Id does not repeat the attempt every frame.
        active = false;
        switch (Enemy)
        {
            case EnemyType.Region :
                {
                    Metadata.RegionEnemy regionEnemyData = TableDataManager.GetMetadata<Metadata.RegionEnemy>(Id);
                    if (regionEnemyData == null)
                        return;

                    // A new Option replaces the previous static one. The region data, mode and
                    // initializer are set next, and LoadScene runs last so that the scene starts
                    // with them in place.
                    InGameScene.SceneOption = new InGameScene.Option();
                    InGameScene.SceneOption.RegionBattleNormal = new InGameScene.Option.RegionBattleOption();
                    InGameScene.SceneOption.RegionBattleNormal.CurrentRegionEnemy = regionEnemyData;
                    InGameScene.SceneOption.Mode = GameMode.RegionBattleNormal;
                    InGameScene.SceneOption.IniterType = typeof(InGameScene.RegionEnemyIniter);

                    SceneManager.Instance.LoadScene<InGameScene>();
                }
                break;

            case EnemyType.Extension :
                {
                    Metadata.Extension extensionEnemyData = TableDataManager.GetMetadata<Metadata.Extension>(Id);
                    if (extensionEnemyData == null)
                        return;

                    // Same sequence for an extension, using the extension option, its mode and its
                    // initializer.
                    InGameScene.SceneOption = new InGameScene.Option();
                    InGameScene.SceneOption.RegionBattleExtension = new InGameScene.Option.RegionBattleExtensionOption();
                    InGameScene.SceneOption.RegionBattleExtension.CurrentExtension = extensionEnemyData;
                    InGameScene.SceneOption.Mode = GameMode.RegionBattleExtension;
                    InGameScene.SceneOption.IniterType = typeof(InGameScene.RegionExtensionIniter);

                    SceneManager.Instance.LoadScene<InGameScene>();
                }
                break;
        }

    }
}
