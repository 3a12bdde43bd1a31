/*
 * Serializable per-vehicle record grouping its scene objects, trailer, handler, siren, rigidbody
 * and camera anchors with unlock state, required mileage and active siren type.
 */
using System;
using UnityEngine;

[Serializable]
public class VehicleData
{
    public string BikeName;
    public GameObject Container;
    public GameObject TrailerContainer;
    public TrailerController TrailerControl;
    public VehicleHandler CarScript;
    public SirenHandler Siren;
    public Rigidbody SelfRigidbody;
    public Transform Camera3rdPersonTransform;
    public Transform Camera1stPersonTransform;

    public bool IsUnlocked { get; set; }
    public float MilageNeededToUse;
    public VehicleManager.SirenTypes ActiveSirenType;
}
