/*
 * Read-only view of the cube: its last move direction and whether it is moving.
 */
using UnityEngine;

public interface ICubeControl
{
    MazeDirection GetLastMove();

    bool IsMovingNow();
}
