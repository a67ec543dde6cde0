/*
 * Collects the string names of saved-state entries: level and color, first-time flags, game
 * completion, share data and item counts.
 */
using UnityEngine;

/// <summary>
/// These are static fields, not constants, so any code can reassign them; the string values, not
/// the field names, are what identify each entry.
/// </summary>
public static class PrefsTags
{
    public static string SAVED_LEVEL = "Saved Level";
    public static string SAVED_COLOR = "Saved Color";

    public static string FIRST_START= "First Start";
    public static string FIRST_START_SECOND_LEVEL = "First Start Second Level";
    public static string FIRST_DEATH = "First Death";

    public static string GAME_PASSED= "Game passed";
    public static string MAX_LEVEL_NUM = "Max level number";
    public static string COLOR_AFTER_GAME_PASSED = "last color";

    public static string SAVED_SHARE_DATA = "Saved share data";

    public static string FIRST_CUBE_ALREADY_REPAINTED = "Cube already repained";
    public static string FIRST_CUBE_WRONG_COLOR = "Cube wrong color";

    public static string FIRST_BATTERY= "first battery";
    public static string FIRST_ILLUMINATOR = "first illuminator";
    public static string FIRST_CRUMBS_INCREASER = "first crumbs increaser";
    public static string ILLUMINATOR_COUNT = "Illuminator count";
    public static string CRUMBS_LENGTH = "crumbs lenth";

    public static string FIRST_BOOSTER = "first booster";
}
