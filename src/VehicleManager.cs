/*
 * Declares enums and interfaces under several namespaces, then the VehicleManager component that
 * runs the player's vehicles in a Unity scene. VehicleManager keeps a static Instance and a
 * Vehicles list indexed by ActiveVehicleId; nearly every method goes through GetActiveVehicle, so
 * that id must stay a valid index. Each frame, Update turns speed into miles, adds them to a
 * persisted total, refreshes the HUD labels, drains fuel for some players and unlocks vehicles
 * whose mileage is reached, while FixedUpdate records the body's velocities for a later restore.
 * Spawning or switching a vehicle moves it into place, resets its trailer and rebuilds the
 * ConfigurableJoint that ties trailer to cab using per-id offsets. A siren change stops the three
 * siren sources on every vehicle before starting the chosen one.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public enum ApplyChanges
{
	Terrain,
	TerrainArea,
	AllTerrainAreas,
}
public enum OSNotificationPermission
{
	
	/// <summary>
	/// Values are given explicitly, so reordering the members keeps their stored numbers.
	/// </summary>
	NotDetermined = 0,
	
	Authorized = 1,
	
	Denied = 2
}
namespace AmplifyColor
{
	public enum Quality
	{
		Mobile,
		Standard
	}

	public enum Tonemapping
	{
		Disabled,
		Photographic,
		FilmicHable,
		FilmicACES
	}
}

namespace AnimationOrTween
{
	public enum Direction
	{
		/// <summary>
		/// Reverse is -1, so Toggle and Forward take 0 and 1 by counting on from it.
		/// </summary>
		Reverse = -1,
		Toggle,
		Forward,
	}

	public enum DisableCondition
	{
		/// <summary>
		/// DoNotDisable becomes 0 and DisableAfterForward becomes 1 after the explicit -1.
		/// </summary>
		DisableAfterReverse = -1,
		DoNotDisable,
		DisableAfterForward
	}

	public enum EnableCondition
	{
		DoNothing,
		EnableThenPlay,
		IgnoreDisabledState,
	}
}


namespace GoogleMobileAds.Api
{
	public enum Gender
	{
		
		Unknown,

		
		Male,

		
		Female
	}

	
	/// <summary>
	/// A purchase reported to the ads layer; the resolution is passed back through RecordResolution
	/// using PurchaseResolutionType.
	/// </summary>
	public interface ICustomInAppPurchase
	{
				
		string ProductId { get; }

				
		void RecordResolution(PurchaseResolutionType resolution);
	}

	public enum NativeAdType
	{
				
		CustomTemplate
	};

	public enum PurchaseResolutionType
	{
		
		Failure = 0,
		Success = 1,
		Cancelled = 2,
		InvalidProduct = 3,
	}
}


namespace GoogleMobileAds.Common
{
	using GoogleMobileAds.Api;

	/// <summary>
	/// Loads ads through LoadAd and reports the outcome through the two events, failure or a loaded
	/// custom template.
	/// </summary>
	public interface IAdLoaderClient
	{
				
		event EventHandler<AdFailedToLoadEventArgs> OnAdFailedToLoad;

				
		event EventHandler<CustomNativeEventArgs>
			OnCustomNativeTemplateAdLoaded;

				
		void LoadAd(AdRequest request);
	}

	/// <summary>
	/// Assets of a loaded custom template ad are looked up by string key, and the names valid as
	/// keys come from GetAvailableAssetNames.
	/// </summary>
	public interface ICustomNativeTemplateClient
	{

		
		string GetTemplateId();

		
		byte[] GetImageByteArray(string key);

		
		List<string> GetAvailableAssetNames();

		
		string GetText(string key);

		
		void PerformClick(string assetName);

		
		void RecordImpression();
	}

	/// <summary>
	/// The ad unit is created first, then loaded; IsLoaded tells whether ShowInterstitial has
	/// something to show.
	/// </summary>
	public interface IInterstitialClient
	{
				
		event EventHandler<EventArgs> OnAdLoaded;

				
		event EventHandler<AdFailedToLoadEventArgs> OnAdFailedToLoad;

				
		event EventHandler<EventArgs> OnAdOpening;

				
		event EventHandler<EventArgs> OnAdClosed;


				
		event EventHandler<EventArgs> OnAdLeavingApplication;

				
		void CreateInterstitialAd(string adUnitId);

				
		void LoadAd(AdRequest request);

				
		bool IsLoaded();

				
		void ShowInterstitial();

				
		void DestroyInterstitial();
	}

	public interface IMobileAdsClient
	{
				
		void Initialize(string appId);
	}

	
	/// <summary>
	/// Two creation overloads place the view either by an AdPosition or by x and y coordinates.
	/// </summary>
	public interface INativeExpressAdClient
	{
				
		event EventHandler<EventArgs> OnAdLoaded;

				
		event EventHandler<AdFailedToLoadEventArgs> OnAdFailedToLoad;

				
		event EventHandler<EventArgs> OnAdOpening;

				
		event EventHandler<EventArgs> OnAdClosed;

				
		event EventHandler<EventArgs> OnAdLeavingApplication;

				
		void CreateNativeExpressAdView(string adUnitId, AdSize adSize,
									   AdPosition position);

				
		void CreateNativeExpressAdView(string adUnitId, AdSize adSize,
									   int x, int y);

				
		void LoadAd(AdRequest request);

				
		void ShowNativeExpressAdView();

				
		void HideNativeExpressAdView();

				
		void DestroyNativeExpressAdView();
	}
}


namespace UnityStandardAssets.ImageEffects
{
	public enum BloomScreenBlendMode
	{
		Screen = 0,
		Add = 1,
	}

	public enum HDRBloomMode
	{
		Auto,
		On,
		Off,
	}

	public enum LensflareStyle34
	{
		Ghosting = 0,
		Anamorphic = 1,
		Combined = 2,
	}

	public enum TweakMode34
	{
		Basic = 0,
		Complex = 1,
	}
}

namespace MIConvexHull
{
	/// <summary>
	/// TCell must derive from TriangulationCell of itself and have a parameterless constructor,
	/// which lets the triangulation create cells of the caller's own type.
	/// </summary>
	public interface ITriangulation<TVertex, TCell>
		where TVertex : IVertex
		where TCell : TriangulationCell<TVertex, TCell>, new()
	{
		IEnumerable<TCell> Cells { get; }
	}

	public interface IVertex
	{
		/// <summary>
		/// The array length sets the number of dimensions; the interface does not fix it.
		/// </summary>
		double[] Position { get; }
	}
}

namespace TerrainComposer2
{
	public enum BlurMode
	{
		Normal,
		Outward,
		Inward
	}


	public enum CellNoiseMode
	{
		Fast,
		Normal,
	}

    public enum CollisionDirection
    {
        Up,
        Down
    }

    public enum CollisionMode
    {
        Height,
        Mask,
    }

	public enum ColorSelectMode
	{
		Color,
		ColorRange
	}


	public enum ConvexityMode
	{
		Convex,
		Concave,
	}

	public enum DropPosition
	{
		None,
		Top,
		Bottom,
		Left,
		Right,
		Center
	}

	public	enum HorTextAlign
	{
		Left,
		Right,
		Center
	}

	public	enum ImageWrapMode
	{
		Mirror,
		Repeat,
		Clamp,
	}

	/// <summary>
	/// Blur, Expand and Shrink count up from 0 to 2, while Distortion is 3 and EdgeDetect is 4, so
	/// declaration order does not follow numeric order.
	/// </summary>
	public enum InputCurrent
	{
		Blur,
		Expand,
		Shrink,
		EdgeDetect = 4,
		Distortion = 3
	}
	public enum InputFile
	{
		Image,
		RawImage,
	}

    public enum InputKind
    {
        Terrain,
        Noise,
        Shape,
        File,
        Current,
		Portal,
    }

	public enum InputNoise
	{
		Perlin,
		Billow,
		Ridged,
		Cell,
		IQ ,
		Swiss,
		Jordan,
        Random
	}

	public enum InputPortal
	{
		Result,
		PortalList
	}

	public enum InputShape
	{
		Circle,
		Gradient,
		Rectangle,
		Constant
	}


	/// <summary>
	/// Values run from Height at 0 to Collision at 5.
	/// </summary>
	public enum InputTerrain
	{
        Height,
        Angle,
        Normal,
        Convexity,
        Splatmap,
        Collision,
    }


	public enum InputTerrainHeight
	{
		/// <summary>
		/// Its only member is 5, the same number InputTerrain.Collision holds, so a cast between
		/// the two enums keeps that value.
		/// </summary>
		Collision = 5
	}


	/// <summary>
	/// Min follows Max and so is 8; no members hold 0, 1 or 3 to 6.
	/// </summary>
	public enum MethodItem
	{
		Overlay = 2,
		Max = 7,
		Min
	}

	public enum MixModeEnum
	{
		Group,
		Single
	}

	public enum NodeGroupType
	{
		Select,
		Mask
	}



	public enum NoiseMode
	{
		TextureLookup,
		Normal,
		Simplex,
		Value,
	}


	/// <summary>
	/// Counting starts at 1, so Simplex is 2 and Value is 3, and no member is 0.
	/// </summary>
	public enum NoiseMode2
	{
        Normal = 1,
		Simplex,
        Value
    }

	public enum PositionMode
	{
		Transform,
		Offset,
		Locked
	}

	public enum PresetMode
	{
		Default,
		StampMode
	}

	public enum StretchMode
	{
		None,
		Left,
		Right,
		Screen,
	}


	public enum VerTextAlign
	{
		Top,
		Center,
		Bottom
	}

	public enum WrapMode
	{
		continuous,
		Clamp
	}
}
/// <summary>
/// Singleton MonoBehaviour that owns the vehicle list, the drive-distance total, the siren state
/// and the cab-to-trailer joint of the active vehicle.
/// </summary>
public class VehicleManager : MonoBehaviour
{
	public enum SirenTypes
	{
		None,
		Stinger,
		Wail,
		Yelp
	}
    /// <summary>
    /// Set in Awake to the first instance that wakes; later instances leave it unchanged and are
    /// not destroyed.
    /// </summary>
    public static VehicleManager Instance;
    public List<VehicleData> Vehicles = new List<VehicleData>();
   
    public UILabel IngameSpeedometerLabel;
    public UILabel IngameTotalDriveDistanceLabel;

    public UISprite SpecialActionButton;

    public GameObject RepairTrailerButton;
    public GameObject UnlinkTrailerButton;

    /// <summary>
    /// Starts at -1 so the first rounded speed, even 0, differs from it and the label is written
    /// once.
    /// </summary>
    private int LastSpeed = -1;
    private string LastDriveDistance = null; // Store as string so we can skip the common ToString call without losing it
    /// <summary>
    /// Written every FixedUpdate from the active body and read back by RestoreLastPlayerVelocities.
    /// </summary>
    private Vector3 LastVelocity;
    private Vector3 LastAngularVelocity;
    /// <summary>
    /// Index into Vehicles; it defaults to 0 and GetActiveVehicle uses it without a bounds check.
    /// </summary>
    public int ActiveVehicleId { get; set; }

    /// <summary>
    /// Persisted in PlayerPrefs under DriveDistance, while the session total is only kept in
    /// memory.
    /// </summary>
    public float TotalDriveDistance { get; set; }
    public float TotalDriveDistanceSession { get; set; }

    /// <summary>
    /// The saved distance is loaded before the unlock loop because CanUseVehicle compares against
    /// it; vehicles unlocked here get no message, unlike those unlocked in Update.
    /// </summary>
    private void Awake()
    {
        Instance = Instance == null ? this : Instance;

        TotalDriveDistance = PlayerPrefs.GetFloat("DriveDistance", 0);

        for (int i = 0; i < Vehicles.Count; i++)
        {
            if (!Vehicles[i].IsUnlocked && CanUseVehicle(i))
            {
                Vehicles[i].IsUnlocked = true;
            }
        }
    }

    private void OnApplicationQuit()
    {
        SaveDriveDistance();
    }

    /// <summary>
    /// Saves whether the app is pausing or resuming, since isPaused is not checked.
    /// </summary>
    private void OnApplicationPause(bool isPaused)
    {
        SaveDriveDistance();
    }
 

    public void SaveDriveDistance()
    {
        PlayerPrefs.SetFloat("DriveDistance", TotalDriveDistance);
        PlayerPrefs.Save();
    }

    public void SetSpecialActionButtonSprite(string SpriteName)
    {
        SpecialActionButton.spriteName = SpriteName;
    }
    /// <summary>
    /// The repair and unlink buttons are mutually exclusive: showing one always hides the other.
    /// </summary>
    public void SetTrailerRepairButton(bool Active)
    {
        RepairTrailerButton.SetActive(Active);
        UnlinkTrailerButton.SetActive(!Active);
    }

    /// <summary>
    /// LastSpeed changes only when the label exists, so Update keeps calling this while it is null;
    /// Abs shows reversing at -12 as 12 mph.
    /// </summary>
    public void UpdateSpeedLabel(int Speed)
    {
        if (IngameSpeedometerLabel == null)
        {
            return;
        }

        LastSpeed = Speed;
        IngameSpeedometerLabel.text = Mathf.Abs(Speed) + " mph"; 
    }

    /// <summary>
    /// Like the speed label, LastDriveDistance is stored only when the label exists, and the caller
    /// passes text already formatted.
    /// </summary>
    public void UpdateDriveDistanceLabel(string Distance)
    {
        if (IngameTotalDriveDistanceLabel == null)
        {
            return;
        }
        LastDriveDistance = Distance;
        IngameTotalDriveDistanceLabel.text = Distance + " miles";
    }
   
    /// <summary>
    /// Restores the velocities captured at the last physics step, which belong to whichever vehicle
    /// was active at that step.
    /// </summary>
    public void RestoreLastPlayerVelocities()
    {
        Rigidbody Body = GetActiveVehicle().SelfRigidbody;
        Body.velocity = LastVelocity;
        Body.angularVelocity = LastAngularVelocity;
    }

    public void RestoreLastPlayerTrailerVelocities()
    {
        TrailerController TrailerCtrl = GetActiveVehicle().TrailerControl;
        if (TrailerCtrl != null)
        {
            TrailerCtrl.RestoreLastVelocities();
        }
    }

    /// <summary>
    /// Captures velocities every physics step so they can be put back after the body is reset or
    /// made kinematic.
    /// </summary>
    private void FixedUpdate()
    {
        Rigidbody PlayerBody = GetActiveVehicle().SelfRigidbody;
        if (PlayerBody != null)
        {
            LastVelocity = PlayerBody.velocity;
            LastAngularVelocity = PlayerBody.angularVelocity;
        }
    }
    /// <summary>
    /// Skips everything outside gameplay, so no distance, fuel drain or unlocks happen in menus.
    /// </summary>
    private void Update()
    {
        if (!ScreenManager.Instance.IsIngame())
        {
            return;
        }
        VehicleData Vehicle = GetActiveVehicle();
        float DriveDistance = 0;
        float Speed = VehicleManager.Instance.GetSpeed();

        // Distance is accumulated only for a vehicle with a CarScript; for example 60 mph over a
        // 0.5 s frame gives 60 / 3600 * 0.5 = 0.00833 miles, and Abs makes reversing count too.
        if (Vehicle.CarScript != null)
        {
            // mph / 3600 * seconds = miles
            DriveDistance = Mathf.Abs((Speed / 60f / 60f) * Time.deltaTime);

            // While the tires skid the camera is pointed along the vehicle's third-person forward
            // axis instead of its own velocity.
            if (Vehicle.CarScript.SelfVehicleTireEffects.IsTiresSkidding())
            {
                CameraManager.Instance.EnableOverrideVelocity(Vehicle.Camera3rdPersonTransform.forward);
            }
            else
            {
                CameraManager.Instance.DisableOverrideVelocity();
            }
            // The label is redrawn only when the whole-number speed changes, so 41.2 then 41.4 mph
            // both round to 41 and cause one write.
            if (Mathf.RoundToInt(Speed) != LastSpeed)
            {
                UpdateSpeedLabel(Mathf.RoundToInt(Speed));
            }

        }

        // Formats with two decimals in the current culture, so 3.14159 shows as 3.14; the label
        // shows the total before this frame's miles are added below.
        if (TotalDriveDistance.ToString("F2") != LastDriveDistance)
        {
     
            UpdateDriveDistanceLabel(TotalDriveDistance.ToString("F2"));
        }

        TotalDriveDistance += DriveDistance;
        TotalDriveDistanceSession += DriveDistance;

        // Fuel drains only in builds that are neither Android TV nor premium, and only for players
        // with no purchase.
        if (!GameManager.Instance.IsAndroidTVBuild && !GameManager.Instance.IsPremiumBuild && !SaveDataManager.Instance.PlayerAnalytics.HasPurchasedAnything)
        {
            FuelManager.Instance.DrainFuel(DriveDistance);
        }

        // Checked every frame; setting IsUnlocked stops the message from repeating for the same
        // vehicle.
        for (int i = 0; i < Vehicles.Count; i++)
        {
            // If not unlocked, check
            if (!Vehicles[i].IsUnlocked && CanUseVehicle(i))
            {
                Vehicles[i].IsUnlocked = true;
                IngameMessageManager.Instance.ShowMessage("New truck unlocked!\n" + Vehicles[i].BikeName, 5.0f, 1.0f, true);
                GameManager.Instance.SetIngameBikeSelectFlashState(true);
            }
        }
    }

    /// <summary>
    /// Any purchase unlocks every vehicle regardless of mileage; with no SaveDataManager yet, as
    /// can happen during Awake, it counts as no purchase.
    /// </summary>
    public bool CanUseVehicle(int VehicleId)
    {
        bool PurchasedAnything = false;
        if (SaveDataManager.Instance != null)
        {
            PurchasedAnything = SaveDataManager.Instance.PlayerAnalytics.HasPurchasedAnything;
        }

        return (TotalDriveDistance >= Vehicles[VehicleId].MilageNeededToUse || PurchasedAnything);
    }

    /// <summary>
    /// Turns negative once the target is passed, e.g. 50 needed with 62.5 driven gives -12.5.
    /// </summary>
    public float MilesNeededVehicle(int VehicleId)
    {
        return Vehicles[VehicleId].MilageNeededToUse - TotalDriveDistance;
    }

    /// <summary>
    /// ChangePos is false, so the saved vehicle becomes active and the old one is hidden, but
    /// nothing is spawned or moved here.
    /// </summary>
    public void LoadSavedVehicleSelection()
    {
        int LastVehicleId = SaveDataManager.Instance.PlayerAnalytics.LastSelectedVehicleID;
        OnVehicleChanged(LastVehicleId, false);
    }

    /// <summary>
    /// Every entry must have both a Container and a TrailerContainer, as both are used without a
    /// null check.
    /// </summary>
    public void HideAllVehicles()
    {
        for (int i = 0; i < Vehicles.Count; i++)
        {
            Vehicles[i].Container.SetActive(false);
            Vehicles[i].TrailerContainer.SetActive(false);
        }
    }

    /// <summary>
    /// Hides all vehicles first, so only the spawned one and its trailer end up active.
    /// </summary>
    public void SpawnVehicle(VehicleData Vehicle, Vector3 Position, Quaternion Rotation)
    {
        HideAllVehicles();
        // If no Vehicle was given, spawn active Vehicle
        if (Vehicle == null)
        {
            Vehicle = GetActiveVehicle();
        }

        TrafficLaneManager.Instance.SetActiveVehicle(Vehicle.Container.transform);
        Vehicle.SelfRigidbody.velocity = Vector3.zero;
        Vehicle.SelfRigidbody.angularVelocity = Vector3.zero;
        // Both bodies are kinematic with zeroed velocities while moved, so physics does not act on
        // them mid-teleport.
        Vehicle.SelfRigidbody.isKinematic = true;

        Vehicle.TrailerContainer.SetActive(true);
        TrailerController TrailerCtrl = Vehicle.TrailerControl;
        TrailerCtrl.SelfRigidbody.velocity = Vector3.zero;
        TrailerCtrl.SelfRigidbody.angularVelocity = Vector3.zero;
        TrailerCtrl.SelfRigidbody.isKinematic = true;

        Vehicle.Container.transform.position = Position;
        Vehicle.Container.transform.rotation = Rotation;
        
        Vehicle.Container.SetActive(true);
        // ResetTrailer gets no vehicle argument, so it resets the active vehicle's trailer rather
        // than necessarily the Vehicle passed in.
        Instance.ResetTrailer();
        Vehicle.SelfRigidbody.isKinematic = false;
        TrailerCtrl.SelfRigidbody.isKinematic = false;

        // Velocities are zeroed again after physics is re-enabled so cab and trailer start at
        // rest.
        Vehicle.SelfRigidbody.velocity = Vector3.zero;
        Vehicle.SelfRigidbody.angularVelocity = Vector3.zero;
        TrailerCtrl.SelfRigidbody.velocity = Vector3.zero;
        TrailerCtrl.SelfRigidbody.angularVelocity = Vector3.zero;

        TrafficLaneManager.Instance.SetActiveVehicle(Vehicle.Container.transform);
        

        CameraManager.Instance.SetFollowTarget(Vehicle.SelfRigidbody);
    }

    /// <summary>
    /// Saves the distance first; only ids below Vehicles.Count are accepted, and the selection is
    /// saved only for them.
    /// </summary>
    public void OnVehicleChanged(int NewVehicleId, bool ChangePos = true)
    {
        SaveDriveDistance();

        int lastID = ActiveVehicleId;

        if (Vehicles.Count > NewVehicleId)
        {
            ActiveVehicleId = NewVehicleId;

            // When the new id equals the old one, the vehicle is hidden and then respawned at its
            // own pose if ChangePos is true.
            if (lastID >= 0)
            {
                // ActiveVehicleId already holds the new id here. The old vehicle is hidden and its
                // pose is used as the spawn point for the new one.
                VehicleData NewVehicle = GetActiveVehicle();

                // Hide old
                VehicleData OldVehicle = Vehicles[lastID];
                OldVehicle.Container.SetActive(false);
                OldVehicle.TrailerContainer.SetActive(false);

                // Place new Vehicle at old position
                if (ChangePos)
                {
                    // With ChangePos false the old vehicle stays hidden and the new one is not
                    // activated by this method.
                    SpawnVehicle(NewVehicle, OldVehicle.Container.transform.position, OldVehicle.Container.transform.rotation);
                }
            }

            // Save selected Vehicle for next play
            SaveDataManager.Instance.PlayerAnalytics.LastSelectedVehicleID = NewVehicleId;
            SaveDataManager.Instance.SaveSingle(SaveDataManager.SaveDataTypes.SavedData_Analytics);
        }
        else
        {
            Debug.LogWarning("Selected player vehicle does not exist in the PlayerVehicles list!");
        }
    }

    /// <summary>
    /// Throws when ActiveVehicleId is not a valid index, including when the list is empty.
    /// </summary>
    public VehicleData GetActiveVehicle()
    {
        return Vehicles[ActiveVehicleId];
    }

	/// <summary>
	/// Cycles Stinger, Wail, Yelp, None and back to Stinger.
	/// </summary>
	public void NextSiren()
	{
		switch( GetActiveVehicle().ActiveSirenType )
		{
			case SirenTypes.Stinger:
				ChangeSirenType( SirenTypes.Wail );
				break;
			case SirenTypes.Wail:
				ChangeSirenType( SirenTypes.Yelp );
				break;
			case SirenTypes.Yelp:
				ChangeSirenType( SirenTypes.None );
				break;
			case SirenTypes.None:
				ChangeSirenType( SirenTypes.Stinger );
				break;
		}
	}

    
    public void ToggleSpecialAction()
    {
        GetActiveVehicle().TrailerControl.ToggleSpecialAction();
    }

    public bool IsActiveVehicleSirenOn()
    {
        if (!HasActiveVehicleGotSiren())
        {
            return false;
        }
        return GetActiveVehicle().ActiveSirenType != SirenTypes.None;
    }

    /// <summary>
    /// Presence is judged only by the stinger source; the wail and yelp sources are not checked,
    /// and CarScript must not be null.
    /// </summary>
    public bool HasActiveVehicleGotSiren()
    {
        VehicleData Vehicle = GetActiveVehicle();
        if (Vehicle.CarScript.SelfVehicleAudio.StingerSiren == null)
        {
            return false;
        }
        return true;
    }

	/// <summary>
	/// A vehicle without a stinger source is forced to None, and SoundToUse keeps its Stinger
	/// default only for that None case, where it is never used.
	/// </summary>
	public void ChangeSirenType( SirenTypes Type )
	{
		VehicleData Vehicle = GetActiveVehicle();
        if (Vehicle.CarScript.SelfVehicleAudio.StingerSiren == null)
        {
            Type = SirenTypes.None;
        }
		Vehicle.ActiveSirenType = Type;
		SoundManager.SoundList SoundToUse = SoundManager.SoundList.SirenStinger;
		switch ( Type )
		{
			case SirenTypes.Stinger: SoundToUse = SoundManager.SoundList.SirenStinger;
				break;
			case SirenTypes.Wail:    SoundToUse = SoundManager.SoundList.SirenWail;
				break;
			case SirenTypes.Yelp:    SoundToUse = SoundManager.SoundList.SirenYelp;
				break;
			case SirenTypes.None: 
				break;
		}

		// The siren label is cleared to an empty string on every change.
		if (IngameLabelManager.Instance != null)
		{
            IngameLabelManager.Instance.UpdateLabel(IngameLabelManager.LabelType.Siren, string.Empty);
		}

		// Stops all three sources on every vehicle, so at most one siren plays after this method.
		for ( int i = 0; i < Vehicles.Count; i++ )
		{
			// If has vehicle handler
			if ( Vehicles[i].CarScript != null )
			{
				VehicleHandler VehicleHandler = Vehicles[i].CarScript;
				// If has siren
				if ( VehicleHandler.SelfVehicleAudio != null )
				{
					if ( VehicleHandler.SelfVehicleAudio.StingerSiren != null )
					{
						VehicleHandler.SelfVehicleAudio.StingerSiren.Stop();
					}
                    if (VehicleHandler.SelfVehicleAudio.WailSiren != null)
                    {
                        VehicleHandler.SelfVehicleAudio.WailSiren.Stop();
                    }
                    if (VehicleHandler.SelfVehicleAudio.YelpSiren != null)
                    {
                        VehicleHandler.SelfVehicleAudio.YelpSiren.Stop();
                    }
                }
			}
		}
        // Set Siren new siren state
        // Start applicable siren sound
		if ( Type != SirenTypes.None )
		{
			// If the chosen clip's source is null, ActiveSirenType keeps the new type but nothing
			// plays and the light state is left unchanged.
			switch ( SoundToUse )
			{
				case SoundManager.SoundList.SirenStinger:
					if ( Vehicle.CarScript.SelfVehicleAudio.StingerSiren != null )
					{
						Vehicle.CarScript.SelfVehicleAudio.StingerSiren.Play();
                        Vehicle.Siren.SetSirenState(true);
					}
					break;
                case SoundManager.SoundList.SirenWail:
                    if (Vehicle.CarScript.SelfVehicleAudio.WailSiren != null)
                    {
                        Vehicle.CarScript.SelfVehicleAudio.WailSiren.Play();
                        Vehicle.Siren.SetSirenState(true);
                    }
                    break;
                case SoundManager.SoundList.SirenYelp:
                    if (Vehicle.CarScript.SelfVehicleAudio.YelpSiren != null)
                    {
                        Vehicle.CarScript.SelfVehicleAudio.YelpSiren.Play();
                        Vehicle.Siren.SetSirenState(true);
                    }
                    break;
                default:
                    break;
            }
		}
        else
        {
            Vehicle.Siren.SetSirenState(false);
        }
	}


    /// <summary>
    /// Returns 0 for a vehicle without a CarScript; otherwise 10 m/s times 2.23694 gives about
    /// 22.37 mph.
    /// </summary>
    public float GetSpeed()
    {
        VehicleData Vehicle = GetActiveVehicle();
        float Speed = 0;
        if (Vehicle.CarScript != null)
        {
            // m/s to mph
            Speed = Vehicle.CarScript.GetSpeed() * 2.23694f;
        }

        return Speed;
    }

    /// <summary>
    /// Clears items, drops the joint and shows the unlink button before repositioning, then
    /// rebuilds the joint last because it auto-configures its connected anchor from where the
    /// trailer now sits.
    /// </summary>
    public void ResetTrailer(bool PlayerCalled = false, VehicleData Vehicle = null)
    {
        if (Vehicle == null)
        {
            Vehicle = GetActiveVehicle();
        }

        if (Vehicle.TrailerContainer != null)
        {
            RemoveTrailerItems(Vehicle);
            DestroyJoint(Vehicle);

            SetTrailerRepairButton(false);

            TrailerController TrailerCtrl = Vehicle.TrailerControl;
            TrailerCtrl.ResetTrailer(PlayerCalled);

            // Offsets follow ActiveVehicleId rather than the Vehicle argument and match the
            // anchors in RebuildJoint, e.g. id 2 puts the trailer 0.6 up and 3.5 back; ids above 3
            // leave position unchanged.
            switch (Instance.ActiveVehicleId)
            {
                case 0:
                    Vehicle.TrailerContainer.transform.localPosition = Vehicle.Container.transform.localPosition + ((Vehicle.Container.transform.up * 1.1f) + (Vehicle.Container.transform.forward * -1.9f));
                    break;
                case 1:
                    Vehicle.TrailerContainer.transform.localPosition = Vehicle.Container.transform.localPosition + ((Vehicle.Container.transform.up * 0.85f) + (Vehicle.Container.transform.forward * -2.25f));
                    break;
                case 2:
                    Vehicle.TrailerContainer.transform.localPosition = Vehicle.Container.transform.localPosition + ((Vehicle.Container.transform.up * 0.6f) + (Vehicle.Container.transform.forward * -3.5f));
                    break;
                case 3:
                    Vehicle.TrailerContainer.transform.localPosition = Vehicle.Container.transform.localPosition + ((Vehicle.Container.transform.up * 0.85f) + (Vehicle.Container.transform.forward * -0.8f));
                    break;
            }
            // Rotation is copied for every id, including those with no position case.
            Vehicle.TrailerContainer.transform.localEulerAngles = Vehicle.Container.transform.localEulerAngles;

            RebuildJoint(Vehicle);
        }
    }

    /// <summary>
    /// Does nothing for a vehicle whose TrailerContainer is null.
    /// </summary>
    public void RemoveTrailerItems(VehicleData Vehicle = null)
    {
        if (Vehicle == null)
        {
            Vehicle = GetActiveVehicle();
        }

        if (Vehicle.TrailerContainer != null)
        {
            TrailerController TrailerCtrl = Vehicle.TrailerControl;
            TrailerCtrl.CleanupTrailerItems();
        }
    }

    /// <summary>
    /// Counterpart to RemoveTrailerItems, guarded the same way by the trailer container.
    /// </summary>
    public void RespawnTrailerItems(VehicleData Vehicle = null)
    {
        if (Vehicle == null)
        {
            Vehicle = GetActiveVehicle();
        }

        if (Vehicle.TrailerContainer != null)
        {
            TrailerController TrailerCtrl = Vehicle.TrailerControl;
            TrailerCtrl.SpawnTrailerItems();
        }
    }

    /// <summary>
    /// Removes the ConfigurableJoint found on the container, not SelfJoint itself, and clears
    /// SelfJoint even if none is found; Unity's Destroy takes effect at the end of the frame, so
    /// within ResetTrailer the old component still exists when the new one is added.
    /// </summary>
    public void DestroyJoint(VehicleData Vehicle = null)
    {
        if (Vehicle == null)
        {
            Vehicle = GetActiveVehicle();
        }
        if (Vehicle.CarScript.SelfJoint != null)
        {
            ConfigurableJoint Joint = Vehicle.Container.GetComponent<ConfigurableJoint>();
            if (Joint != null)
            {
                Destroy(Joint);
            }
            Vehicle.CarScript.SelfJoint = null;
        }
    }

    /// <summary>
    /// Adds a joint only when SelfJoint is null, or always when forced, in which case an existing
    /// joint is not removed first.
    /// </summary>
    public void RebuildJoint(VehicleData Vehicle = null, bool ForceAddJoint = false)
    {
        if (Vehicle == null)
        {
            Vehicle = GetActiveVehicle();
        }

        if (Vehicle.CarScript.SelfJoint == null || ForceAddJoint)
        {
            ConfigurableJoint Joint = Vehicle.Container.AddComponent<ConfigurableJoint>();
            Joint.connectedBody = Vehicle.TrailerContainer.GetComponent<Rigidbody>();

            // Anchor and mass scale are chosen by ActiveVehicleId; ids above 3 keep Unity's
            // default anchor and a mass scale of 1.
            switch (Instance.ActiveVehicleId)
            {
                case 0:
                    Joint.anchor = new Vector3(0, 1.1f, -1.9f);
                    break;
                case 1:
                    Joint.anchor = new Vector3(0, 0.85f, -2.25f);
                    break;
                case 2:
                    Joint.anchor = new Vector3(0, 0.6f, -3.5f);
                    break;
                case 3:
                    Joint.anchor = new Vector3(0, 0.85f, -0.8f);
                    break;
            }
            // Position is locked on all axes, while the trailer may pitch within plus or minus 80
            // degrees and yaw within 15; roll is locked.
            Joint.axis = new Vector3(0, 1, 0);
            Joint.autoConfigureConnectedAnchor = true;
            Joint.xMotion = ConfigurableJointMotion.Locked;
            Joint.yMotion = ConfigurableJointMotion.Locked;
            Joint.zMotion = ConfigurableJointMotion.Locked;
            Joint.angularXMotion = ConfigurableJointMotion.Limited;
            Joint.angularYMotion = ConfigurableJointMotion.Limited;
            Joint.angularZMotion = ConfigurableJointMotion.Locked;
            Joint.projectionMode = JointProjectionMode.PositionAndRotation;
            Joint.configuredInWorldSpace = true;

            SoftJointLimit AngularXLimitLow = new SoftJointLimit() { limit = -80f };
            SoftJointLimit AngularXLimitHigh = new SoftJointLimit() { limit = 80f };
            SoftJointLimit AngularYLimit = new SoftJointLimit() { limit = 15f };
            Joint.lowAngularXLimit = AngularXLimitLow;
            Joint.highAngularXLimit = AngularXLimitHigh;
            Joint.angularYLimit = AngularYLimit;

            switch (Instance.ActiveVehicleId)
            {
                case 0:
                    Joint.connectedMassScale = 10;
                    break;
                case 1:
                    Joint.connectedMassScale = 12;
                    break;
                case 2:
                    Joint.connectedMassScale = 10;
                    break;
                case 3:
                    Joint.connectedMassScale = 12;
                    break;
            }
            Joint.enablePreprocessing = false;
            // An infinite break force keeps physics from snapping the joint, so unlinking goes
            // through UnlinkTrailer instead.
            Joint.breakForce = float.PositiveInfinity;
            Vehicle.CarScript.SelfJoint = Joint;
            Vehicle.CarScript.MarkUnbreakableTrailer(5);
        }
    }

    /// <summary>
    /// Passes 0 to the joint-break handler directly, the same path a physical break would take.
    /// </summary>
    public void UnlinkTrailer()
    {
        GetActiveVehicle().CarScript.OnJointBreak(0);
    }

    /// <summary>
    /// Does not rotate the vehicle; when a CarScript exists it cleans up the level and enters the
    /// game again.
    /// </summary>
    public void FlipVehicle()
    {
        VehicleData Vehicle = GetActiveVehicle();
        if (Vehicle.CarScript != null)
        {
            GameManager.Instance.CleanupLevel();
            GameManager.Instance.EnterGame();
        }
    }

    /// <summary>
    /// Only vehicles with a CarScript are repaired; otherwise the call does nothing.
    /// </summary>
    public void RepairVehicle()
    {
        VehicleData Vehicle = GetActiveVehicle();
        if (Vehicle.CarScript != null)
        {
            GetActiveVehicle().CarScript.RepairVehicle();
        }
    }
}
