/*
 * Sound effect names passed to SoundManager.PlaySingle to pick a clip.
 */
using UnityEngine;

public enum AudioClipSfxEnum
{
    Play,
    DoorOpen,
    DoorClose,
    Resurrect,
    StoryTeller,
    Recolor,
    PickUp,
    DischargeText,
    DischargeBtns,
    MenuAnim,
    MazeSolved,
    Steps,
    PlayBtn
}
