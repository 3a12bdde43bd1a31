/*
 * Manages a towed trailer and the vehicle pulling it. Awake caches the trailer rigidbody's mass
 * and drags and the connected controller's drive force and top speed. OnTrailerBreak can then make
 * the trailer heavy, move it to another layer and slow the vehicle, and ResetTrailer restores
 * every cached value. Update eases SpecialProgress toward the toggled target while a hydraulic
 * sound plays, and UpdateSpecialTransform poses the special parts per active vehicle id. Item
 * spawners are cleared on disable, and one random group refills on spawn.
 */
using EVP;
using UnityEngine;
using System.Collections.Generic;
using System;

public class TrailerController : MonoBehaviour
{
    public AudioSource HydraulicSound;
    public AudioSource TrailerSnapSound;
    public AudioSource TrailerRepairSound;
    public Transform CustomCenterOfMass;
    public Rigidbody SelfRigidbody { get; set; }

    private WheelData[] wheelData = new WheelData[0];
    public Wheel[] wheels = new Wheel[0];

    /// <summary>
    /// WantSpecialOpen is the target; SpecialProgress is the current position, kept within 0 (first
    /// Lerp endpoint) and 1 (second) by Update.
    /// </summary>
    bool WantSpecialOpen = false;
    float SpecialProgress = 0f;

    public List<Transform> SpecialParts = new List<Transform>();
    public List<ItemSpawnerGroups> ItemSpawnerGroups = new List<ItemSpawnerGroups>();

    /// <summary>
    /// Editor helper. For each group, the first spawner's parent is searched, and the list is
    /// replaced by every RandomItemSpawner on its direct children, in child order. A group with no
    /// spawners is only logged.
    /// </summary>
    [ContextMenu("Auto Complete Item Spawners")]
    public void AutoCompleteItemSpawners()
    {
        for (int i = 0; i < ItemSpawnerGroups.Count; i++)
        {
            List<RandomItemSpawner> newList = new List<RandomItemSpawner>();

            if (ItemSpawnerGroups[i].ItemSpawners.Count > 0)
            {
                Transform ContainerBase = ItemSpawnerGroups[i].ItemSpawners[0].transform.parent;
                for (int x = 0, count = ContainerBase.childCount; x < count; x++)
                {
                    var child = ContainerBase.GetChild(x);
                    var itemSpawner = child.GetComponent<RandomItemSpawner>();
                    if (itemSpawner != null)
                    {
                        newList.Add(itemSpawner);
                    }
                }
                ItemSpawnerGroups[i].ItemSpawners = newList;
            }
            else
            {
                Debug.LogError("Group " + i + " must have atleast 1 item spawner for auto completion to work!");
            }
        }
    }

    private float OriginalMass;
    private float OriginalDrag;
    private float OriginalAngularDrag;

    private float InitialVehicleForce;
    private float InitialVehicleMaxSpeed;

    /// <summary>
    /// Needs a Rigidbody here and ConnectedVehicleController assigned, because these baselines are
    /// what ResetTrailer writes back after a break.
    /// </summary>
    private void Awake()
    {
        SelfRigidbody = GetComponent<Rigidbody>();
        OriginalMass = SelfRigidbody.mass;
        OriginalDrag = SelfRigidbody.drag;
        OriginalAngularDrag = SelfRigidbody.angularDrag;

        InitialVehicleForce = ConnectedVehicleController.maxDriveForce;
        InitialVehicleMaxSpeed = ConnectedVehicleController.maxSpeedForward;
    }

    /// <summary>
    /// With no wheels, or a wheel lacking a WheelCollider, the component disables itself and skips
    /// the rest of setup, including the custom center of mass.
    /// </summary>
    private void OnEnable()
    {
        if (wheels.Length == 0)
        {
            Debug.LogWarning("No trailer wheels have been defined!");
            enabled = false;
            return;
        }

        wheelData = new WheelData[wheels.Length];

        for (int i = 0; i < wheelData.Length; i++)
        {
            var wheel = wheels[i];
            var wd = new WheelData();

            if (wheel.wheelCollider == null)
            {
                Debug.LogError("A WheelCollider is missing in the list of wheels for this trailer: " + gameObject.name);
                enabled = false;
                return;
            }

            if (wheel.caliperTransform != null && wheel.wheelTransform != null && wheel.caliperTransform.IsChildOf(wheel.wheelTransform))
            {
                Debug.LogWarning(ToString() + ": caliper (" + wheel.caliperTransform.name + ") should not be a child of the wheel");
            }

            wd.isWheelChildOfCaliper = wheel.caliperTransform != null && wheel.wheelTransform != null && wheel.wheelTransform.IsChildOf(wheel.caliperTransform);
            wd.collider = wheel.wheelCollider;
            wd.transform = wheel.wheelCollider.transform;
            wd.wheel = wheel;

            wheelData[i] = wd;
        }

        if (CustomCenterOfMass != null)
        {
            SelfRigidbody.centerOfMass = CustomCenterOfMass.localPosition;
        }
    }

