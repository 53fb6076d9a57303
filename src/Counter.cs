//Not sure whether to use floats or not. The ints would've been easier, but floats allow you to do something that pulses slower and more minutely

public class Counter
{
    /// <summary>
    /// Amount Count moves per second of game time or real time, depending on UsesRealtime.
    /// </summary>
    public float Increment;
    public int MinIntCount;
    public int MaxIntCount;
    /// <summary>
    /// Count is the fractional position; IntCount is the whole-number view that Update returns,
    /// kept within MinIntCount to MaxIntCount - 1.
    /// </summary>
    public float Count;
    public int IntCount;
    public bool IsCountingUp = true;
    public bool CountsUpAndDown;
    public bool UsesRealtime;
    /// <summary>
    /// Set when the upward run reaches MaxIntCount; only Reset clears it.
    /// </summary>
    public bool HasHitEnd;
    public Counter( float Increment, int MinIntCount, int MaxIntCount, bool CountsUpAndDown, bool UsesRealtime )
    {
        this.Increment = Increment;
        this.MinIntCount = MinIntCount;
        this.MaxIntCount = MaxIntCount;
        this.CountsUpAndDown = CountsUpAndDown;
        this.UsesRealtime = UsesRealtime;
        Reset();
    }
    public void Reset()
    {
        IsCountingUp = true;
        Count = MinIntCount;
        IntCount = MinIntCount;
        HasHitEnd = false;
    }
    public int Update()
    {
        //they should also hit the ends of the ranges
        if ( IsCountingUp )
        {
            if ( UsesRealtime )
            {
                Count += Increment * Game.Instance.RealFullDeltaTime;
            }
            else
            {
                Count += Increment * Game.Instance.GameDeltaTime;
            }
            IntCount = (int)UnityEngine.Mathf.FloorToInt( Count );
            if ( IntCount < MinIntCount )
                IntCount = MinIntCount;
            // Example: with Min 0, Max 4, Increment 2 and delta 0.5, Count goes 1, 2, 3, then 4,
            // which bounces to 3 and counts down, or wraps back to 0 when CountsUpAndDown is
            // false.
            if ( Count >= MaxIntCount )
            {
                HasHitEnd = true;
                if ( CountsUpAndDown )
                {
                    IntCount = MaxIntCount - 1;
                    Count = IntCount;
                    IsCountingUp = false;
                }
                else
                {
                    IntCount = MinIntCount;
                    Count = IntCount;
                }
            }
        }
        else //IsCountingUp == false
        {
            if ( UsesRealtime )
            {
                Count -= Increment * Game.Instance.RealFullDeltaTime;
            }
            else
            {
                Count -= Increment * Game.Instance.GameDeltaTime;
            }
            // Counting down uses the ceiling, so the returned value stays at the upper whole
            // number until Count fully passes it.
            IntCount = UnityEngine.Mathf.CeilToInt( Count );
            if ( IntCount > MaxIntCount - 1 )
                IntCount = MaxIntCount - 1;
            // Reaching the minimum turns the counter upward again; HasHitEnd is not set at this
            // end.
            if ( Count <= MinIntCount )
            {
                IntCount = MinIntCount;
                Count = IntCount;
                IsCountingUp = true;
            }
        }

        return IntCount;
    }
}
