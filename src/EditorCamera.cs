// The Editor scene's camera, which follows a target as the Game scene's does.
[System.Serializable]
public class EditorCamera : GameCamera
{
}
