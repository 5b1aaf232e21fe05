/*
 * Lose screen. InitFail picks the hint button, tip text or gunpowder recharge for the fail type,
 * spawns the lose effect and shows ads, and in RegionBattlePVP sets up the wanted point display.
 * Once the user's value has changed, SetTargetWantedPoint fixes a target and speed, and Update
 * animates the count, rank name, icon and gauge toward it, playing a grade effect when the rank
 * changes. The button handlers leave for the port, world map, plunder or map tool, passing the
 * fail type on where they use it.
 */
using UnityEngine;
using static Enums.Ingame;
using Effect;
using UnityEngine.UI;

namespace UI
{
    [UIManager.UIAtt("UILose")]
    public class UILose : UI
    {
        [SerializeField]
        private BaseEffect effectPrefap;

        /// <summary>
        /// 텍스트 오브젝트.
        /// </summary>
        [SerializeField]
        private Util.TableText TipText;


        /// <summary>
        /// 버튼 배열, 0번부터 ScrollAwake, AggregateWeapon, ScrollGrowthArnament, RememberCrand, RiseExp, LevelUp, UpgradeCannon 으로 인덱싱 된다. 
        /// </summary>
        [SerializeField]
        private GameObject[] ButtonList;


        /// <summary>
        /// 악보 충전 버튼
        /// </summary>
        [SerializeField]
        private GameObject GunPowderBtn;

        /// <summary>
        /// 악보 충전 비용
        /// </summary>
        [SerializeField]
        private UIImageText GunpowderCost;

        [SerializeField]
        private GameObject TipGo;


        [SerializeField]
        private GameObject wantedPointObj;

        [SerializeField]
        private UIImageText wantedPointMaxNum;

        [SerializeField]
        private UIImageText wantedPointCurNum;

        [SerializeField]
        private Util.TableText wantedPointText;

        [SerializeField]
        private Image wantedPointGradeImage;

        [SerializeField]
        private Image wantedPointGuage;
        
        //현지현상금이 올라가는 속도.
        private float wantedPointSpeed;

        /// <summary>
        /// Displayed wanted point, moved toward targetWantedPoint by UpdateWantedPoint.
        /// </summary>
        private float nowWantedPoint;

        /// <summary>
        /// Rank id shown last, compared on each animation step to spot a change of rank.
        /// </summary>
        private int lastWantedPointGrade;

        private float targetWantedPoint;

        /// <summary>
        /// Kept so the world map and map tool handlers can hand it to the next scene.
        /// </summary>
        private FailType failType;


        /// <summary>
        /// Kept so OnDestroy can remove the effect together with this panel.
        /// </summary>
        private BaseEffect loseEff;

        public void InitFail(FailType type)
        {
            // Outside RegionBattlePVP the whole wanted point block is hidden.
            if (Scene.InGameScene.Instance.CurMode != Enums.Ingame.GameMode.RegionBattlePVP)
            {
                wantedPointObj.SetActive(false);
            }
            else
            {
                InitWantedPoint();
            }

            failType = type;

            loseEff = BaseEffect.CreateEffectFromPrefab(effectPrefap.gameObject, gameObject, gameObject);

            // Each fail type shows one hint button, indexed as the ButtonList summary gives, plus
            // a System tip text; NeedHire and NeedEpicHire share button 3, and Fail only hides the
            // tip.
            switch (type)
            {
                case FailType.Fail:
                    {
                        TipGo.SetActive(false);
                    }
                    break;
                case FailType.NeedAwake:
                    {
                        ButtonList[0].SetActive(true);
                        TipText.Init(Enums.TextCategory.System, 270);
                    }
                    break;
                case FailType.NeedBoardPireates:
                    {
                        ButtonList[5].SetActive(true);
                        TipText.Init(Enums.TextCategory.System, 265);
                    }
                    break;
                case FailType.NeedEpicHire:
                    {
                        ButtonList[3].SetActive(true);
                        TipText.Init(Enums.TextCategory.System, 271);
                    }
                    break;
                case FailType.NeedEquipWeapon:
                    {
                        ButtonList[1].SetActive(true);
                        TipText.Init(Enums.TextCategory.System, 266);
                    }
                    break;
                case FailType.NeedHire:
                    {
                        ButtonList[3].SetActive(true);
                        TipText.Init(Enums.TextCategory.System, 264);
                    }
                    break;
                case FailType.NeedLevelUp:
                    {
                        ButtonList[4].SetActive(true);
                        TipText.Init(Enums.TextCategory.System, 268);
                    }
                    break;
                case FailType.NeedRankUp:
                    {
                        ButtonList[2].SetActive(true);
                        TipText.Init(Enums.TextCategory.System, 269);
                    }
                    break;
                case FailType.NeedUpgradeCannon:
                    {
                        ButtonList[6].SetActive(true);
                        TipText.Init(Enums.TextCategory.System, 267);
                    }
                    break;
                case FailType.NotEnoughGunpowder:
                    {
                        // Unlike the other cases this shows the separate recharge button and its
                        // cost rather than a ButtonList entry.
                        GunPowderBtn.SetActive(true);
                        TipText.Init(Enums.TextCategory.System, 263);

                        int needCount = 1;
                        // The recharge cost comes from the UserLevel row for the user's current
                        // level.
                        Metadata.UserLevel userLevelMetadata = TableDataManager.GetMetadata<Metadata.UserLevel>(UserDataManager.Instance.UserLevel);
                        int cost = userLevelMetadata.GunpowderRecharge;
                        GunpowderCost.SetNum(cost);
                       
                    }
                    break;
                default:
                    break;
            }
            // Reached for every fail type, the default case included.
            AdsManager.Instance.ShowFreeUserAds();
        }

