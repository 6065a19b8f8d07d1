using UnityEngine;

/// <summary>
/// The lid Flip puts on the glass; once knocked off it falls, and it is gone below the screen.
/// </summary>
[RequireComponent(typeof(SpriteRenderer))]
public class LidStatic : MonoBehaviour
{
    private void Update()
    {
        var bottom = Camera.main.ScreenToWorldPoint(Vector3.zero).y;
        if (transform.position.y < bottom)
        {
            Destroy(gameObject);
        }
    }
}
