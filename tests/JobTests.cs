/*
 * Each test loads the scene through Play, sends named commands to the Host with Run, and advances
 * it with Frames. It then reads the game's singletons and the active truck to check what the
 * player would see. Drive sets the Acceleration axis and then runs frames, so a throttle value
 * stays in effect through later Frames calls until another Drive changes it. Fresh(false) reloads
 * the scene without deleting PlayerPrefs, which lets a test check what survives a restart. The
 * tests share engine state, so they depend on Play's setting that keeps them from running in
 * parallel.
 */
using System;
using System.IO;
using System.Linq;
using System.Reflection;
using EVP;
using UnityEngine;
using Xunit;
using static Play;

/// <summary>One test for each job of shared/JOBS.md, driven as the example drives it.</summary>
public class JobTests
{
    [Fact]
    public void Drive_TouchAxesDriveSteerAndBrakeTheTruck()
    {
        // InGame deletes the saves, loads the scene, runs one frame and enters the game, so the
        // truck starts at rest with default prefs.
        Host Host = InGame();
        VehicleController Controller = Truck.CarScript.SelfVehicleController;
        // The steer axis stays set for the whole 100-frame drive, so the yaw check expects the
        // truck to have turned by more than one degree.
        Host.Run("InputManager.SetAxis Horizontal_TouchInput 0.5");
        Drive(Host, 1f, 100);
        Assert.Equal(1f, Controller.throttleInput);
        Assert.True(Controller.speed > 3f);
        Assert.True(Truck.Container.transform.eulerAngles.y > 1f);

        Host.Run("InputManager.SetAxis Horizontal_TouchInput 0");
        // After one frame, reverse input on a truck that is moving forward is expected to read as
        // full brake with zero throttle, not as negative throttle.
        Drive(Host, -1f, 1);
        Assert.Equal(0f, Controller.throttleInput);
        Assert.Equal(1f, Controller.brakeInput);

        // After 800 frames of coasting the truck should be at rest, and at a standstill both the
        // brake and the handbrake read 1.
        Drive(Host, 0f, 800);
        Assert.Equal(0f, Controller.speed, 3);
        Assert.Equal(1f, Controller.brakeInput);
        Assert.Equal(1f, Controller.handbrakeInput);
    }

    [Fact]
    public void StuckHint_ShowsAfterFiveSecondsAndStopsFlashingOnceMoving()
    {
        Host Host = InGame();
        Truck.SelfRigidbody.isKinematic = true; // wedged: the throttle is on, the truck does not move
        // The hint and both button flashes are expected to appear within these 260 frames, while
        // the throttle is held and the truck cannot move.
        Drive(Host, 1f, 260);
        Assert.StartsWith("Stuck?", Message);
        Assert.True(GameManager.Instance.IngameUnlinkTrailerButtonFlash.activeSelf);
        Assert.True(GameManager.Instance.IngameRespawnButtonFlash.activeSelf);

        // Once the body is no longer kinematic, the throttle that is still held moves the truck,
        // and within 300 frames both flashes must be off.
        Truck.SelfRigidbody.isKinematic = false;
        Host.Frames(300);
        Assert.False(GameManager.Instance.IngameUnlinkTrailerButtonFlash.activeSelf);
        Assert.False(GameManager.Instance.IngameRespawnButtonFlash.activeSelf);
    }

