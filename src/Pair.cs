/// <summary>Two values kept together, copied as a value.</summary>
public struct Pair<LeftType, RightType> {
    public LeftType LeftItem;
    public RightType RightItem;

    public static Pair<LeftType, RightType> Create( LeftType LeftItem, RightType RightItem ) {
        Pair<LeftType, RightType> pair;
        pair.LeftItem = LeftItem;
        pair.RightItem = RightItem;
        return pair;
    }
}
