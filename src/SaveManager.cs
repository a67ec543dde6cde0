// Progress kept outside the scene: the illuminator the player holds.
using UnityEngine;

public class SaveManager
{
    private static SaveManager instance;

    /// <summary>
    /// The manager is created lazily on first access. It holds no values of its own.
    /// </summary>
    public static SaveManager Instance
    {
        get
        {
            if (instance == null)
            {
                instance = new SaveManager();
            }
            return instance;
        }
    }

    /// <summary>
    /// Every get and set goes straight to PlayerPrefs, with 0 when nothing is saved. The count
    /// therefore lasts as long as the prefs storage.
    /// </summary>
    public int IlluminatorCount
    {
        get { return PlayerPrefs.GetInt(PrefsTags.ILLUMINATOR_COUNT, 0); }
        set { PlayerPrefs.SetInt(PrefsTags.ILLUMINATOR_COUNT, value); }
    }
}
