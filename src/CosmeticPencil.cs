/*
 * A pencil cosmetic asset with an ink colour and a particle name. LoadSprite loads its sprite from
 * Resources, and GetPrice returns the serialized price.
 */
using UnityEngine;

[CreateAssetMenu]
public class CosmeticPencil : CosmeticItem 
{
    public string resourcesName;
    public Color inkColor;
    public string particleName;

    public Sprite LoadSprite()
    {
        return Resources.Load<Sprite>("Cosmetics/Pencils/" + this.resourcesName);
    }

    public override void SetupRemoteVars()
    {
    }
    
    public override int GetPrice()
    {
        return this.price;
    }
}
