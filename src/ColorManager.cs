// The palette (one colour per CellColorEnum) and the cube's current colour.
using UnityEngine;

public class ColorManager : MonoBehaviour
{
    /// <summary>
    /// The first ColorManager to wake claims this field. Any later one destroys its whole
    /// GameObject.
    /// </summary>
    public static ColorManager instance = null;

    public Color[] colors;

    private CellColorEnum currentColor = CellColorEnum.Orange;

    public delegate void BatteryPickedUpDelegate();
    public event BatteryPickedUpDelegate BatteryPickedUpEvent;

    void Awake()
    {
        if (instance == null)
        {
            instance = this;
        }
        else if (instance != this)
        {
            Destroy(gameObject);
        }
        // An empty palette is filled with ten default colours. Colours are indexed by the int
        // value of CellColorEnum, so every colour used must be below the array length.
        if (colors.Length == 0)
        {
            colors = new Color[]
            {
                Color.white, new Color(0f, 0.7f, 0.6f), Color.cyan, new Color(0.15f, 0.35f, 1f),
                new Color(0.6f, 0.2f, 1f), new Color(1f, 0.4f, 0.8f), new Color(1f, 0.15f, 0.1f),
                new Color(1f, 0.5f, 0f), new Color(1f, 0.9f, 0.1f), new Color(0.2f, 1f, 0.2f)
            };
        }
    }

    public Color GetCurrentColor()
    {
        return colors[(int)currentColor];
    }

    public void SetCurrentColor(CellColorEnum color, bool silent)
    {
        // The order is: store the colour, recolour the cube, then recolour the UI children. Silent
        // calls, such as the one in LoadGame, skip the recolour sound and BatteryPickedUpEvent.
        // This method needs the GameManager, UIManager and SoundManager instances to exist.
        currentColor = color;
        GameManager.instance.cube.ChangeColor(color);
        UIManager.instance.UpdateChildrenColor();
        if (!silent)
        {
            SoundManager.instance.PlaySingle(AudioClipSfxEnum.Recolor);
            if (BatteryPickedUpEvent != null) BatteryPickedUpEvent();
        }
    }
}
