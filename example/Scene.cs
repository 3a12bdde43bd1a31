using System.Collections.Generic;
using System.Linq;
using EVP;
using UnityEngine;

/// <summary>
/// The game's scene as Unity would load it: every object and serialized field the jobs reach.
/// Objects are built inactive so that their fields are set before Awake; the managers are then
/// activated first, then the rest.
/// </summary>
public class Scene
{
    /// <summary>
    /// Exposed so that code holding the Scene can reach these colliders. Their objects' tags must
    /// match the CompareTag checks, such as "Water" in WaterDetectionHandler.
    /// </summary>
    public Collider AICar;
    public Collider Water;

    readonly List<GameObject> Managers = new List<GameObject>();
    readonly List<GameObject> Rest = new List<GameObject>();

    static GameObject Make(string Name, Transform Parent, bool Active = true)
    {
        var Object = new GameObject(Name);
        Object.transform.SetParent(Parent);
        // Set after the parent, so an object made inactive stays off when its root is switched on.
        // An active child of an inactive root waits for that root before it wakes.
        Object.SetActive(Active);
        return Object;
    }

    GameObject Root(string Name, List<GameObject> Batch)
    {
        // Roots start inactive, so components added now do not wake until every field below them
        // is set.
        GameObject Object = Make(Name, null, false);
        Batch.Add(Object);
        return Object;
    }

    static UILabel Label(string Name, Transform Parent, string Text = "")
    {
        UILabel Label = Make(Name, Parent).AddComponent<UILabel>();
        Label.text = Text;
        return Label;
    }

    // Each sound on its own object, named for what it is.
    static AudioSource Sound(string Name, Transform Parent)
    {
        return Make(Name, Parent).AddComponent<AudioSource>();
    }

    public static Scene Build()
    {
        var Scene = new Scene();
        Scene.BuildManagers();
        Scene.BuildWorld();
        // Managers go first, so every manager's Awake, where each shown manager sets its Instance,
        // has run before any world object wakes.
        foreach (GameObject Object in Scene.Managers) Object.SetActive(true);
        foreach (GameObject Object in Scene.Rest) Object.SetActive(true);
        return Scene;
    }

    void BuildManagers()
    {
        GameObject Game = Root("GameManager", Managers);
        GameManager GameManager = Game.AddComponent<GameManager>();
        // At the world origin, where the GameManager root sits. EnterGame spawns the truck here.
        GameManager.SpawnPoint = Make("SpawnPoint", Game.transform).transform;
        // The four flashes start off, and GameManager's SetIngame...FlashState methods switch
        // them.
        GameManager.IngameUnlinkTrailerButtonFlash = Make("UnlinkTrailerButtonFlash", Game.transform, false);
        GameManager.IngameRespawnButtonFlash = Make("RespawnButtonFlash", Game.transform, false);
        GameManager.IngameRepairTrailerButtonFlash = Make("RepairTrailerButtonFlash", Game.transform, false);
        GameManager.IngameBikeSelectFlash = Make("TruckSelectButtonFlash", Game.transform, false);

        Root("InputManager", Managers).AddComponent<InputManager>();
        Root("SaveDataManager", Managers).AddComponent<SaveDataManager>();

        GameObject Sounds = Root("SoundManager", Managers);
        // One AudioSource per SoundList name, made in enum order, so Sounds[(int)Sound] in
        // SoundManager finds the matching source. A new enum entry gets its source here with no
        // other change.
        Sounds.AddComponent<SoundManager>().Sounds = System.Enum.GetNames(typeof(SoundManager.SoundList)).Select(Name => Sound(Name, Sounds.transform)).ToArray();

        GameObject Fuel = Root("FuelManager", Managers);
        UIWidget FuelBar = Make("FuelBar", Fuel.transform).AddComponent<UIWidget>();
        FuelBar.width = 200;
        UIWidget Foreground = Make("FuelBarForeground", FuelBar.transform).AddComponent<UIWidget>();
        Foreground.rightAnchor.target = FuelBar.transform;
        Fuel.AddComponent<FuelManager>().FuelbarForeground = Foreground;

        GameObject Messages = Root("IngameMessageManager", Managers);
        Messages.AddComponent<IngameMessageManager>().MessageLabel = Label("MessageLabel", Messages.transform);

        GameObject Labels = Root("IngameLabelManager", Managers);
        Labels.AddComponent<IngameLabelManager>().Labels = new[] { Label("SirenLabel", Labels.transform, "Siren") };

        Root("GoogleAnalytics", Managers).AddComponent<GoogleAnalytics>();
        IAB_Manager Store = Root("IAB_Manager", Managers).AddComponent<IAB_Manager>();
        Store.ItemList.Add(new IAB_Manager.StoreItem { FormattedPrices = "$2.99" });
        Store.ItemList.Add(new IAB_Manager.StoreItem { FormattedPrices = "$4.99" });
        Root("TrafficLaneManager", Managers).AddComponent<TrafficLaneManager>();

        // The screens sit under the UI root; the menu holds the premium-only button and the price label.
        GameObject UI = Root("ScreenManager", Managers);
        GameObject Menu = Make("MenuScreen", UI.transform);
        Make("RemoveFuelButton", Menu.transform).AddComponent<HideIfPremium>();
        IAB_PriceHandler Price = Make("PriceLabel", Menu.transform).AddComponent<IAB_PriceHandler>();
        Price.SelfUILabel = Label("PriceText", Price.transform, "Buy");
        Price.PrependString = "[s]";
        UI.AddComponent<ScreenManager>().Screens = new[] { Menu, Make("IngameScreen", UI.transform), Make("OutOfFuelScreen", UI.transform) };
    }

