using UnityEngine;

[System.Serializable]
public class BallControl : MonoBehaviour
{
	public bool imActive;

	// Each collision sounds the part that the ball hit, where it has a sound for it: only impacts above 4
	// along the contact normal, at volume (impact - 4) * 0.5 of volumeFX, as the plunger's hit sound.
	public virtual void OnCollisionEnter(Collision collisionInfo)
	{
		float impact = Vector3.Dot(collisionInfo.relativeVelocity, collisionInfo.contacts[0].normal.normalized);
		if (impact > 4)
			collisionInfo.gameObject.SendMessage("PlayAudio", new float[] { GUISettingss.volumeFX * (impact - 4) * 0.5f, Random.Range(0.7f, 1.4f) }, SendMessageOptions.DontRequireReceiver);
	}
}
