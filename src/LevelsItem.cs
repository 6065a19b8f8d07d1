/*
 * Shows one level button and reports taps. Setting level writes the number text, SetStar lights
 * the leading star objects, and SetUnlocked toggles the lock overlay. OnButtonClick raises onClick
 * with the stored level.
 */
using System;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// One level in the Level Choose list: its number, preview, stars and lock; a tap reports the level.
/// </summary>
public class LevelsItem : MonoBehaviour
{
    [SerializeField] private TextMeshProUGUI m_LevelText;
    [SerializeField] private RawImage m_PreviewImage;
    [SerializeField] private GameObject[] m_Stars;
    [SerializeField] private GameObject m_Lock;

    private int m_Level;

    public event Action<int> onClick;

    public int level
    {
        get { return m_Level; }
        set
        {
            m_Level = value;
            m_LevelText.text = value.ToString();
        }
    }

    public RawImage previewImage { get { return m_PreviewImage; } }

    public void SetStar(int star)
    {
        // With three star objects, SetStar(2) shows the first two. Any value above the count shows
        // all of them, and zero or less shows none.
        for (var i = 0; i < m_Stars.Length; i++)
        {
            m_Stars[i].SetActive(i < star);
        }
    }

    public void SetUnlocked(bool unlocked)
    {
        m_Lock.SetActive(!unlocked);
    }

    public void OnButtonClick()
    {
        if (onClick != null)
        {
            onClick(m_Level);
        }
    }
}
