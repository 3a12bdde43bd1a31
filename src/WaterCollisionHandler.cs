/*
 * Declares a component type that adds no fields or behaviour of its own.
 */
using UnityEngine;

public class WaterCollisionHandler : MonoBehaviour
{
}
