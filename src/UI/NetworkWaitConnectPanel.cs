/*
 * Connection wait screen that moves itself to the last sibling position every frame so it stays
 * over other panels.
 */
using UnityEngine;

namespace UI
{
    [UIManager.UIAtt("NetworkWaitConnectPanel")]
    public class NetworkWaitConnectPanel : UI
    {
        private void Awake()
        {
        }

        private void Update()
        {

            transform.SetSiblingIndex(transform.parent.childCount);
        }
    }
}
