/*
 * Mode-selection panel. On Awake it unlocks mode buttons by user level, fills the Colony button's
 * two texts from guild and plunder-schedule state, and hides the InPortPanel while it is open.
 * Clicks re-check the same level limits before opening an info panel, or load the world map scene
 * with a fresh option. Closing, directly or by Escape, shows the InPortPanel again before hiding
 * this panel.
 */
using Galrolio;
using Scene;
using Schema;
using System;
using UnityEngine;
using UnityEngine.UI;

namespace UI
{
    [UIManager.UIAtt("StartSelectPanel")]
    public class StartSelectPanel : UI
    {
        [SerializeField]
        Text WorldMapNeedLevelText;

        [SerializeField]
        Image[] ColosseumImages;
        [SerializeField]
        Text ColosseumNeedLevelText;

        [SerializeField]
        Image[] HgihkurdImages;
        [SerializeField]
        Text HgihkurdNeedLevelText;

        [SerializeField]
        Image[] PlunderImages;
        [SerializeField]
        Text PlunderNeedLevelText;

        [SerializeField]
        Text WorldMapDailly;

        [SerializeField]
        Text ColosseumDailly;

        [SerializeField]
        Text HighkurdDailly;

        [SerializeField]
        Text LeftText;



        [SerializeField]
        GameObject ColonyBtn;

        [SerializeField]
        Text ColonyLeftText;

        [SerializeField]
        Text ColonySubText;

        /// <summary>
        /// Found and hidden in Awake; OnClickClose reactivates it, so those two steps stay paired.
        /// </summary>
        private InPortPanel inportPanel = null;

        public override bool IsStackable()
        {
            return true;
        }

        public override void OnClickEscape()
        {
            OnClickClose();
        }

        private void Awake()
        {

            // The world map has no level limit, so its requirement text is always hidden.
            WorldMapNeedLevelText.gameObject.SetActive(false);
            ActiveButton(Config.OpenLevel.Colosseum, ColosseumNeedLevelText, ColosseumImages);
            ActiveButton(Config.OpenLevel.Hgihkurd, HgihkurdNeedLevelText, HgihkurdImages);
            ActiveButton(Config.OpenLevel.Arena, PlunderNeedLevelText, PlunderImages);

            ColonyBtn.SetActive(false);
            // Strict comparison: Colony appears only above its open level, while ActiveButton
            // unlocks at an equal level.
            if (Config.OpenLevel.Colony < UserDataManager.Instance.UserLevel)
            {
                ColonyBtn.SetActive(true);

                // Missing guild data, or guild number 0, counts as having no guild and uses the
                // fixed texts 840 and 874.
                if (UserDataManager.Instance.GuildData == null || UserDataManager.Instance.GuildData.No == 0)
                {
                    ColonyLeftText.text = TableDataManager.GetMetadata<Metadata.Text>(new Metadata.Text.Key(Enums.TextCategory.System, 840)).GetText();
                    ColonySubText.text = TableDataManager.GetMetadata<Metadata.Text>(new Metadata.Text.Key(Enums.TextCategory.System, 874)).GetText();
                }
                else
                {
                    // beforStart is positive after PlunderStart, beforEnd is positive before
                    // PlunderEnd, and leftTime counts down to PlunderNext. All three use
                    // DateTime.UtcNow, so the stored times are read as UTC.
                    TimeSpan beforStart = DateTime.UtcNow - UserDataManager.Instance.PlunderStart;
                    TimeSpan beforEnd = UserDataManager.Instance.PlunderEnd - DateTime.UtcNow;
                    TimeSpan leftTime = UserDataManager.Instance.PlunderNext - DateTime.UtcNow;
                    // Both values being positive means the current time lies inside the plunder
                    // window.
                    if (beforStart.TotalSeconds > 0 && beforEnd.TotalSeconds > 0)
                    {
                        // With no war zone assigned, fixed texts show during the first day of the
                        // window. After that, the left text shows the days to PlunderNext, and the
                        // sub text shows the guild master the hours left in the day.
                        if (UserDataManager.Instance.GuildWarZones == null || UserDataManager.Instance.GuildWarZones.Count <= 0)
                        {
                            if (beforStart <= new TimeSpan(1, 0, 0, 0))
                            {
                                ColonyLeftText.text = TableDataManager.GetMetadata<Metadata.Text>(new Metadata.Text.Key(Enums.TextCategory.System, 840)).GetText();
                                ColonySubText.text = TableDataManager.GetMetadata<Metadata.Text>(new Metadata.Text.Key(Enums.TextCategory.System, 879)).GetText();
                            }
                            else
                            {
                                ColonyLeftText.text = TableDataManager.GetMetadata<Metadata.Text>(new Metadata.Text.Key(Enums.TextCategory.System, 841)).GetSubstituteText(leftTime.Days);
                                if (UserDataManager.Instance.GuildMemberGrade == Schema.Enums.GuildGrade.Type.Master)
                                {
                                    // Hours is only the hour part, without days: 1 day 5 hours
                                    // since the start gives 24 - 5 = 19.
                                    ColonySubText.text = TableDataManager.GetMetadata<Metadata.Text>(new Metadata.Text.Key(Enums.TextCategory.System, 880)).GetSubstituteText(24 - beforStart.Hours);
                                }
                                else
                                {
                                    ColonySubText.text = TableDataManager.GetMetadata<Metadata.Text>(new Metadata.Text.Key(Enums.TextCategory.System, 846)).GetText();
                                }
                            }
                        }
                        else
                        {
                            // With a war zone, the left text counts down to PlunderEnd, in whole
                            // days from one day upward and otherwise in hours and minutes.
                            if (beforEnd >= new TimeSpan(1, 0, 0, 0))
                            {
                                ColonyLeftText.text = TableDataManager.GetMetadata<Metadata.Text>(new Metadata.Text.Key(Enums.TextCategory.System, 880)).GetSubstituteText(beforEnd.Days);
                            }
                            else
                            {
                                ColonyLeftText.text = TableDataManager.GetMetadata<Metadata.Text>(new Metadata.Text.Key(Enums.TextCategory.System, 844)).GetSubstituteText(beforEnd.Hours, beforEnd.Minutes);
                            }
                            ColonySubText.text = TableDataManager.GetMetadata<Metadata.Text>(new Metadata.Text.Key(Enums.TextCategory.System, 847)).GetText();
                        }
                    }
                    else
                    {
                        // Outside the window the countdown targets PlunderNext: 2 days 3 hours
                        // shows 2, and 5 hours 30 minutes shows 5 and 30.
                        if (leftTime >= new TimeSpan(1, 0, 0, 0))
                        {
                            ColonyLeftText.text = TableDataManager.GetMetadata<Metadata.Text>(new Metadata.Text.Key(Enums.TextCategory.System, 841)).GetSubstituteText(leftTime.Days);
                            ColonySubText.text = TableDataManager.GetMetadata<Metadata.Text>(new Metadata.Text.Key(Enums.TextCategory.System, 843)).GetText();
                        }
                        else
                        {
                            ColonyLeftText.text = TableDataManager.GetMetadata<Metadata.Text>(new Metadata.Text.Key(Enums.TextCategory.System, 842)).GetSubstituteText(leftTime.Hours, leftTime.Minutes);
                            ColonySubText.text = TableDataManager.GetMetadata<Metadata.Text>(new Metadata.Text.Key(Enums.TextCategory.System, 843)).GetText();
                        }
                    }
                }
            }

            // When no InPortPanel is found, inportPanel stays null and nothing is hidden now or
            // restored on close.
            UIManager.Instance.TryGetPanel<InPortPanel>(out inportPanel);
            if (inportPanel != null)
            {
                inportPanel.gameObject.SetActive(false);
            }
        }

