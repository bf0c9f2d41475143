/// <summary>
/// Plays a clip as a one-shot through the attached AudioSource, taking volume and pitch from one
/// array.
/// </summary>
[UnityEngine.AddComponentMenu("Elements/Specific/WallSound")]
[System.Serializable]
public class WallSound : UnityEngine.MonoBehaviour
{
	public UnityEngine.AudioClip mySound;
	private UnityEngine.AudioSource myAudio;
	private float theVolume;
	
	public virtual void Start()
	{
		myAudio = GetComponent<UnityEngine.AudioSource>();
	}
	
	/// <summary>
	/// Index 0 is volume and index 1 is pitch; Start must run first.
	/// </summary>
	public virtual void PlayAudio(float[] volAndPt)
	{
		myAudio.pitch = volAndPt[1];
		myAudio.PlayOneShot(mySound, volAndPt[0]);
	}
	
	public virtual void Main()
	{
	}
}