    private void OnDisable()
    {
        CleanupTrailerItems();
    }

    /// <summary>
    /// The per-second rate depends on the vehicle id: full travel takes 4 s for id 0, about 1.33 s
    /// for ids 1 and 3, 2 s for id 2 and 1 s otherwise.
    /// </summary>
    private void Update()
    {
        float AnimationSpeedMod = 1f;
        switch (VehicleManager.Instance.ActiveVehicleId)
        {
            case 0:
                AnimationSpeedMod = 0.25f;
                break;
            case 1:
                AnimationSpeedMod = 0.75f;
                break;
            case 2:
                AnimationSpeedMod = 0.5f;
                break;
            case 3:
                AnimationSpeedMod = 0.75f;
                break;
        }

        if (WantSpecialOpen && SpecialProgress < 1f)
        {
            // Steps and clamps, e.g. progress 0.9 with deltaTime 0.2 and rate 0.75 gives 1.05,
            // stored as 1.
            SpecialProgress = SpecialProgress + (Time.deltaTime * AnimationSpeedMod) >= 1f ? 1f : SpecialProgress + (Time.deltaTime * AnimationSpeedMod);
            // The flag stops Play from restarting the clip every frame; the pitch tells opening
            // (1.1) from closing (0.9).
            if (!IsHydraulicPlaying)
            {
                IsHydraulicPlaying = true;
                HydraulicSound.Play();
            }
            HydraulicSound.pitch = 1.1f;
            UpdateSpecialTransform();
        }
        else if (!WantSpecialOpen && SpecialProgress > 0f)
        {
            SpecialProgress = SpecialProgress - (Time.deltaTime * AnimationSpeedMod) <= 0f ? 0f : SpecialProgress - (Time.deltaTime * AnimationSpeedMod);
            if (!IsHydraulicPlaying)
            {
                IsHydraulicPlaying = true;
                HydraulicSound.Play();
            }
            HydraulicSound.pitch = 0.9f;
            UpdateSpecialTransform();
        }
        else if (IsHydraulicPlaying)
        {
            IsHydraulicPlaying = false;
            HydraulicSound.Stop();
        }
    }

    private bool IsHydraulicPlaying = false;
    public EVP.VehicleController ConnectedVehicleController;

    /// <summary>
    /// Reversing mid-motion continues from the current progress rather than jumping; the sprite
    /// name follows the new target.
    /// </summary>
    public void ToggleSpecialAction()
    {
        WantSpecialOpen = !WantSpecialOpen;
        VehicleManager.Instance.SetSpecialActionButtonSprite(WantSpecialOpen ? "RaiseLoader" : "LowerLoader");
    }

    public bool IsTrailerBroken { get; set; }
    private Vector3 LastVelocity;
    private Vector3 LastAngularVelocity;

    /// <summary>
    /// Samples only while intact, so after a break the stored values are from the last step before
    /// it, ready for RestoreLastVelocities.
    /// </summary>
    private void FixedUpdate()
    {
        if (SelfRigidbody != null && !IsTrailerBroken)
        {
            LastVelocity = SelfRigidbody.velocity;
            LastAngularVelocity = SelfRigidbody.angularVelocity;
        }
    }

    public void RestoreLastVelocities()
    {
        if (SelfRigidbody != null)
        {
            SelfRigidbody.velocity = LastVelocity;
            SelfRigidbody.angularVelocity = LastAngularVelocity;
        }
    }

    /// <summary>
    /// Undoes OnTrailerBreak using the Awake baselines; the repair sound plays only when
    /// PlayerCalled is true.
    /// </summary>
    public void ResetTrailer(bool PlayerCalled = false)
    {
        SetLayerRecursively(gameObject, LayerMask.NameToLayer("Bike"));
        SelfRigidbody.mass = OriginalMass;
        SelfRigidbody.drag = OriginalDrag;
        SelfRigidbody.angularDrag = OriginalAngularDrag;
        ConnectedVehicleController.maxDriveForce = InitialVehicleForce;
        ConnectedVehicleController.maxSpeedForward = InitialVehicleMaxSpeed;
        IsTrailerBroken = false;

        if (PlayerCalled)
        {
            TrailerRepairSound.Play();
        }
    }

