/*
 * Drives a singleton scene camera rig that switches between menu, cutscene and in-game modes, and
 * in game positions the main camera each physics step using the persisted CameraAngle setting. In
 * game, FixedUpdate either snaps the camera onto the vehicle's first-person transform or calls
 * UpdateIngameCam. That method derives a smoothed heading from how far the follow target moved
 * since the last step, and places a chase camera behind it. SetCameraAngle pre-seeds the smoothing
 * fields, so UpdateIngameCam starts from values that match the new angle. Each step also mirrors
 * the camera position onto the skybox and toggles the underwater overlay.
 */
using Enviro;
using UnityEngine;
using UnityEngine.Rendering;

public class CameraManager : MonoBehaviour
{
    /// <summary>
    /// Set by the first Awake that runs; a later instance keeps the existing reference.
    /// </summary>
    public static CameraManager Instance;

    #region Enumerations

    public enum CameraMode
    {
        Menu,
        Cutscene,
        Ingame
    };

    #endregion //Enums

    #region Variables

    public Camera MainCamera;
    public Camera SkyboxCamera;
    public Camera UICamera;
    public GameObject UnderwaterUIOverlay;

    public WaterDetectionHandler MainCameraWaterDetectionHandler { get; set; }

    public int CameraAngle = 0; //0 = Behind, 1 = 1st Person, 2 = Side, 3 = Near Fixed, 4 = Far Movement

    /// <summary>
    /// Yaw in degrees derived from LastVelocity, which the chase camera turns toward.
    /// </summary>
    private float LastTargetAngle = 0;

    private bool UnderwaterEffectActive = false;
    private bool IsHalfFOVMode = false;

    /// <summary>
    /// Follow target position plus offset as of the previous UpdateIngameCam call; the next
    /// velocity estimate is measured from it.
    /// </summary>
    private Vector3 LastPosition = Vector3.zero;
    private Vector3 LastVelocity = Vector3.zero;

    private Rigidbody ActiveFollowTarget;

    public CameraMode CurrentCameraMode { get; set; }

    public Transform SkyboxTransform;

    private Vector3 VelocityOverride = Vector3.zero;
    private bool UseVelocityOverride = false;

    /// <summary>
    /// Set by SeamlessTeleport and cleared by UpdateIngameCam once the target is back within 50
    /// units of LastPosition.
    /// </summary>
    private bool HasBeenTeleported = false;

    /// <summary>
    /// Smoothed follow distance for angle 0, seeded by SetCameraAngle.
    /// </summary>
    private float LastFPDistance = 0;

    /// <summary>
    /// Pitch bias kept between -1 and 0.3. It raises or lowers the camera by up to 3 units and
    /// tilts it by up to 10 degrees.
    /// </summary>
    private float LookChangePercent = 0;

    private float LastWantedHeightAdjustment = 0;

    /// <summary>
    /// Full-mode field of view; UpdateFOV derives the applied value from it.
    /// </summary>
    private float ActiveFOVFull = 60;

    private bool HasCameraAngleBeenChangedThisSession = false;
    /// <summary>
    /// Seconds of in-game time accumulated toward the next analytics event.
    /// </summary>
    private float TimeSinceLastCameraAnalyticsLog = 0;

    #endregion //Variables

    #region Unity_Methods

    private void Awake()
    {
        // Leaves an already assigned instance in place rather than replacing it.
        Instance = (Instance == null) ? this : Instance;

        MainCameraWaterDetectionHandler = MainCamera.GetComponent<WaterDetectionHandler>();

        // Starts in menu mode, which also resets the near clip plane and FOV to 60.
        SetCameraMode(CameraMode.Menu);
    }

    // Use this for initialization
    private void Start()
    {
        if (SoundManager.Instance != null)
            SoundManager.Instance.PlaySound(SoundManager.SoundList.MenuMusic, 1, 1, true);

        // Restores the angle saved by SetCameraAngle.
        if (PlayerPrefs.HasKey("CameraAngle"))
            CameraAngle = PlayerPrefs.GetInt("CameraAngle");
    }

    #endregion //Unity_Methods

    #region Custom_Methods

    public void SetCameraFarViewDistance(float WantedDistance)
    {
        MainCamera.farClipPlane = WantedDistance;
    }

    public void SetSkyboxScale(Vector3 WantedScale)
    {
        SkyboxTransform.localScale = WantedScale;
    }

