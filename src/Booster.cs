/*
 * Acts as a maze-cell pickup that the cube can always enter. On the first visit it plays the
 * pickup sound, hides its mesh and light, and triggers the recharge animation. It schedules its
 * own deactivation after two seconds and tells the cube a booster was picked up.
 */
using UnityEngine;

public class Booster : MonoBehaviour, IMazeCell
{
    public MazeCell cell;
    public MeshRenderer meshRenderer;
    public Light light;
    public Animator rechargeAnim;
    public SpriteRenderer sprite;
    private bool pickedUp = false;
    private int rechargeHash = Animator.StringToHash("recharge");

    public bool CanMoveHere()
    {
        return true;
    }

    public bool AskToMoveHere()
    {
        return true;
    }

    public void OnCubeCome()
    {
        // Later visits do nothing, so PickUpBooster is called at most once per booster.
        if (pickedUp == false)
        {
            SoundManager.instance.PlaySingle(AudioClipSfxEnum.PickUp);
            pickedUp = true;
            GetComponentInChildren<MeshRenderer>().enabled = false;
            GetComponentInChildren<Light>().enabled = false;
            rechargeAnim.SetTrigger(rechargeHash);
            // Hide is invoked by name string, so it must keep that name.
            Invoke("Hide", 2f);
            GameManager.instance.cube.PickUpBooster();
        }
    }

    private void Hide()
    {
        gameObject.SetActive(false);
    }

    public void UpdateColor(Color color)
    {
        sprite.color = color;
        meshRenderer.material.color = color;
        light.color = color;
    }

    public void OnAttachedToCell(MazeCell parent)
    {
        cell = parent;
    }
}
