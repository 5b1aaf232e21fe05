/*
 * Drives a 3D logbook whose cover and chapter pages flip by Animator while a paper-space camera
 * renders the current page into the book's page materials. ChangePage queues a chapter change that
 * the next Update carries out with a flip animation, and LogbookPanelState reports the finished
 * state back through OnAniFinish, which clears isAnimated and retargets the camera. The
 * isAnimated, isClearedEvent and logBookSettingChecker fields gate the page, start and exit
 * clicks. Difficulty and page together decide, through IsPlayerble and IsClear, which start
 * button, mode buttons and image effects appear.
 */
using UnityEngine;
using Util;
using UnityStandardAssets.ImageEffects;

namespace UI
{
    [UIManager.UIAtt("LogbookPanel")]
    public class LogbookPanel : UI
    {
        [SerializeField]
        SyncPosition syncPosition;

        [SerializeField]
        GameObject paperSpace;

        [SerializeField]
        BookInfoPanel bookPage;

        [SerializeField]
        ChapterInfoPanel chapterPage;

        [SerializeField]
        SyncCamera paperSpaceCamera;

        [SerializeField]
        SyncCamera ingameTextureCamera;

        [SerializeField]
        MonoBehaviour[] disClearEffectComponents;

        CoroutineChecker logBookSettingChecker;
        SyncSpace bookSyncSpace;
        SyncSpace paperSyncSpace;
        /// <summary>
        /// Whether startButtonCoin last played its open animation; RefreshButtonState flips it on
        /// each change of start button.
        /// </summary>
        bool coinOpened;
        /// <summary>
        /// Start button whose open animation last played, or null; compared so an unchanged choice
        /// replays nothing.
        /// </summary>
        Animator currentStartButton;

        [SerializeField]
        Animator startButtonCoin;

        [SerializeField]
        Animator normalStartButton;

        [SerializeField]
        Animator hardStartButton;

        [SerializeField]
        Animator unableStartButton;

        [SerializeField]
        Animator normalModeButton;

        [SerializeField]
        Animator hardModeButton;

        [SerializeField]
        Animator animator;

        [SerializeField]
        Material postPageMaterial;

        [SerializeField]
        Renderer leftRenderer;

        [SerializeField]
        Renderer rightRenderer;

        [SerializeField]
        Data.Logbook logbookData;

        Metadata.Logbook metadata;

        public Metadata.LogbookChapter CurrentChapter;
        public int CurrentDifficult;

        /// <summary>
        /// Shown page: -1 is the cover, 0 and up index metadata.Chapters.
        /// </summary>
        int currentPagne;
        /// <summary>
        /// Target chapter of a queued flip, committed by Update while isTempReady is set.
        /// </summary>
        int loadPage;
        /// <summary>
        /// Set while a flip animation plays and cleared by OnAniFinish; page, start and exit clicks
        /// are ignored meanwhile.
        /// </summary>
        bool isAnimated;
        /// <summary>
        /// Set by Init when opened after a clear; blocks clicks until Update ends it after 2.5
        /// seconds.
        /// </summary>
        bool isClearedEvent;
        bool isTempReady;
        /// <summary>
        /// Seconds accumulated by Update while isClearedEvent is set.
        /// </summary>
        float clearEventTime;
        /// <summary>
        /// Until the first flip the right page keeps its serialized material; the first flip puts
        /// postPageMaterial there.
        /// </summary>
        bool firstPageChange = true;

        /// <summary>
        /// Compares the shown difficulty and page with the saved progress. Example: progress
        /// difficulty 0, chapter 2: at difficulty 0 pages 0 to 2 are playable and 3 is not; at
        /// difficulty 1 none is; at a difficulty below the saved one every chapter page is. The
        /// cover never is.
        /// </summary>
        public bool IsPlayerble
        {
            get
            {
                if (currentPagne == -1)
                    return false;
                if (CurrentDifficult < logbookData.Schemadata.DifficultLevel)
                    return true;
                if (CurrentDifficult > logbookData.Schemadata.DifficultLevel)
                    return false;
                return currentPagne <= logbookData.Schemadata.Chapter;
            }
        }

