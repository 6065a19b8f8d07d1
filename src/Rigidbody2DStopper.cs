using UnityEngine;
using UnityEngine.Events;

/// <summary>
/// Once the object leaves the bottom of the screen its body stops being simulated and onDisabled
/// fires.
/// </summary>
[RequireComponent(typeof(Rigidbody2D))]
public class Rigidbody2DStopper : MonoBehaviour
{
    [SerializeField] private UnityEvent m_OnDisabled = new UnityEvent();
    [SerializeField] private float m_Margin = 1;

    private Rigidbody2D m_Body;

    public UnityEvent onDisabled { get { return m_OnDisabled; } }

    private void Awake()
    {
        m_Body = GetComponent<Rigidbody2D>();
    }

    private void Update()
    {
        var bottom = Camera.main.ScreenToWorldPoint(Vector3.zero).y - m_Margin;
        if (m_Body.simulated && transform.position.y < bottom)
        {
            m_Body.simulated = false;
            m_OnDisabled.Invoke();
        }
    }
}
