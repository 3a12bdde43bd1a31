using System.Collections.Generic;
using UnityEngine;

public class InputManager : MonoBehaviour
{
    public static InputManager Instance;

    // The touch controls' named axes; an axis never set reads 0.
    private readonly Dictionary<string, float> Axes = new Dictionary<string, float>();

    private void Awake()
    {
        Instance = Instance == null ? this : Instance;
    }

    public void SetAxis(string AxisName, float Value)
    {
        // Any name is accepted, and the last value written wins.
        Axes[AxisName] = Value;
    }

    private float GetAxis(string AxisName)
    {
        float Value;
        return Axes.TryGetValue(AxisName, out Value) ? Value : 0f;
    }

    public float GetAcceleration()
    {
        // These names must match the ones passed to SetAxis exactly, including case, or the axis
        // reads 0.
        return GetAxis("Acceleration");
    }

    public float GetHorizontalTurn()
    {
        return GetAxis("Horizontal_TouchInput");
    }
}
