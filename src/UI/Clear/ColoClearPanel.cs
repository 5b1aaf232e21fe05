/*
 * Shows the colosseum result after a match. Init or InitLose takes a target score out of a packed
 * total, plays a win or lose effect, and fills the gauges from the stored score and honor. After
 * one second, Update counts the displayed score one point per step toward the target, and after
 * two seconds it counts honor toward its stored value, refreshing the gauges each step. A grade
 * crossed on the way scrolls the rank row. The panel leaves for the port scene by button, by
 * escape, or by itself under super auto play.
 */
using UnityEngine;
using UnityEngine.UI;
using Text = UnityEngine.UI.Text;

using Effect;
using Data;
using static UIManager;
using Metadata;
using static Scene.InGameScene;


namespace UI.Clear
{
	[UIAtt("ColoClearPanel")]
	public class ColoClearPanel : UI
	{
        /// <summary>
        /// This is the minimum number of seconds between counting steps. The timer resets to 0
        /// rather than subtracting, so at 60 frames per second a step lands about every second
        /// frame.
        /// </summary>
        const float nextTime = 0.02f;

        [SerializeField] BaseEffect effectPrefap;
        [SerializeField] BaseEffect LoseEffectPrefap;
        [SerializeField] Transform effPos;

        [SerializeField, Header("Info")] Sprite[] scoreBordSprites;
        [SerializeField] Color[] gaugeColors;
        [SerializeField] Color[] fontColors;

        [SerializeField, Header("orign")] ColoClearPanelRankList coloClearPanelRankList;
        [SerializeField] Image scoreBordImage;
        [SerializeField] Image gaugeImage;
        [SerializeField] Text scoreText;
        [SerializeField] Text honorBoxCnt;
        [SerializeField] Text honorPercent;
        [SerializeField] Image honorGaugeImage;
        [SerializeField] GameObject PointPanel;
        [SerializeField] GameObject ViewDeckPanel;
        [SerializeField] GameObject coinPos;

        int curScore;

        /// <summary>
        /// Grade id of the last shown score, which RefreshColosseumInfoUI compares against to
        /// detect a rank-up.
        /// </summary>
        int prevGrade;

        int DestScore;

        float curHonor;

        bool isLose;

        float time;
        float StartTime;

        float autoTime;

        public override bool IsStackable()
        {
            return true;
        }

        public override void OnClickEscape()
        {
            OnClickNext();
        }

        public void Init(long total)
        {
            int destScore;
            ushort grade;
            ushort rank;
            // Only the target score is used from the packed total; the grade and rank parts are
            // ignored here.
            UserDataManager.ScoreInfo.Parse(total, out destScore, out grade, out rank);

            UIManager.Instance.Hide<SimpleCardInfoPanel>();
            BaseEffect.CreateEffectFromPrefab(effectPrefap.gameObject, this.gameObject, effPos.gameObject, null);

            curScore = UserDataManager.Instance.ColosseumScore;
            DestScore = destScore;
            curHonor = (int)UserDataManager.Instance.Honor;
            Colosseum colosseum = Colosseum.GetGradeByScore(curScore);
            prevGrade = colosseum.Id;
            coloClearPanelRankList.Init(prevGrade);
            RefreshColosseumInfoUI();
            RefreshBoostInfo();
        }

        public void InitLose(long total)
        {
            int destScore;
            ushort grade;
            ushort rank;
            UserDataManager.ScoreInfo.Parse(total, out destScore, out grade, out rank);

            UIManager.Instance.Hide<SimpleCardInfoPanel>();
            var eff = BaseEffect.CreateEffectFromPrefab(LoseEffectPrefap.gameObject, this.gameObject, gameObject, null);
            eff.transform.position += new Vector3(0, -0.03f, 2f);

            isLose = true;
            curScore = UserDataManager.Instance.ColosseumScore;
            DestScore = destScore;
            curHonor = (int)UserDataManager.Instance.Honor;
            Colosseum colosseum = Colosseum.GetGradeByScore(curScore);
            prevGrade = colosseum.Id;
            coloClearPanelRankList.Init(prevGrade);
            RefreshColosseumInfoUI();
            RefreshBoostInfo();
        }

