/*
 * A water cosmetic priced at its stored price, whose sprite is loaded by name from Resources under
 * Cosmetics/Waters.
 */
using UnityEngine;

[CreateAssetMenu]
public class CosmeticWater : CosmeticItem 
{
    public string resourcesName;

    public Sprite LoadSprite()
    {
        return Resources.Load<Sprite>("Cosmetics/Waters/" + this.resourcesName);
    }

    public override int GetPrice()
    {
        return this.price;
    }
}