    /// <summary>
    /// Also runs from OnDisable, clearing items in every group.
    /// </summary>
    public void CleanupTrailerItems()
    {
        for (int i = 0; i < ItemSpawnerGroups.Count; i++)
        {
            for (int x = 0; x < ItemSpawnerGroups[i].ItemSpawners.Count; x++)
            {
                ItemSpawnerGroups[i].ItemSpawners[x].CleanupItems();
            }
        }
    }

    /// <summary>
    /// Samples the trailer's velocities once and gives the same values to each spawner of one
    /// group; the int Random.Range excludes its maximum, so three groups yield index 0, 1 or 2.
    /// </summary>
    public void SpawnTrailerItems()
    {
        CleanupTrailerItems();

        var Velocity = SelfRigidbody.velocity;
        var AngularVelocity = SelfRigidbody.angularVelocity;

        int RandomizeGroup = UnityEngine.Random.Range(0, ItemSpawnerGroups.Count);
        for (int i = 0; i < ItemSpawnerGroups[RandomizeGroup].ItemSpawners.Count; i++)
        {
            ItemSpawnerGroups[RandomizeGroup].ItemSpawners[i].SpawnItems(Velocity, AngularVelocity);
        }
    }

    /// <summary>
    /// The trailer gets fixed mass 100, drag 2 and angular drag 5, and the repair button appears;
    /// the hint message and flashing button appear only on the first break recorded by GameManager.
    /// </summary>
    public void OnTrailerBreak(float breakForce)
    {
        SetLayerRecursively(gameObject, LayerMask.NameToLayer("AIVehicles"));
        SelfRigidbody.mass = 100f;
        SelfRigidbody.drag = 2f;
        SelfRigidbody.angularDrag = 5f;
        IsTrailerBroken = true;
        TrailerSnapSound.Play();
        VehicleManager.Instance.SetTrailerRepairButton(true);

        if (!GameManager.Instance.HasTrailerBeenBroke)
        {
            GameManager.Instance.HasTrailerBeenBroke = true;
            IngameMessageManager.Instance.ShowMessage("Tap the repair button to re-attach the trailer!", 5f, 1f, true);
            GameManager.Instance.SetIngameRepairTrailerButtonFlashState(true);
        }

        // Ids 0 to 3 slow the vehicle from its baseline, e.g. force 1150 becomes 1000 and top
        // speed 31 becomes 20; other ids keep current limits.
        switch (VehicleManager.Instance.ActiveVehicleId)
        {
            case 0:
            case 1:
            case 2:
            case 3:
                ConnectedVehicleController.maxDriveForce = InitialVehicleForce / 1.15f;
                ConnectedVehicleController.maxSpeedForward = InitialVehicleMaxSpeed / 1.55f;
                break;
        }
    }

    private void SetLayerRecursively(GameObject obj, int layer)
    {
        if (obj == null)
        {
            return;
        }

        obj.layer = layer;

        foreach (Transform child in obj.transform)
        {
            SetLayerRecursively(child.gameObject, layer);
        }
    }

    /// <summary>
    /// Lerps each part's X angle between per-id endpoints, e.g. id 0 at 0.5 gives -39; id 2 needs
    /// two SpecialParts entries, and unknown ids change nothing.
    /// </summary>
    void UpdateSpecialTransform()
    {
        switch (VehicleManager.Instance.ActiveVehicleId)
        {
            case 0:
                SpecialParts[0].localEulerAngles = new Vector3(Mathf.Lerp(-90f, 12f, SpecialProgress), 180f, 180f);
                break;
            case 1:
                SpecialParts[0].localEulerAngles = new Vector3(Mathf.Lerp(-70f, -47.5f, SpecialProgress), 180f, 0f);
                break;
            case 2:
                SpecialParts[0].localEulerAngles = new Vector3(Mathf.Lerp(-90f, -79.5f, SpecialProgress), 180f, 180f);
                SpecialParts[1].localEulerAngles = new Vector3(Mathf.Lerp(-90f, -45f, SpecialProgress), 0f, 0f);
                break;
            case 3:
                SpecialParts[0].localEulerAngles = new Vector3(Mathf.Lerp(-75f, 30f, SpecialProgress), 180f, 180f);
                break;
        }
    }

    private void UpdateTransform(WheelData wd)
    {
    }
}