        /// <summary>
        /// Runs every frame, so the count starts moving as soon as SetTargetWantedPoint sets a
        /// target below the shown value.
        /// </summary>
        void Update()
        {
           
            UpdateWantedPoint();        
        }

        /// <summary>
        /// 초기화
        /// </summary>
        public void InitWantedPoint()
        {
            // Read before the mode check so the display starts from the user's current value.
            nowWantedPoint = UserDataManager.Instance.WantedPoint;
            if (Scene.InGameScene.Instance.CurMode != Enums.Ingame.GameMode.RegionBattlePVP)
            {
                return;
            }
            // Both rank lookups take the point truncated to int; either may be null, which hides
            // the next-rank number and fills the gauge.
            Metadata.WantedRank targetGradeData = Metadata.WantedRank.CurWantedRank((int)nowWantedPoint);

            if (targetGradeData != null)
            {
                wantedPointCurNum.SetNum((int)nowWantedPoint);
                wantedPointText.Init(targetGradeData.Name);
                wantedPointGradeImage.sprite = targetGradeData.IconAsset;
            }

            Metadata.WantedRank nextGradeData = Metadata.WantedRank.NextWantedRank((int)nowWantedPoint);

            if (nextGradeData != null)
            {
                wantedPointMaxNum.transform.parent.gameObject.SetActive(true);
                wantedPointMaxNum.SetNum(nextGradeData.WantedPoint);
            }

            if (nextGradeData == null || targetGradeData == null)
            {
                wantedPointMaxNum.transform.parent.gameObject.SetActive(false);
                wantedPointGuage.fillAmount = 1.0f;
            }
            else
            {
                // The gauge shows progress inside the current rank: with the rank starting at
                // 1000, the next at 2000 and 1500 points, the fill is 0.5.
                wantedPointGuage.fillAmount = (float)(nowWantedPoint - targetGradeData.WantedPoint) /
                (float)(nextGradeData.WantedPoint - targetGradeData.WantedPoint);
            }

            // This reads targetGradeData.Id only when the rank lookup found a rank.
            if (targetGradeData != null)
            {
                // Set only when a rank was found, so a missing rank keeps the previous id.
                lastWantedPointGrade = targetGradeData.Id;
            }
        }

        /// <summary>
        /// 목표를 설정한다.
        /// </summary>
        public void SetTargetWantedPoint()
        {
            // Outside RegionBattlePVP no target is set, so the count stays still.
            if (Scene.InGameScene.Instance.CurMode != Enums.Ingame.GameMode.RegionBattlePVP)
            {
                return;
            }
            wantedPointObj.SetActive(true);
            // nowWantedPoint still holds the earlier value here, so the gap between the two drives
            // the animation.
            targetWantedPoint = UserDataManager.Instance.WantedPoint;

            // Speed is 0.6 of the gap per second, so the gap closes in about 1.67 seconds: going
            // from 1000 down to 400 gives a speed of -360.
            wantedPointSpeed = ((float)targetWantedPoint - (float)nowWantedPoint) * (0.6f);
        }

