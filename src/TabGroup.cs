/*
 * Switches tabbed pages. Opening an index shows its page, hides the rest, recolours every tab,
 * stores the index and raises onTabChanged.
 */
using UnityEngine;
using UnityEngine.UI;

public sealed class TabGroup : MonoBehaviour
{
    [System.Serializable] public class OnTabChangedEvent: UnityEngine.Events.UnityEvent<int>{}

    [System.Serializable]
    public struct TabbedPage
    {
        public Button tab;
        public RectTransform page;
    }

    public Color activeColor;
    public Color inactiveColor;

    public TabbedPage[] pages;

    public int activeTab;

    public OnTabChangedEvent onTabChanged;

    void Start()
    {
        // Runs before listeners exist, so the serialized activeTab is shown and announced once.
        OpenTab(activeTab);
        for (var i = 0; i < pages.Length; i++)
        {
            // Each listener needs its own copy, since a for loop shares i across iterations.
            var index = i;
            pages[i].tab.onClick.AddListener(() => OpenTab(index));
        }
    }

    void OpenTab(int index)
    {
        for (var i = 0; i < pages.Length; i++)
        {
            if (i == index)
            {
                pages[i].tab.image.color = activeColor;
                pages[i].page.gameObject.SetActive(true);
            }
            else
            {
                pages[i].tab.image.color = inactiveColor;
                pages[i].page.gameObject.SetActive(false);
            }
        }
        activeTab = index;
        onTabChanged.Invoke(index);
    }
}