    [Fact]
    public void Speedometer_ShowsSpeedAndDistanceAndSavesTheDistance()
    {
        Host Host = InGame();
        Drive(Host, 1f, 500);
        VehicleManager Vehicles = VehicleManager.Instance;
        // The label is expected to show the speed rounded to a whole number plus " mph". The
        // distance is shown with two decimals and, after this drive, stays under one mile.
        Assert.Equal(Mathf.RoundToInt(Vehicles.GetSpeed()) + " mph", Vehicles.IngameSpeedometerLabel.text);
        Assert.Matches(@"^0\.\d\d miles$", Vehicles.IngameTotalDriveDistanceLabel.text);
        Assert.True(Vehicles.TotalDriveDistance > 0.05f);

        // AppPause is expected to write the distance to the DriveDistance pref at once. The next
        // 50 frames keep driving, so Saved is read only after Quit has stored the newer value.
        Host.Run("AppPause");
        Assert.Equal(Vehicles.TotalDriveDistance, PlayerPrefs.GetFloat("DriveDistance"));
        Host.Frames(50);
        Host.Quit();
        float Saved = Vehicles.TotalDriveDistance;
        Assert.Equal(Saved, PlayerPrefs.GetFloat("DriveDistance"));

        // The reload keeps the prefs, so the new VehicleManager must start from the saved
        // distance.
        Fresh(false);
        Assert.Equal(Saved, VehicleManager.Instance.TotalDriveDistance);
    }

    [Fact]
    public void TruckUnlock_AnnouncedDuringPlayAndSilentAtStart()
    {
        Host Host = InGame();
        VehicleManager Vehicles = VehicleManager.Instance;
        Assert.False(Vehicles.Vehicles[1].IsUnlocked);
        Assert.False(Vehicles.CanUseVehicle(1));
        // From a fresh save, truck 1 is 0.05 miles away, a distance the 500-frame drive below is
        // expected to cover.
        Assert.Equal(0.05f, Vehicles.MilesNeededVehicle(1), 4);

        Drive(Host, 1f, 500);
        Assert.True(Vehicles.Vehicles[1].IsUnlocked);
        Assert.True(Vehicles.CanUseVehicle(1));
        Assert.Equal("New truck unlocked!\nHeavy Truck", Message);
        Assert.True(GameManager.Instance.IngameBikeSelectFlash.activeSelf);

        // After the pause saves the unlock and the scene reloads, the truck stays unlocked, but no
        // message or flash appears, because only an unlock that happens during play is announced.
        Host.Run("AppPause");
        Host = Fresh(false);
        Host.Run("GameManager.EnterGame");
        // One frame lets any per-frame unlock check run before Message is read.
        Host.Frames(1);
        Assert.True(VehicleManager.Instance.Vehicles[1].IsUnlocked);
        Assert.Equal("", Message);
        Assert.False(GameManager.Instance.IngameBikeSelectFlash.activeSelf);
    }

    [Fact]
    public void TruckSelection_PutsTheChosenTruckInPlaceAndRemembersIt()
    {
        Host Host = InGame();
        Drive(Host, 1f, 100);
        VehicleManager Vehicles = VehicleManager.Instance;
        // Truck 0's position is recorded before the switch, and the new truck must appear within
        // 0.01 of it.
        Vector3 Where = Vehicles.Vehicles[0].Container.transform.position;

        // The argument is the vehicle id. The switch is expected to hide the old container, show
        // the new one, and save both the id and the distance.
        Host.Run("VehicleManager.OnVehicleChanged 1");
        Assert.Equal(1, Vehicles.ActiveVehicleId);
        Assert.False(Vehicles.Vehicles[0].Container.activeSelf);
        Assert.True(Vehicles.Vehicles[1].Container.activeSelf);
        Near(Where, Vehicles.Vehicles[1].Container.transform.position);
        Assert.Equal(1, PlayerPrefs.GetInt("LastSelectedVehicleID"));
        Assert.Equal(Vehicles.TotalDriveDistance, PlayerPrefs.GetFloat("DriveDistance"));

        // The reload keeps the prefs, so the active id comes back from LastSelectedVehicleID.
        Fresh(false);
        Assert.Equal(1, VehicleManager.Instance.ActiveVehicleId);
    }