    void BuildWorld()
    {
        GameObject Cameras = Root("CameraManager", Rest);
        CameraManager CameraManager = Cameras.AddComponent<CameraManager>();
        GameObject Main = Make("MainCamera", Cameras.transform);
        CameraManager.MainCamera = Main.AddComponent<Camera>();
        // Water triggers are tracked on the main camera, so IsInWater tells whether the view
        // itself is inside a Water-tagged trigger.
        Main.AddComponent<WaterDetectionHandler>();
        CameraManager.SkyboxCamera = Make("SkyboxCamera", Cameras.transform).AddComponent<Camera>();
        CameraManager.SkyboxTransform = CameraManager.SkyboxCamera.transform;
        CameraManager.UICamera = Make("UICamera", Cameras.transform).AddComponent<Camera>();
        CameraManager.UnderwaterUIOverlay = Make("UnderwaterOverlay", Cameras.transform, false);

        GameObject Vehicles = Root("VehicleManager", Rest);
        VehicleManager VehicleManager = Vehicles.AddComponent<VehicleManager>();
        VehicleManager.IngameSpeedometerLabel = Label("SpeedLabel", Vehicles.transform);
        VehicleManager.IngameTotalDriveDistanceLabel = Label("DistanceLabel", Vehicles.transform);
        VehicleManager.SpecialActionButton = Make("SpecialActionButton", Vehicles.transform).AddComponent<UISprite>();
        VehicleManager.SpecialActionButton.spriteName = "LowerLoader";
        VehicleManager.RepairTrailerButton = Make("RepairTrailerButton", Vehicles.transform, false);
        VehicleManager.UnlinkTrailerButton = Make("UnlinkTrailerButton", Vehicles.transform);

        GameObject Crate = Root("Crate", Rest);
        // The crate is the item prefab for every spawner. As a Rest root it is also active in the
        // scene itself. A spawned copy gets its Rigidbody but not its children.
        Crate.AddComponent<Rigidbody>().mass = 20f;
        VehicleManager.Vehicles.Add(Truck(0, "Light Truck", 0f, true, Crate));
        VehicleManager.Vehicles.Add(Truck(1, "Heavy Truck", 0.05f, false, Crate));

        GameObject Car = Root("AICar", Rest);
        Car.tag = "AI";
        AICar = Car.AddComponent<Collider>();
        GameObject Lake = Root("Water", Rest);
        Lake.tag = "Water";
        Water = Lake.AddComponent<Collider>();
    }

