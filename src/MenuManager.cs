/*
 * Runs the main menu: a timed splash, then a title screen and a level list drawn with
 * immediate-mode GUI in an 800x600 space scaled to the screen. The static JustEnteredGame flag
 * outlives scene loads, so the first Awake initialises ads and starts the splash, while later
 * loads return straight to the level list with a banner. OnGUI picks what to draw from the splash
 * timer, showTitle and showLevel, and saved progress decides how many level buttons appear. Escape
 * steps back from the level list to the title and quits from the title.
 */
using UnityEngine;

public class MenuManager : MonoBehaviour
{
        /// <summary>
        /// Static, so it keeps its value when the menu scene is loaded again after a level.
        /// </summary>
        private static bool JustEnteredGame = true;
	
	public float originalWidth = 800.0f, originalHeight = 600.0f;
	
	public Texture2D background, banner;
	
	public GUIStyle title;
	public GUIStyle play;
	public GUIStyle soundOnStyle;
	public GUIStyle soundOffStyle;
	public GUIStyle level;
	public GUIStyle levelText;
	public GUIStyle loadingText;
	public GUIStyle moreGamesButtonStyle;
	public GUIStyle rateButtonStyle;

	public Texture2D unityGalraTixBanner;
	public Texture2D unityBlackScreen;
	private bool showTitle = true;
	
	private bool showLevel, showLoading;
	
	private Vector3 scale;
	
	/// <summary>
	/// Seconds of splash left; each new MenuManager starts at 0 and only the first entry sets it to
	/// 5, so the splash shows once per launch.
	/// </summary>
	private float galratixTimer;
	private float GAME_DRAW_GALRATIX_TIMER = 5.0f;
	
	void Awake()
	{
		// Progress is loaded before OnGUI calls GetProgress to unlock level buttons.
		PlayerData.LoadFromPrefs();
		
		Time.timeScale = 1.0f;
		
		if(JustEnteredGame)
		{
			AdunionIns.Instance.InitAdunionInsCs();
			
			JustEnteredGame = false;
			showTitle = true;
			showLevel = false;
			
			galratixTimer = GAME_DRAW_GALRATIX_TIMER;
			
			/* Quality Settings */
			QualitySettings.SetQualityLevel(QualitySettings.names.Length - 1, true);
		}
		else
		{
			// Returning from a level: the banner is shown and the level list opens directly.
			GUIManager.ads = true;
			AdunionIns.Instance.ShowBannerAdCs(1);
			showTitle = false;
			showLevel = true;
		}
	}
	
	void Start () {}
	
	void Update () 
	{
		if(Input.GetKeyDown("escape"))
		{
			// During the splash showTitle is true and showLevel false, so Escape then quits.
			if(!showTitle && showLevel)
			{	
				AdunionIns.Instance.ShowFullScreenAdCs("gameexit");
				showTitle = true;
				showLevel = false;
			}
			else
			{
				AdunionIns.Instance.DestroyAdsCs();
				
				Application.Quit();
			}
		}
	}
	
