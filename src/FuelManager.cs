/*
 * Keeps one fuel level, drains it on request and mirrors it on a UI bar through that bar's right
 * anchor. At zero fuel it freezes time, pauses, shows the out-of-fuel screen, clears touch axes,
 * counts a refuel and refills.
 */
using UnityEngine;

public class FuelManager : MonoBehaviour
{
    public static FuelManager Instance;

    public UIWidget FuelbarForeground;
    public float MaxFuel = 5f;

    private bool FocusState = true;

    public float RemainingFuel { get; private set; }

    private void Awake()
    {
        // The first instance becomes the singleton; any later duplicate destroys its object before
        // fuel is set.
        if(!Instance)
        {
            Instance = this;
        }
        else
        {
            Destroy(gameObject);
            return;
        }

        ResetFuel();
    }

    void OnApplicationFocus(bool HasFocus)
    {
        FocusState = HasFocus;
    }

    public void DrainFuel(float DrainAmount)
    {
        if(RemainingFuel <= 0f)
        {
            return;
        }

        // Mathf.Abs means a negative amount still drains.
        SetFuel(RemainingFuel - Mathf.Abs(DrainAmount));

        if(RemainingFuel <= 0f)
        {
            Time.timeScale = 0f;

            GameManager.Instance.SetPausedState(true);
            ScreenManager.Instance.SetScreen(ScreenManager.ScreenType.OutOfFuel, true);

            InputManager.Instance.SetAxis("Vertical_TouchInput", 0f);
            InputManager.Instance.SetAxis("Horizontal_TouchInput", 0f);
            InputManager.Instance.SetAxis("Lean_TouchInput", 0f);
            InputManager.Instance.SetAxis("Acceleration", 0f);

            GameManager.Instance.AnalyticsTotalRefuels++;

            ResetFuel();
        }
    }

    public void SetMinFuel()
    {
        // Only raises fuel: with MaxFuel 5 the floor is 1.25.
        if(RemainingFuel < MaxFuel / 4f)
        {
            SetFuel(MaxFuel / 4f);
        }
    }

    public void ResetFuel()
    {
        SetFuel(MaxFuel);
    }

    private void SetFuel(float Value)
    {
        RemainingFuel = Value;

        // The fill fraction sets the anchor, so 2.5 of 5 ends the bar at its midpoint.
        FuelbarForeground.rightAnchor.Set(RemainingFuel/MaxFuel, -5f);
        FuelbarForeground.ResetAndUpdateAnchors();
    }
}