    [Fact]
    public void Fuel_BurnsWithDistanceAndAnEmptyTankOpensOutOfFuel()
    {
        Host Host = InGame();
        Drive(Host, 1f, 300);
        FuelManager Fuel = FuelManager.Instance;
        Assert.True(Fuel.RemainingFuel < 5f);
        // The bar width is 200 times the share left of a 5-unit tank, rounded, minus 5. For
        // example, 4 units left gives round(160) − 5 = 155.
        Assert.Equal(Mathf.RoundToInt(200 * Fuel.RemainingFuel / 5f) - 5, Fuel.FuelbarForeground.width);

        // The throttle from Drive is still held, so the 0.001 units left should burn off within 50
        // frames. The empty tank then pauses the game, opens OutOfFuel over the Ingame screen,
        // zeroes acceleration, counts one refuel and refills the tank to 5.
        Fuel.DrainFuel(Fuel.RemainingFuel - 0.001f);
        Host.Frames(50);
        Assert.True(GameManager.Instance.IsPaused);
        Assert.Equal(0f, Time.timeScale);
        Assert.Equal(ScreenManager.ScreenType.OutOfFuel, ScreenManager.Instance.CurrentScreen);
        Assert.True(ScreenManager.Instance.Screens[(int)ScreenManager.ScreenType.Ingame].activeSelf);
        Assert.Equal(0f, InputManager.Instance.GetAcceleration());
        Assert.Equal(1, GameManager.Instance.AnalyticsTotalRefuels);
        Assert.Equal(5f, Fuel.RemainingFuel);
    }

    [Fact]
    public void Siren_CyclesAndPlaysOnlyTheChosenSound()
    {
        Host Host = InGame();
        VehicleAudio Audio = Truck.CarScript.SelfVehicleAudio;
        UILabel Label = IngameLabelManager.Instance.Labels[0];
        // Each NextSiren is expected to step through this order. Sounds is paired by index, with
        // null standing for None.
        var Cycle = new[] { VehicleManager.SirenTypes.Stinger, VehicleManager.SirenTypes.Wail, VehicleManager.SirenTypes.Yelp, VehicleManager.SirenTypes.None };
        var Sounds = new[] { Audio.StingerSiren, Audio.WailSiren, Audio.YelpSiren, null };
        for (int i = 0; i < Cycle.Length; i++)
        {
            Host.Run("VehicleManager.NextSiren");
            Assert.Equal(Cycle[i], Truck.ActiveSirenType);
            // The playing sources must equal the chosen one alone; for None both sides are empty.
            // The lights are on only for the first three steps.
            Assert.Equal(new[] { Sounds[i] }.Where(s => s != null), Sounds.Where(s => s != null && s.isPlaying));
            Assert.Equal(i < 3, Truck.Siren.SirenLights.activeSelf);
            Assert.Equal("", Label.text);
        }
    }

    [Fact]
    public void Loader_RaisesAndLowersOverTimeWithTheHydraulicSound()
    {
        Host Host = InGame();
        TrailerController Trailer = Truck.TrailerControl;
        // One toggle starts raising the loader, which the button's sprite reflects.
        Host.Run("VehicleManager.ToggleSpecialAction");
        Assert.Equal("RaiseLoader", VehicleManager.Instance.SpecialActionButton.spriteName);

        Host.Frames(100); // truck 0 moves the loader at 0.25 a second
        // After 100 frames the loader is still moving, so the hydraulic sound plays at pitch 1.1
        // and the part has reached −39 degrees about x.
        Assert.True(Trailer.HydraulicSound.isPlaying);
        Assert.Equal(1.1f, Trailer.HydraulicSound.pitch);
        SameRotation(Quaternion.Euler(-39f, 180f, 180f), Trailer.SpecialParts[0].localRotation);

        // By 150 frames later the motion has ended, the sound has stopped, and the part rests at
        // 12 degrees.
        Host.Frames(150);
        Assert.False(Trailer.HydraulicSound.isPlaying);
        SameRotation(Quaternion.Euler(12f, 180f, 180f), Trailer.SpecialParts[0].localRotation);

        // A second toggle starts lowering, which plays the sound at pitch 0.9.
        Host.Run("VehicleManager.ToggleSpecialAction");
        Host.Frames(10);
        Assert.Equal("LowerLoader", VehicleManager.Instance.SpecialActionButton.spriteName);
        Assert.Equal(0.9f, Trailer.HydraulicSound.pitch);
    }

