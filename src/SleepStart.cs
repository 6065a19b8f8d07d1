using UnityEngine;

/// <summary>
/// Keeps the body kinematic, where it was placed, until Simulate lets it fall.
/// </summary>
[RequireComponent(typeof(Rigidbody2D))]
public class SleepStart : MonoBehaviour
{
    private Rigidbody2D m_Body;

    private void Awake()
    {
        m_Body = GetComponent<Rigidbody2D>();
        m_Body.bodyType = RigidbodyType2D.Kinematic;
        m_Body.velocity = Vector2.zero;
    }

    public void Simulate()
    {
        m_Body.bodyType = RigidbodyType2D.Dynamic;
    }
}
