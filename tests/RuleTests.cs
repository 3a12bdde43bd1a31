/*
 * Tables of cases check the branches that the jobs in JobTests rest on. Each case sets state
 * directly on the game's singletons or on the truck, runs one command or a few frames, and
 * compares the outcome, so a failing case points to one band or edge. A kinematic body keeps the
 * velocity set for each case steady through its frame, and each flag case starts from a new InGame
 * so that earlier flags don't carry over.
 */
using System;
using System.Globalization;
using System.Linq;
using EVP;
using UnityEngine;
using Xunit;
using static Play;

/// <summary>The rules and branches that the jobs rest on.</summary>
public class RuleTests
{
    /// <summary>
    /// Invariant culture keeps the decimal point as '.' in the command text, whatever the machine's
    /// locale.
    /// </summary>
    static void Axes(Host Host, float Throttle, float Steer)
    {
        Host.Run("InputManager.SetAxis Acceleration " + Throttle.ToString(CultureInfo.InvariantCulture));
        Host.Run("InputManager.SetAxis Horizontal_TouchInput " + Steer.ToString(CultureInfo.InvariantCulture));
    }

    [Fact]
    public void StandardInput_SpeedBandsChooseThrottleBrakeOrHandbrake()
    {
        Host Host = InGame();
        VehicleController Controller = Truck.CarScript.SelfVehicleController;
        Truck.SelfRigidbody.isKinematic = true; // the speed stays where the case puts it
        // Reverse input brakes at 9.9 with full steer but applies the handbrake at 10, so with
        // steering the band changes at 10. Coasting at ±5 brakes lightly at 0.1, while coasting at
        // 0.5 sets both brakes.
        var Cases = new[]
        {
            // speed, throttle, steer -> throttle, brake, handbrake
            new[] { -5f, 1f, 0f, 0f, 1f, 0f },
            new[] { -5f, 0f, 0f, 0f, 0.1f, 0f },
            new[] { -5f, -1f, 0f, -1f, 0f, 0f },
            new[] { 0.5f, 0f, 0f, 0f, 1f, 1f },
            new[] { 0.5f, -1f, 0f, -1f, 0f, 0f },
            new[] { 5f, 0f, 0f, 0f, 0.1f, 0f },
            new[] { 5f, 1f, 0f, 1f, 0f, 0f },
            new[] { 9.9f, -1f, 1f, 0f, 1f, 0f },
            new[] { 10f, -1f, 1f, 0f, 0f, 1f },
            new[] { 12f, -1f, 0f, 0f, 1f, 0f },
        };
        foreach (float[] Case in Cases)
        {
            // The velocity lies along the truck's forward axis, so a negative speed means the
            // truck is rolling backwards.
            Truck.SelfRigidbody.velocity = Truck.Container.transform.forward * Case[0];
            Axes(Host, Case[1], Case[2]);
            Host.Frames(1);
            // Skip(3) leaves the expected throttle, brake and handbrake, in the order the
            // controller's inputs are read.
            Assert.Equal(Case.Skip(3), new[] { Controller.throttleInput, Controller.brakeInput, Controller.handbrakeInput });
        }
    }

    [Fact]
    public void Fuel_NoDrainForPremiumTVOrPurchaseAndSetMinFuelOnlyRaises()
    {
        // Each flag on its own must keep the tank full while driving.
        var FreeOfFuel = new Action[]
        {
            () => GameManager.Instance.IsPremiumBuild = true,
            () => GameManager.Instance.IsAndroidTVBuild = true,
            () => SaveDataManager.Instance.PlayerAnalytics.HasPurchasedAnything = true,
        };
        foreach (Action SetFlag in FreeOfFuel)
        {
            Host Host = InGame();
            SetFlag();
            Drive(Host, 1f, 300);
            // The distance check shows that the truck really moved, so a full tank cannot be put
            // down to standing still.
            Assert.True(VehicleManager.Instance.TotalDriveDistance > 0.01f);
            Assert.Equal(5f, FuelManager.Instance.RemainingFuel);
        }

        // Fresh, without entering the game, exercises the fuel arithmetic directly.
        Fresh();
        FuelManager Fuel = FuelManager.Instance;
        Fuel.SetMinFuel();
        Assert.Equal(5f, Fuel.RemainingFuel);
        Fuel.DrainFuel(4.5f);
        Fuel.DrainFuel(-0.25f);
        // The expected 0.25 is 5 − 4.5 − 0.25.
        Assert.Equal(0.25f, Fuel.RemainingFuel, 4);
        Fuel.SetMinFuel();
        // SetMinFuel left a full tank at 5 but raises 0.25 to 1.25.
        Assert.Equal(1.25f, Fuel.RemainingFuel);
    }

    [Fact]
    public void Unlock_AnyPurchaseUnlocksEveryTruck()
    {
        Host Host = InGame();
        SaveDataManager.Instance.PlayerAnalytics.HasPurchasedAnything = true;
        // CanUseVehicle reflects the purchase at once, while the unlock flag and its message are
        // expected only after a frame runs.
        Assert.True(VehicleManager.Instance.CanUseVehicle(1));
        Host.Frames(1);
        Assert.True(VehicleManager.Instance.Vehicles[1].IsUnlocked);
        Assert.Equal("New truck unlocked!\nHeavy Truck", Message);
    }

