/*
 * Pins the object's world rotation to one fixed Euler orientation every frame.
 */
using UnityEngine;

public class KeepUpright : MonoBehaviour {
    Quaternion WantedRot;
    public Vector3 KeepRot = new Vector3(0, 180, 90);
    void Awake() {
        // Converted once here, so later edits to KeepRot have no effect.
        WantedRot = Quaternion.Euler(KeepRot);
    }
    /// <summary>
    /// Runs after Update, overriding rotation changes made earlier that frame.
    /// </summary>
    void LateUpdate() {
        this.transform.rotation = WantedRot;
    }
}