    VehicleData Truck(int Id, string Name, float Miles, bool HasSirens, GameObject Item)
    {
        // The trailer is a root of its own, not a child of the truck, so moving the truck leaves
        // it behind. That is why SeamlessTeleport moves both.
        GameObject Container = Root(Name, Rest);
        GameObject Trailer = Root(Name + " Trailer", Rest);

        Rigidbody Body = Container.AddComponent<Rigidbody>();
        Body.mass = 5000f;
        VehicleController Controller = Container.AddComponent<VehicleController>();
        Container.AddComponent<VehicleHandler>().LinkedTrailer = Trailer;
        Container.AddComponent<VehicleDamage>();
        VehicleAudio Audio = Container.AddComponent<VehicleAudio>();
        // Trucks without sirens keep these three fields null.
        if (HasSirens)
        {
            Audio.StingerSiren = Sound("StingerSiren", Container.transform);
            Audio.WailSiren = Sound("WailSiren", Container.transform);
            Audio.YelpSiren = Sound("YelpSiren", Container.transform);
        }
        Container.AddComponent<VehicleTireEffects>();
        Container.AddComponent<WaterCollisionHandler>();
        Container.AddComponent<VehicleStandardInput>().target = Controller;
        SirenHandler Siren = Container.AddComponent<SirenHandler>();
        // The lights start off, and SirenHandler.SetSirenState switches them.
        Siren.SirenLights = Make("SirenLights", Container.transform, false);
        Make("Antenna", Container.transform).AddComponent<KeepUpright>();
        Transform FirstPerson = Make("Camera1stPerson", Container.transform).transform;
        // Local offsets with +z forward: the first-person view is 2.2 up and 1 ahead, and the
        // third-person view (below) is 3 up and 6 behind.
        FirstPerson.localPosition = new Vector3(0f, 2.2f, 1f);
        Transform ThirdPerson = Make("Camera3rdPerson", Container.transform).transform;
        ThirdPerson.localPosition = new Vector3(0f, 3f, -6f);

        Trailer.AddComponent<Rigidbody>().mass = 2000f;
        TrailerController TrailerControl = Trailer.AddComponent<TrailerController>();
        TrailerControl.ConnectedVehicleController = Controller;
        TrailerControl.wheels = new[]
        {
            new Wheel { wheelCollider = Make("WheelLeft", Trailer.transform).AddComponent<WheelCollider>() },
            new Wheel { wheelCollider = Make("WheelRight", Trailer.transform).AddComponent<WheelCollider>() }
        };
        TrailerControl.HydraulicSound = Sound("HydraulicSound", Trailer.transform);
        TrailerControl.TrailerSnapSound = Sound("TrailerSnapSound", Trailer.transform);
        TrailerControl.TrailerRepairSound = Sound("TrailerRepairSound", Trailer.transform);
        TrailerControl.SpecialParts.Add(Make("Loader", Trailer.transform).transform);
        // Two groups of two spawners, four in all. Spawner i of group g sits at x = i - 0.5, y =
        // 1.5, z = g - 1, so at x -0.5 or 0.5 and z -1 or 0 on the trailer.
        for (int Group = 0; Group < 2; Group++)
        {
            Transform Spawners = Make("ItemGroup" + Group, Trailer.transform).transform;
            var Groups = new ItemSpawnerGroups();
            for (int i = 0; i < 2; i++)
            {
                RandomItemSpawner Spawner = Make("ItemSpawner" + i, Spawners).AddComponent<RandomItemSpawner>();
                Spawner.transform.localPosition = new Vector3(i - 0.5f, 1.5f, Group - 1f);
                // Every spawner holds only the one crate, so RandomItemSpawner's random pick
                // always gives it.
                Spawner.ItemPrefabs.Add(Item);
                Groups.ItemSpawners.Add(Spawner);
            }
            TrailerControl.ItemSpawnerGroups.Add(Groups);
        }

        // CarScript is the VehicleHandler added above, which also holds the trailer link.
        return new VehicleData
        {
            BikeName = Name,
            Container = Container,
            TrailerContainer = Trailer,
            TrailerControl = TrailerControl,
            CarScript = Container.GetComponent<VehicleHandler>(),
            Siren = Siren,
            SelfRigidbody = Body,
            Camera3rdPersonTransform = ThirdPerson,
            Camera1stPersonTransform = FirstPerson,
            MilageNeededToUse = Miles
        };
    }
}