    [Fact]
    public void Hitch_BuiltOnSpawnBreaksAndIsRepaired()
    {
        Host Host = InGame();
        // The hitch is a ConfigurableJoint on the truck container, joined to the trailer's
        // rigidbody.
        ConfigurableJoint Joint = Truck.Container.GetComponent<ConfigurableJoint>();
        TrailerController Trailer = Truck.TrailerControl;
        Assert.Same(Trailer.SelfRigidbody, Joint.connectedBody);
        Near(new Vector3(0f, 1.1f, -1.9f), Joint.anchor);
        // The two x limits, the y limit and the mass scale are compared as one array, so a single
        // assert covers all four.
        Assert.Equal(new[] { -80f, 80f, 15f, 10f }, new[] { Joint.lowAngularXLimit.limit, Joint.highAngularXLimit.limit, Joint.angularYLimit.limit, Joint.connectedMassScale });
        // Right after spawning the hitch cannot break. After five frames its break force drops to
        // 500000.
        Assert.Equal(float.PositiveInfinity, Joint.breakForce);
        Host.Frames(5);
        Assert.Equal(500000f, Joint.breakForce);

        // A 600000 break, above that limit, is expected to detach the trailer. The trailer moves
        // to the AIVehicles layer with mass 100, and the truck's drive force becomes 10000 / 1.15
        // ≈ 8695.7. The repair button and its hint replace the unlink button.
        Host.Run("JointBreak 600000");
        Assert.True(Trailer.IsTrailerBroken);
        Assert.Equal(LayerMask.NameToLayer("AIVehicles"), Trailer.gameObject.layer);
        Assert.Equal(100f, Trailer.SelfRigidbody.mass);
        Assert.True(Trailer.TrailerSnapSound.isPlaying);
        Assert.Equal(10000f / 1.15f, Trailer.ConnectedVehicleController.maxDriveForce, 1);
        Assert.True(VehicleManager.Instance.RepairTrailerButton.activeSelf);
        Assert.False(VehicleManager.Instance.UnlinkTrailerButton.activeSelf);
        Assert.StartsWith("Tap the repair button", Message);
        Assert.True(GameManager.Instance.IngameRepairTrailerButtonFlash.activeSelf);

        Transform Container = Truck.Container.transform;
        // The truck is moved away first, so the repair has to place the trailer relative to the
        // truck's new position.
        Container.position = new Vector3(5f, 0f, 30f);
        Host.Run("VehicleManager.ResetTrailer true");
        Assert.False(Trailer.IsTrailerBroken);
        Assert.Equal(LayerMask.NameToLayer("Bike"), Trailer.gameObject.layer);
        Assert.Equal(2000f, Trailer.SelfRigidbody.mass);
        Assert.Equal(10000f, Trailer.ConnectedVehicleController.maxDriveForce);
        Assert.True(Trailer.TrailerRepairSound.isPlaying);
        Assert.True(VehicleManager.Instance.UnlinkTrailerButton.activeSelf);
        // The trailer must sit 1.1 up and 1.9 back along the truck's own axes, the same offsets as
        // the joint anchor (0, 1.1, −1.9).
        Near(Container.position + Container.up * 1.1f - Container.forward * 1.9f, Trailer.transform.position);
        Assert.NotNull(Truck.Container.GetComponent<ConfigurableJoint>());
    }

