/*
 * A glass cosmetic asset whose string fields name resources loaded on demand: a glass sprite, a
 * frog AnimatorOverrideController and an optional hat sprite. GetPrice returns the serialized
 * price.
 */
using UnityEngine;

[CreateAssetMenu]
public class CosmeticGlass : CosmeticItem 
{
    public string resourcesName;
    public string animator;
    public string hat;

    public Sprite LoadGlassSprite()
    {
        return Resources.Load<Sprite>("Cosmetics/Glasses/" + this.resourcesName);
    }
    
    public AnimatorOverrideController LoadAnimator()
    {
        return Resources.Load<AnimatorOverrideController>("Cosmetics/Frog/" + this.animator);
    }

    public Sprite LoadHat()
    {
        // An empty hat name means no hat, so null is returned.
        if (this.hat != string.Empty) 
            return Resources.Load<Sprite>("Cosmetics/Hat/" + this.hat);

        return null;
    }

    public override void SetupRemoteVars()
    {
    }

    public override int GetPrice()
    {
        return this.price;
    }
}
