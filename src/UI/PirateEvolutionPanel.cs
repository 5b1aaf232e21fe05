/*
 * Runs an evolution screen for one pirate. Callers set the pirate and its material cards, and
 * RefreshUI parents a coin for each under fixed positions and checks gold against the evolution
 * table row for the pirate's grade. Pressing evolve only raises a flag, and Update sends the
 * EvolutionEx request once resources are loaded. The static success hook then starts
 * EvolutionCoroutine, which flies the material coins into the main coin, plays the hammer and rank
 * effects and shakes the board. Closing runs the stored callback before the panel is hidden.
 */
using UnityEngine;
using UnityEngine.UI;
using Galrolio;
using Schema;
using System;
using System.Collections;
using System.Collections.Generic;

namespace UI
{
	[UIManager.UIAtt("PirateEvolutionPanel")]
		
	public class PirateEvolutionPanel : UI
	{		
		public delegate void Calback();

		/// <summary>
		/// Positions that received a material coin in RefreshUI. EvolutionCoroutine animates each
		/// one away, and the list grows on every refresh without being cleared.
		/// </summary>
		private List<Transform> activedPoses = new List<Transform>();
		private List<Data.Card> materialPirates = new List<Data.Card>();

		[SerializeField] private UIImageText needMoneyImageText;

		[SerializeField] private Transform hammerPos;
		[SerializeField] private Transform mainCoinPos;
		[SerializeField] private Transform[] subCoinOddPoses;
		[SerializeField] private Transform[] subCoinEvenPoses;
		[SerializeField] private Util.TableText noticeText;

		[SerializeField] private GameObject evolutionButton;
		[SerializeField] private GameObject closeButton;
		[SerializeField] private GameObject succeedCloseButton;

		[SerializeField] private UIImageText goldImageText;

        [SerializeField]
        private Transform panelBord;
		
		private UICoin2D mainCoin;
		private Metadata.Evolution EvolutionMeta = null;
		private Data.Card evolutionPirate;
		private bool evolutionStarted = false;
		private bool onclickEvoution;
		private bool resourceLoaded = false;

		private float coinWaitTime = 1.0f;
        private float coinMoveTime = 0.18f;

		private Calback calback;

        private float oscillationTime;
        private float shakePower;

        public override bool IsStackable()
        {
            return true;
        }

        /// <summary>
        /// Once the success close button is showing, escape takes the success path, which opens the
        /// pirate's info, instead of the plain close.
        /// </summary>
        public override void OnClickEscape()
        {
            if (succeedCloseButton.activeSelf)
            {
                OnClickSucceedCloseButton();
            }
            else
            {
                OnClickClose();
            }
        }

		void Awake()
		{
			ResourceManagerNew.Instance.Load(this, true);
			resourceLoaded = true;
		}

		public void ResourceLoaded()
		{
			resourceLoaded = true;
		}

		public void SetEvolutionPirate(Data.Card data){
			evolutionPirate = data;
		}

		public void AddMaterialPirate(Data.Card data){
			materialPirates.Add (data);
		}

		public void SetCallback(Calback calback)
		{
			this.calback = calback;
		}

		/// <summary>
		/// Even and odd material counts use separate position arrays, so the chosen array needs at
		/// least as many entries as there are materials. For example, three materials use odd
		/// positions 0, 1 and 2.
		/// </summary>
		public override void RefreshUI()
		{
			goldImageText.SetNum ((int)UserDataManager.Instance.GameMoney);
			Transform[] subCoinPoses = null;

			if(materialPirates.Count % 2 == 0){
				subCoinPoses = subCoinEvenPoses;
			}else{
				subCoinPoses = subCoinOddPoses;
			}

			mainCoin = UIManager.Instance.Create<UICoin2D>(null);
			mainCoin.Init (evolutionPirate, true);
			mainCoin.transform.SetParent (mainCoinPos, false);
			
			for (int i = 0; i < materialPirates.Count; i++) 
			{
				UICoin2D coin = UIManager.Instance.Create<UICoin2D> (null);
				coin.Init (materialPirates [i], true);
				coin.transform.SetParent (subCoinPoses [i], false);
				activedPoses.Add (subCoinPoses [i]);
			}

			// The cost is looked up by the evolving pirate's grade. With too little gold, the
			// notice is shown and the evolve button is hidden, so OnClickEvolution cannot be
			// reached.
			EvolutionMeta = TableDataManager.GetMetadata<Metadata.Evolution>(evolutionPirate.Rank.Grade);
			needMoneyImageText.SetNum (EvolutionMeta.Gold);

			if ((int)UserDataManager.Instance.GameMoney < EvolutionMeta.Gold)
			{
				noticeText.Init (Enums.TextCategory.System, 4);
				evolutionButton.SetActive(false);
			}
		}

