// Grid steps and opposites of the four maze directions (North = +z, East = +x).
public static class MazeDirections
{
    private static IntVector2[] vectors =
    {
        new IntVector2(0, 1), new IntVector2(1, 0), new IntVector2(0, -1), new IntVector2(-1, 0)
    };

    public static IntVector2 ToIntVector2(MazeDirection direction)
    {
        return vectors[(int)direction];
    }

    public static MazeDirection GetOpposite(MazeDirection direction)
    {
        return (MazeDirection)(((int)direction + 2) % 4);
    }
}
