using UnityEngine;

/// <summary>
/// One touch of a frame, as Menus.Touches yields it.
/// </summary>
public class CustomTouch
{
	public TouchPhase phase;
	public Vector2 position;
}
