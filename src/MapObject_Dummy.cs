/*
 * Runs a map object that only takes its dispose type from metadata and registers itself with the
 * map object manager. Unless that type is Sky, it keeps its sector current each fixed tick.
 */
using Enums;
using UnityEngine;

public class MapObject_Dummy : MapObject
{
    public override void Init()
    {
        // 디스포스라는 제거할 상황을 제시해 줄 속성
        disposeType = Metadata.Dispose;

        MapObjectManager.Instance.RegisterMapObj(this);
    }

    void FixedUpdate()
    {
        bool stopCombat = false;
        if (Scene.InGameScene.Instance != null)
        {
            stopCombat = Scene.InGameScene.Instance.StopCombat;
        }

        if (stopCombat)
        {
            return;
        }

        if (isMaptool)
        {
            if (guage != null)
            {
                guage.gameObject.SetActive(true);
            }

            return;
        }

        // 무시대상오브젝트 분기처리
        if (disposeType != MapObj.DisposeType.Sky)
        {
            UpdateSector();
        }
    }
}
