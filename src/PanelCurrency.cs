/*
 * Shows a currency total as text and rewrites it only when it changes; subclasses supply the
 * value, and an in-flight reward amount is subtracted from it.
 */
using UnityEngine;
using TMPro;
using UnityEngine.UI;

public class PanelCurrency : MonoBehaviour
{
    [SerializeField] private TextMeshProUGUI m_ValueText = null;

    /// <summary>
    /// Starts at -1 so the first Update writes the text for any non-negative value.
    /// </summary>
    private long m_LastValue = -1;
    private int m_ValueToBeAdded;
    private Image m_Image = null;

    public int valueToBeAdded
    {
        get
        {
            return m_ValueToBeAdded;
        }

        set
        {
            m_ValueToBeAdded = value;
        }
    }

    public Image image
    {
        get
        {
            return m_Image;
        }
    }

    void Start()
    {
        m_Image = GetComponentInChildren<Image>();
        Update();
    }

    void Update()
    {
        // For example, 500 coins with 222 still pending shows 278.
        long currentValue = GetCurrentValue() - m_ValueToBeAdded;

        if ( m_LastValue != currentValue )
        {
            m_LastValue = currentValue;
            m_ValueText.text = m_LastValue.ToString();
        }
    }

    protected virtual int GetCurrentValue()
    {
        return 0;
    }
}
