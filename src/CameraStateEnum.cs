/*
 * Camera behaviour values, with None standing for no active mode.
 */
using UnityEngine;

public enum CameraStateEnum
{
    ChangeLevel,
    FlightToExit,
    BackToStart,
    FollowTheCube,
    None
}
