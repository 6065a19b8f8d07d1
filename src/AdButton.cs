/*
 * Drives a purchase button for one product type. On start it fills the coin label, and for the
 * bundle also the hint label, from the Config.IAP values for that type. When the IAPButton on the
 * same object reports a completed purchase, it forwards the configured type to an inspector-wired
 * event so listeners can grant the reward.
 */
using System;
using UnityEngine;
using TMPro;
using UnityEngine.Events;
using UnityEngine.Purchasing;
using UnityEngine.Purchasing.Extension;

[RequireComponent(typeof(IAPButton))]
public class AdButton : MonoBehaviour
{
    [Serializable] public class OnPurchaseCompletedEvent : UnityEvent<eProductType> {}

    [SerializeField] private eProductType m_Type;
    [SerializeField] private TextMeshProUGUI m_TextCoin;
    [SerializeField] private TextMeshProUGUI m_TextHint;
    [SerializeField] private OnPurchaseCompletedEvent m_OnPurchaseCompleted;

    private void Awake()
    {
        GetComponent<IAPButton>().onPurchaseComplete.AddListener(OnPurchaseCompleted);
    }

    private void Start()
    {
        switch (m_Type)
        {
            // Only Bundle writes the hint label; the coin packs leave m_TextHint untouched, so it
            // can stay unassigned on those buttons.
            case eProductType.Bundle:
                m_TextCoin.text = Config.IAP.Bundle.Coins.ToString();
                m_TextHint.text = Config.IAP.Bundle.Hints.ToString();
                break;
            case eProductType.Coin1:
                m_TextCoin.text = Config.IAP.Coin1.Coins.ToString();
                break;
            case eProductType.Coin2:
                m_TextCoin.text = Config.IAP.Coin2.Coins.ToString();
                break;
            case eProductType.Coin3:
                m_TextCoin.text = Config.IAP.Coin3.Coins.ToString();
                break;
            case eProductType.Coin4:
                m_TextCoin.text = Config.IAP.Coin4.Coins.ToString();
                break;
        }
    }

    void OnPurchaseCompleted(Product product)
    {
        // The Product argument is ignored; the payload is always m_Type.
        m_OnPurchaseCompleted.Invoke(m_Type);
    }
}