        public void MissionReward(int id)
        {
            // Sends a RewardMission message carrying the given id over the network.
            Galrolio.Network.Write(new Message.Module.Synchronize.RewardMission { Id = id }, true);
        }

        /// <summary>
        /// Below needLevel, the text shows the requirement (text 689 with needLevel filled in) and
        /// the images keep their material. At or above needLevel, the materials are cleared and the
        /// text is hidden.
        /// </summary>
        private void ActiveButton(int needLevel, Text text, Image[] images)
        {
            if (UserDataManager.Instance.UserLevel < needLevel)
            {
                text.text = TableDataManager.GetMetadata<Metadata.Text>(new Metadata.Text.Key(Enums.TextCategory.System, 689)).GetSubstituteText(needLevel);
            }
            else
            {
                if (images != null)
                {
                    for (int i = 0; i < images.Length; ++i)
                    {
                        // A null material makes each Image fall back to the default UI material.
                        images[i].material = null;
                    }
                }
                if (text != null)
                    text.gameObject.SetActive(false);
            }
        }

        public void OnClickWorldMap()
        {
            // A new option is assigned before loading so no option from an earlier visit carries
            // over.
            WorldmapScene.SceneOption = new WorldmapScene.Option();
            SceneManager.Instance.LoadScene<WorldmapScene>();
        }

        public void OnClickColosseum()
        {
            //콜로세움
            if (UserDataManager.Instance.UserLevel < Config.OpenLevel.Colosseum)
            {
                // Uses the same threshold as ActiveButton, so clicks on a locked button are
                // ignored.
                return;
            }
            UIManager.Instance.Show<ColosseumInfoPanel>().Init();
        }



        public void OnClickHgihkurd()
        {
            if (UserDataManager.Instance.UserLevel < Config.OpenLevel.Hgihkurd)
            {
                return;
            }
            UIManager.Instance.Show<HgihkurdInfoPanel>();
        }

        public void OnClickPlunder()
        {
            if (UserDataManager.Instance.UserLevel < Config.OpenLevel.Arena)
            {
                return;
            }
            UIManager.Instance.Show<ArenaInfoPanel>().Init();
        }

        public void OnClickClose()
        {
            if (inportPanel != null)
            {
                inportPanel.gameObject.SetActive(true);
            }
            UIManager.Instance.Hide<StartSelectPanel>();
        }

        public void OnClickColony()
        {
            // When war zones exist, this preselects the colony whose Region equals the first war
            // zone. The loop does not stop at a match, so the last matching colony wins.
            if (UserDataManager.Instance.GuildWarZones != null && UserDataManager.Instance.GuildWarZones.Count > 0)
            {
                var collonyList = TableDataManager.GetMetadatas<Metadata.Colony>();
                foreach (Metadata.Colony colony in collonyList)
                {
                    if (colony.Region == UserDataManager.Instance.GuildWarZones[0])
                    {
                        UserDataManager.Instance.SetCurSelecetLevel(colony.Id); 
                    }
                }
            }
            // Loads the world map the same way OnClickWorldMap does, after any colony
            // preselection.
            WorldmapScene.SceneOption = new WorldmapScene.Option();
            SceneManager.Instance.LoadScene<WorldmapScene>();
        }
    }
}
