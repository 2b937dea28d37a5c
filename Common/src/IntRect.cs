namespace Common
{
    /// <summary>A rectangle of whole cells; Right and Bottom lie one past the last covered column and row.</summary>
    public struct IntRect
    {
        public int X, Y, Width, Height;

        public IntRect(int x, int y, int width, int height)
        {
            X = x;
            Y = y;
            Width = width;
            Height = height;
        }

        public int Right => X + Width;

        public int Bottom => Y + Height;
    }
}

namespace Common.MathAddition
{
    public enum Directions
    {
        Left,
        Top,
        Right,
        Bottom
    }
}