        /// <summary>
        /// 현상금 출력 업데이트
        /// </summary>
        private void UpdateWantedPoint()
        {
            // Only a falling value animates: while the shown point is above the target it steps
            // down and is clamped at the target, and a rising target leaves the display unchanged.
            if (nowWantedPoint > targetWantedPoint)
            {
                nowWantedPoint += Time.deltaTime * wantedPointSpeed;

                if (nowWantedPoint <= targetWantedPoint)
                {
                    nowWantedPoint = targetWantedPoint;
                }

                // Same rank lookups and gauge math as InitWantedPoint, redone for each new value.
                Metadata.WantedRank targetGradeData = Metadata.WantedRank.CurWantedRank((int)nowWantedPoint);

                if (targetGradeData != null)
                {
                    wantedPointCurNum.SetNum((int)nowWantedPoint);
                    wantedPointText.Init(targetGradeData.Name);
                    wantedPointGradeImage.sprite = targetGradeData.IconAsset;
                }

                Metadata.WantedRank nextGradeData = Metadata.WantedRank.NextWantedRank((int)nowWantedPoint);

                if (nextGradeData != null)
                {
                    wantedPointMaxNum.transform.parent.gameObject.SetActive(true);
                    wantedPointMaxNum.SetNum(nextGradeData.WantedPoint);
                }

                if (nextGradeData == null || targetGradeData == null)
                {
                    wantedPointMaxNum.transform.parent.gameObject.SetActive(false);
                    wantedPointGuage.fillAmount = 1.0f;
                }
                else
                {
                    wantedPointGuage.fillAmount = (float)(nowWantedPoint - targetGradeData.WantedPoint) /
                    (float)(nextGradeData.WantedPoint - targetGradeData.WantedPoint);
                }

                // The grade-down effect plays on the rank icon each time the shown rank id changes
                // during the count, then the new id is remembered.
                if (targetGradeData != null && lastWantedPointGrade != targetGradeData.Id)
                {
                    BaseEffect.CreateEffectFromPrefab("effect.unity3d", "Effect_WantedGrade_Down", wantedPointGradeImage.gameObject, wantedPointGradeImage.gameObject);
                }

                if (targetGradeData != null)
                {
                    lastWantedPointGrade = targetGradeData.Id;
                }
            }
        }

        public void OnClose()
        {
            // The destination depends on the mode: Hgihkurd and Colosseum go to the port, plunder
            // search and treasure restart the in-game scene in PlunderFree, Colony returns to the
            // world map colony view, and all other modes go to the plain world map.
            if (Scene.InGameScene.Instance.CurMode == Enums.Ingame.GameMode.Hgihkurd)
            {
                Scene.PortScene.Option option = new Scene.PortScene.Option();
                SceneManager.Instance.LoadScene<Scene.PortScene>(option);
            }
            else if (Scene.InGameScene.Instance.CurMode == Enums.Ingame.GameMode.PlunderSearch ||
                         Scene.InGameScene.Instance.CurMode == Enums.Ingame.GameMode.PlunderTreasure)
            {
                Scene.InGameScene.SceneOption = new Scene.InGameScene.Option();
                Scene.InGameScene.SceneOption.PlunderFree = new Scene.InGameScene.Option.PlunderFreeOption();
                Scene.InGameScene.SceneOption.Mode = Enums.Ingame.GameMode.PlunderFree;
                Scene.InGameScene.SceneOption.IniterType = typeof(Scene.InGameScene.PlunderFreeInietr);
                SceneManager.Instance.LoadScene<Scene.InGameScene>();
            }
            else if (Scene.InGameScene.Instance.CurMode == Enums.Ingame.GameMode.Colosseum)
            {
                Scene.PortScene.Option option = new Scene.PortScene.Option();
                SceneManager.Instance.LoadScene<Scene.PortScene>(option);
                // Boarding characters are refreshed after the port load has been requested.
                UserDataManager.Instance.OnRefreshBordingCharacters();
            }
            else if (Scene.InGameScene.Instance.CurMode == Enums.Ingame.GameMode.Colony)
            {
                Scene.WorldmapScene.SceneOption = new Scene.WorldmapScene.Option();
                Scene.WorldmapScene.SceneOption.Colony = true;
                // The target guild number is copied only when the in-game option carries PVP data.
                if (Scene.InGameScene.SceneOption.PVP != null)
                {
                    Scene.WorldmapScene.SceneOption.Colony_TargetGuildNo = Scene.InGameScene.SceneOption.PVP.Guild_No;
                }                
                SceneManager.Instance.LoadScene<Scene.WorldmapScene>();
            }
            else
            {
                Scene.WorldmapScene.SceneOption = new Scene.WorldmapScene.Option();
                SceneManager.Instance.LoadScene<Scene.WorldmapScene>();
            }
        }

