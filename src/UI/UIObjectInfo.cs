/*
 * Info panel buttons that forward to the map tool scene: show information, or make the prepared
 * object the captain of the player's ship.
 */
using UnityEngine;
using Scene;

namespace UI
{
    [UIManager.UIAtt("UIObjectInfo")]
    public class UIObjectInfo : MonoBehaviour
    {

        public void OnInformation()
        {
            MapToolScene.Instance.Information();
        }

        public void OnCaptine()
        {
            int uid = MapToolScene.Instance.GetPrepareObj().GetUID();
            MapToolScene.Instance.GetMyShip().ChangeCaptain(uid);
        }
    }
}