        /// <summary>
        /// Same comparison with a strict bound, so the progress chapter is playable but not yet
        /// clear: with progress chapter 2, pages 0 and 1 are clear.
        /// </summary>
        public bool IsClear
        {
            get
            {
                if (currentPagne == -1)
                    return false;
                if (CurrentDifficult < logbookData.Schemadata.DifficultLevel)
                    return true;
                if (CurrentDifficult > logbookData.Schemadata.DifficultLevel)
                    return false;
                return currentPagne < logbookData.Schemadata.Chapter;
            }
        }

        /// <summary>
        /// Must run before Start, which indexes metadata set here; a page of -1 opens on the cover,
        /// and isClear starts the clear sequence handled by Update and OnAniFinish.
        /// </summary>
        public void Init(Data.Logbook logbookData, int currentDifficult = 0, int currentPagne = -1, bool isClear = false)
        {
            this.logbookData = logbookData;
            metadata = logbookData.Metadata;
            CurrentDifficult = currentDifficult;
            this.currentPagne = currentPagne;
            bookPage.Init(logbookData);
            isClearedEvent = isClear;
        }

        void Awake()
        {
            bookSyncSpace = gameObject.GetComponent<SyncSpace>();
            paperSyncSpace = paperSpace.GetComponent<SyncSpace>();
            // The paper space is moved to the scene root at the origin, so it no longer goes down
            // with the panel; OnDestroy destroys it explicitly.
            paperSpace.transform.parent = null;
            paperSpace.transform.localScale = Vector3.one;
            paperSpace.transform.position = Vector3.zero;
            // Replaces the serialized list with the ImageEffectBase components on the in-game
            // texture camera; RefreshUI switches these on and off.
            disClearEffectComponents = ingameTextureCamera.GetComponents<ImageEffectBase>();
        }

        void Start()
        {
            syncPosition.Init(CameraManager.Instance.gameObject, false);
            paperSpaceCamera.Init(UIManager.Instance.UICamera);
            ingameTextureCamera.Init(CameraManager.Instance.CameraGO);
            chapterPage.Init(this);

            // The starting page is shown directly, without a flip animation.
            if (currentPagne == -1)
            {
                bookPage.gameObject.SetActive(true);
                chapterPage.gameObject.SetActive(false);
                CurrentChapter = null;
            }
            else
            {
                bookPage.gameObject.SetActive(false);
                chapterPage.gameObject.SetActive(true);
                CurrentChapter = metadata.Chapters[currentPagne];
                loadPage = currentPagne;
            }

            RefreshButtonState();
        }

        void OnDestroy()
        {
            if (paperSpace == null)
                return;

            Destroy(paperSpace);
        }

        void Update()
        {
            // A pending start completes here once its checker is done; clearing the field
            // re-enables clicks, and the return skips page and clear handling this frame.
            if (logBookSettingChecker != null && logBookSettingChecker.IsDone)
            {
                Scene.InGameScene.LogbookOpenIniter.LogBookStart(CurrentChapter);
                logBookSettingChecker = null;
                return;
            }

            // Carries out a change queued by ChangePage: a lower target flips back, a higher one
            // flips forward (cover -1 to chapter 0 is forward), then the page is committed and
            // redrawn. No new animation starts while one is playing.
            if (isTempReady)
            {
                if (loadPage < currentPagne)
                {
                    ShowLeftPageSet();
                    if (animator != null && !isAnimated)
                    {
                        isAnimated = true;
                        animator.Play("3DLogBook_PreviousPage");
                    }
                }
                else if (loadPage > currentPagne)
                {
                    ShowRightPageSet();
                    if (animator != null && !isAnimated)
                    {
                        isAnimated = true;
                        animator.Play("3DLogBook_NextPage");
                    }
                }

                currentPagne = loadPage;
                RefreshUI();
                isTempReady = false;
            }

            // After 2.5 seconds the book moves to the saved progress chapter when the shown
            // difficulty matches it. Example: progress chapter 2 with page 1 shown flips to page
            // 2; ChangePage clamps a target past the last chapter, which may leave the page
            // unchanged.
            if (isClearedEvent)
            {
                clearEventTime += Time.deltaTime;
                if (clearEventTime > 2.5f)
                {
                    if (CurrentDifficult == logbookData.Schemadata.DifficultLevel && currentPagne != logbookData.Schemadata.Chapter)
                        ChangePage(logbookData.Schemadata.Chapter);

                    isClearedEvent = false;
                }
            }
        }

