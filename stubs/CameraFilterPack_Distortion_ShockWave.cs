// Stand-in for the shock-wave screen effect: drawing is the renderer's, so only its switch is here.
using UnityEngine;

public class CameraFilterPack_Distortion_ShockWave : Behaviour { }
