using UnityEngine;

/// <summary>
/// A dressed player model (the covet scene's mannequin or the in-game player): puts costume sprites on
/// its body-part renderers; a null sprite takes the part off.
/// </summary>
public class CustomizationPlayerController : MonoBehaviour
{
    public SpriteRenderer hat;
    public SpriteRenderer head;
    public SpriteRenderer torso;
    public SpriteRenderer shoulder;
    public SpriteRenderer forearmFront;
    public SpriteRenderer forearmBack;
    public SpriteRenderer bottom;
    /// <summary>
    /// Drawn over the thighs; carries the bottom sprite instead of bottom when it is a skirt.
    /// </summary>
    public SpriteRenderer skirt;
    public SpriteRenderer thigh;
    public SpriteRenderer shin;
    public SpriteRenderer foot;
    /// <summary>
    /// The prop is held behind the fingers, or on propOverHand when it should cover the hand.
    /// </summary>
    public SpriteRenderer prop;
    public SpriteRenderer propOverHand;

    public void UpdateCostumeHat(Sprite hat)
    {
        this.hat.sprite = hat;
    }

    public void UpdateCostumeHead(Sprite head)
    {
        this.head.sprite = head;
    }

    public void UpdateCostumeTop(Sprite torso, Sprite shoulder, Sprite forearmFront, Sprite forearmBack)
    {
        this.torso.sprite = torso;
        this.shoulder.sprite = shoulder;
        this.forearmFront.sprite = forearmFront;
        this.forearmBack.sprite = forearmBack;
    }

    /// <param name="flipX"> Mirrors the leg sprites. </param>
    public void UpdateCostumeBottom(Sprite bottom, Sprite thigh, Sprite shin, Sprite foot, bool flipX, bool isSkirt)
    {
        this.bottom.sprite = isSkirt ? null : bottom;
        skirt.sprite = isSkirt ? bottom : null;
        this.thigh.sprite = thigh;
        this.shin.sprite = shin;
        this.foot.sprite = foot;
        foreach (SpriteRenderer part in new[] { this.bottom, skirt, this.thigh, this.shin, this.foot })
        {
            part.flipX = flipX;
        }
    }

    /// <param name="flipX"> Mirrors the prop sprite. </param>
    public void UpdateCostumeProp(Sprite prop, bool flipX = false, bool shouldPropCoverHand = false)
    {
        this.prop.sprite = shouldPropCoverHand ? null : prop;
        propOverHand.sprite = shouldPropCoverHand ? prop : null;
        this.prop.flipX = flipX;
        propOverHand.flipX = flipX;
    }
}
