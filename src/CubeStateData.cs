/// <summary>
/// Plain holder for a current cell color and a level number.
/// </summary>
public class CubeStateData
{
    public CellColorEnum CurrentColor { get; set; }

    public int Level { get; set; }
}
