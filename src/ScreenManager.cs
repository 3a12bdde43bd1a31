using UnityEngine;

public class ScreenManager : MonoBehaviour
{
    public static ScreenManager Instance;

    public enum ScreenType
    {
        Menu,
        Ingame,
        OutOfFuel
    }

    /// <summary>
    /// One screen object for each ScreenType, in the enum's order.
    /// </summary>
    public GameObject[] Screens = new GameObject[3];

    public ScreenType CurrentScreen { get; private set; }

    private void Awake()
    {
        Instance = Instance == null ? this : Instance;
        SetScreen(ScreenType.Menu);
    }

    /// <summary>
    /// Shows the screen and hides the others; as a popup the screens already shown stay under it.
    /// </summary>
    public void SetScreen(ScreenType Type, bool IsPopup = false)
    {
        CurrentScreen = Type;
        for (int i = 0; i < Screens.Length; i++)
        {
            Screens[i].SetActive(i == (int)Type || (IsPopup && Screens[i].activeSelf));
        }
    }

    public bool IsIngame()
    {
        return CurrentScreen == ScreenType.Ingame;
    }
}
