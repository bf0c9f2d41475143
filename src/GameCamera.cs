using UnityEngine;

// The Game scene's camera: keeps looking at its target.
[System.Serializable]
public class GameCamera : MonoBehaviour
{
	private Transform target;

	public virtual void ChangeTarget(Transform newTarget)
	{
		target = newTarget;
	}

	public virtual void Update()
	{
		if (target)
		{
			transform.LookAt(target);
		}
	}
}
