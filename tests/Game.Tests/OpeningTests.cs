using System.Collections.Generic;
using UI;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    public class OpeningTests
    {
        [Fact]
        public void OpensFromTheLogoToTheTitle()
        {
            using (GameRun run = new GameRun())
            {
                string output = run.Play("dump\nuntil TitleScene\ndump", new Dictionary<string, string> { { "GAME_LANGUAGE", "Korean" } });
                Assert.Contains("NLogoPanel\n  logo_KR\nPermission", output);
                Assert.Contains("[SceneManager] loaded LogoScene", output);
                Assert.Contains("Permission WRITE_EXTERNAL_STORAGE True", output);
                Assert.Contains("\nTitleScene", output);
            }
        }

        [Fact]
        public void MissingPermissionsAreAskedForAndARefusalQuits()
        {
            using (GameRun run = new GameRun())
            {
                string output = run.Play("frames 5\ndialog ok\nframes 5\ndialog ok\nframes 5\ndump",
                    new Dictionary<string, string> { { "GAME_PERMISSIONS", "denied" }, { "GAME_PERMISSION_REQUEST", "denied" } });
                Assert.Contains("[Dialog] Permission", output);
                Assert.Contains("[Application] Quit", output);
                Assert.DoesNotContain("loaded TitleScene", output);

                // Once the dialog is read the game asks for them, and the player grants them.
                output = run.Play("frames 5\ndialog ok\nuntil TitleScene",
                    new Dictionary<string, string> { { "GAME_PERMISSIONS", "denied" } });
                Assert.Contains("loaded TitleScene", output);
            }
        }
    }

    /// <summary>
    /// Panels and popups, run in this process on the engine stand-in.
    /// </summary>
    public class PanelTests
    {
        [Fact]
        public void APanelIsShownOnceAndHidden()
        {
            Patched.Load();
            FadePanel first = UIManager.Instance.Show<FadePanel>();
            Assert.Same(first, UIManager.Instance.Show<FadePanel>());
            Assert.Same(UIManager.Instance.CanvasTransform, first.transform.parent);

            UIManager.Instance.Hide<FadePanel>();
            Host.Frame();
            FadePanel panel;
            Assert.False(UIManager.Instance.TryGetPanel(out panel));
            Assert.True(first == null);
        }

        [Fact]
        public void TheBackButtonClosesTheTopPopup()
        {
            Patched.Load();
            UIPopup lower = UIManager.Instance.Create<UIPopup>();
            lower.Init(UIPopup.PopupStyle.CommonOk);
            UIPopup upper = UIManager.Instance.Create<UIPopup>();
            upper.Init(UIPopup.PopupStyle.CommonOk);

            Host.Key(KeyCode.Escape);
            Host.Frames(10);

            Assert.True(upper == null);
            Assert.False(lower == null);

            Host.Key(KeyCode.Escape);
            Host.Frames(10);
            Assert.True(lower == null);
        }

        [Fact]
        public void APopupAnswersTheButtonThatWasClicked()
        {
            Patched.Load();
            List<string> answers = new List<string>();
            UIPopup popup = UIManager.Instance.Create<UIPopup>();
            var style = popup.Init(UIPopup.PopupStyle.CommonOkCancel);
            style.SetText(0, "Sail now?");
            style.AddButtonEvent(0, () => answers.Add("ok"));

            Assert.Contains("\"Sail now?\"", Host.Dump());
            Assert.True(Host.Click("UIPopup/CommonOkCancel/Cancel"));
            Host.Frames(10);
            Assert.Empty(answers);
            Assert.True(popup == null);

            popup = UIManager.Instance.Create<UIPopup>();
            popup.Init(UIPopup.PopupStyle.CommonOkCancel).AddButtonEvent(0, () => answers.Add("ok"));
            Assert.True(Host.Click("UIPopup/CommonOkCancel/Ok"));
            Host.Frames(10);
            Assert.Equal(new[] { "ok" }, answers);
            Assert.True(popup == null);
        }

        [Fact]
        public void TheUIDictionaryKeepsTheOrderPanelsCameIn()
        {
            Patched.Load();
            UIManager.UIDictionary dictionary = new UIManager.UIDictionary();
            MonoBehaviour a = new GameObject("a").AddComponent<FadePanel>();
            MonoBehaviour b = new GameObject("b").AddComponent<LoadingTipPanel>();
            dictionary.Add(typeof(FadePanel), a);
            dictionary.Add(typeof(LoadingTipPanel), b);
            dictionary.Remove(typeof(FadePanel));

            Assert.Same(b, dictionary.GetListbyIndex(0).value);
            Assert.Null(dictionary.GetListbyIndex(1).key);
            Assert.Null(dictionary.GetListbyIndex(-1).key);
        }
    }
}
