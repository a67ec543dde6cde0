/// <summary>
/// Four grid directions in clockwise order from North, plus None for no direction.
/// </summary>
public enum MazeDirection
{
    North,
    East,
    South,
    West,
    None
}
