using UnityEngine;

// The About scene's store state, read by the tabs' store check and the download button.
[System.Serializable]
public class GUIAbout : MonoBehaviour
{
	public static AppStore appStore;

	public static bool unlocked;

	public static int koins;

	public static bool unibill;
}
