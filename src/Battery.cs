/*
 * Acts as a maze-cell pickup that the cube can always enter. On the first visit only, it gives the
 * cube its charge in the cell's colour and makes that colour current. It then hides its own mesh
 * and light, plays the recharge animation and deactivates itself two seconds later.
 * OnAttachedToCell must run before the cube arrives, because the pickup reads the cell's colour.
 */
using UnityEngine;
using SmartLocalization;

public class Battery : MonoBehaviour, IMazeCell
{
    public Animator rechargeAnim;
    public SpriteRenderer rechargeSprite;

    private Animator animator;
    public MazeCell cell;
    public MeshRenderer meshRenderer;
    public Light light;
    /// <summary>
    /// This amount is passed to AddCharge. It is 75 unless the serialized Inspector value overrides
    /// it.
    /// </summary>
    public int charge = 75;
    private bool pickedUp = false;
    private int rechargeHash = Animator.StringToHash("recharge");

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
        // The flag makes any repeat visit a no-op, so the charge and colour change are applied
        // once.
        if (pickedUp == false)
        {
            GameManager.instance.cube.AddCharge(charge, cell.cellColor);
            ColorManager.instance.SetCurrentColor(cell.cellColor, false);
            pickedUp = true;
            GetComponentInChildren<MeshRenderer>().enabled = false;
            GetComponentInChildren<Light>().enabled = false;
            rechargeAnim.SetTrigger(rechargeHash);
            // Invoke finds Hide by name, so renaming Hide silently stops the deactivation. The
            // delay gives the recharge animation time to play.
            Invoke("Hide", 2f);
        }
    }

    private void Hide()
    {
        gameObject.SetActive(false);
    }

    public void UpdateColor(Color color)
    {
        rechargeSprite.color = color;
        meshRenderer.material.color = color;
        light.color = color;
    }

    public void OnAttachedToCell(MazeCell parent)
    {
        cell = parent;
    }
}