    [Fact]
    public void Cargo_OneGroupSpawnsAndIsClearedAndRefilled()
    {
        Host Host = InGame();
        TrailerController Trailer = Truck.TrailerControl;
        Assert.Equal(2, Crates());
        var Spawned = UnityEngine.Object.FindObjectsOfType<Rigidbody>().Where(Body => Body.name == "Crate(Clone)").Select(Body => Body.position);
        // Assert.Contains with a predicate passes if at least one group's first spawner has a
        // crate within 0.01 of it.
        Assert.Contains(Trailer.ItemSpawnerGroups.Select(Group => Group.ItemSpawners[0].transform.position), Place => Spawned.Any(Item => Vector3.Distance(Item, Place) < 0.01f));

        // Crates are counted by their clone name, so each command's effect shows in the count:
        // remove gives 0, respawn gives 2, and cleanup gives 0 again.
        Host.Run("VehicleManager.RemoveTrailerItems");
        Assert.Equal(0, Crates());
        Host.Run("VehicleManager.RespawnTrailerItems");
        Assert.Equal(2, Crates());
        Host.Run("GameManager.CleanupLevel");
        Assert.Equal(0, Crates());

        // After one spawner is dropped from group 0, auto-completion must bring the list back to
        // two distinct entries.
        Trailer.ItemSpawnerGroups[0].ItemSpawners.RemoveAt(1);
        Host.Run("TrailerController.AutoCompleteItemSpawners");
        Assert.Equal(2, Trailer.ItemSpawnerGroups[0].ItemSpawners.Count);
        Assert.Equal(2, Trailer.ItemSpawnerGroups[0].ItemSpawners.Distinct().Count());
    }

    [Fact]
    public void Spawn_EnterGameRespawnRepairAndTheTrucksOwnRecovery()
    {
        Host Host = InGame();
        // The spawn point is read after EnterGame, and the truck must have been placed on it.
        Vector3 Spawn = GameManager.Instance.SpawnPoint.position;
        Near(Spawn, Truck.Container.transform.position);
        Assert.False(Truck.TrailerControl.IsTrailerBroken);
        Assert.Equal(2, Crates());
        // Fifty frames give the camera time to follow to within 40 units of the truck.
        Host.Frames(50);
        Assert.True(Vector3.Distance(CameraManager.Instance.MainCamera.transform.position, Truck.Container.transform.position) < 40f);

        Drive(Host, 1f, 200);
        // A zero-frame Drive only releases the throttle, without advancing the game.
        Drive(Host, 0f, 0);
        // Flipping through VehicleManager is expected to return the truck to the spawn point at
        // rest, with its two crates refilled.
        Host.Run("VehicleManager.FlipVehicle");
        Near(Spawn, Truck.Container.transform.position);
        Near(Vector3.zero, Truck.SelfRigidbody.velocity);
        Assert.Equal(2, Crates());

        VehicleDamage Damage = Truck.Container.GetComponent<VehicleDamage>();
        Host.Run("AICollision");
        Assert.Equal(1, Damage.DamageCount);
        Host.Run("VehicleManager.RepairVehicle");
        Assert.Equal(0, Damage.DamageCount);

        // Euler(20, 90, 30) is read back as roll 30 and pitch 20. The truck's own flip keeps the
        // yaw of 90 and zeroes the other two angles.
        Truck.Container.transform.rotation = Quaternion.Euler(20f, 90f, 30f);
        Assert.Equal(30f, Truck.CarScript.GetRollDegrees(), 2);
        Assert.Equal(20f, Truck.CarScript.GetPitchDegrees(), 2);
        Host.Run("VehicleHandler.FlipVehicle");
        SameRotation(Quaternion.Euler(0f, 90f, 0f), Truck.Container.transform.rotation);

        // The truck's own reset places it at the world origin, not at the spawn point, and clears
        // the damage taken just before.
        Truck.Container.transform.position = new Vector3(40f, 3f, 7f);
        Host.Run("AICollision");
        Host.Run("VehicleHandler.ResetVehicle");
        Near(Vector3.zero, Truck.Container.transform.position);
        Assert.Equal(0, Damage.DamageCount);
    }

