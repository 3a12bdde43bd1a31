// Plain stand-in for Edy's Vehicle Physics (namespace EVP): no tires or suspension, only a body
// that speeds up toward the throttle's share of its top speed, slows down under the brakes, turns
// with the steering and moves by its velocity. Damage is a count of the collisions it is sent.
using System;
using UnityEngine;

namespace EVP
{
    public class VehicleController : MonoBehaviour
    {
        public float throttleInput;
        public float brakeInput;
        public float handbrakeInput;
        public float steerInput;
        public float maxDriveForce = 10000f;
        public float maxSpeedForward = 27f;

        // Turning rate in degrees per second for each m/s of speed at full steering.
        const float SteerRate = 2f;

        Rigidbody body;

        /// <summary>Metres per second along the vehicle's forward; negative when reversing.</summary>
        public float speed { get { return body == null ? 0f : Vector3.Dot(body.velocity, transform.forward); } }

        void Awake()
        {
            body = GetComponent<Rigidbody>();
        }

        void FixedUpdate()
        {
            if (body == null || body.isKinematic)
            {
                return;
            }
            float step = maxDriveForce / body.mass * Time.deltaTime;
            float newSpeed = speed;
            if (throttleInput != 0f)
            {
                newSpeed = MoveTowards(newSpeed, throttleInput * maxSpeedForward, step);
            }
            newSpeed = MoveTowards(newSpeed, 0f, (brakeInput + handbrakeInput) * step);

            transform.rotation = transform.rotation * Quaternion.Euler(0f, steerInput * newSpeed * SteerRate * Time.deltaTime, 0f);
            body.velocity = transform.forward * newSpeed;
            transform.position = transform.position + body.velocity * Time.deltaTime;
        }

        static float MoveTowards(float current, float target, float maxDelta)
        {
            return Math.Abs(target - current) <= maxDelta ? target : current + Math.Sign(target - current) * maxDelta;
        }
    }

    public class VehicleDamage : MonoBehaviour
    {
        public int DamageCount { get; private set; }

        void OnCollisionEnter(Collision collision)
        {
            DamageCount++;
        }

        public void Repair()
        {
            DamageCount = 0;
        }
    }

    public class VehicleAudio : MonoBehaviour
    {
        public AudioSource StingerSiren;
        public AudioSource WailSiren;
        public AudioSource YelpSiren;
    }

    public class VehicleTireEffects : MonoBehaviour
    {
        /// <summary>With no tire slip in the stand-in: the handbrake pulled on a moving vehicle.</summary>
        public bool IsTiresSkidding()
        {
            var controller = GetComponent<VehicleController>();
            return controller.handbrakeInput > 0f && Math.Abs(controller.speed) >= 1f;
        }
    }

    [Serializable]
    public class Wheel
    {
        public WheelCollider wheelCollider;
        public Transform wheelTransform;
        public Transform caliperTransform;
    }

    public class WheelData
    {
        public Wheel wheel;
        public WheelCollider collider;
        public Transform transform;
        public bool isWheelChildOfCaliper;
    }
}
