using UnityEngine;

public class GameManager : MonoBehaviour
{
    public static GameManager Instance;

    // Build flags, set per build and false in this one.
    public bool IsPremiumBuild = false;
    public bool IsAndroidTVBuild = false;

    /// <summary>
    /// Map 0 is the wrapping map.
    /// </summary>
    public int ActiveMapID = 0;
    public Transform SpawnPoint;

    public GameObject IngameUnlinkTrailerButtonFlash;
    public GameObject IngameRespawnButtonFlash;
    public GameObject IngameRepairTrailerButtonFlash;
    public GameObject IngameBikeSelectFlash;

    public int AnalyticsTotalRefuels { get; set; }
    public bool HasBeenStuck { get; set; }
    public bool HasTrailerBeenBroke { get; set; }
    public bool IsPaused { get; private set; }

    private void Awake()
    {
        // Keeps the first instance. A later GameManager leaves Instance pointing at the first one
        // but stays in the scene.
        Instance = Instance == null ? this : Instance;
    }

    private void Start()
    {
        VehicleManager.Instance.LoadSavedVehicleSelection();
    }

    public void SetPausedState(bool Paused)
    {
        IsPaused = Paused;
        // A time scale of 0 stops physics steps and scaled time. Velocities are put back only when
        // unpausing.
        Time.timeScale = Paused ? 0f : 1f;

        if (!Paused)
        {
            VehicleManager.Instance.RestoreLastPlayerVelocities();
            VehicleManager.Instance.RestoreLastPlayerTrailerVelocities();
        }
    }

    public void EnterGame()
    {
        ScreenManager.Instance.SetScreen(ScreenManager.ScreenType.Ingame);

        VehicleManager.Instance.SpawnVehicle(null, SpawnPoint.position, SpawnPoint.rotation);
        VehicleManager.Instance.RespawnTrailerItems();

        CameraManager.Instance.SetCameraMode(CameraManager.CameraMode.Ingame);
        CameraManager.Instance.SetCameraAngle(CameraManager.Instance.CameraAngle);
        // Called last, after the truck is spawned and the camera mode and angle are set.
        CameraManager.Instance.SetInitialCamera(VehicleManager.Instance.GetActiveVehicle().Container.transform);
    }

    public void CleanupLevel()
    {
        VehicleManager.Instance.RemoveTrailerItems();
        VehicleManager.Instance.HideAllVehicles();
    }

    /// <summary>
    /// Moves the active truck, its trailer and the camera by the same offset, so the wrap is not seen.
    /// </summary>
    public void SeamlessTeleport(Vector3 Offset)
    {
        VehicleData Vehicle = VehicleManager.Instance.GetActiveVehicle();
        Vehicle.Container.transform.position += Offset;
        // The trailer is a separate root object, not a child of the truck, so it has to be moved
        // on its own.
        Vehicle.TrailerContainer.transform.position += Offset;
        CameraManager.Instance.SeamlessTeleport(Offset);
    }

    public void SetIngameUnlinkTrailerButtonFlashState(bool Active)
    {
        // Throws if the flash object is unassigned, and the other three setters share this rule.
        IngameUnlinkTrailerButtonFlash.SetActive(Active);
    }

    public void SetIngameRespawnButtonFlashState(bool Active)
    {
        IngameRespawnButtonFlash.SetActive(Active);
    }

    public void SetIngameRepairTrailerButtonFlashState(bool Active)
    {
        IngameRepairTrailerButtonFlash.SetActive(Active);
    }

    public void SetIngameBikeSelectFlashState(bool Active)
    {
        IngameBikeSelectFlash.SetActive(Active);
    }
}
