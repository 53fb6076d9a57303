/// <summary>
/// Sprite sheet layout of an animation: None loads one image per frame; d1024 packs the frames
/// into one 1024x1024 sheet ("_Dict"), d1024_1024 into two ("_Dict", "_Dict2").
/// </summary>
public enum SpriteDict
{
    None,
    d1024,
    d1024_1024,
}
