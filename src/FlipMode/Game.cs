/*
 * Shows the flip mode's score, best score and tutorial, fed by score and engagement events, and
 * decides what follows a loss. OnLost saves a new best first. It then goes to the Result state
 * when the run scored anything, and retries straight away on zero.
 */
using TMPro;
using UnityEngine;

namespace FlipMode
{
    public class Game : GState
    {
        [SerializeField] private TextMeshProUGUI m_ScoreText;

        [SerializeField] private TextMeshProUGUI m_BestScoreText;

        [SerializeField] private GameObject m_Tutorial;

        private int m_Score;

        private int m_BestScore;

        public override void Enter(string stateName)
        {
            base.Enter(stateName);
            // The tutorial is shown again on every entry and hidden by OnEngagement.
            m_Tutorial.SetActive(true);
        }

        public override void Exit(string stateName)
        {
            base.Exit(stateName);
            MonoSingleton<GameController>.Instance.SetLevelActive(false);
        }

        public void OnScoreChange(int score)
        {
            m_Score = score;
            m_ScoreText.text = score.ToString();
        }

        public void OnBestScoreChange(int best)
        {
            m_BestScore = best;
            m_BestScoreText.text = best.ToString();
        }

        public void OnEngagement()
        {
            m_Tutorial.SetActive(false);
        }

        public void OnLost()
        {
            // m_BestScore comes from OnBestScoreChange and is written to player data only when it
            // beats the saved value.
            if (m_BestScore > PlayerData.Instance.bestScore)
            {
                PlayerData.Instance.bestScore = m_BestScore;
                PlayerData.Instance.Save();
            }
            
            if(m_Score > 0)
            {
                m_Manager.Load("Result");
            }else
            {
                MonoSingleton<GameController>.Instance.Retry();    
            }
        }

        public void OnHomeButton()
        {
            MonoSingleton<GameController>.Instance.Home();
        }

        public void OnRetryButton()
        {
            MonoSingleton<GameController>.Instance.Retry();
        }
    }
}