		/// <summary>
		/// The shake updates every frame. The request goes out only after the button was pressed
		/// and resources are loaded, and evolutionStarted keeps it to a single send.
		/// </summary>
		void Update()
		{
			UpdateShake();
			
			if(evolutionStarted)
				return;
			
			if(onclickEvoution == false)
				return;

			if(resourceLoaded == false)
				return;

			evolutionStarted = true;

			Message.Module.Port.EvolutionEx request =  new Message.Module.Port.EvolutionEx();
			request.Type = Schema.Enums.CharType.Type.PIRATE;
			request.UID = evolutionPirate.schemadata.UID;

			foreach(Data.Card data in materialPirates){
				request.Materials.Add(data.schemadata.UID);
			}

			Galrolio.Network.Write(request, true);
		}

		/// <summary>
		/// Static success hook. It does nothing unless the panel is open; otherwise it starts the
		/// success animation on that instance.
		/// </summary>
		public static void PiratesEvoutionSucceed(){
			PirateEvolutionPanel panel;
			if (UIManager.Instance.TryGetPanel<PirateEvolutionPanel>(out panel))
			{
				panel.StartCoroutine(panel.EvolutionCoroutine());
			}
		}

		public IEnumerator EvolutionCoroutine()
		{
			goldImageText.SetNum ((int)UserDataManager.Instance.GameMoney);

			// Each coin flight starts 0.1 s after the previous one and the flights run in
			// parallel. The waits after them time the hammer, the shake and the rank effect.
			foreach(Transform pos in activedPoses)
			{
				StartCoroutine (CoinMoveCoroutine (pos, mainCoinPos));
				yield return new WaitForSeconds (0.1f);
			}	

			yield return new WaitForSeconds (0.7f);

			Effect.BaseEffect.CreateEffectFromPrefab ("effect.unity3d", "Effect_Promotion_Hammer", this.gameObject, hammerPos.gameObject);

			yield return new WaitForSeconds (0.3f);

			ShackPanel ();

			yield return new WaitForSeconds (0.6f);

			// Table rank 1 to 6 plays Employment_2 to Employment_7, one number above the rank. Any
			// other rank plays no effect.
			switch(EvolutionMeta.Rank){
			case 1 :
				Effect.BaseEffect.CreateEffectFromPrefab ("effect.unity3d", "Effect_Promotion_Employment_2", mainCoinPos.gameObject, mainCoinPos.gameObject);
				break;
			case 2 :
				Effect.BaseEffect.CreateEffectFromPrefab ("effect.unity3d", "Effect_Promotion_Employment_3", mainCoinPos.gameObject, mainCoinPos.gameObject);
				break;
			case 3 :
				Effect.BaseEffect.CreateEffectFromPrefab ("effect.unity3d", "Effect_Promotion_Employment_4", mainCoinPos.gameObject, mainCoinPos.gameObject);
				break;
			case 4 :
				Effect.BaseEffect.CreateEffectFromPrefab ("effect.unity3d", "Effect_Promotion_Employment_5", mainCoinPos.gameObject, mainCoinPos.gameObject);
				break;
			case 5 :
				Effect.BaseEffect.CreateEffectFromPrefab ("effect.unity3d", "Effect_Promotion_Employment_6", mainCoinPos.gameObject, mainCoinPos.gameObject);
				break;
			case 6 :
				Effect.BaseEffect.CreateEffectFromPrefab ("effect.unity3d", "Effect_Promotion_Employment_7", mainCoinPos.gameObject, mainCoinPos.gameObject);
				break;
			}

			mainCoin.RefreshUI ();
			succeedCloseButton.SetActive(true);
		}

