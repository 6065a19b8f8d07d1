using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// One drop of water: a small dynamic circle, gone once it leaves the screen by the bottom or
/// either side.
/// </summary>
[RequireComponent(typeof(Rigidbody2D))]
public class WaterDrop : MonoBehaviour
{
    private static List<WaterDrop> s_Drops = new List<WaterDrop>();

    /// <summary>
    /// Drops alive in the scene.
    /// </summary>
    public static List<WaterDrop> drops { get { return s_Drops; } }
    public static int Count { get { return s_Drops.Count; } }

    private void Awake()
    {
        s_Drops.Add(this);
    }

    private void OnDestroy()
    {
        s_Drops.Remove(this);
    }

    private void Update()
    {
        var bottomLeft = Camera.main.ScreenToWorldPoint(Vector3.zero);
        var right = Camera.main.ScreenToWorldPoint(new Vector3(Screen.width, 0)).x;
        var position = transform.position;
        if (position.y < bottomLeft.y || position.x < bottomLeft.x || position.x > right)
        {
            Destroy(gameObject);
        }
    }
}