        void Update()
        {
            StartTime += Time.deltaTime;
            time += Time.deltaTime;

            if (time > nextTime)
            {
                time = 0;
                if (StartTime > 1)
                {
                    // The score moves one point toward DestScore each step, so a gap of 60 points
                    // takes 60 steps.
                    if (curScore < DestScore)
                    {
                        curScore++;
                    }
                    if (curScore > DestScore)
                    {
                        curScore--; 
                    }
                    RefreshColosseumInfoUI();
                }

                if (StartTime > 2)
                {
                    // Honor rises by 0.2 per step while it is below the stored value, which is
                    // compared as an integer, so it can finish slightly above that value.
                    if ((int)UserDataManager.Instance.Honor > curHonor)
                    {
                        curHonor += 0.2f;
                    }
                    RefreshBoostInfo();
                }

                
            }

            // Under super auto play the panel leaves by itself once two seconds of auto time have
            // passed.
            if (GlobalSave.Instance.SuperAutoPlay == true)
            {
                autoTime += Time.deltaTime;
                if (autoTime > 2)
                {
                    autoTime = 0;
                    OnClickNext();
                }
            }
        }

        void RefreshBoostInfo()
        {

            var metaInfo = TableDataManager.GetMetadata<Boost>(Config.Colosseum.HonorBoost1);
            var metaText = TableDataManager.GetMetadata<Metadata.Text>(new Metadata.Text.Key(Enums.TextCategory.System, 405));

            // cnt is the honor needed per box. For example, with cnt 50 and curHonor 120 the panel
            // shows +2 and a 40% gauge, from (120 % 50) / 50 = 0.4.
            var cnt = metaInfo.Honor / metaInfo.Amount;
            var totalCount = (int)(curHonor / cnt);

            honorBoxCnt.text = "+" + totalCount;

            if (totalCount > 0)
            {
                honorGaugeImage.fillAmount = (curHonor % cnt)/ cnt;

            }
            else
            {
                honorGaugeImage.fillAmount = (curHonor % cnt) / cnt;
            }

            int percent = (int)(honorGaugeImage.fillAmount * 100);



            honorPercent.text = percent + "%";
        }

        public void OnClickNext()
        {
            var option = new Scene.PortScene.Option();
            option.colosseumPopup = true;
            SceneManager.Instance.LoadScene<Scene.PortScene>(option);


            UserDataManager.Instance.OnRefreshBordingCharacters();
        } 

        public void OnViewDeck()
        {
            PointPanel.SetActive(false);
            ViewDeckPanel.SetActive(true);

            // Coins are centred on coinPos 100 units apart. The offset (i - count / 2 + 0.5) * 100
            // gives -100, 0 and 100 for three cards, or -150 to 150 for four.
            var count = SceneOption.colo.usedDeck.Count;
            var i = 0;
            foreach (var item in SceneOption.colo.usedDeck)
            {
                var card = new Data.Card();
                card.Init(item);

                var coin = UIManager.Instance.Create<UICoin2D>(null);
                coin.transform.SetParent(coinPos.transform, false);
                coin.transform.localPosition += new Vector3((((i - count * 0.5f) + 0.5f) * 100), 0, 0);
                coin.transform.localPosition += new Vector3(0, 4.5f, 0);
                coin.Init(card, true);
                // Each coin gets a Button added at runtime, wired to the coin's
                // OnClickInformationColosseum.
                var btn = coin.gameObject.AddComponent<Button>();
                btn.onClick.AddListener(coin.OnClickInformationColosseum);
                coin.gameObject.SetActive(true);
                ++i;

            }
        }

        public void RefreshColosseumInfoUI()
        {
            int score = curScore;
            var grade = Colosseum.GetGradeByScore(score);
            var gradeId = grade.Id;

            // Only a rise in grade id moves the rank row, one step per call; a drop just updates
            // prevGrade.
            if (prevGrade < gradeId)
            {
                coloClearPanelRankList.RankUp();
            }

            // From here, score holds the points earned within the current grade, counted from its
            // Promotion threshold.
            score -= grade.Promotion;


            prevGrade = gradeId;
            int promotion = grade.Promotion;
            var colosseumMetaArray = TableDataManager.GetMetadatas<Colosseum>();
            // The last grade in the table has no next threshold, so its gauge stays full.
            if (grade.Id >= colosseumMetaArray.Count - 1)
            {
                gaugeImage.fillAmount = 1;
            }
            else
            {
                promotion = TableDataManager.GetMetadata<Colosseum>(gradeId + 1).Promotion;
                // Example: thresholds of 100 and 250 with a score of 175 give (175 - 100) / 150 =
                // 0.5.
                gaugeImage.fillAmount = (float)score / (float)(promotion - grade.Promotion);
            }

            // gaugeColors, scoreBordSprites and fontColors are indexed by grade id, so each one
            // needs an entry for every grade.
            gaugeImage.color = gaugeColors[gradeId];


            scoreBordImage.sprite = scoreBordSprites[gradeId];


            // Adding Promotion back restores the full score for the text.
            int displayScore = score + grade.Promotion;

            scoreText.color = fontColors[gradeId];
            scoreText.text = displayScore.ToString();


        }
	}
}
