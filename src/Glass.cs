using DG.Tweening;
using UnityEngine;

/// <summary>
/// The glass to fill: its volume comes from the live drops inside it, and it smiles once full.
/// Its face follows the play: excited in a throw, smiling, dying.
/// </summary>
[RequireComponent(typeof(Rigidbody2D))]
public class Glass : Item
{
    [SerializeField] private Rigidbody2D m_Body;
    [SerializeField] private SpriteRenderer m_Renderer;
    [SerializeField] private SpriteRenderer m_Hat;
    [SerializeField] private Animator m_Animator;
    [SerializeField] private GameObject m_Particles;
    /// <summary>
    /// Drops that fill the glass.
    /// </summary>
    [SerializeField] private int m_Capacity = 15;
    /// <summary>
    /// Half the inner width; drops between the walls and below the rim count as inside.
    /// </summary>
    [SerializeField] private float m_InnerHalfWidth = 0.6f;
    [SerializeField] private float m_InnerHeight = 1.6f;

    private float m_Volume;
    private bool m_IsSmiling;
    private bool m_IsExcited;
    private bool m_IsFlipMode;

    public Rigidbody2D body { get { return m_Body; } }
    public SpriteRenderer hat { get { return m_Hat; } }
    public float Volume { get { return m_Volume; } }
    public bool isSmiling { get { return m_IsSmiling; } }
    public bool IsExcited { get { return m_IsExcited; } }

    private void Start()
    {
        UpdateTheme();
    }

    public void UpdateTheme()
    {
        var glass = MonoSingleton<CosmeticDatabase>.Instance.GetGlass(PlayerData.Instance.usedGlass);
        m_Renderer.sprite = glass.LoadGlassSprite();
        m_Hat.sprite = glass.LoadHat();
        m_Animator.runtimeAnimatorController = glass.LoadAnimator();
    }

    private void Update()
    {
        if (m_IsFlipMode)
        {
            return;
        }

        var inside = 0;
        foreach (var drop in WaterDrop.drops)
        {
            var local = transform.InverseTransformPoint(drop.transform.position);
            if (Mathf.Abs(local.x) < m_InnerHalfWidth && Mathf.Abs(local.y) < m_InnerHeight / 2)
            {
                inside++;
            }
        }

        m_Volume = (float)inside / m_Capacity;

        if (m_Volume >= 1 && !m_IsSmiling)
        {
            ForceSmile();
        }
    }

    public void OnStartDrawing()
    {
        m_Animator.SetTrigger("Worry");
    }

    /// <summary>
    /// Flip throws the glass itself: it no longer fills.
    /// </summary>
    public void SetupInFlipMode()
    {
        m_IsFlipMode = true;
    }

    public void ForceExcited()
    {
        m_IsExcited = true;
        m_Animator.SetTrigger("Excited");
    }

    public void ForceSmile()
    {
        m_IsSmiling = true;
        m_IsExcited = false;
        m_Animator.SetTrigger("Smile");
    }

    public void SpawnParticles()
    {
        var particles = Instantiate(m_Particles, transform.parent);
        particles.transform.position = transform.position;
        particles.SetActive(true);
        particles.transform.DOScale(0, 0.5f).OnComplete(() => Destroy(particles));
    }

    public void ResetState()
    {
        m_IsSmiling = false;
        m_IsExcited = false;
        m_Animator.SetTrigger("Idle");
    }

    public void PlayAnimDie()
    {
        m_Animator.SetTrigger("Die");
    }
}
