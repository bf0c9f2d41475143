using UnityEngine;

// An element of the table: isMoving is true on a frame when it moved since the frame before.
[System.Serializable]
public class FloorControl : MonoBehaviour
{
	public bool isMoving;

	private Vector3 lastPosition;

	public virtual void Start()
	{
		lastPosition = transform.position;
	}

	public virtual void Update()
	{
		isMoving = transform.position != lastPosition;
		lastPosition = transform.position;
	}
}
