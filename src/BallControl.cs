using UnityEngine;

[System.Serializable]
public class BallControl : MonoBehaviour
{
	public bool imActive;
}
