/*
 * Tracks whether this object's trigger is in water: entering a collider tagged Water sets the
 * flag, and leaving one clears it even if another still overlaps.
 */
using UnityEngine;

public class WaterDetectionHandler : MonoBehaviour
{
    public bool IsInWater { get; private set; }

    private void OnTriggerEnter(Collider Other)
    {
        if (Other.CompareTag("Water"))
        {
            IsInWater = true;
        }
    }

    private void OnTriggerExit(Collider Other)
    {
        if (Other.CompareTag("Water"))
        {
            IsInWater = false;
        }
    }
}