    public void SetCameraFOV(float Amount)
    {
        ActiveFOVFull = Amount;
        MainCamera.fieldOfView = Amount;

        UpdateFOV(IsHalfFOVMode);
    }

    public void UpdateFOV(bool UseHalfed)
    {
        var Difference = (ActiveFOVFull - 60);
        IsHalfFOVMode = UseHalfed;
        // Only the offset from 60 is halved. For example, a full FOV of 80 becomes 70 in half
        // mode, and 40 becomes 50.
        MainCamera.fieldOfView = (60 + Difference * ((UseHalfed) ? 0.5f : 1f));
    }
    
    //Setting a specific camera mode
    public void SetCameraMode(CameraMode RequestedMode)
    {
        CurrentCameraMode = RequestedMode;
        MainCamera.nearClipPlane = 0.2f;

        // Clears half mode first, so the SetCameraFOV call below applies a plain 60.
        UpdateFOV(false);
        SetCameraFOV(60);

        switch (RequestedMode)
        {
            case CameraMode.Menu:
                if (SoundManager.Instance != null)
                    SoundManager.Instance.UnPauseSound(SoundManager.SoundList.MenuMusic);
                break;
            case CameraMode.Ingame:
                if (SoundManager.Instance != null)
                    SoundManager.Instance.PauseSound(SoundManager.SoundList.MenuMusic);
                break;
            default:
                break;
        }
    }

    private void Update()
    {
        //Log camera angle changes
        if (ScreenManager.Instance.IsIngame())
        {
            // Uses scaled deltaTime, so paused or slowed time accrues more slowly toward the
            // one-minute log.
            TimeSinceLastCameraAnalyticsLog += Time.deltaTime;

            if (TimeSinceLastCameraAnalyticsLog >= 60)
            {
                TimeSinceLastCameraAnalyticsLog = 0;
                // One event per minute of play, tagged with whether NextCameraAngle was used since
                // launch.
                if (HasCameraAngleBeenChangedThisSession) //The user changed the camera angle manually in this session
                    GoogleAnalytics.Instance.LogEvent("Camera Stats", "Time in mode (Changed this session)", "Camera angle " + CameraAngle.ToString(), 1);
                else //The camera angle was not changed in this session
                    GoogleAnalytics.Instance.LogEvent("Camera Stats", "Time in mode (Unchanged this session)", "Camera angle " + CameraAngle.ToString(), 1);
            }
        }
    }

    private void FixedUpdate()
    {
        switch (CurrentCameraMode)
        {
            case CameraMode.Ingame:

                switch (CameraAngle)
                {
                    case 0:
                    case 2:
                    case 3:
                        // LerpValue defaults to 1, so these angles snap straight to the computed
                        // pose each step.
                        UpdateIngameCam(MainCamera.transform, ActiveFollowTarget);
                        break;
                    case 4:
                        // Passing deltaTime as the lerp factor lets the camera trail its
                        // destination, giving the cinematic chase a loose follow.
                        UpdateIngameCam(MainCamera.transform, ActiveFollowTarget, Vector3.zero, Time.deltaTime);
                        break;
                    case 1:
                        // First person copies the vehicle's camera anchor position exactly, but
                        // eases rotation toward it at a rate of 8 per second.
                        MainCamera.transform.position = VehicleManager.Instance.GetActiveVehicle().Camera1stPersonTransform.position;
                        MainCamera.transform.rotation = Quaternion.Lerp(MainCamera.transform.rotation, VehicleManager.Instance.GetActiveVehicle().Camera1stPersonTransform.rotation, 8 * Time.deltaTime);
                        break;
                }

                break;
            default:
                break;
        }

        //Update camera water effects
        if (MainCameraWaterDetectionHandler.IsInWater == true)
            SetUnderwaterEffects(true);
        else
            SetUnderwaterEffects(false);

        //Set Skybox Camera position to match that of the main camera
        SkyboxTransform.position = MainCamera.transform.position;
    }

    //Enables or Disables the default underwater effects
    public void SetUnderwaterEffects(bool Active)
    {
        // Only touches the overlay when the state flips, so calling this every physics step costs
        // nothing while it is unchanged.
        if(UnderwaterEffectActive != Active)
        {
            UnderwaterUIOverlay.SetActive(Active);
            UnderwaterEffectActive = Active;
        }
    }