    [Fact]
    public void MapWrap_PastTheEdgeShiftsTruckTrailerAndCamera()
    {
        Host Host = InGame();
        Host.Frames(10);
        Transform Trailer = Truck.TrailerContainer.transform, Camera = CameraManager.Instance.MainCamera.transform;
        Vector3 TrailerWas = Trailer.position;
        // The truck is placed just past the map edge. One frame later it, its trailer and the
        // camera are all expected to have shifted back by 4496 on x.
        Truck.Container.transform.position = new Vector3(2250f, 0f, 0f);
        Host.Frames(1);
        Near(new Vector3(2250f - 4496f, 0f, 0f), Truck.Container.transform.position);
        Near(TrailerWas - new Vector3(4496f, 0f, 0f), Trailer.position);
        Assert.True(Camera.position.x < -2000f);
    }

    [Fact]
    public void Camera_ModesAnglesAndTheirSavedChoice()
    {
        // Fresh, without entering the game, shows the menu camera with sound 0 playing. EnterGame
        // switches the camera to Ingame and stops that sound.
        Host Host = Fresh();
        SoundManager Sounds = SoundManager.Instance;
        Assert.Equal(CameraManager.CameraMode.Menu, CameraManager.Instance.CurrentCameraMode);
        Assert.True(Sounds.Sounds[0].isPlaying);
        Host.Run("GameManager.EnterGame");
        Assert.Equal(CameraManager.CameraMode.Ingame, CameraManager.Instance.CurrentCameraMode);
        Assert.False(Sounds.Sounds[0].isPlaying);

        // With the FOV set to 90, the first-person angle shows 75, which is 60 + (90 − 60) / 2.
        // The angle is also saved to the CameraAngle pref.
        Host.Run("CameraManager.SetCameraFOV 90");
        Host.Run("CameraManager.NextCameraAngle");
        Assert.Equal(1, CameraManager.Instance.CameraAngle);
        Assert.Equal("1st Person Camera", Message);
        Assert.Equal(75f, CameraManager.Instance.MainCamera.fieldOfView);
        Assert.Equal(1, PlayerPrefs.GetInt("CameraAngle"));
        Host.Frames(5);
        Near(Truck.Camera1stPersonTransform.position, CameraManager.Instance.MainCamera.transform.position);

        // The reload keeps the prefs, so entering the game restores angle 1.
        Host = Fresh(false);
        Host.Run("GameManager.EnterGame");
        Assert.Equal(1, CameraManager.Instance.CameraAngle);
    }

    [Fact]
    public void Camera_ViewSkyboxWaterSkidAndAnalytics()
    {
        Host Host = InGame();
        CameraManager Cameras = CameraManager.Instance;
        Host.Run("CameraManager.SetCameraFarViewDistance 5000");
        // The scale is passed as x,y,z separated by commas.
        Host.Run("CameraManager.SetSkyboxScale 2,3,4");
        Assert.Equal(5000f, Cameras.MainCamera.farClipPlane);
        Near(new Vector3(2f, 3f, 4f), Cameras.SkyboxTransform.localScale);

        // Entering water shows the overlay and, after one frame, centres the skybox on the camera.
        // Leaving water hides the overlay again.
        Host.Run("WaterEnter");
        Host.Frames(1);
        Assert.True(Cameras.UnderwaterUIOverlay.activeSelf);
        Near(Cameras.MainCamera.transform.position, Cameras.SkyboxTransform.position);
        Host.Run("WaterExit");
        Host.Frames(1);
        Assert.False(Cameras.UnderwaterUIOverlay.activeSelf);

        // The private flag is read by reflection. It stays false under straight throttle and turns
        // true after two frames of full steer with reverse input.
        FieldInfo Override = typeof(CameraManager).GetField("UseVelocityOverride", BindingFlags.Instance | BindingFlags.NonPublic);
        Drive(Host, 1f, 300);
        Assert.False((bool)Override.GetValue(Cameras));
        Host.Run("InputManager.SetAxis Horizontal_TouchInput 1");
        Drive(Host, -1f, 2);
        Assert.True((bool)Override.GetValue(Cameras));

        // Console output is captured to count log lines. The finally block restores the original
        // writer even if Drive throws, so later tests still print normally.
        TextWriter Console = System.Console.Out;
        var Log = new StringWriter();
        System.Console.SetOut(Log);
        try
        {
            Drive(Host, 0f, 3010);
        }
        finally
        {
            System.Console.SetOut(Console);
        }
        // Exactly one Camera Stats line is expected within these 3010 frames.
        Assert.Single(Log.ToString().Split('\n'), Line => Line.Contains("Camera Stats"));
    }

