/*
 * Base cosmetic asset; GetPrice returns 0 unless a subclass overrides it.
 */
using UnityEngine;

public class CosmeticItem : ScriptableObject 
{
    public string id;
    public int price;

    public virtual void SetupRemoteVars()
    {
    }

    public virtual int GetPrice()
    {
        return 0;
    }
}
