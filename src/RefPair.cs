/// <summary>Two values kept together in one object, so holders share and change the same pair.</summary>
public class RefPair<LeftType, RightType> {
    public LeftType LeftItem;
    public RightType RightItem;

    public RefPair( LeftType LeftItem, RightType RightItem ) {
        this.LeftItem = LeftItem;
        this.RightItem = RightItem;
    }

    public static RefPair<LeftType, RightType> Create( LeftType LeftItem, RightType RightItem ) {
        return new RefPair<LeftType, RightType>( LeftItem, RightItem );
    }
}
