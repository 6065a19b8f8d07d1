using System;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// One chapter in the Chapter Choose list: its preview, range of levels, stars and lock; a tap reports
/// the chapter.
/// </summary>
public class LevelsCategoryItem : MonoBehaviour
{
    [SerializeField] private RawImage m_Preview;
    [SerializeField] private TextMeshProUGUI m_TitleText;
    [SerializeField] private TextMeshProUGUI m_StarText;
    [SerializeField] private GameObject m_Lock;

    private int m_Index;

    public event Action<int> onClick;

    public void SetContent(int index, Texture2D sprite, string title, string star, int levelTotal, bool isUnlocked)
    {
        m_Index = index;
        m_Preview.texture = sprite;
        m_TitleText.text = title;
        m_StarText.text = star;
        m_Lock.SetActive(!isUnlocked);
    }

    public void OnButtonClick()
    {
        if (onClick != null)
        {
            onClick(m_Index);
        }
    }
}
