using UnityEngine;

/// <summary>
/// Full-screen fade shown while GStateManager swaps screens; the progress is the fade's alpha.
/// </summary>
public class GFadeEffect : MonoSingleton<GFadeEffect>
{
    [SerializeField] private CanvasGroup m_Fade;
    [SerializeField] private float m_Duration = 0.25f;

    public float duration { get { return m_Duration; } }

    public void StartProgress()
    {
        m_Fade.gameObject.SetActive(true);
        SetProgress(0);
    }

    public void SetProgress(float progress)
    {
        m_Fade.alpha = progress;
    }

    public void EndProgress()
    {
        m_Fade.gameObject.SetActive(false);
    }
}
