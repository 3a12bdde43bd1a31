/*
 * Caches a vehicle's physics, damage, audio and effect components and its spawn pose in Awake,
 * then returns to that pose in Start. On map 0, Update wraps the vehicle across a square of side
 * MapSize by passing an offset to GameManager.SeamlessTeleport. It also guards the trailer joint.
 * Contact with AI-tagged colliders makes the joint unbreakable for a few physics steps, and
 * FixedUpdate later restores a per-vehicle break force. OnJointBreak either forwards a break to
 * the linked trailer or asks VehicleManager to rebuild the joint.
 */
using UnityEngine;
using EVP;

public class VehicleHandler : MonoBehaviour
{
    private Vector3 SpawnPosition;
    private Quaternion SpawnRotation;

    public float CurrentSpeed { get; private set; }

    public Rigidbody SelfRigidbody { get; set; }
    public VehicleController SelfVehicleController { get; set; }
    public VehicleDamage SelfVehicleDamage { get; set; }
    public WaterCollisionHandler SelfWaterCollisionHandler { get; set; }
    public VehicleAudio SelfVehicleAudio { get; set; }
    public VehicleTireEffects SelfVehicleTireEffects { get; set; }

    public ConfigurableJoint SelfJoint { get; set; }
    public GameObject LinkedTrailer;
    private int FixedUpdatesUntilBreakable;

    /// <summary>
    /// Side of the wrap square centered on the origin; zero or less turns wrapping off.
    /// </summary>
    public float MapSize = 4496f;

    private void Awake()
    {
        SelfRigidbody = GetComponent<Rigidbody>();
        SelfVehicleController = GetComponent<VehicleController>();
        SelfVehicleDamage = GetComponent<VehicleDamage>();
        SelfWaterCollisionHandler = GetComponent<WaterCollisionHandler>();
        SelfVehicleAudio = GetComponent<VehicleAudio>();
        SelfVehicleTireEffects = GetComponent<VehicleTireEffects>();
        SpawnPosition = transform.position;
        SpawnRotation = transform.rotation;
        SelfJoint = GetComponent<ConfigurableJoint>();
    }

    private void Start()
    {
        ResetVehicle();
    }

    /// <summary>
    /// With MapSize 4496 (half 2248), x 2250 gives offset x -4496 and x -2300 gives +4496; z is
    /// tested separately, so a corner crossing shifts both axes at once.
    /// </summary>
    private void Update()
    {
        if (GameManager.Instance.ActiveMapID == 0)
        {
            var position = transform.position;
            if (MapSize > 0)
            {
                if (position.x >= (MapSize / 2) || position.x <= -(MapSize / 2) || position.z >= (MapSize / 2) || position.z <= -(MapSize / 2))
                {
                    Vector3 offsetForSeamlessTeleport = Vector3.zero;
                    if (position.x > (MapSize / 2))
                    {
                        offsetForSeamlessTeleport.x -= MapSize;
                    }
                    else if(position.x < -(MapSize / 2))
                    {
                        offsetForSeamlessTeleport.x += MapSize;
                    }
                    
                    if (position.z > (MapSize / 2))
                    {
                        offsetForSeamlessTeleport.z -= MapSize;
                    }
                    else if (position.z < -(MapSize / 2))
                    {
                        offsetForSeamlessTeleport.z += MapSize;
                    }

                    GameManager.Instance.SeamlessTeleport(offsetForSeamlessTeleport);
                }
            }
        }
    }

    public bool IsTrailerUnbreakable { get; set; }

    /// <summary>
    /// Without a joint nothing changes; otherwise an infinite breakForce keeps the joint intact
    /// until FixedUpdate has run FixedUpdates more times.
    /// </summary>
    public void MarkUnbreakableTrailer(int FixedUpdates)
    {
        if (SelfJoint != null)
        {
            IsTrailerUnbreakable = true;
            FixedUpdatesUntilBreakable = FixedUpdates;
            SelfJoint.breakForce = float.PositiveInfinity;
        }
    }

