/*
 * Shows a character's line with a face portrait and closes itself through an exit animation. Init
 * sets up the text and the portrait. Each frame, a click or an active skip either reveals the rest
 * of the text or, once printing is done, starts the disappear animation. Animator state behaviours
 * call back into AniFinished, which marks the panel done and hides it.
 */
using Schema.Enums;
using UnityEngine;
using UnityEngine.UI;

namespace UI
{
    /// <summary>
    /// 영웅, 유닛쪽의 대사창.
    /// </summary>
	[UIManager.UIAtt("CharacterTalkPanel")]
    public class CharacterTalkPanel : UITextPrinter
    {
        [SerializeField]
        private Animator animator;

        /// <summary>
        /// Set when the disappear animation starts; while it is true, Update skips both printing
        /// and input, so extra clicks cannot restart the animation.
        /// </summary>
        private bool aniWaiting = false;

        /// <summary>
        /// Becomes true only after the disappear animation finishes; Init resets it.
        /// </summary>
        public bool IsDone = false;

        public override bool IsStackable()
        {
            return true;
        }

        public override bool CanEscape()
        {
            return true;
        }

        public override void OnClickEscape()
        {
            OnAnyKeyDown();
        }

        protected override void Update()
        {
            if (aniWaiting)
            {
                return;
            }

            base.Update();
            if (Input.GetMouseButtonDown(0) || SkipPanel.GetIsSkiping())
            {
                OnAnyKeyDown();
            }
        }

        private void OnAnyKeyDown()
        {
            // A click on fully printed text closes the panel, while a click on partial text only
            // jumps to full length, so closing then takes a second click.
            if (DialogText.IsDone)
            {
                animator.Play("CharacterTalk_DisAppear");
                aniWaiting = true;
            }
            else
            {
                SetStringLength(DialogText.TextString.Length);
            }
        }

        [SerializeField]
        Image Face;

        int FaceId = 0;

        public void Init(Metadata.Text metadata, int faceId)
        {
            // Runs the text setup first, which also refreshes the UI, then records the face id
            // that OnLoaded reads.
            Init(metadata);
            FaceId = faceId;
            Metadata.Card charMetadata = TableDataManager.GetMetadata<Metadata.Card>(faceId);
            // Loads the card's resources before OnLoaded asks for its sprite.
            ResourceManagerNew.Instance.Load(charMetadata, true);
            OnLoaded();
        }

        public void OnLoaded()
        {
            // Looks the card up again by FaceId, so this works whenever FaceId has already been
            // set.
            Metadata.Card charMetadata = TableDataManager.GetMetadata<Metadata.Card>(FaceId);
            Face.sprite = charMetadata.GetCharacterSpriteAsset();
        }
        
		public override void Init(Metadata.Text metadata)
		{
			base.Init(metadata);
			IsDone = false;

			RefreshUI();
		}
		
		// Intialize
		void Awake()
		{
            // Connects every FadePanelFadeState on the animator to AniStart and AniFinished, so
            // the state machine reports back to this panel.
            var states = animator.GetBehaviours<FadePanelFadeState>();

            // Initialize each state behaviour with event handler
            foreach (var state in states)
            {
                state.Init(AniStart, AniFinished);
            }
		}

		void AniStart()
		{
		}

		void AniFinished()
		{
            // Callers polling IsDone see true before the panel is hidden.
            IsDone = true;
			UIManager.Instance.Hide<CharacterTalkPanel>();
		}
	}
}