    [Fact]
    public void Siren_TruckWithoutStingerStaysAtNoneAndSilencesTheOthers()
    {
        Host Host = InGame();
        Host.Run("VehicleManager.NextSiren");
        AudioSource OtherStinger = Truck.CarScript.SelfVehicleAudio.StingerSiren;
        Assert.True(OtherStinger.isPlaying);

        // Truck 0's stinger is playing when the player switches to truck 1. That truck reports no
        // siren, so NextSiren stays at None, and truck 0's stinger must go silent.
        Host.Run("VehicleManager.OnVehicleChanged 1");
        Host.Run("VehicleManager.NextSiren");
        Assert.Equal(VehicleManager.SirenTypes.None, Truck.ActiveSirenType);
        Assert.False(VehicleManager.Instance.HasActiveVehicleGotSiren());
        Assert.False(VehicleManager.Instance.IsActiveVehicleSirenOn());
        Assert.False(Truck.Siren.SirenLights.activeSelf);
        Assert.False(OtherStinger.isPlaying);
    }

    [Fact]
    public void Hitch_UnbreakableForFiveStepsAfterSpawnAIHitAndTruckChange()
    {
        Host Host = InGame();
        // The hitch stays unbreakable for four frames and takes the 500000 limit on the fifth.
        Host.Frames(4);
        Assert.Equal(float.PositiveInfinity, Truck.CarScript.SelfJoint.breakForce);
        Host.Frames(1);
        Assert.Equal(500000f, Truck.CarScript.SelfJoint.breakForce);

        // An AI hit restarts the same five-frame unbreakable window.
        Host.Run("AICollision");
        Assert.Equal(float.PositiveInfinity, Truck.CarScript.SelfJoint.breakForce);
        Host.Frames(5);
        Assert.Equal(500000f, Truck.CarScript.SelfJoint.breakForce);

        Host.Run("VehicleManager.OnVehicleChanged 1");
        ConfigurableJoint Joint = Truck.CarScript.SelfJoint;
        // Truck 1's hitch uses its own anchor and mass scale, and it also reaches the 500000 limit
        // after five frames.
        Near(new Vector3(0f, 0.85f, -2.25f), Joint.anchor);
        Assert.Equal(12f, Joint.connectedMassScale);
        Host.Frames(5);
        Assert.Equal(500000f, Joint.breakForce);

        // Unlinking breaks the trailer and removes the joint entirely.
        Host.Run("VehicleManager.UnlinkTrailer");
        Assert.True(Truck.TrailerControl.IsTrailerBroken);
        Assert.Null(Truck.Container.GetComponent<ConfigurableJoint>());
    }

    [Fact]
    public void MapWrap_OnlyPastTheEdgesOfMapZero()
    {
        Host Host = InGame();
        // The x and z axes wrap independently: 2248 stays put, while 2249 moves by 4496 toward the
        // centre. A point well inside the map, such as (100, 0, 2000), is untouched.
        var Cases = new[]
        {
            // position -> position after one frame
            new[] { new Vector3(2248f, 0f, 0f), new Vector3(2248f, 0f, 0f) },
            new[] { new Vector3(2249f, 0f, -2249f), new Vector3(2249f - 4496f, 0f, -2249f + 4496f) },
            new[] { new Vector3(-2249f, 0f, 2249f), new Vector3(-2249f + 4496f, 0f, 2249f - 4496f) },
            new[] { new Vector3(100f, 0f, 2000f), new Vector3(100f, 0f, 2000f) },
        };
        foreach (Vector3[] Case in Cases)
        {
            Truck.Container.transform.position = Case[0];
            Host.Frames(1);
            Near(Case[1], Truck.Container.transform.position);
        }

        // On map 1 the same wrap does not happen, even at 3000.
        GameManager.Instance.ActiveMapID = 1;
        Truck.Container.transform.position = new Vector3(3000f, 0f, 0f);
        Host.Frames(1);
        Near(new Vector3(3000f, 0f, 0f), Truck.Container.transform.position);
    }

    [Fact]
    public void Camera_AnglesWrapAndOutOfRangeFallsBackToZero()
    {
        Host Host = InGame();
        var Messages = new[] { "1st Person Camera", "Side View Camera", "Near View Camera", "Cinematic Chase Camera", "Full View Camera" };
        // Five presses bring the angle back to 0, and the i-th press shows message i − 1.
        for (int i = 1; i <= 5; i++)
        {
            Host.Run("CameraManager.NextCameraAngle");
            Assert.Equal(i % 5, CameraManager.Instance.CameraAngle);
            Assert.Equal(Messages[i - 1], Message);
        }

        Host.Run("CameraManager.SetCameraAngle 2");
        Assert.Equal(2, CameraManager.Instance.CameraAngle);
        Assert.Equal(2, PlayerPrefs.GetInt("CameraAngle"));
        // An angle outside the five falls back to 0, and the 0 is saved to the pref.
        Host.Run("CameraManager.SetCameraAngle 7");
        Assert.Equal(0, CameraManager.Instance.CameraAngle);
        Assert.Equal(0, PlayerPrefs.GetInt("CameraAngle"));
    }

