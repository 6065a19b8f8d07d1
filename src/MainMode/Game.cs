/*
 * Runs the in-level screen state: every Tick, unless the level is completed, it refreshes the ink
 * gauge, the star row, the hint buttons and the simulation timer from the controller singletons
 * and the parent Main mode. The hint button spends a stored hint, then coins, and opens the coin
 * shop when neither suffices. Enter and Exit pause or resume time and level activity around "Shop
 * Coin", and leaving for "Result" starts a screenshot capture that locks the state until its
 * callback clears the level. Complete runs a coroutine that records stars, may offer a popup that
 * lifts two stars to three, then loads "Result".
 */
using UnityEngine;
using System.Collections;
using DG.Tweening;
using TMPro;
using UnityEngine.UI;

namespace MainMode {
    public class Game : GState {
        /// <summary>
        /// Filled once in Start, so level 7 shows "Level 7".
        /// </summary>
        private const string TEXT_LEVEL_FORMAT = "Level {0}";
        private const string PERCENT_INK_FORMAT = "{0}%";

        /******************************* INSPECTOR *******************************/

        [SerializeField]
        private TextMeshProUGUI m_TextLevel;

        /// <summary>
        /// Ink text and slider are rewritten every Tick by UpdateInk.
        /// </summary>
        [SerializeField]
        private TextMeshProUGUI m_TextPercentInk;
        [SerializeField]
        private Slider m_SliderInkFill;

        /// <summary>
        /// Hint widgets are toggled by UpdateHint; m_ButtonHint01 is only ever disabled here, by
        /// OnHintShow.
        /// </summary>
        [SerializeField]
        private TextMeshProUGUI m_TextHintCount;
        [SerializeField]
        private GameObject m_TextHintPanel;
        [SerializeField]  
        private TextMeshProUGUI m_TextHintPrice;
        [SerializeField]
        private GameObject m_ButtonHint;
        [SerializeField]
        private GameObject m_ButtonHintBuy;
        [SerializeField]
        private Button m_ButtonHint01;

        /// <summary>
        /// Shown only while a simulation runs and Main reports it is under its minimum time.
        /// </summary>
        [SerializeField]
        private GameObject m_PanelTimer;
        [SerializeField]
        private TextMeshProUGUI m_TextTimer;

        /// <summary>
        /// The first N images get m_StarActive, where N is the star count from Main.
        /// </summary>
        [SerializeField]
        private Image[] m_StarImages;
        [SerializeField]
        private Sprite m_StarActive;
        [SerializeField]
        private Sprite m_StarDeactive;

        /// <summary>
        /// Enabled for the completion sequence, switched off before the CompleteStar popup and
        /// before "Result" loads.
        /// </summary>
        [SerializeField]
        private Canvas m_Shield;
        
        /********************************* PROP *********************************/

        private bool m_IsWatchedCompleteStars = false;
        /// <summary>
        /// Read by Result.GetStar to count a two-star finish as three.
        /// </summary>
        public bool isWatchedCompleteStars { get { return m_IsWatchedCompleteStars; } }

        /********************************* MONO *********************************/
        
        private void Awake() {
            // Main supplies the star count, the simulation-minimum check and the remaining time.
            m_MainMode = GetComponentInParent<Main>();
        }

        private void Start() {
            m_TextLevel.text = string.Format(TEXT_LEVEL_FORMAT, GameController.Instance.level);
            m_TextHintPrice.text = Config.Mode.Main.Hint.ToString();
        }

        /******************************** METHOD ********************************/

        public override void Enter(string stateName) {
            base.Enter(stateName);

            switch (stateName) {
                case "Shop Coin" :
                    Time.timeScale = 1;
                    GameController.Instance.SetLevelActive(true);
                    break;
            }

            // Every Enter clears the capture lock, so the state is never left locked after coming
            // back.
            m_IsTakingScreenshot = false;
        }

        public override void Exit(string stateName) {
            base.Exit(stateName);

            switch (stateName) {
                case "Shop Coin" :
                    Time.timeScale = 0;
                    GameController.Instance.SetLevelActive(false);
                    break;
                case "Result" :
                    Time.timeScale = 1;
                    // The lock is set before Capture starts so IsLock reports true until the
                    // callback runs; the callback then clears waters, drawn lines and level
                    // activity.
                    m_IsTakingScreenshot = true;
                    GameController.Instance.Capture(() => {
                        m_IsTakingScreenshot = false;
                        Pipe.ClearWaters();
                        DrawController.Instance.ClearLines();
                        GameController.Instance.SetLevelActive(false);
                    });
                    break;
            }
        }

        bool m_IsTakingScreenshot;
        /// <summary>
        /// Returns true only while a screenshot started in Exit is still pending.
        /// </summary>
        public override bool IsLock() {
            return m_IsTakingScreenshot;
        }

        public override void Tick() {
            // Once completed, the HUD stops updating and keeps its final values.
            if (GameController.Instance.isCompleted) {
                return;
            }

            UpdateInk();
            UpdateStar();
            UpdateHint();
            UpdateTimer();
        }

