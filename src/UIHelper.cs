using UnityEngine;

/// <summary>
/// The size of the screen in UI units.
/// </summary>
public static class UIHelper
{
	public static float GetWidth()
	{
		return Screen.width;
	}

	public static float GetHeight()
	{
		return Screen.height;
	}
}
