/*
 * Shows one card per chapter with its level range and star total, and opens the level list for an
 * unlocked chapter. Cards are built fresh on every Enter and destroyed on Exit, leaving only the
 * coming-soon entry. The scroll position saved on Exit is restored only when returning from "Level
 * Choose". Otherwise the list snaps near the last unlocked chapter.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

using UnityEngine.UI;
using TMPro;

public class ChapterChoose : GState
{
    public const string TITLE_FORMAT = "{0}-{1}";
    public const string STAR_FORMAT = "{0}/{1}";

    [SerializeField] private LevelsCategoryItem m_Prefab;
    [SerializeField] private ScrollRect m_ScrollRect;
    [SerializeField] private RectTransform m_Content;
    [SerializeField] private RectTransform m_CommingSoon;
    [SerializeField] private LevelChoose m_LevelChoose;
    [SerializeField] private TextMeshProUGUI m_StarText;

    /// <summary>
    /// Negative means there is no remembered position, so SnapChapter computes one instead.
    /// </summary>
    private float m_LastScrollPosition = -1;

    public override void Enter(string stateName)
    {
        base.Enter(stateName);
        if (stateName != "Level Choose") m_LastScrollPosition = -1;
        UpdateData();
        // Each level can give at most three stars, so the maximum is three times the level count.
        m_StarText.text = string.Format(STAR_FORMAT, PlayerData.Instance.stars, LevelController.Instance.LevelCount * 3);
    }

    private void UpdateData()
    {
        int unlockedIndex = 0;
        int chapterCount = LevelController.Instance.ChapterCount;
        for (int i = 1; i <= chapterCount; i++)
        {
            // Chapters are 1-based. If LEVELS_PER_CHAPTER were 20, chapter 2 would span levels 21
            // to 40.
            int levelStart = (i - 1) * LevelController.LEVELS_PER_CHAPTER + 1;
            int levelEnd = i * LevelController.LEVELS_PER_CHAPTER;
            bool isUnlocked = LevelController.Instance.IsChapterUnlocked(i);

            int totalStars = 0;
            for (int level = levelStart; level <= levelEnd; level++)
                totalStars += LevelController.Instance.GetLevelStars(level);

            if (isUnlocked)
            {
                // Counts unlocked chapters; SnapChapter uses this count as the chapter to scroll
                // to.
                unlockedIndex += 1;
            }

            var item = Instantiate(m_Prefab, m_Content);
            item.gameObject.SetActive(true);
            item.SetContent(
                index: i,
                sprite: Assets.LevelPreview(levelStart, "thumbs_"),
                title: string.Format(TITLE_FORMAT, levelStart, levelEnd),
                star: string.Format(STAR_FORMAT, totalStars, LevelController.LEVELS_PER_CHAPTER * 3),
                levelTotal: levelStart,
                isUnlocked: isUnlocked
            );
            item.onClick += OnSelectChapter;
        }

        // Keeps the coming-soon entry after the cards that were just instantiated.
        m_CommingSoon.SetAsLastSibling();

        StartCoroutine(SnapChapter(unlockedIndex));
    }

    public override void Exit(string stateName)
    {
        base.Exit(stateName);
        // Saved before the cards are destroyed, so a later Enter from "Level Choose" can restore
        // it.
        m_LastScrollPosition = m_ScrollRect.verticalNormalizedPosition;
        int count = m_Content.childCount;
        // Walking from the last child to the first, with the coming-soon entry skipped so it
        // survives for the next Enter.
        for (int i = count - 1; i >= 0; i--)
        {
            var child = m_Content.GetChild(i);
            if (child.gameObject == m_CommingSoon.gameObject) continue;
            Destroy(child.gameObject);
        }
        // Lets thumbnails loaded for the destroyed cards be released.
        Resources.UnloadUnusedAssets();
    }

    private IEnumerator SnapChapter(int chapterUnlocked)
    {
        // Waits one frame after the cards are created before setting the scroll position.
        yield return null;
        if (m_LastScrollPosition >= 0) {
            m_ScrollRect.verticalNormalizedPosition = m_LastScrollPosition;
            yield break;
        }
        // With 5 chapters and 2 unlocked, the position is 1 - 0.5/4 = 0.875. With 1 unlocked it is
        // 1.125, which is clamped to 1, the top.
        m_ScrollRect.verticalNormalizedPosition = Mathf.Clamp(1f - ((chapterUnlocked-1.5f)/(LevelController.Instance.ChapterCount-1)), 0f, 1f);
    }

    private void OnSelectChapter(int chapter)
    {
        bool isUnlocked = LevelController.Instance.IsChapterUnlocked(chapter);
        if (!isUnlocked)
        {
            // Locked chapters only show an alert with the star requirement and do not change
            // state.
            Popup.OpenAlertDialog("Locked", "Collect "+LevelController.Instance.GetStarsNeededInChapter(chapter)+" stars to unlock more levels.", "OK", null);
            return;
        }

        // The chapter is handed to the level screen before loading, because its Enter runs during
        // the load.
        m_LevelChoose.chapter = chapter;
        m_Manager.Load("Level Choose");
    }

    public void OnButtonHome()
    {
        m_Manager.Load("Menu");
    }
}
