/// <summary>
/// A group of nearby far zoom icons of one planet drawn as one; ForegroundObject.WorkingIconGroup
/// points at the group an object is in.
/// </summary>
public class IconGroup
{
}
