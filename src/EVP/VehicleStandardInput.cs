/*
 * Turns the player's turn and acceleration readings into steer, throttle, brake and handbrake
 * inputs on a VehicleController each frame, with the sign and size of its speed deciding whether
 * pressing against the direction of travel brakes, handbrakes or drives. It also counts time spent
 * giving throttle while barely moving, and after five seconds shows a stuck hint and flashes the
 * unlink-trailer and respawn buttons.
 */
using UnityEngine;

namespace EVP
{
	public class VehicleStandardInput : MonoBehaviour 
	{

		public VehicleController target;

        /// <summary>
        /// Seconds of throttle given at low speed; it only grows, and is set back to zero once the
        /// vehicle moves freely again.
        /// </summary>
        private float StuckTime = 0f;
        private float TimeBeingStuck = 0f;

		void OnEnable () 
		{

			if (target == null)
			{
				// Falls back to a VehicleController on the same object when none is assigned.
				target = GetComponent<VehicleController> ();
			}
		}


		void Update () 
		{
            if (target == null)
            {
                return;
            }

            float steer = InputManager.Instance.GetHorizontalTurn();
            float throttle = InputManager.Instance.GetAcceleration();

            // Reversing: positive throttle becomes braking and is zeroed, so it never drives
            // forward against the motion.
            if (target.speed <= -1f)
            {
                if (throttle > 0f)
                {
                    target.brakeInput = Mathf.Abs(throttle);
                    throttle = 0f;
                }
                else if (throttle == 0f)
                {
                    target.brakeInput = 0.1f;
                }
                else
                {
                    target.brakeInput = 0f;

                    // Reversing slower than 3 while still pressing reverse counts as being stuck.
                    if(target.speed >= -3f && !GameManager.Instance.HasBeenStuck)
                    {
                        StuckTime += Time.deltaTime;
                    }
                }
                target.handbrakeInput = 0f;
            }
            else if (target.speed >= 1f)
            {
                if (throttle < 0f)
                {
                    if (steer > 0.1f || steer < -0.1f)
                    {
                        // At speed 10 or more, turning while pulling back uses the handbrake;
                        // Clamp01 of the negative throttle gives 0.
                        if (target.speed >= 10f)
                        {
                            target.handbrakeInput = Mathf.Abs(throttle);
                            target.brakeInput = 0f;
                            throttle = Mathf.Clamp01(throttle);
                        }
                        else
                        {
                            target.handbrakeInput = 0f;
                            target.brakeInput = Mathf.Abs(throttle);
                            throttle = 0f;
                        }
                    }
                    else
                    {
                        target.handbrakeInput = 0f;
                        target.brakeInput = Mathf.Abs(throttle);
                        throttle = 0f;
                    }
                }
                else if (throttle > 0f)
                {
                    target.brakeInput = 0f;
                    target.handbrakeInput = 0f;

                    if (target.speed <= 3f && !GameManager.Instance.HasBeenStuck)
                    {
                        StuckTime += Time.deltaTime;
                    }
                }
                else
                {
                    target.brakeInput = 0.1f;
                    target.handbrakeInput = 0f;
                }
            }
            else
            {
                // Between -1 and 1 with no input, both brakes are held fully; any input releases
                // them and adds stuck time.
                if (throttle == 0f)
                {
                    target.brakeInput = 1f;
                    target.handbrakeInput = 1f;
                }
                else
                {
                    target.brakeInput = 0f;
                    target.handbrakeInput = 0f;

                    if (!GameManager.Instance.HasBeenStuck)
                    {
                        StuckTime += Time.deltaTime;     
                    }
                }
            }

            // For example, 300 frames at 1/60 s each, all counted as stuck, reach 5 seconds.
            if(StuckTime >= 5f)
            {
                if (!GameManager.Instance.HasBeenStuck)
                {
                    GameManager.Instance.HasBeenStuck = true;
                    IngameMessageManager.Instance.ShowMessage("Stuck? Try unlink your trailer or tap the respawn button!", 5f, 1f, true);
                    GameManager.Instance.SetIngameUnlinkTrailerButtonFlashState(true);
                    GameManager.Instance.SetIngameRespawnButtonFlashState(true);
                }
                else
                {
                    // Once the flashing is stopped, the reset here is skipped while HasBeenStuck
                    // stays true, because StuckTime stops growing.
                    TimeBeingStuck += Time.deltaTime;

                    if(TimeBeingStuck >= 5f)
                    {
                        if (target.speed >= 3f || target.speed <= -3f)
                        {
                            StuckTime = 0f;
                            GameManager.Instance.SetIngameUnlinkTrailerButtonFlashState(false);
                            GameManager.Instance.SetIngameRespawnButtonFlashState(false);
                            TimeBeingStuck = 0f;
                        }
                    }                  
                }
            }

			// Applied last so the rewritten throttle is used.
			target.steerInput = steer;
            target.throttleInput = throttle;
		}

    }

}
