using UnityEngine;

/// <summary>
/// Reads movement, jump and activate from the input axes and buttons, or from a touch on the on-screen
/// "MoveJoystick", "JumpButton" and "ActivateButton" that LevelManager places. A button that is off is
/// neither shown nor read.
/// </summary>
public static class GameInput {
	
	/// <summary>
	/// The joystick's reading while it is touched, else the "Vertical" axis.
	/// </summary>
	public static float GetMoveAxisVertical () {
		GUITexture joystick = TouchedTexture("MoveJoystick");
		if (joystick) {
			return JoystickOffset(Input.mousePosition.y, joystick.pixelInset.y, joystick.pixelInset.height);
		}
		return Input.GetAxis("Vertical");
	}
	
	public static float GetMoveAxisHorizontal () {
		GUITexture joystick = TouchedTexture("MoveJoystick");
		if (joystick) {
			return JoystickOffset(Input.mousePosition.x, joystick.pixelInset.x, joystick.pixelInset.width);
		}
		return Input.GetAxis("Horizontal");
	}
	
	/// <summary>
	/// The touch's offset from the joystick's centre over half its size, -1 to 1.
	/// </summary>
	private static float JoystickOffset (float touch, float start, float size) {
		return Mathf.Clamp((touch - start - size * 0.5f) / (size * 0.5f), -1.0f, 1.0f);
	}
	
	public static bool GetButtonJump () {
		return Input.GetButton("Jump") || TouchedTexture("JumpButton");
	}
	
	public static float GetActivateAxis () {
		if (TouchedTexture("ActivateButton")) {
			return 1.0f;
		}
		return Input.GetAxis("Fire1");
	}
	
	public static void EnableButtons (bool enable) {
		SetEnabled("JumpButton", enable);
		SetEnabled("MoveJoystick", enable);
	}
	
	public static void EnableActivateButton (bool enable) {
		SetEnabled("ActivateButton", enable);
	}
	
	private static void SetEnabled (string buttonName, bool enable) {
		GameObject button = GameObject.Find(buttonName);
		if (button) {
			foreach (GUITexture texture in button.GetComponentsInChildren<GUITexture>()) {
				texture.enabled = enable;
			}
		}
	}
	
	/// <summary>
	/// The enabled texture of that button under the touch, or null while the screen is not touched there.
	/// </summary>
	private static GUITexture TouchedTexture (string buttonName) {
		GameObject button = GameObject.Find(buttonName);
		if (!Input.GetMouseButton(0) || !button) {
			return null;
		}
		foreach (GUITexture texture in button.GetComponentsInChildren<GUITexture>()) {
			if (texture.enabled && texture.HitTest(Input.mousePosition)) {
				return texture;
			}
		}
		return null;
	}
}