    [Fact]
    public void Camera_HalfFOVHalvesOnlyWhatIsAboveSixty()
    {
        Host Host = InGame();
        Camera Main = CameraManager.Instance.MainCamera;
        // With half FOV on, only the part above 60 is halved: 90 gives 75 and 100 gives 80.
        // Turning it off shows the full 100, and entering Ingame mode sets 60.
        Host.Run("CameraManager.SetCameraFOV 90");
        Host.Run("CameraManager.UpdateFOV true");
        Assert.Equal(75f, Main.fieldOfView);
        Host.Run("CameraManager.SetCameraFOV 100");
        Assert.Equal(80f, Main.fieldOfView);
        Host.Run("CameraManager.UpdateFOV false");
        Assert.Equal(100f, Main.fieldOfView);
        Host.Run("CameraManager.SetCameraMode Ingame");
        Assert.Equal(60f, Main.fieldOfView);
    }

    [Fact]
    public void FixedDegrees_NormalizeIntoMinus180To180()
    {
        InGame();
        // Each pair is the input and the expected result. 180 stays 180 and 540 becomes 180, while
        // −370 becomes −10, so the range is (−180, 180].
        var Cases = new[] { new[] { 350f, -10f }, new[] { -370f, -10f }, new[] { 180f, 180f }, new[] { 540f, 180f }, new[] { 720f, 0f }, new[] { -90f, -90f } };
        foreach (float[] Case in Cases)
        {
            Assert.Equal(Case[1], Truck.CarScript.GetFixedDegrees(Case[0]));
        }
    }

    [Fact]
    public void TruckSelection_IdPastTheListOnlySavesTheDistance()
    {
        Host Host = InGame();
        Drive(Host, 1f, 50);
        // An id past the list leaves truck 0 active and its saved id at 0, but the distance is
        // still written.
        Host.Run("VehicleManager.OnVehicleChanged 5");
        Assert.Equal(0, VehicleManager.Instance.ActiveVehicleId);
        Assert.True(Truck.Container.activeSelf);
        Assert.Equal(0, PlayerPrefs.GetInt("LastSelectedVehicleID"));
        Assert.Equal(VehicleManager.Instance.TotalDriveDistance, PlayerPrefs.GetFloat("DriveDistance"));
    }

    [Fact]
    public void Messages_ImportantOnesStayAndAllClearInUnscaledTime()
    {
        Host Host = InGame();
        IngameMessageManager Messages = IngameMessageManager.Instance;
        // While the important message is up, a casual one does not replace it. The fading and
        // clearing below still happen with the game paused, so they run on unscaled time.
        Messages.ShowMessage("Important", 1f, 0.5f, true);
        Messages.ShowMessage("Casual");
        Assert.Equal("Important", Message);

        Host.Run("GameManager.SetPausedState true");
        Host.Frames(60);
        Assert.Equal("Important", Message);
        Assert.True(Messages.MessageLabel.alpha < 1f);
        Host.Frames(30);
        Assert.Equal("", Message);
        // Once the important message has cleared, a casual one shows again.
        Messages.ShowMessage("Casual");
        Assert.Equal("Casual", Message);
    }

    [Fact]
    public void Cargo_ItemsStartWithTheTrailersVelocities()
    {
        Host Host = InGame();
        Rigidbody Trailer = Truck.TrailerControl.SelfRigidbody;
        // Each respawned crate must copy both the trailer's linear and angular velocity.
        Trailer.velocity = new Vector3(1f, 0f, 4f);
        Trailer.angularVelocity = new Vector3(0f, 0.5f, 0f);
        Host.Run("VehicleManager.RespawnTrailerItems");
        foreach (Rigidbody Item in UnityEngine.Object.FindObjectsOfType<Rigidbody>().Where(Body => Body.name == "Crate(Clone)"))
        {
            Near(Trailer.velocity, Item.velocity);
            Near(Trailer.angularVelocity, Item.angularVelocity);
        }
        Assert.Equal(2, Crates());
    }

    [Fact]
    public void PremiumAndPrices_PremiumBuildHidesOnEnableAndOnePriceKeepsTheLabel()
    {
        // Host.Load runs no frame, so item 1 is removed before the price label is first filled,
        // and with one item the label keeps "Buy".
        Host Host = Host.Load();
        IAB_Manager.Instance.ItemList.RemoveAt(1);
        Host.Frames(1);
        Assert.Equal("Buy", UnityEngine.Object.FindObjectsOfType<IAB_PriceHandler>()[0].SelfUILabel.text);

        GameObject Button = UnityEngine.Object.FindObjectsOfType<HideIfPremium>()[0].gameObject;
        // With the premium flag set, switching the button off and on again is expected to hide it
        // as it is enabled.
        GameManager.Instance.IsPremiumBuild = true;
        Button.SetActive(false);
        Button.SetActive(true);
        Assert.False(Button.activeSelf);
    }
}
