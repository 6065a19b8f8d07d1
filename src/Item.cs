using UnityEngine;

/// <summary>
/// Base of everything a level file places; a plain item (such as a platform) is only placed.
/// </summary>
public class Item : MonoBehaviour
{
    public virtual void Deserialize(LevelItemData data)
    {
        transform.localPosition = new Vector3(data.x, data.y);
        transform.localEulerAngles = new Vector3(0, 0, data.rotation);
    }
}
