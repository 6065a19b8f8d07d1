/*
 * Drives the heads-up display for the DontDrop mode: the level counter, the countdown, the
 * tutorial and the coin-paid hint. Enter and Exit treat a transition named "Shop Coin" separately.
 * They pause time and deactivate the level around the shop instead of rebuilding or clearing it,
 * so the level resumes where it stopped. Tick refreshes the hint widgets each frame until the
 * level is completed. ShowHint charges coins and asks GameController to show the hint, or sends
 * the player to the shop when coins are short.
 */
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace DontDropMode
{
    public class Game : GState
    {
        private const string LEVEL_TEXT_FORMAT = "{0}/{1}";

        [SerializeField] private TextMeshProUGUI m_LevelText;

        [SerializeField] private RectTransform m_PanelTimer;

        [SerializeField] private TextMeshProUGUI m_PanelTimerText;

        [SerializeField] private GameObject m_Tutorial;

        [SerializeField] private TextMeshProUGUI m_TextHintCount;

        [SerializeField] private GameObject m_TextHintPanel;

        [SerializeField] private TextMeshProUGUI m_TextHintPrice;

        [SerializeField] private GameObject m_ButtonHint;

        [SerializeField] private Button m_ButtonHint01;

        [SerializeField] private GameObject m_ButtonHintBuy;

        public void ShowResult()
        {
            m_Manager.Load("Result");
        }

        /// <summary>
        /// The first call switches the panel on, and the shown value rounds up, so 2.1 s remaining
        /// reads "3".
        /// </summary>
        public void UpdateTimer(float time)
        {
            if (!m_PanelTimer.gameObject.activeSelf) m_PanelTimer.gameObject.SetActive(true);
            m_PanelTimerText.text = Mathf.CeilToInt(time).ToString();
        }

        public void HideTutorial()
        {
            m_Tutorial.SetActive(false);
        }

        public override void Enter(string stateName)
        {
            base.Enter(stateName);
            // Around the shop only time scale and level activity change; the texts and tutorial
            // keep their current values.
            if (stateName == "Shop Coin")
            {
                Time.timeScale = 1;
                MonoSingleton<GameController>.Instance.SetLevelActive(true);
                return;
            }

            m_TextHintPrice.text = Config.Mode.DontDrop.Hint.ToString();
            // Reads, for example, "3/40" for level 3 of 40 DontDrop levels.
            m_LevelText.text =
                string.Format(LEVEL_TEXT_FORMAT, MonoSingleton<GameController>.Instance.level,
                    MonoSingleton<LevelController>.Instance.GetLevelCount("DontDrop"));
            // The tutorial appears only on level 1, and only while the DontDrop challenge is not
            // yet completed.
            m_Tutorial.gameObject.SetActive(MonoSingleton<GameController>.Instance.level == 1 &&
                                            !PlayerData.Instance.IsChallengeCompleted("DontDrop"));
        }

        public override void Exit(string stateName)
        {
            base.Exit(stateName);
            if (stateName == "Shop Coin")
            {
                Time.timeScale = 0;
                MonoSingleton<GameController>.Instance.SetLevelActive(false);
                return;
            }

            // Any other exit also clears pipe water, which the shop round trip leaves in place.
            Pipe.ClearWaters();
            MonoSingleton<GameController>.Instance.SetLevelActive(false);
        }

        public override void Tick()
        {
            if (MonoSingleton<GameController>.Instance.isCompleted) return;
            UpdateHint();
        }

        public void OnButtonHome()
        {
            MonoSingleton<GameController>.Instance.Home();
        }

        public void OnButtonRetry()
        {
            MonoSingleton<GameController>.Instance.Retry();
        }

        public void OnButtonHint()
        {
            ShowHint();
        }

        public void OnButtonPanelCoins()
        {
            OpenShop();
        }

        /// <summary>
        /// The count panel and hint button show only when the player holds at least one hint; at
        /// zero or below, the buy button replaces them.
        /// </summary>
        private void UpdateHint()
        {
            var hints = PlayerData.Instance.hints;
            m_TextHintCount.text = hints.ToString();
            m_TextHintPanel.gameObject.SetActive(hints > 0);
            m_ButtonHint.SetActive(hints > 0);
            m_ButtonHintBuy.SetActive(hints <= 0);
        }

        private void ShowHint()
        {
            // Nothing is charged once a hint is already shown or the simulation has started.
            if (MonoSingleton<GameController>.Instance.isHintShown || MonoSingleton<GameController>.Instance.isSimulated)
                return;

            var price = Config.Mode.DontDrop.Hint;
            // Coins are deducted and saved before the hint appears; with too few coins the shop
            // opens instead.
            if (PlayerData.Instance.coins >= price)
            {
                PlayerData.Instance.coins -= price;
                PlayerData.Instance.Save();
                OnHintShow();
                MonoSingleton<GameController>.Instance.ShowHint();
            }
            else
            {
                OpenShop();
            }
        }

        private void OpenShop()
        {
            m_Manager.Load("Shop Coin");
        }

        public void OnHintShow()
        {
            m_ButtonHint01.interactable = false;
        }
    }
}
