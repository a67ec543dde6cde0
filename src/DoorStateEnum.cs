/// <summary>
/// Three exclusive door states; Locked is first, so it is the default value.
/// </summary>
public enum DoorStateEnum
{
    Locked,
    WrongColor,
    RightColor
}