	void OnGUI()
	{
		if(galratixTimer > 0.0f)
		{
			// OnGUI runs for several events a frame; only the repaint, once a frame, counts down.
			if(Event.current.type == EventType.Repaint)
				galratixTimer -= Time.deltaTime;
			
			// Fires once: on the next frame the timer is no longer above zero and the whole splash
			// branch is skipped.
			if(galratixTimer <= 0.0f)
			{
				GUIManager.ads = true;
				AdunionIns.Instance.ShowBannerAdCs(1);
					
				AdunionIns.Instance.ShowFullScreenAdCs("gamestart");
			}
	
			// The splash draws in raw screen pixels, before the 800x600 matrix is set.
			GUI.DrawTexture(new Rect(0, 0, Screen.width, Screen.height), unityBlackScreen);
			
			Color saved = GUI.color;
			// Alpha falls linearly with the timer, e.g. 2.5 of 5 seconds left gives 0.5, fading
			// the banner into the black screen.
			float alpha = (GAME_DRAW_GALRATIX_TIMER > 0.0f) ? galratixTimer / GAME_DRAW_GALRATIX_TIMER : 1.0f;
			GUI.color = new Color(saved.r, saved.g, saved.b, alpha);
			
			GUI.DrawTexture(new Rect(0, 0, Screen.width, Screen.height), unityGalraTixBanner);
			
			GUI.color = saved;
			
			// Returning early keeps the menu hidden until the splash ends.
			return;
		}
		
		int progress = PlayerData.GetProgress();
		
		scale.x = Screen.width / originalWidth;
		scale.y = Screen.height / originalHeight;
		scale.z = 1;
		Matrix4x4 backupMatrix = GUI.matrix;
		GUI.matrix = Matrix4x4.TRS(Vector3.zero, Quaternion.identity, scale);
    	
	 	GUI.DrawTexture(new Rect(0, 0, originalWidth, originalHeight), background);
	   	if(showTitle)
	   	{
			float imageWidth = 393.75f;
			float imageHeight = 76.75781f;
			// Centred on x 400 of the 800-wide space: 400 - 393.75/2 puts its left edge at
			// 203.125.
			GUI.DrawTexture(new Rect( 400.0f - imageWidth * 0.5f, 120, imageWidth, imageHeight), banner);
			
			if(GUI.Button(new Rect(288, 250, 224, 74), string.Empty, play))
			{
				showTitle = false;
				showLevel = true;
			}
		
			if(GUI.Button(new Rect(288, 325, 224, 74), string.Empty, AudioListener.volume > 0.0f ? soundOnStyle : soundOffStyle))
			{
				AudioListener.volume = AudioListener.volume > 0.0f ? 0.0f : 1.0f;
			}
			
			if(GUI.Button(new Rect(288, 400, 224, 74), string.Empty, moreGamesButtonStyle))
			{
				AdunionIns.Instance.ShowFullScreenAdCs("gamedefault");
			}
			
			if(GUI.Button(new Rect(288, 475, 224, 74), string.Empty, rateButtonStyle))
			{				
				Application.OpenURL("http://play.google.com/store/apps/details?id=com.example.crazygame");
			}
		}
		
		if(showLevel)
		{
	   			const float levelRowPosY = 115.0f;
	   			const float level1RowPosX = 155.0f, level2RowPosX = 405.0f;
	   			
	   			// Level buttons fill two columns of five, 80 units apart: levels 1 to 5 at x 155,
	   			// levels 6 to 10 at x 405, both starting at y 115.
	   			float posX = level1RowPosX, posY = levelRowPosY;
	   			
				/* LEVEL 1 */
				if(GUI.Button(new Rect(posX, posY, 224, 74), string.Empty, level))
				{	
					GUIManager.ads = false;
					AdunionIns.Instance.CloseBannerAdCs();
					
					showLevel = false;
					showLoading = true;
					// Level n loads scene index n; the banner is closed before the level scene
					// opens.
					Application.LoadLevel(1);
				}	
		   		DrawOutline(new Rect(posX + 10, posY + 25, 190, 25), "Level 1", levelText, Color.black, Color.red);
				
				// Each block needs progress one below its level number, so progress 0 shows only
				// Level 1 and progress 3 shows Levels 1 to 4. The thresholds rise in order, so a
				// shown block implies all earlier ones were shown and posY adds up correctly:
				// Level 4 lands at 115 + 3 * 80 = 355.
				if(progress >= 1)
				{
					posY += 80;
						
					/* Level 2 */
					if(GUI.Button(new Rect(posX, posY, 224, 74), string.Empty, level))
					{
						GUIManager.ads = false;
						AdunionIns.Instance.CloseBannerAdCs();
						
						showLevel = false;
						showLoading = true;
						Application.LoadLevel(2);
					}	
			   		DrawOutline(new Rect(posX + 10, posY + 25, 190, 25), "Level 2", levelText, Color.black, Color.red);
				}
					
				if(progress >= 2)
				{
					posY += 80;
						
					/* Level 3 */
					if(GUI.Button(new Rect(posX, posY, 224, 74), string.Empty, level))
					{
						GUIManager.ads = false;
						AdunionIns.Instance.CloseBannerAdCs();
						
						showLevel = false;
						showLoading = true;
						Application.LoadLevel(3);
					}	
			   		DrawOutline(new Rect(posX + 10, posY + 25, 190, 25), "Level 3", levelText, Color.black, Color.red);
				}
					
				if(progress >= 3)
				{
					posY += 80;
						
					/* Level 4 */		
					if(GUI.Button(new Rect(posX, posY, 224, 74), string.Empty, level))
					{
						GUIManager.ads = false;
						AdunionIns.Instance.CloseBannerAdCs();
						
						showLevel = false;
						showLoading = true;
						Application.LoadLevel(4);
					}	
			   		DrawOutline(new Rect(posX + 10, posY + 25, 190, 25), "Level 4", levelText, Color.black, Color.red);
				}
				
				if(progress >= 4)
				{
					posY += 80;
						
					/* Level 5 */
					if(GUI.Button(new Rect(posX, posY, 224, 74), string.Empty, level))
					{
						GUIManager.ads = false;
						AdunionIns.Instance.CloseBannerAdCs();
						
						showLevel = false;
						showLoading = true;
						Application.LoadLevel(5);
					}	
			   		DrawOutline(new Rect(posX + 10, posY + 25, 190, 25), "Level 5", levelText, Color.black, Color.red);
				}
				
				if(progress >= 5)
				{	
		   			// Level 6 restarts at the top of the right-hand column.
		   			posX = level2RowPosX;
		   			posY = levelRowPosY;
						
					/* LEVEL 6 */
					if(GUI.Button(new Rect(posX, posY, 224, 74), string.Empty, level))
					{
						GUIManager.ads = false;
						AdunionIns.Instance.CloseBannerAdCs();
						showLevel = false;
						showLoading = true;
						Application.LoadLevel(6);
					}	
			   		DrawOutline(new Rect(posX + 10, posY + 25, 190, 25), "Level 6", levelText, Color.black, Color.red);
				}
				
				if(progress >= 6)
				{
					posY += 80;
						
					/* Level 7 */
					if(GUI.Button(new Rect(posX, posY, 224, 74), string.Empty, level))
					{
						GUIManager.ads = false;
						AdunionIns.Instance.CloseBannerAdCs();
						
						showLevel = false;
						showLoading = true;
						Application.LoadLevel(7);
					}	
			   		DrawOutline(new Rect(posX + 10, posY + 25, 190, 25), "Level 7", levelText, Color.black, Color.red);
				}
					
				if(progress >= 7)
				{
					posY += 80;
						
					/* Level 8 */
					if(GUI.Button(new Rect(posX, posY, 224, 74), string.Empty, level))
					{
						GUIManager.ads = false;
						AdunionIns.Instance.CloseBannerAdCs();
						
						showLevel = false;
						showLoading = true;
						Application.LoadLevel(8);
					}	
			   		DrawOutline(new Rect(posX + 10, posY + 25, 190, 25), "Level 8", levelText, Color.black, Color.red);
				}
					
				if(progress >= 8)
				{
					posY += 80;
						
					/* Level 9 */
					if(GUI.Button(new Rect(posX, posY, 224, 74), string.Empty, level))
					{
						GUIManager.ads = false;
						AdunionIns.Instance.CloseBannerAdCs();
						
						showLevel = false;
						showLoading = true;
						Application.LoadLevel(9);
					}	
			   		DrawOutline(new Rect(posX + 10, posY + 25, 190, 25), "Level 9", levelText, Color.black, Color.red);
				}
					
				if(progress >= 9)
				{
					posY += 80;
						
					/* Level 10 */		
					if(GUI.Button(new Rect(posX, posY, 224, 74), string.Empty, level))
					{
						GUIManager.ads = false;
						AdunionIns.Instance.CloseBannerAdCs();
						
						showLevel = false;
						showLoading = true;
						Application.LoadLevel(10);
					}	
			   		DrawOutline(new Rect(posX + 10, posY + 25, 190, 25), "Level 10", levelText, Color.black, Color.red);
				}
		}
		
		// Set by any level button, so the text is drawn over the menu once a level has been
		// chosen.
		if(showLoading)
			DrawOutline(new Rect(200, 190, 425, 75), "Loading...", loadingText, Color.black, Color.red);
		
		GUI.matrix = backupMatrix;
	}
	
	/// <summary>
	/// Same outline method as the game HUD: four offset copies in outColor, then inColor on top;
	/// the style keeps inColor afterwards.
	/// </summary>
	private void DrawOutline(Rect position, string text, GUIStyle style, Color outColor, Color inColor) 
	{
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
}
