using UnityEngine;
using UnityStandardAssets.CrossPlatformInput;

/// <summary>
/// The aircraft. It flies forward while its engine is on and turns with the Horizontal axis. The
/// Vertical axis starts the engine above 0 and stops it below 0.
/// </summary>
public class PlayerCar : CustomUnitySingleton<PlayerCar>
{
	public Transform missileSpawn;
	public GameObject engineParticles;
	public float speed = 20f;
	/// <summary>
	/// Degrees a second at full stick.
	/// </summary>
	public float turnSpeed = 45f;
	internal bool isEngineOn;
	private Vector3 startPosition;
	private Vector3 startForward;

	void Awake()
	{
		startPosition = transform.position;
		startForward = transform.forward;
	}

	void Update()
	{
		float throttle = CrossPlatformInputManager.GetAxis("Vertical");
		if (throttle > 0)
			isEngineOn = true;
		else if (throttle < 0)
			isEngineOn = false;
		engineParticles.SetActive(isEngineOn);

		float turn = CrossPlatformInputManager.GetAxis("Horizontal") * turnSpeed * Mathf.Deg2Rad * Time.deltaTime;
		Vector3 f = transform.forward;
		transform.forward = new Vector3(f.x * Mathf.Cos(turn) + f.z * Mathf.Sin(turn), f.y, f.z * Mathf.Cos(turn) - f.x * Mathf.Sin(turn));
		GetComponent<Rigidbody>().velocity = isEngineOn ? transform.forward * speed : Vector3.zero;
	}

	void OnCollisionEnter(Collision collision)
	{
		if (isEngineOn)
			GameHud.Instance.onPlayerCollision();
	}

	/// <summary>
	/// Back at the start and at rest, its body free again.
	/// </summary>
	public void resetPosRot()
	{
		transform.position = startPosition;
		transform.forward = startForward;
		isEngineOn = false;
		Rigidbody body = GetComponent<Rigidbody>();
		body.velocity = Vector3.zero;
		body.isKinematic = false;
		body.constraints = RigidbodyConstraints.None;
	}

	/// <summary>
	/// The flight winds down: the engine stops and the throttle is back at rest.
	/// </summary>
	public void animRewind()
	{
		isEngineOn = false;
		CrossPlatformInputManager.SetAxis("Vertical", 0);
	}

	public void engineParticlesOff()
	{
		engineParticles.SetActive(false);
	}
}
