using UnityEngine;

/// <summary>
/// An item of a self-rendering button set that draws itself into the rectangle it is given.
/// </summary>
public interface IBoundedSelfRenderer
{
    void RenderSelf( Rect buttonRect, bool IsEnabled );
}
