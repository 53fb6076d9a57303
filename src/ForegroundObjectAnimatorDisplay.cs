using UnityEngine;

/// <summary>
/// One line of a planet's intel summary: a kind of unit, how many more of it were seen, and its
/// small far zoom icon in the owner's colour with the niche image over it.
/// </summary>
public class ForegroundObjectAnimatorDisplay
{
    public readonly ForegroundObjectAnimator Animator;
    public readonly string ShortName;
    public readonly FarZoomIcon Icon;
    public int Count;

    public ForegroundObjectAnimatorDisplay( ForegroundObjectAnimator Animator, GameImage NicheImage, int Count, Color IconColor, string ShortName )
    {
        this.Animator = Animator;
        this.Count = Count;
        this.ShortName = ShortName;
        this.Icon = FarZoomIcon.GetFarZoomIcon( IconColor, Animator.FarZoomBorderImageSmall, Animator.FarZoomImageSmall, NicheImage, 0 );
    }
}
