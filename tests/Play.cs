using System;
using System.Globalization;
using System.Linq;
using UnityEngine;
using Xunit;

// The tests share the engine's static state, so they run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>Starts the example's scene afresh and reads what the player sees.</summary>
public static class Play
{
    /// <summary>A new scene after its first frame; clearSaves false plays a restart that keeps the saves.</summary>
    public static Host Fresh(bool ClearSaves = true)
    {
        if (ClearSaves)
        {
            PlayerPrefs.DeleteAll();
        }
        Host Host = Host.Load();
        Host.Frames(1);
        return Host;
    }

    public static Host InGame()
    {
        Host Host = Fresh();
        Host.Run("GameManager.EnterGame");
        return Host;
    }

    public static void Drive(Host Host, float Acceleration, int Frames)
    {
        Host.Run("InputManager.SetAxis Acceleration " + Acceleration.ToString(CultureInfo.InvariantCulture));
        Host.Frames(Frames);
    }

    public static VehicleData Truck { get { return VehicleManager.Instance.GetActiveVehicle(); } }
    public static string Message { get { return IngameMessageManager.Instance.MessageLabel.text; } }

    public static int Crates()
    {
        return UnityEngine.Object.FindObjectsOfType<Rigidbody>().Count(Body => Body.name == "Crate(Clone)");
    }

    public static void Near(Vector3 Expected, Vector3 Actual, float Tolerance = 0.01f)
    {
        Assert.True(Vector3.Distance(Expected, Actual) <= Tolerance, "expected " + Expected + ", got " + Actual + " off by " + Vector3.Distance(Expected, Actual));
    }

    public static void SameRotation(Quaternion Expected, Quaternion Actual)
    {
        float Dot = Expected.x * Actual.x + Expected.y * Actual.y + Expected.z * Actual.z + Expected.w * Actual.w;
        Assert.True(Math.Abs(Dot) > 0.9999f, "expected " + Expected.eulerAngles + ", got " + Actual.eulerAngles);
    }
}