    [Fact]
    public void PauseAndResume_PutsBackTheLastVelocities()
    {
        Host Host = InGame();
        Drive(Host, 1f, 100);
        Rigidbody Body = Truck.SelfRigidbody, TrailerBody = Truck.TrailerControl.SelfRigidbody;
        // The trailer's velocity is set, and one frame runs so that the velocities are cached at a
        // physics step before the pause.
        TrailerBody.velocity = new Vector3(0f, 0f, 3f);
        Host.Frames(1);
        Vector3 Velocity = Body.velocity, Position = Body.position;

        Host.Run("GameManager.SetPausedState true");
        Assert.Equal(0f, Time.timeScale);
        Host.Frames(50);
        Near(Position, Body.position);
        // Zeroing both bodies while paused shows that resuming puts back the cached velocities
        // rather than keeping the current ones.
        Body.velocity = Vector3.zero;
        TrailerBody.velocity = Vector3.zero;

        Host.Run("GameManager.SetPausedState false");
        Assert.Equal(1f, Time.timeScale);
        Near(Velocity, Body.velocity, 0.05f); // cached at the last physics step, before or after the truck's own
        Near(new Vector3(0f, 0f, 3f), TrailerBody.velocity);
    }

    [Fact]
    public void Premium_HideIfPremiumHidesAfterAPurchase()
    {
        Host Host = Fresh();
        // Only the first HideIfPremium found is checked. After a purchase, the refresh command
        // must hide it.
        GameObject Button = UnityEngine.Object.FindObjectsOfType<HideIfPremium>()[0].gameObject;
        Assert.True(Button.activeSelf);
        SaveDataManager.Instance.PlayerAnalytics.HasPurchasedAnything = true;
        Host.Run("HideIfPremium.RefresAll");
        Assert.False(Button.activeSelf);
    }

    [Fact]
    public void Prices_TheStoreFillsTheLabelWithItemOneThenItemZeroInBoldYellow()
    {
        Fresh();
        IAB_PriceHandler Handler = UnityEngine.Object.FindObjectsOfType<IAB_PriceHandler>()[0];
        // The label must show item 1's price struck through, then item 0's price in bold yellow
        // markup.
        Assert.Equal("[s]$4.99[/s] [b][FFFF00]$2.99", Handler.SelfUILabel.text);
    }

    [Fact]
    public void KeepUpright_HoldsItsWorldRotation()
    {
        Host Host = InGame();
        // The one KeepUpright parented to the truck container is chosen. After the truck is
        // tilted, its world rotation must still come out as Euler(0, 180, 90).
        KeepUpright Antenna = UnityEngine.Object.FindObjectsOfType<KeepUpright>().Single(Keep => Keep.transform.parent == Truck.Container.transform);
        Truck.Container.transform.rotation = Quaternion.Euler(10f, 90f, 25f);
        Host.Frames(1);
        SameRotation(Quaternion.Euler(0f, 180f, 90f), Antenna.transform.rotation);
    }
}
