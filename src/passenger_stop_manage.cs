/*
 * Holds a static reference to the latest awakened instance, plus a level-failed GUI object.
 */
using UnityEngine;

public class passenger_stop_manage : MonoBehaviour
{
    #region Instance
    public static passenger_stop_manage Instance;

    #endregion

    public GameObject levelFailedGUI;

    private void Awake()
    {
        // Each later instance's Awake overwrites this reference.
        Instance = this;
    }
}