    public void SeamlessTeleport(Vector3 Movement)
    {
        // Shifting LastPosition together with the camera keeps the next velocity estimate from
        // seeing the jump as movement.
        LastPosition += Movement;
        MainCamera.transform.position += Movement;

        HasBeenTeleported = true;
    }

    public void SetInitialCamera(Transform VehicleTransform)
    {
        // An override equal to forward, divided by a small unscaledDeltaTime, gives a magnitude
        // far above 1. So the heading settles on the vehicle's facing until
        // DisableOverrideVelocity is called.
        EnableOverrideVelocity(VehicleTransform.forward); //Fixes an issue where the camera will spin off randomly...
    }

    public void EnableOverrideVelocity(Vector3 WantedVelocity)
    {
        UseVelocityOverride = true;
        VelocityOverride = WantedVelocity;
    }

    public void DisableOverrideVelocity()
    {
        UseVelocityOverride = false;
    }

    /// <summary>
    /// Per-step chase pose. It estimates horizontal velocity to get a heading, picks height and
    /// distance from the angle, vehicle and towing state, and then adds a pitch bias from the
    /// target's tilt.
    /// </summary>
    public void UpdateIngameCam(Transform self, Rigidbody target, Vector3 targetOffset = new Vector3(), float LerpValue = 1.0f) // The movement of a proper ingame camera
    {
        Vector3 velocity = Vector3.zero;
        if(!UseVelocityOverride)
            velocity = ((target.position + targetOffset) - LastPosition) / Time.unscaledDeltaTime;
        else
            velocity = VelocityOverride / Time.unscaledDeltaTime;

        // After a teleport, a target still 50 or more units from LastPosition makes the method
        // return early on every call. The camera holds still until the target comes back within
        // range.
        if(HasBeenTeleported == true)
        {
            //Checks if the new position is an actual teleport or just a "level return" - With a level return, the distance will be really far away, therefore never move again...
            var Distance = Vector3.Distance(target.position, LastPosition);

            if (Distance >= 50)
                return;
            else
                HasBeenTeleported = false;
        }

        LastPosition = target.position + targetOffset;
        // Vertical motion is dropped so the heading depends only on ground-plane travel.
        velocity.y = 0;

        // Below one unit per second the old heading is kept, which stops jitter while stationary.
        // The override path blends five times faster.
        if (velocity.magnitude > 1)
        {
            LastVelocity = Vector3.Lerp(LastVelocity, velocity, (UseVelocityOverride == true)? 25 * Time.unscaledDeltaTime : 5 * Time.unscaledDeltaTime);
            // Atan2(x, z) gives yaw about Y, with 0 meaning world forward; a velocity of (1, 0, 1)
            // gives 45 degrees.
            LastTargetAngle = (Mathf.Atan2(LastVelocity.x, LastVelocity.z)) * Mathf.Rad2Deg;
        }

        //Get the height to put the camera at
        bool Towing = !VehicleManager.Instance.GetActiveVehicle().TrailerControl.IsTrailerBroken;
        float height = target.position.y + targetOffset.y;

        float AdjustHeight = 0;
        switch (CameraAngle)
        {
            case 0: //Default
                // Towing lifts the default camera from 5 to 11 units above the target.
                AdjustHeight = (Towing == true) ? 11 : 5;
                break;
            case 2: //Side
                AdjustHeight = 6.5f;
                break;
            case 3: //Near
            case 4: //Cinematic
                AdjustHeight = 9;
                break;
        }

        if (CameraAngle == 0)
            AdjustHeight = Mathf.Lerp(LastWantedHeightAdjustment, AdjustHeight, Time.deltaTime); //Lerps the height change...

        LastWantedHeightAdjustment = AdjustHeight;

        height += AdjustHeight;

        //Get the angle to put the camera at
        float angle = self.eulerAngles.y;
        // Turns the camera's own yaw toward the velocity heading at a rate of 3 per second, rather
        // than snapping.
        angle = Mathf.LerpAngle(angle, LastTargetAngle, 3 * Time.unscaledDeltaTime);

        //Set the correct position for the camera
        Quaternion currentRotation = Quaternion.Euler(0, angle, 0);

        //Get the distance to put the camera at
        float distance = 20f;

        // Vehicle IDs outside 0 to 3 keep the 20-unit fallback.
        switch (VehicleManager.Instance.ActiveVehicleId)
        {
            case 0:
                distance = (Towing == true) ? 22 : 9;
                break;
            case 1: //Droid
                distance = (Towing == true) ? 28 : 9.5f;
                break;
            case 2:
                distance = (Towing == true) ? 26 : 9.5f;
                break;
            case 3: //The Truck's Truck
                distance = (Towing == true) ? 28 : 9;
                break;
        }

        if (CameraAngle == 0)
            distance = Mathf.Lerp(LastFPDistance, distance, Time.deltaTime); //Lerps when the towing state changes...

        LastFPDistance = distance;

        Vector3 Destination = target.position;

        switch (CameraAngle)
        {
            case 0:
                // Places the camera behind the target along the smoothed heading, not along the
                // vehicle's own facing.
                Destination -= currentRotation * (Vector3.forward * distance);
                break;
            case 2:
                Transform CameraRef = VehicleManager.Instance.GetActiveVehicle().Camera3rdPersonTransform.transform;
                // The side view ignores the smoothed heading. It sits 4.5 units to the left of and
                // 6.5 units behind the vehicle's third-person camera transform.
                Destination += (-CameraRef.right * 4.5f) + (-CameraRef.forward * 6.5f);
                break;
            case 3:
            case 4:
                Destination -= currentRotation * (Vector3.forward * 15); //Always 15!
                break;
        }
        Destination.y = height;

        // The bias ranges from -3 to 0.9 units.
        Destination.y += (LookChangePercent * 3);

        self.position = Vector3.Lerp(self.position, Destination, LerpValue);

        //Update the rotation of the camera

        Quaternion GoToRotation = Quaternion.LookRotation((target.position + targetOffset + Vector3.up * ((CameraAngle == 2)? 0.75f : 1.5f)) - self.position);

        // Euler x lies in the range 0 to 360. Values up to 180 and values above 180 are handled as
        // opposite tilt directions below.
        float Angle = target.rotation.eulerAngles.x; //Remove the 360! < 120 = Driving Forward | 240 = Driving Backwards!
        // Absolute yaw gap between the vehicle's facing and the camera heading. Above 90 degrees,
        // the two point roughly opposite ways, as when reversing, and the bias directions swap.
        float SteerAngle = Mathf.Abs(Mathf.DeltaAngle(target.rotation.eulerAngles.y, angle));

        var AdjAmount = (2f * Time.unscaledDeltaTime);
        // Hysteresis: the bias needs 15 degrees of tilt to start growing, but keeps moving until
        // the tilt falls under 5 degrees.
        var AngleRadiusAccepted = (LookChangePercent == 0) ? 15 : 5;

        if (SteerAngle <= 90)
        {
            if (Angle >= AngleRadiusAccepted && Angle <= 180)
            {
                // The adjustment rate is 2 per second, clamped at 0.3. From 0, the cap is reached
                // after about 0.15 s.
                LookChangePercent = ((LookChangePercent + AdjAmount >= 0.3f) ? 0.3f : LookChangePercent + AdjAmount);
            }
            else if (Angle <= 360 - AngleRadiusAccepted && Angle > 180)
            {
                LookChangePercent = ((LookChangePercent - AdjAmount <= -1f) ? -1f : LookChangePercent - AdjAmount);
            }
            else
            {
                // Within the accepted band, the bias decays toward 0 at the same rate without
                // overshooting.
                if (LookChangePercent > 0)
                {
                    LookChangePercent = ((LookChangePercent - AdjAmount <= 0f) ? 0f : LookChangePercent - AdjAmount);
                }
                else if (LookChangePercent < 0)
                {
                    LookChangePercent = ((LookChangePercent + AdjAmount >= 0f) ? 0f : LookChangePercent + AdjAmount);
                }
            }
        }
        else
        {
            if (Angle >= AngleRadiusAccepted && Angle <= 180)
            {
                LookChangePercent = ((LookChangePercent - AdjAmount <= -1f) ? -1f : LookChangePercent - AdjAmount);
            }
            else if (Angle <= 360 - AngleRadiusAccepted && Angle > 180)
            {
                LookChangePercent = ((LookChangePercent + AdjAmount >= 0.3f) ? 0.3f : LookChangePercent + AdjAmount);
            }
            else
            {
                if (LookChangePercent > 0)
                {
                    LookChangePercent = ((LookChangePercent - AdjAmount <= 0f) ? 0f : LookChangePercent - AdjAmount);
                }
                else if (LookChangePercent < 0)
                {
                    LookChangePercent = ((LookChangePercent + AdjAmount >= 0f) ? 0f : LookChangePercent + AdjAmount);
                }
            }
        }

        // Applies the bias as extra pitch on the look rotation, from -10 to 3 degrees.
        GoToRotation *= Quaternion.Euler(new Vector3(LookChangePercent * 10, 0, 0));
        self.rotation = Quaternion.Lerp(self.rotation, GoToRotation, LerpValue);
    }