        void UpdateInk() {
            if (LevelController.Instance.metadata == null) {
                return;
            }

            float maxInk = LevelController.Instance.metadata.data.ink;
            float ink = DrawController.Instance.InkUsed;
            float actualInk = Mathf.Max(0, maxInk - ink);
            // With maxInk 200 and 50 used, actualInk is 150 and pInk 0.75, shown as "75%";
            // Mathf.Max keeps the remainder at 0 when usage goes past the maximum.
            float pInk = actualInk / maxInk;
            m_SliderInkFill.maxValue = maxInk;
            m_SliderInkFill.value = actualInk;


            m_TextPercentInk.text = string.Format(PERCENT_INK_FORMAT,
                Mathf.Floor(pInk * 100)
            );
        }

        void UpdateTimer() {
            if (GameController.Instance.isSimulated && GameController.Instance.isFinished == false
                && m_MainMode.IsUnderSimulationMin()) {
                m_PanelTimer.SetActive(true);
                // CeilToInt rounds up, so 2.3 seconds left shows "3".
                m_TextTimer.text = Mathf.CeilToInt(m_MainMode.TimeRemaining).ToString();
            }
            else {
                m_PanelTimer.SetActive(false);
            }
        }            

        void UpdateStar() {
            if (LevelController.Instance.metadata == null) {
                return;
            }

            int star = m_MainMode.GetStarReceived();
            for (int i = 0; i < m_StarImages.Length; i++) {
                // With star 2 and three images, images 0 and 1 are active and image 2 is not.
                m_StarImages[i].sprite = (i < star) ? m_StarActive : m_StarDeactive;
            }
        }

        void UpdateHint() {
            int hint = PlayerData.Instance.hints;
            m_TextHintCount.text = hint.ToString();
            // With hints left, the count and the use button show; at zero or below, only the buy
            // button shows.
            m_TextHintPanel.gameObject.SetActive(hint > 0);
            m_ButtonHint.SetActive(hint > 0);
            m_ButtonHintBuy.SetActive(hint <=  0);
        }

        Main m_MainMode;

        public void OnButtonCoin() {
            OpenShop();
        }


        public void OnButtonHint() {
            // A hint already shown or a running simulation blocks the button before anything is
            // spent.
            if (GameController.Instance.isHintShown || GameController.Instance.isSimulated) {
                Popup.OpenAlertDialog("Hint", "Can't show hint at this moment", "Ok", null);
                return;
            }

            // A stored hint is used first and saved before the hint is displayed.
            if (PlayerData.Instance.hints > 0) {

                PlayerData.Instance.hints--;
                PlayerData.Instance.Save();
                OnHintShow();
                GameController.Instance.ShowHint();
                m_TextHintCount.text = PlayerData.Instance.hints.ToString();
                return;
            }
            
            // Without hints, the configured coin price is charged if affordable; otherwise the
            // coin shop opens.
            int priceCoin = Config.Mode.Main.Hint;
            if(PlayerData.Instance.coins >= priceCoin) {
                PlayerData.Instance.coins -= priceCoin;
                PlayerData.Instance.Save();
                OnHintShow();
                GameController.Instance.ShowHint(); 
            } else {
                OpenShop();
            }
        }

        void OpenShop() {
            // Time stops before the shop loads; Enter and Exit with "Shop Coin" restore or keep
            // the time scale.
            Time.timeScale = 0;
            m_Manager.Load("Shop Coin");
        }
        
        public void Complete(int star) {
            StartCoroutine(IEComplete(star));
        }

        IEnumerator IEComplete(int star) {
            // The shield is on for the whole star step and off only after it finishes.
            m_Shield.enabled = true;
            yield return StartCoroutine(IECompleteStar(star));
            m_Shield.enabled = false;
            m_Manager.Load("Result");
        }

        IEnumerator IECompleteStar(int star) {
            int oldStar = LevelController.Instance.GetLevelStars(GameController.Instance.level);
            // The best result is kept: a stored 3 and a new 1 give 3.
            star = Mathf.Max(star, oldStar);
                
            // Recorded before any popup, so the level counts as completed even if the popup is
            // never finished.
            PlayerData.Instance.CompleteLevel(GameController.Instance.level, star);
            m_IsWatchedCompleteStars = false;

            // Reached only when the best count is exactly 2.
            if (star == 2 && oldStar <= 2) {
                bool isDone = false;
                
                yield return new WaitForSeconds(2f);

                // Turned off after the 2-second wait so the popup can be used.
                m_Shield.enabled = false;

                // Watching in the popup sets the flag and saves the level again with 3 stars;
                // either answer ends the wait.
                m_Manager.ShowPopup("CompleteStar", new CompleteStarCallBack((watched) => {
                        isDone = true;

                        if (watched) {
                            m_IsWatchedCompleteStars = true;
                            star = 3;
                            PlayerData.Instance.CompleteLevel(GameController.Instance.level, star);
                        }
                }));
                
                // Polls once per frame until the popup callback runs.
                while (isDone == false) {
                    yield return null;
                }
            }
            else {
                // Without the popup, the same 2-second pause comes before "Result".
                yield return new WaitForSeconds(2f);
            }
        }

        public void OnHintShow() {
            // Called on both hint-paying paths, so m_ButtonHint01 stays disabled once a hint has
            // been shown.
            m_ButtonHint01.interactable = false;
        }
    }


}
