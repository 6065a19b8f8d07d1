/*
 * Watches the body's contacts, raising onCollided on every new contact and onStick once the body
 * settles while still touching.
 */
using UnityEngine;
using UnityEngine.Events;

/// <summary>
/// Reports the thrown glass's contacts: onCollided when it hits something, onStick once it comes to
/// rest against it.
/// </summary>
[RequireComponent(typeof(Rigidbody2D))]
public class FlipGlass : MonoBehaviour
{
    private const float REST_SPEED = 0.1f;

    [SerializeField] private UnityEvent m_OnCollided = new UnityEvent();
    [SerializeField] private UnityEvent m_OnStick = new UnityEvent();

    private Rigidbody2D m_Body;
    /// <summary>
    /// Keeps onStick to one call per settle; cleared by a new contact or exit.
    /// </summary>
    private bool m_IsStuck;

    public UnityEvent onCollided { get { return m_OnCollided; } }
    public UnityEvent onStick { get { return m_OnStick; } }

    private void Awake()
    {
        m_Body = GetComponent<Rigidbody2D>();
    }

    private void OnCollisionEnter2D(Collision2D collision)
    {
        m_IsStuck = false;
        m_OnCollided.Invoke();
    }

    private void OnCollisionStay2D(Collision2D collision)
    {
        // Both speeds must be at most 0.1; velocity 0.05 with angular 0.2 still waits.
        if (m_IsStuck || m_Body.velocity.magnitude > REST_SPEED || Mathf.Abs(m_Body.angularVelocity) > REST_SPEED)
        {
            return;
        }

        m_IsStuck = true;
        m_OnStick.Invoke();
    }

    private void OnCollisionExit2D(Collision2D collision)
    {
        m_IsStuck = false;
    }
}
