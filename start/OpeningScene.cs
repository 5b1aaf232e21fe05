// The start's part of the host: what the opening scene holds, built as the saved scene would.
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public static class OpeningScene
{
    /// <summary>Loads the opening scene: the persistent managers under Root with the Canvas the
    /// UI goes on, the pools, and the logo scene's panel and permission check.</summary>
    public static void Load()
    {
        // Everything in the opening scene is built inside the callback that LoadScene runs for
        // LogoScene.
        Host.LoadScene("LogoScene", delegate
        {
            // These components share one Root object and are added in the listed order. The
            // Canvas, EventSystem and camera go under it as well.
            GameObject root = new GameObject("Root", typeof(Root), typeof(GlobalSave), typeof(SceneManager),
                typeof(UIManager), typeof(ResourceManagerNew), typeof(SoundManager), typeof(BGMMananger),
                typeof(StageEventManager), typeof(Effect.EffectManager), typeof(AStarManager),
                typeof(NetworkManager), typeof(AuthenticationManager), typeof(UserDataManager),
                typeof(BaseLoader), typeof(AdsManager));

            GameObject canvas = new GameObject("Canvas", typeof(RectTransform), typeof(Canvas), typeof(CanvasScaler), typeof(GraphicRaycaster));
            // Passing false keeps the child's local transform values rather than its world
            // position.
            canvas.transform.SetParent(root.transform, false);

            GameObject eventSystem = new GameObject("EventSystem", typeof(EventSystem), typeof(StandaloneInputModule));
            eventSystem.transform.SetParent(root.transform, false);

            GameObject camera = new GameObject("Main Camera", typeof(Camera), typeof(CameraManager));
            camera.tag = "MainCamera";
            camera.transform.SetParent(root.transform, false);

            // The pools and the managers after them stay at the scene top level, not under Root.
            new GameObject("ShipPool", typeof(ShipPool));
            new GameObject("ShipObjectPool", typeof(ShipObjectPool));
            new GameObject("MastThemePool", typeof(MastThemePool));
            new GameObject("CharacterPool", typeof(CharacterPool));
            new GameObject("ReplayManager", typeof(ReplayManager));
            new GameObject("IAPManager", typeof(IAPManager));
            new GameObject("IGAWManager", typeof(IGAWManager));

            GameObject logoPanel = new GameObject("NLogoPanel", typeof(RectTransform), typeof(NLogoPanel));
            // Each logo child is created, then registered with the host, then deactivated, so all
            // of them start hidden.
            foreach (string logo in new string[] { "logo_KR", "logo_EN", "logo_CN", "logo_TW", "logo_JP" })
            {
                GameObject child = new GameObject(logo, typeof(RectTransform));
                child.transform.SetParent(logoPanel.transform, false);
                // This uses the same form as the set command: an object path, Type.Field, and a
                // value. Here the value names the child by its path.
                Host.Set("NLogoPanel", "NLogoPanel." + logo, "@NLogoPanel/" + logo);
                child.SetActive(false);
            }
            new GameObject("Permission", typeof(Permission));
        });
    }
}
