/*
 * Colours a maze cell can carry; None is first, so it is the default.
 */
using UnityEngine;

public enum CellColorEnum {
    None,
    Teal,
    Cyan,
    Blue,
    Purple,
    Pink,
    Red,
    Orange,
    Yellow,
    Green
}
