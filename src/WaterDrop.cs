using UnityEngine;

/// <summary>
/// One drop of water: a small dynamic circle, gone once it falls below the screen.
/// </summary>
[RequireComponent(typeof(Rigidbody2D))]
public class WaterDrop : MonoBehaviour
{
    private static int s_Count;

    /// <summary>
    /// Drops alive in the scene.
    /// </summary>
    public static int Count { get { return s_Count; } }

    private void Awake()
    {
        s_Count++;
    }

    private void OnDestroy()
    {
        s_Count--;
    }

    private void Update()
    {
        var bottom = Camera.main.ScreenToWorldPoint(Vector3.zero).y;
        if (transform.position.y < bottom)
        {
            Destroy(gameObject);
        }
    }
}
