// Stand-in for the Standard Assets camera rig AutoCam, which follows its target: these calls put it back
// on the target at once.
using UnityEngine;

public class AutoCam : MonoBehaviour {
	public Transform target;

	public void resetCamera() { transform.forward = target.forward; }
	public void moveInstantCamera() { transform.position = target.position; }
}