		/// <summary>
		/// Moves the passed position, with its coin as a child, toward target in 0.02 s steps. Each
		/// step covers sgap times 0.02/0.18, about a ninth of the starting offset, so roughly eight
		/// steps cover most of the way. It then snaps onto target, destroys the position together
		/// with its child and spawns a coin effect there.
		/// </summary>
		public IEnumerator CoinMoveCoroutine(Transform coin, Transform target)
		{
			Vector3 sgap = coin.position - target.position;
			Vector3 gap = coin.localPosition - target.localPosition;

			float timeGape =  0.02f;
			float speed = timeGape/coinMoveTime;
			float timer = timeGape;

			while(timer < coinMoveTime)
			{
				coin.position -= sgap * speed;
				gap = coin.localPosition - target.localPosition;
				yield return new WaitForSeconds(timeGape);
				timer += timeGape;
			}

			coin.position = target.position;
			yield return new WaitForEndOfFrame();
			Destroy(coin.gameObject);
			Effect.BaseEffect Promotion_Coin = Effect.BaseEffect.CreateEffectFromPrefab ("effect.unity3d", "Effect_Promotion_Coin", this.gameObject, coin.gameObject);

			yield return new WaitForSeconds (coinWaitTime);
		}
		
		/// <summary>
		/// Ignored while the close button is hidden, which OnClickEvolution does, so the panel
		/// cannot be closed this way after evolve was pressed.
		/// </summary>
		public void OnClickClose()
		{
			if(closeButton.activeSelf == false)
			{
				return;
			}

			SyncAnimation.OnCloseAnim(gameObject, Close);
		}

		public void OnClickEvolution()
		{
			onclickEvoution = true;
			evolutionButton.SetActive(false);
			closeButton.SetActive(false);
		}
		
		/// <summary>
		/// Switches the management panel, if it is open, to the info state for the evolved pirate
		/// before the close animation plays.
		/// </summary>
		public void OnClickSucceedCloseButton()
		{
			global::UI.PiratesManage.PiratesManagePanel panel;

			if (UIManager.Instance.TryGetPanel<global::UI.PiratesManage.PiratesManagePanel>(out panel)){
				panel.ChangeState (typeof(global::UI.PiratesManage.PirateInfoState), evolutionPirate, true);
			}
			
			SyncAnimation.OnCloseAnim(gameObject, Close);
		}

		/// <summary>
		/// Both close paths end here through SyncAnimation. Any callback from SetCallback runs
		/// before the panel is hidden.
		/// </summary>
		void Close()
		{
			if(calback != null)
			{
				calback(); 
			}

			UIManager.Instance.Hide<PirateEvolutionPanel>();
		}

		public void ShackPanel()
		{
			oscillationTime = 0.8f;
			shakePower = 120f;
		}
		
		/// <summary>
		/// The offset range is oscillationTime squared times shakePower. Right after ShackPanel
		/// that is 0.8 squared times 120, or 76.8, so x and y fall within ±38.4 and shrink toward
		/// zero.
		/// </summary>
		private void UpdateShake()
		{
			if(oscillationTime > 0)
			{
				oscillationTime -= Time.deltaTime;
				float damper = oscillationTime * oscillationTime * shakePower;
				
				// 진동
				float x = UnityEngine.Random.Range(-damper * 0.5f, damper * 0.5f);
				float y = UnityEngine.Random.Range(-damper * 0.5f, damper * 0.5f);
                if (panelBord != null)
                {
                    panelBord.localPosition = new Vector3(x, y, 0);
                }
			}
			else if(panelBord != null)
			{
                panelBord.localPosition = new Vector3(0, 0, 0);
			}
        }
	}
}
