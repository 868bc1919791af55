/*
 * Draws the in-level HUD, the pause panel and the end-of-level panel with immediate-mode GUI laid
 * out in a fixed 800x600 space that OnGUI stretches to the screen. Three flags pick what is drawn:
 * showGUI for the HUD, showPause for the pause panel and showFinished for the result panel. Other
 * scripts push text into the public coins, powerUp, countdown and timeToDisplay fields, and
 * LevelManager calls Finish when a run ends. Update toggles pause on Escape and, every frame,
 * enables or disables the touch buttons from the pause, finish and power-up state. Banner and
 * full-screen ad calls are paired with the static ads flag.
 */
using UnityEngine;
using System.Collections;

public class GUIManager : MonoBehaviour
{
	/// <summary>
	/// Reference resolution: every Rect below is in these units, and OnGUI scales them by the ratio
	/// of the real screen size to these values.
	/// </summary>
	public float originalWidth = 800.0f, originalHeight = 600.0f;

	public string coins = "00/00";
	public string powerUp = "Speed";
	public string countdown = string.Empty;

	public LevelManager levelManager;
	public TimeManager timeManager;
	public CameraManager cameraManager;
	public AudioManager audioManager;
	public PlayerManager playerManager;

	public Texture2D hudBackground;
	public Texture2D finishBox;
	public Texture2D pauseBox;
	public Texture2D congrats;
	public Texture2D failed;

	public string timeToDisplay;
	
	public GUIStyle textStyle;
	public GUIStyle countdownStyle;
	public GUIStyle finishTextStyle;
	public GUIStyle finishMenu;
	public GUIStyle finishRestart;
	public GUIStyle finishNext;
	public GUIStyle pauseMenu;
	public GUIStyle pauseResume;
	public GUIStyle pauseRestart;
	public GUIStyle soundOnStyle;
	public GUIStyle soundOffStyle;
	public GUIStyle rateButtonStyle;
	
	/// <summary>
	/// showGUI is cleared whenever showPause or showFinished is set, and set again when those
	/// panels close, so the HUD never draws under a panel in the transitions shown here.
	/// </summary>
	private bool showGUI = true;
	private bool showFinished, showPause;
	public int maxLevelIdx = 11;
	private Color textColor = new Color(0.24f, 0.78f, 0.83f, 1.0f);
	private bool drawCheckpoint;
	/// <summary>
	/// inFinish blocks Escape from opening the pause panel and disables the touch buttons once the
	/// level is over; either restart button clears it.
	/// </summary>
	private bool isPassed, inFinish;
	private string remTime, coinsF;
	private Vector3 scale;
	private int menuLevelIdx;
	private bool finishedGame;
	private bool gameGift;
		
	/// <summary>
	/// Static, so the menu scene writes it too; it is set true where a banner is shown and false
	/// where the banner is closed.
	/// </summary>
	public static bool ads = false;
	/// <summary>
	/// Closes any banner left over from the menu when the level scene starts.
	/// </summary>
	void Start () 
	{
		ads = false;
		AdunionIns.Instance.CloseBannerAdCs();
	}
		
	void Update () 
	{ 
		// Escape is ignored after InFinish, so the pause panel can't open over the result panel.
		if(Input.GetKeyDown("escape") && !inFinish)
		{
			if(!showPause)
			{
				showPause = true;
				showGUI = false;
				
				audioManager.Pause();
				playerManager.Mute();
				cameraManager.DisableOrbit();
				
				// A time scale of zero freezes physics and scaled-time waits, such as the
				// checkpoint coroutine, until resume sets it back to 1.
				Time.timeScale = 0.0f;
				ads = true;
				AdunionIns.Instance.ShowBannerAdCs(1);
					
				AdunionIns.Instance.ShowFullScreenAdCs("gamepause");
			}
			else
			{
				showPause = false;
				showGUI = true;
				
				audioManager.Resume();
				cameraManager.EnableOrbit();
				
				Time.timeScale = 1.0f;
				ads = false;
				AdunionIns.Instance.CloseBannerAdCs();
				
			}
		}
		
		// Runs every frame, so the touch buttons follow pause, finish and powerUp changes made
		// anywhere.
		RefreshGameButtons();
	}
	