        public override void RefreshUI()
        {
            if (bookPage != null)
                bookPage.RefreshUI();

            if (chapterPage != null)
                chapterPage.RefreshUI();

            // Image effects on the in-game camera are off for a playable page and on for a locked
            // page or the cover.
            if (IsPlayerble)
            {
                foreach (MonoBehaviour component in disClearEffectComponents)
                    component.enabled = false;
            }
            else
            {
                foreach (MonoBehaviour component in disClearEffectComponents)
                    component.enabled = true;
            }

            RefreshButtonState();
        }

        void RefreshButtonState()
        {
            // The locked button when not playable, else by difficulty 0 or 1; any other difficulty
            // leaves null, which only closes the current button.
            Animator startButton = null;
            if (!IsPlayerble)
                startButton = unableStartButton;
            else if (CurrentDifficult == 0)
                startButton = normalStartButton;
            else if (CurrentDifficult == 1)
                startButton = hardStartButton;

            if (CurrentDifficult == 0)
            {
                normalModeButton.Play("ModeButton");
                hardModeButton.Play("ModeButtonUp");
            }
            else if (CurrentDifficult == 1)
            {
                normalModeButton.Play("ModeButtonUp");
                hardModeButton.Play("ModeButton");
            }

            // An unchanged choice returns before animating, so repeated refreshes replay nothing
            // here, while the mode buttons above replay each time.
            if (currentStartButton == startButton)
                return;

            if (startButton != null)
                startButton.Play("StartButton Open");

            if (currentStartButton != null)
                currentStartButton.Play("StartButton Close");

            currentStartButton = startButton;

            // The coin button alternates between open and close on each change of start button,
            // independent of which button is chosen.
            if (coinOpened)
            {
                startButtonCoin.Play("StartButton Close");
                coinOpened = false;
            }
            else
            {
                startButtonCoin.Play("StartButton Open");
                coinOpened = true;
            }
        }

        /// <summary>
        /// Forward flips: the paper camera renders into the right page's main texture; if that
        /// texture is not a RenderTexture the target becomes null.
        /// </summary>
        void ShowRightPageSet()
        {
            if (firstPageChange)
                rightRenderer.material = postPageMaterial;
            firstPageChange = false;

            paperSpaceCamera.Camera.targetTexture = rightRenderer.material.GetTexture("_MainTex") as RenderTexture;
        }

        /// <summary>
        /// Backward flips: the two page materials are swapped, and the camera renders into the
        /// material that moved from right to left.
        /// </summary>
        void ShowLeftPageSet()
        {
            if (firstPageChange)
                rightRenderer.material = postPageMaterial;
            firstPageChange = false;

            Material leftMaterial = leftRenderer.material;
            Material rightMaterial = rightRenderer.material;
            leftRenderer.material = rightMaterial;
            rightRenderer.material = leftMaterial;

            paperSpaceCamera.Camera.targetTexture = rightMaterial.GetTexture("_MainTex") as RenderTexture;
        }

