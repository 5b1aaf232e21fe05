/*
 * Extends TitleScene with a prefab slot, a panel field and static live, dev and local server
 * hooks, all with empty bodies here.
 */
using static ResourceManagerNew;
using Schema;
using UI;
using UnityEngine;

namespace Scene
{
    public class ServerSelect : TitleScene
    {
        public ServerSelect()
        {
        }

        [SerializeField]
        private GameObject prefab = null;
        private GameObject panel = null;
        /// <summary>
        /// Static, so it is shared by all instances and kept across scene loads.
        /// </summary>
        static bool selected = false;

        private void Start()
        {
        }

        private void Update()
        {
            
        }

        public static void OnLiveServer(string id)
        {
        }

        public static void OnDevServer(string id)
        {
        }

        public static void OnLocalServer(string id)
        {
        }
    }
}
