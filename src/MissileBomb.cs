using UnityEngine;

/// <summary>
/// A dropped bomb. It falls to the point it was aimed at, reports the impact once and is gone.
/// </summary>
public class MissileBomb : MonoBehaviour
{
	private Vector3 target;
	private float speed;

	public void SetInitialDataBomb(Vector3 point, float bombSpeed, GameObject collidersParent)
	{
		target = point;
		speed = bombSpeed;
	}

	void Update()
	{
		transform.position = Vector3.MoveTowards(transform.position, target, speed * Time.deltaTime);
		if (transform.position == target)
		{
			GameHud.Instance.ImpactBomb(target);
			Destroy(gameObject);
		}
	}
}