	void OnGUI() {
		// Per-axis scale, e.g. a 1280x720 screen gives 1.6 by 1.2, so a 155-wide box draws 248
		// pixels wide and the aspect ratio is not kept.
		scale.x = Screen.width / originalWidth;
		scale.y = Screen.height / originalHeight;
		scale.z = 1;
		// The matrix is saved so it can be restored at the end, leaving later GUI drawing
		// unscaled.
		Matrix4x4 backupMatrix = GUI.matrix;
		GUI.matrix = Matrix4x4.TRS(Vector3.zero, Quaternion.identity, scale);
    	
		if(showGUI)
		{		
			GUI.DrawTexture(new Rect(-5, -50, 155, 100), hudBackground);
			GUI.DrawTexture(new Rect(330, -50, 145, 100), hudBackground);
			GUI.DrawTexture(new Rect(625, -50, 180, 100), hudBackground);

			// Red marks the timer only when it reads exactly "00:00"; any other text uses the
			// theme colour.
			if(timeToDisplay != "00:00")
				DrawOutline(new Rect(333, -26, 135, 100), timeToDisplay, textStyle, Color.black, textColor);
			else
				DrawOutline(new Rect(333, -26, 135, 100), timeToDisplay, textStyle, Color.black, Color.red);
			
			DrawOutline(new Rect(0, -26, 145, 100), coins, textStyle, Color.black, textColor);
			DrawOutline(new Rect(622, -26, 180, 100), powerUp, textStyle, Color.black, textColor);
			DrawOutline(new Rect(312, 125, 175, 100), countdown, countdownStyle, Color.black, textColor);
			
			if(drawCheckpoint)
				DrawOutline(new Rect(100, 75,610, 100), "Checkpoint!", countdownStyle, Color.black, textColor);
		}
		
		if(showFinished)
		{
			GUI.DrawTexture(new Rect(120, 100, 550, 400), finishBox);
			
			if(isPassed)
			{		
				GUI.DrawTexture(new Rect(170, 140, 450, 55), congrats);
				DrawOutline(new Rect(145, 205, 500, 100), "Remaining Time: " + remTime, finishTextStyle, Color.black, textColor);
				DrawOutline(new Rect(145, 255, 500, 100), "Coins Collected: " + coinsF, finishTextStyle, Color.black, textColor);
				
				if(GUI.Button(new Rect(150, 420, 125, 56), string.Empty, finishMenu))
				{
					ads = false;
					AdunionIns.Instance.CloseBannerAdCs();
				
					levelManager.DestroyMusic();
					Application.LoadLevel(menuLevelIdx);
				}
				// After a pass, restart resets the level in place through LevelManager.Restart
				// instead of reloading the scene.
				if(GUI.Button(new Rect(305, 420, 170, 56), string.Empty, finishRestart))
				{
					showFinished = false;
					showGUI = true;
					inFinish = false;
					RefreshGameButtons();
					
					cameraManager.ClearCheckpoint();
					playerManager.ClearCheckpoint();
					levelManager.Restart();
				}	
				// Next is offered only below maxLevelIdx; with the default 11, finishing scene 10
				// offers scene 11 and finishing scene 11 offers none.
				if(Application.loadedLevel < maxLevelIdx && GUI.Button(new Rect(510, 420, 126, 56), string.Empty, finishNext))
				{
					ads = false;
					AdunionIns.Instance.CloseBannerAdCs();
				
					/* Load next scene */
					Application.LoadLevel(Application.loadedLevel + 1);
				}						
				// finishedGame is true only on a completed run at or past maxLevelIdx, exactly
				// when Next is hidden, so this button takes its slot.
				if(finishedGame && GUI.Button(new Rect(510, 420, 126, 56), string.Empty, rateButtonStyle))
				{				
					Application.OpenURL("http://play.google.com/store/apps/details?id=com.example.crazygame");
				}
			}
			else
			{
				GUI.DrawTexture(new Rect(225, 140, 338, 60), failed);
				DrawOutline(new Rect(145, 205, 500, 100), "You have run out of time!", finishTextStyle, Color.black, textColor);
				DrawOutline(new Rect(145, 255, 500, 100), "Coins Collected: " + coinsF, finishTextStyle, Color.black, textColor);
				
				if(GUI.Button(new Rect(150, 420, 125, 56), string.Empty, finishMenu))
				{
					ads = false;
					AdunionIns.Instance.CloseBannerAdCs();
				
					levelManager.DestroyMusic();
					Application.LoadLevel(menuLevelIdx);
				}
				// After a failure the restart reloads the whole scene, which rebuilds the level's
				// objects instead of resetting them.
				if(GUI.Button(new Rect(305, 420, 170, 56), string.Empty, finishRestart))
				{					
					/* Restart the level */
					showFinished = false;
					showGUI = true;
					inFinish = false;
					RefreshGameButtons();
					
					cameraManager.ClearCheckpoint();
					playerManager.ClearCheckpoint();
					
					ads = false;
					AdunionIns.Instance.CloseBannerAdCs();
					
					Application.LoadLevel(Application.loadedLevel);
				}
			}
		}
		
		if(showPause)
		{
			GUI.DrawTexture(new Rect(250, 150, 300, 300), pauseBox);
			
			if(GUI.Button(new Rect(310, 175, 179, 59), string.Empty, pauseResume))
			{
				ads = false;
				AdunionIns.Instance.CloseBannerAdCs();
				
				showPause = false;
				showGUI = true;
				
				audioManager.Resume();
				cameraManager.EnableOrbit();
				
				Time.timeScale = 1.0f;
				RefreshGameButtons();
			}
			// Time scale persists across scene loads, so it is reset here before the reload;
			// LevelManager.Start also sets it to 1.
			if(GUI.Button(new Rect(310, 240, 179, 59), string.Empty, pauseRestart))
			{
				showPause = false;
				showGUI = true;
				
				Time.timeScale = 1.0f;
				cameraManager.ClearCheckpoint();
				playerManager.ClearCheckpoint();
				RefreshGameButtons();
				
				ads = false;
				AdunionIns.Instance.CloseBannerAdCs();
				Application.LoadLevel(Application.loadedLevel);
			}
			// The style follows the global volume, and a press toggles it between 0 and 1; any
			// value above zero counts as on.
			if(GUI.Button(new Rect(310, 305, 179, 59), string.Empty, AudioListener.volume > 0.0f ? soundOnStyle : soundOffStyle))
			{
				AudioListener.volume = AudioListener.volume > 0.0f ? 0.0f : 1.0f;
			}
			if(GUI.Button(new Rect(310, 370, 179, 59), string.Empty, pauseMenu))
			{
				ads = false;
				AdunionIns.Instance.CloseBannerAdCs();
				
				levelManager.DestroyMusic();
				Application.LoadLevel(menuLevelIdx);
			}
		}
		
		GUI.matrix = backupMatrix;
	}
	