    public void SetFollowTarget(Rigidbody Target)
    {
        ActiveFollowTarget = Target;
    }

    /// <summary>
    /// Sets the current cameras camera angle value.
    /// </summary>
    /// <param name="AngleID">The requested ID of the angle.</param>
    /// <param name="IsUserSet">Whether the change was made by the user and should be announced with a message</param>
    public void SetCameraAngle(int AngleID, bool IsUserSet = false)
    {
        /* 0 = Default - Controllable
         * 1 = 1P - Controllable
         * 2 = Side - Controllable
         * 3 = Near - Pseudo Controllable
         * 4 = Far - Non Controllable
         */

        CameraAngle = AngleID;

        //Fix any incorrect camera angles
        if (CameraAngle < 0 || CameraAngle >= 5)
            CameraAngle = 0;

        // Requires an active vehicle even outside in-game mode, since this is read
        // unconditionally.
        bool Towing = !VehicleManager.Instance.GetActiveVehicle().TrailerControl.IsTrailerBroken;

        // Outside in-game mode, the angle is only stored and saved; clip plane, FOV and seeds are
        // applied later only if this is called again.
        switch (CurrentCameraMode)
        {
            case CameraMode.Ingame:

                switch (CameraAngle)
                {
                    case 0:
                        MainCamera.nearClipPlane = 0.1f;
                        UpdateFOV(false);

                        // Seeds the angle-0 smoothing with its exact targets, so switching to
                        // angle 0 starts without an easing ramp.
                        LastFPDistance = (Towing == true) ? 22 : 9;
                        LastWantedHeightAdjustment = (Towing == true) ? 11 : 5;

                        if (IsUserSet == true)
                            IngameMessageManager.Instance.ShowMessage("Full View Camera");
                        break;
                    case 1:
                        // First person uses half FOV mode and does not touch the near clip plane.
                        UpdateFOV(true);
                        LastFPDistance = (Towing == true) ? 28 : 9.5f;
                        LastWantedHeightAdjustment = 0;

                        if (IsUserSet == true)
                            IngameMessageManager.Instance.ShowMessage("1st Person Camera");
                        break;
                    case 2:
                        MainCamera.nearClipPlane = 0.1f;
                        UpdateFOV(false);
                        LastFPDistance = (Towing == true) ? 28 : 9.5f;
                        LastWantedHeightAdjustment = 6.5f;

                        if (IsUserSet == true)
                            IngameMessageManager.Instance.ShowMessage("Side View Camera");
                        break;
                    case 3:
                        MainCamera.nearClipPlane = 0.1f;
                        UpdateFOV(false);
                        LastFPDistance = (Towing == true) ? 28 : 9;
                        LastWantedHeightAdjustment = 9;

                        if (IsUserSet == true)
                            IngameMessageManager.Instance.ShowMessage("Near View Camera");
                        break;
                    case 4:
                        MainCamera.nearClipPlane = 0.1f;
                        UpdateFOV(false);
                        LastFPDistance = 0;
                        LastWantedHeightAdjustment = 9;

                        if (IsUserSet == true)
                            IngameMessageManager.Instance.ShowMessage("Cinematic Chase Camera");
                        break;
                    default:
                        break;
                        
                }
                break;
            default:
                break;
        }

        // Saves the clamped value, which Start reads back on the next launch.
        PlayerPrefs.SetInt("CameraAngle", CameraAngle);
    }

    public void NextCameraAngle()
    {
        HasCameraAngleBeenChangedThisSession = true;
        // Restarts the one-minute analytics window so that time is counted for the new angle.
        TimeSinceLastCameraAnalyticsLog = 0;

        // Stepping past 4 gives 5, which SetCameraAngle clamps to 0, so the angles cycle 0 to 4.
        CameraAngle = CameraAngle + 1;

        SetCameraAngle(CameraAngle, true);
    }


    #endregion //Custom_Methods
}
