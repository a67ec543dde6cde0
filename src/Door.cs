/*
 * Acts as a coloured door cell in the maze. When the cube asks to enter, the door starts its open
 * animation only if the cube's colour equals the cell's colour. It admits the cube only after
 * WhenDoorOpened marks it open. CloseDoor locks it for good, and GetDoorState sorts it into right
 * colour, wrong colour or locked.
 */
using UnityEngine;

public class Door : MonoBehaviour, IMazeCell
{
    private Animator animator;
    public MazeCell cell;
    public MeshRenderer meshRenderer;
    public MeshFilter meshFilter;
    public Light light;
    public Mesh[] doorMeshes;
    private int openDoorHash = Animator.StringToHash("openDoor");
    private int closeDoorHash = Animator.StringToHash("closeDoor");
    private bool isOpened = false;
    private bool openable = true;

    private void Awake()
    {
        // With an empty array the mesh assigned in the scene stays. Random.Range with ints
        // excludes the upper bound, so the index is 0 to Length-1.
        if (doorMeshes.Length > 0)
        {
            meshFilter.mesh = doorMeshes[Random.Range(0, doorMeshes.Length)];
        }
    }

    public bool AskToMoveHere()
    {
        // An opened or locked door skips the colour check and plays no animation.
        if (isOpened == false && openable == true)
        {
            if (cell.cellColor == GameManager.instance.cube.color)
            {
                GetComponent<Animator>().SetTrigger(openDoorHash);
                SoundManager.instance.PlaySingle(AudioClipSfxEnum.DoorOpen);
            }
        }
        // The call returns the state from before the trigger, so a matching colour still gives
        // false on this call. Only WhenDoorOpened sets isOpened to true.
        return isOpened;
    }

    public bool CanMoveHere()
    {
        // This reports only whether the door is still openable, not whether it is open.
        return openable;
    }

    public virtual void OnCubeCome()
    {
    }

    public void WhenDoorOpened()
    {
        isOpened = true;
    }

    public void OnAttachedToCell(MazeCell parent)
    {
        cell = parent;
    }

    public void UpdateColor(Color color)
    {
        meshRenderer.material.color = color;
        light.color = color;
    }

    /// <summary>
    /// A silent close skips the animation and sound but still locks the door. Nothing here sets
    /// openable back to true.
    /// </summary>
    public void CloseDoor(bool silent)
    {
        openable = false;
        isOpened = false;
        if (silent == false)
        {
            GetComponent<Animator>().SetTrigger(closeDoorHash);
            SoundManager.instance.PlaySingle(AudioClipSfxEnum.DoorClose);
        }
    }

    public void WhenDoorClosed()
    {
    }

    public DoorStateEnum GetDoorState()
    {
        // Both an already opened door and a closed one count as Locked.
        if (isOpened == false && openable == true)
        {
            if (cell.cellColor == GameManager.instance.cube.color)
            {
                return DoorStateEnum.RightColor;
            }
            else
            {
                return DoorStateEnum.WrongColor;
            }
        }
        else
        {
            return DoorStateEnum.Locked;
        }
    }
}
