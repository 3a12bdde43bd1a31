/*
 * Switches the siren light object on or off on request.
 */
using UnityEngine;

public class SirenHandler : MonoBehaviour
{
    public GameObject SirenLights;

    public void SetSirenState(bool Active)
    {
        SirenLights.SetActive(Active);
    }
}
