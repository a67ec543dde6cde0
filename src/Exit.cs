/*
 * A maze cell that is always enterable and reports the maze solved on every arrival. It has
 * nothing to recolour.
 */
using UnityEngine;

public class Exit : MonoBehaviour, IMazeCell
{
    public MazeCell cell;

    public void OnAttachedToCell(MazeCell parent)
    {
        cell = parent;
    }

    public bool AskToMoveHere()
    {
        return true;
    }

    public bool CanMoveHere()
    {
        return true;
    }

    public void OnCubeCome()
    {
        GameManager.instance.MazeSolved();
    }

    public void UpdateColor(Color color)
    {
    }
}
