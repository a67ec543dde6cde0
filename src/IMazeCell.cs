/*
 * Contract for objects attached to a maze cell, covering arrival, move checks and recolouring.
 */
using UnityEngine;

public interface IMazeCell
{
    void OnCubeCome();
    bool AskToMoveHere();
    bool CanMoveHere();
    void OnAttachedToCell(MazeCell parent);
    void UpdateColor(Color color);
}