        /// <summary>
        /// The target is clamped to -1 through the last chapter index: with 5 chapters, 7 becomes 4
        /// and -3 becomes -1. The cover is shown and flipped to at once, while a chapter page is
        /// queued through loadPage and isTempReady for Update, with the camera target cleared until
        /// then.
        /// </summary>
        public void ChangePage(int page)
        {
            page = Mathf.Min(page, metadata.Chapters.Count - 1);
            page = Mathf.Max(page, -1);

            if (page == currentPagne)
                return;

            if (page == -1)
            {
                bookPage.gameObject.SetActive(true);
                chapterPage.gameObject.SetActive(false);
                CurrentChapter = null;
                ShowLeftPageSet();
                if (animator != null)
                {
                    animator.Play("3DLogBook_PreviousPage");
                    isAnimated = true;
                }
                currentPagne = page;
            }
            else
            {
                bookPage.gameObject.SetActive(false);
                chapterPage.gameObject.SetActive(true);
                CurrentChapter = metadata.Chapters[page];
                if (CurrentChapter != null)
                {
                    loadPage = page;
                    paperSpaceCamera.Camera.targetTexture = null;
                    isTempReady = true;
                }
            }
        }

        /// <summary>
        /// Receives every state exit from LogbookPanelState; only the open and flip states act, but
        /// isAnimated is cleared for any state.
        /// </summary>
        public void OnAniFinish(AnimatorStateInfo stateInfo)
        {
            if (stateInfo.IsName("3DLogBook_OpenAni"))
            {
                // When opened after a clear, the shown chapter is recorded as cleared at this
                // difficulty unless IsClear already holds.
                if (isClearedEvent && !IsClear)
                    logbookData.Clear(CurrentDifficult, currentPagne);
                // The opened page shows its chapter's name and, once kept, its clear mark.
                RefreshUI();
            }
            else if (stateInfo.IsName("3DLogBook_NextPage") || stateInfo.IsName("3DLogBook_PreviousPage"))
            {
                // After either flip the camera draws into the left page's texture.
                paperSpaceCamera.Camera.targetTexture = leftRenderer.material.GetTexture("_MainTex") as RenderTexture;
            }

            isAnimated = false;
        }

        /// <summary>
        /// The returned checker is polled by Update, which calls LogBookStart when it is done;
        /// while it exists, page, start and exit clicks are ignored. The cover has no chapter to
        /// start.
        /// </summary>
        public void OnClickStart()
        {
            if (logBookSettingChecker != null)
                return;
            if (isAnimated)
                return;
            if (isClearedEvent)
                return;
            if (currentPagne == -1)
                return;

            logBookSettingChecker = Scene.InGameScene.LogbookOpenIniter.ChangeTypeLogbook(logbookData, CurrentDifficult, currentPagne);
        }

        public void OnClickExit()
        {
            if (logBookSettingChecker != null)
                return;
            if (isAnimated)
                return;
            if (isClearedEvent)
                return;

            Scene.InGameScene.LogbookOpenIniter.LeaveLogBookScene();
        }

        public void OnClickPreviousPage()
        {
            if (logBookSettingChecker != null)
                return;
            if (isAnimated)
                return;
            if (isClearedEvent)
                return;

            // ChangePage clamps, so Previous from chapter 0 opens the cover and Next on the last
            // chapter changes nothing.
            ChangePage(currentPagne - 1);
        }

        public void OnClickNextPage()
        {
            if (logBookSettingChecker != null)
                return;
            if (isAnimated)
                return;
            if (isClearedEvent)
                return;

            ChangePage(currentPagne + 1);
        }

        /// <summary>
        /// The mode buttons skip the guards of the page buttons, so difficulty changes at once in
        /// any state.
        /// </summary>
        public void OnClickNormalButton()
        {
            CurrentDifficult = 0;
            RefreshUI();
        }

        public void OnClickHardButton()
        {
            CurrentDifficult = 1;
            RefreshUI();
        }
    }
}
