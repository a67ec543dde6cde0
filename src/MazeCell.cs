// One cell of the maze: its place, kind, colour and the turn of the item it holds.
using UnityEngine;

public class MazeCell : MonoBehaviour
{
    public enum CellType
    {
        Floor = 0, Wall = 1, Door = 2, DoorWithExit = 3, GreatDoorWithExit = 4, Battery = 5, Booster = 6,
        Illuminator = 7, CrumbsIncreaser = 8, Exit = 9
    }

    public IntVector2 coordinates;
    public CellType cellType;
    public CellColorEnum cellColor;
    public float rotationY;

    public void SetChildRotation(float y)
    {
        rotationY = y;
        for (int i = 0; i < transform.childCount; i++)
        {
            transform.GetChild(i).localRotation = Quaternion.Euler(0, y, 0);
        }
    }
}
