/// <summary>
/// A door that reports the maze solved when the cube enters it.
/// </summary>
public class DoorWithExit : Door
{
    public override void OnCubeCome()
    {
        GameManager.instance.MazeSolved();
    }
}
