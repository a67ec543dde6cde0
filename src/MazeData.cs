/*
 * Asset holding one maze layout; per-cell arrays are flattened, (size.x+1)*(size.z+1) entries
 * long.
 */
using UnityEngine;

public class MazeData : ScriptableObject
{
	public IntVector2 size;
	public IntVector2 playerStartCoordinates;

	public IntVector2 exitDoorCoordinates;
	public int[] cellsType;
	public int[] cellsColor;
	public float[] cellsRotationsY;
}