	/// <summary>
	/// Clears the HUD for an in-place restart; the empty powerUp also turns the activate button off
	/// through RefreshGameButtons.
	/// </summary>
	public void Restart()
	{
		coins = "00/00";
		powerUp = string.Empty;
	}
	
	/// <summary>
	/// The immediate refresh disables the touch buttons without waiting for the next Update.
	/// </summary>
	public void InFinish()
	{
		inFinish = true;
		RefreshGameButtons();
	}
	
	/// <summary>
	/// Shows "Checkpoint!" for two seconds of scaled time; overlapping calls run separate
	/// coroutines that all write the same flag.
	/// </summary>
	public void DrawCheckpoint()
	{		
		StartCoroutine(Checkpoint());
	}
	
	private IEnumerator Checkpoint()
	{
		drawCheckpoint = true;
		yield return new WaitForSeconds(2.0f);
		drawCheckpoint = false;
	}
	
	public void ShowGameGift()
	{
		gameGift = true;
	}
	
	public void Finish(bool completed)
	{	
		showGUI = false;
		finishedGame = (Application.loadedLevel >= maxLevelIdx && completed);
		// Set on every finish, so a failed run after a passed one and a restart shows as failed.
		isPassed = completed;
		
		remTime = timeManager.CalculateRemTime();
		// coinsF uses the level's coin count on both sides of the slash, zero-padded below ten: 7
		// coins give "07/07", 12 give "12/12".
		int gCoins = levelManager.coins.Length;
		if(gCoins < 10)
			coinsF = "0" + gCoins + "/0" + gCoins;
		else
			coinsF = gCoins + "/" + gCoins;
		
		showFinished = true;
		
		// The gift flag armed by LevelManager is consumed once here; every completed run shows the
		// same full-screen ad, and a failed run shows none.
		if(finishedGame && gameGift)
		{
			AdunionIns.Instance.ShowFullScreenAdCs("gamegift");
			Debug.Log("Game Gift");
		
			gameGift = false;
		}
		else if(completed)
		{
			AdunionIns.Instance.ShowFullScreenAdCs("gamegift");
		}
	}
	
	/// <summary>
	/// Fakes an outline: four copies in outColor one unit left, right, up and down, then the text
	/// in inColor on top. Under a 1.6 horizontal scale one unit is 1.6 pixels.
	/// </summary>
	private void DrawOutline(Rect position, string text, GUIStyle style, Color outColor, Color inColor) 
	{
		// The style is changed in place, so it keeps inColor after the call.
		style.normal.textColor = outColor;
		
		position.x--;
		GUI.Label(position, text, style);
		position.x += 2;
		GUI.Label(position, text, style);
		position.x--;
		position.y--;
		GUI.Label(position, text, style);
		position.y += 2;
		GUI.Label(position, text, style);	
		position.y--;
		
		style.normal.textColor = inColor;
		GUI.Label(position, text, style);
	}
	
	/// <summary>
	/// Buttons work only while neither paused nor finished; activate also needs a non-empty
	/// powerUp, so after Restart it stays off until powerUp is set again.
	/// </summary>
	private void RefreshGameButtons()
	{
		GameInput.EnableButtons(!showPause && !inFinish);
		GameInput.EnableActivateButton(!showPause && !inFinish && powerUp != string.Empty);
	}
}
