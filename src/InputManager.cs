using UnityEngine;

public enum InputType
{
	INSTANT
}

// The game's buttons, read from the engine's input buttons of the same name.
public class InputManager
{
	public static bool GetButton(string name, InputType type)
	{
		return Input.GetButton(name);
	}
}
