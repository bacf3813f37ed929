// Stand-in for NGUI's NGUIText: only the label alignment enum that the game sets.
public static class NGUIText
{
    public enum Alignment
    {
        Automatic,
        Left,
        Center,
        Right,
    }
}