        public void OnEquipWeapon()
        {
            Scene.WorldmapScene.Option worldmapOption = new Scene.WorldmapScene.Option();
            // The four world map handlers are the same: the fail type travels both in the static
            // SceneOption and in the option passed to LoadScene.
            worldmapOption.failType = failType;
            Scene.WorldmapScene.SceneOption = worldmapOption;
            SceneManager.Instance.LoadScene<Scene.WorldmapScene>(worldmapOption);
        }

        public void OnAwake()
        {
            Scene.WorldmapScene.Option worldmapOption = new Scene.WorldmapScene.Option();
            worldmapOption.failType = failType;
            Scene.WorldmapScene.SceneOption = worldmapOption; ;
            SceneManager.Instance.LoadScene<Scene.WorldmapScene>(worldmapOption);
        }

        public void OnEvolution()
        {
            Scene.WorldmapScene.Option worldmapOption = new Scene.WorldmapScene.Option();
            worldmapOption.failType = failType;
            Scene.WorldmapScene.SceneOption = worldmapOption;
            SceneManager.Instance.LoadScene<Scene.WorldmapScene>(worldmapOption);
        }

        public void OnPub()
        {
            Scene.WorldmapScene.Option worldmapOption = new Scene.WorldmapScene.Option();
            worldmapOption.failType = failType;
            Scene.WorldmapScene.SceneOption = worldmapOption;
            SceneManager.Instance.LoadScene<Scene.WorldmapScene>(worldmapOption);
        }

        public void OnTraining()
        {
            // Training goes to the world map without the fail type.
            Scene.WorldmapScene.SceneOption = new Scene.WorldmapScene.Option(); ;
            SceneManager.Instance.LoadScene<Scene.WorldmapScene>();
        }

        public void OnDockyard()
        {
            Scene.MapToolScene.Option option = new Scene.MapToolScene.Option();
            Scene.MapToolScene.RunType = Scene.MapToolScene.ApllicationRunType.ClientMode;
            Scene.MapToolScene.PrevScene = SceneManager.Instance.CurrentScene.GetType();
            Scene.MapToolScene.SceneOption = option;
            option.failType = failType;
            SceneManager.Instance.LoadScene<Scene.MapToolScene>(option);
        }

        public void OnCannonUpgrade()
        {
            // Same steps as OnDockyard.
            Scene.MapToolScene.Option option = new Scene.MapToolScene.Option();
            Scene.MapToolScene.RunType = Scene.MapToolScene.ApllicationRunType.ClientMode;
            Scene.MapToolScene.PrevScene = SceneManager.Instance.CurrentScene.GetType();
            Scene.MapToolScene.SceneOption = option;
            option.failType = failType;
            SceneManager.Instance.LoadScene<Scene.MapToolScene>(option);
        }

        /// <summary>
        /// 악보 충전 버튼 눌렀을 때
        /// </summary>
        public void OnGunpowder()
        {
            // Sends the recharge request over the network; the panel itself does not change here.
            Message.Module.Play.GunpowerRecharge msgGunpowerCharge = new Message.Module.Play.GunpowerRecharge();
            msgGunpowerCharge.Id = 1;
            Galrolio.Network.Write(msgGunpowerCharge, true);

        }

        protected internal override void OnDestroy()
        {
            base.OnDestroy();
            // The lose effect was created separately in InitFail, so it is destroyed here along
            // with the panel.
            if (loseEff != null)
            {
                Destroy(loseEff.gameObject);
            }            
        }

    }
}