    /// <summary>
    /// When the count reaches zero, the break force becomes 500000 for ids 0 to 2 or 750000 for id
    /// 3; other ids keep it infinite while the flag still clears.
    /// </summary>
    private void FixedUpdate()
    {
        if (SelfJoint != null && IsTrailerUnbreakable)
        {
            FixedUpdatesUntilBreakable--;
            if(FixedUpdatesUntilBreakable <= 0)
            {
                switch (VehicleManager.Instance.ActiveVehicleId)
                {
                    case 0:
                    case 1:
                    case 2:
                        SelfJoint.breakForce = 500000f;
                        break;
                    case 3:
                        SelfJoint.breakForce = 750000f;
                        break;
                }
                FixedUpdatesUntilBreakable = 0;
                IsTrailerUnbreakable = false;
            }
        }
    }

    /// <summary>
    /// Every contact with an AI-tagged collider restarts a five-step protection window.
    /// </summary>
    public void OnCollisionEnter(Collision CollisionData)
    {
        if (CollisionData.collider.CompareTag("AI"))
        {
            MarkUnbreakableTrailer(5);
        }
    }

    /// <summary>
    /// A break while breakForce is infinite, during the protection window, makes VehicleManager
    /// rebuild the joint instead of detaching the trailer; otherwise the break goes to the linked
    /// TrailerController.
    /// </summary>
    public void OnJointBreak(float breakForce)
    {
        if (LinkedTrailer != null)
        {
            if (SelfJoint.breakForce != float.PositiveInfinity)
            {
                if (breakForce == 0f)
                {
                    Destroy(GetComponent<ConfigurableJoint>());
                }

                LinkedTrailer.GetComponent<TrailerController>().OnTrailerBreak(breakForce);
            }
            else
            {
                VehicleManager.Instance.RebuildJoint(null, true);
            }
        }
    }

    /// <summary>
    /// Clears motion and keeps only the yaw, so the vehicle sits upright facing the same way.
    /// </summary>
    public void FlipVehicle()
    {
        if (SelfRigidbody != null)
        {
            SelfRigidbody.velocity = Vector3.zero;
            SelfRigidbody.angularVelocity = Vector3.zero;
        }

        float FixedAngle = GetFixedDegrees(transform.rotation.eulerAngles.y);
        transform.rotation = Quaternion.Euler(new Vector3(0f, FixedAngle, 0f));
    }

    /// <summary>
    /// The spawn pose from Awake is restored only when a rigidbody exists; repair runs either way.
    /// </summary>
    public void ResetVehicle()
    {
        if (SelfRigidbody != null)
        {
            SelfRigidbody.velocity = Vector3.zero;
            SelfRigidbody.angularVelocity = Vector3.zero;
            transform.position = SpawnPosition;
            transform.rotation = SpawnRotation;
        }

        RepairVehicle();
    }

    public void RepairVehicle()
    {
        if (SelfVehicleDamage != null)
        {
            SelfVehicleDamage.Repair();
        }
    }

    public float GetSpeed()
    {
        if (SelfVehicleController != null)
        {
            return SelfVehicleController.speed;
        }

        return 0f;
    }

    /// <summary>
    /// Local Euler angles come in 0 to 360, so they are converted to signed tilt, e.g. 350 becomes
    /// -10.
    /// </summary>
    public float GetRollDegrees()
    {
        if (SelfRigidbody != null)
        {
            return GetFixedDegrees(SelfRigidbody.transform.localEulerAngles.z);
        }

        return 0f;
    }

    public float GetPitchDegrees()
    {
        if (SelfRigidbody != null)
        {
            return GetFixedDegrees(SelfRigidbody.transform.localEulerAngles.x);
        }

        return 0f;
    }

    /// <summary>
    /// Wraps into (-180, 180]: 270 gives -90, -30 stays -30, and 720 becomes 360 and then 0.
    /// </summary>
    public float GetFixedDegrees(float Angle)
    {
        while (Angle < 0)
        {
            Angle += 360;
        }

        while (Angle > 360)
        {
            Angle -= 360;
        }

        if (Angle > 180)
        {
            Angle -= 360;
        }

        return Angle;
    }
}
