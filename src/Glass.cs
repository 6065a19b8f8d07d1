using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;

/// <summary>
/// The glass to fill: its volume comes from the drops resting inside it, and it smiles once full.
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
    [SerializeField] private float m_FlipMass = 1;

    private HashSet<WaterDrop> m_Touching = new HashSet<WaterDrop>();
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

    private void FixedUpdate()
    {
        // Contacts are collected again by each physics step.
        m_Touching.Clear();
    }

    private void OnCollisionStay2D(Collision2D collision)
    {
        var drop = collision.gameObject.GetComponent<WaterDrop>();
        if (drop == null)
        {
            return;
        }

        var local = transform.InverseTransformPoint(drop.transform.position);
        if (Mathf.Abs(local.x) < m_InnerHalfWidth && local.y < m_InnerHeight / 2)
        {
            m_Touching.Add(drop);
        }
    }

    private void Update()
    {
        if (m_IsFlipMode)
        {
            return;
        }

        m_Touching.RemoveWhere(drop => drop == null);
        m_Volume = (float)m_Touching.Count / m_Capacity;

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
    /// Flip throws the glass itself: it no longer fills, and it weighs its flip mass.
    /// </summary>
    public void SetupInFlipMode()
    {
        m_IsFlipMode = true;
        m_Body.mass = m_FlipMass;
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
