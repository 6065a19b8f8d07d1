/*
 * Offers a coin-paid revive after a flip-mode loss: paying deducts and saves the coins, fires
 * m_OnRevive and restarts the level, while skipping just restarts it.
 */
using TMPro;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

namespace FlipMode
{
    public class Result : GState
    {
        [SerializeField] private UnityEvent m_OnRevive;
        [SerializeField] private TextMeshProUGUI m_PriceText;

        private void Awake()
        {
            // Shows the price as a negative amount, e.g. "-50" for a price of 50.
            m_PriceText.text = "-" + Config.Mode.Flip.Revive.ToString();
        }

        public void OnButtonRevive()
        {
            // Ignored while a retry is already in progress.
            if (MonoSingleton<GameController>.Instance.isRetrying) return;

            var price = Config.Mode.Flip.Revive;
            if (PlayerData.Instance.coins >= price)
            {
                PlayerData.Instance.coins -= price;
                PlayerData.Instance.Save();
                Revive();
            }
            else
            {
                OpenShop();
            }
        }

        public void OnButtonSkip()
        {
            MonoSingleton<GameController>.Instance.Retry();
        }

        private void Revive()
        {
            // Listeners run before Retry, so whatever they store is in place when the level
            // restarts.
            m_OnRevive.Invoke();
            MonoSingleton<GameController>.Instance.Retry();
        }

        private void OpenShop()
        {
            m_Manager.Load("Shop Coin");
        }
    }
}
