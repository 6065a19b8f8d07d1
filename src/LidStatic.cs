using UnityEngine;

/// <summary>
/// The lid Flip puts on the glass.
/// </summary>
[RequireComponent(typeof(SpriteRenderer))]
public class LidStatic : MonoBehaviour
{
}
