using UnityEngine;

/// <summary>A rectangle in whole units: X and Y are the top-left corner.</summary>
public struct ZenmevelRectangle {
    public int X;
    public int Y;
    public int Width;
    public int Height;

    public static Rect UnityRect_Empty {
        get { return new Rect( 0, 0, 0, 0 ); }
    }

    public static ZenmevelRectangle Create( int X, int Y, int Width, int Height ) {
        ZenmevelRectangle rectangle;
        rectangle.X = X;
        rectangle.Y = Y;
        rectangle.Width = Width;
        rectangle.Height = Height;
        return rectangle;
    }

    public int Left {
        get { return this.X; }
    }

    public int Top {
        get { return this.Y; }
    }

    public int Right {
        get { return this.X + this.Width; }
    }

    public int Bottom {
        get { return this.Y + this.Height; }
    }

    /// <summary>The left and top edges are inside, the right and bottom edges are not.</summary>
    public bool ContainsPoint( ZenmevelPoint Point ) {
        return Point.X >= this.X && Point.X < this.Right && Point.Y >= this.Y && Point.Y < this.Bottom;
    }
}
