using UnityEngine;

/// <summary>
/// One mission: the spots to fly through in order, and the times that rate it.
/// </summary>
public class LevelClass : MonoBehaviour
{
	/// <summary>
	/// Seconds for three, two and one star. The last is also the time limit.
	/// </summary>
	public int[] timeLevel;
	public GameObject mapObject;
	public Transform[] spots;
	/// <summary>
	/// How near the craft must come to a spot to pass it.
	/// </summary>
	public float spotRadius = 10f;
	internal int currentSpotIndex;

	/// <summary>
	/// The spot to fly through next; once all are passed, the last one.
	/// </summary>
	public Transform currentSpot
	{
		get { return isParking ? spots[spots.Length - 1] : spots[currentSpotIndex]; }
	}

	/// <summary>
	/// True once the last spot is passed: the clock stops.
	/// </summary>
	public bool isParking
	{
		get { return currentSpotIndex >= spots.Length; }
	}

	public void initialize()
	{
		currentSpotIndex = 0;
	}

	public void mUpdate()
	{
		if (!isParking && Vector3.Distance(CustomUnitySingleton<PlayerCar>.Instance.transform.position, currentSpot.position) <= spotRadius)
		{
			GameHud.Instance.hitCheckPoint();
			currentSpotIndex++;
		}
	}
}
