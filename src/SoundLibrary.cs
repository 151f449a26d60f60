/*
 * Holds the applause clip that ControllerBehavior plays at the camera while T is held.
 */
using UnityEngine;

public class SoundLibrary : MonoBehaviour
{
    
    public AudioClip Applause;
}
