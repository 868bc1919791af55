/*
 * Sets up a level scene and tracks its coins, restart state and result. Start reuses or creates
 * the persistent music player, calibrates time, spawns the player, writes the coin counter to
 * GUIManager and sizes the touch controls. Restart resets timers, GUI, camera, coins, lifts, doors
 * and time pickups in place, guarded so it can't rerun within 3.5 seconds. Finished saves progress
 * and hands the result to GUIManager.Finish.
 */
using UnityEngine;
using System.Collections;

public class LevelManager : MonoBehaviour 
{
	public PlayerManager playerManager;
	public TimeManager timeManager;
	public GUIManager guiManager;
	public CameraManager cameraManager;	
	
	public GameObject musicPlayerPrefab;
	public GameObject[] coins;
	public LiftManager[] lifts;
	public DoorButton[] doors;
	public GameObject[] timeModifiers;
	
	private string coinsToDisplay = string.Empty;
	
	private int gatheredCoins;
	private bool inRestart;
	private GameObject musicPlayerGO;
	
	void Start() 
	{
		// Restart calls are ignored until RestartOver clears this flag 3.5 seconds later.
		inRestart = true;
		Time.timeScale = 1.0f;
		
		/* Instantiate the music player */
		if(!GameObject.Find("MusicPlayer(Clone)") && musicPlayerPrefab)
		{
			musicPlayerGO = Instantiate(musicPlayerPrefab, new Vector3(0, 0, 0), transform.rotation) as GameObject;
			musicPlayerGO.GetComponent<MusicPlayer>().Initialize();
		}
		else
			musicPlayerGO = GameObject.Find("MusicPlayer(Clone)");
		
		timeManager.Calibrate();
		playerManager.Spawn();
		
		// The counter reads gathered/total, both padded to two digits: 7 coins show "00/07", 12
		// show "00/12".
		coinsToDisplay = "00/";
		if(coins.Length < 10)
			coinsToDisplay += "0" + coins.Length;
		else
			coinsToDisplay += coins.Length;
		guiManager.coins = coinsToDisplay;
		
		StartCoroutine(RestartOver());
		
		GameObject JumpButton = GameObject.Find("JumpButton");
		GUITexture[] textures = JumpButton.GetComponentsInChildren<GUITexture>();
		
		// Insets are in screen pixels: on 1280x720 the jump button sits at (960, 108) and is 192
		// pixels square.
		ScaleToScreen(textures, Screen.width * 0.75f, Screen.height * 0.15f, Screen.width * 0.15f);
		
		GameObject ActivateButton = GameObject.Find("ActivateButton");
		textures = ActivateButton.GetComponentsInChildren<GUITexture>();
		
		ScaleToScreen(textures, Screen.width * 0.75f, Screen.height * 0.45f, Screen.width * 0.15f);
		
		GameObject MoveJoystick = GameObject.Find("MoveJoystick");
		textures = MoveJoystick.GetComponentsInChildren<GUITexture>();
		
		ScaleToScreen(textures, Screen.width * 0.13f, Screen.height * 0.15f, Screen.width * 0.15f);
	}
		
	private void ScaleToScreen(GUITexture[] textures, float posX, float posY, float scale)
	{
		for(int i = 0; i < textures.Length; i++)
			textures[i].pixelInset = new Rect(posX, posY, scale, scale);
	}
	
	public void Restart()
	{
		if(inRestart)
			return;
		
		inRestart = true;
		timeManager.Restart();
		guiManager.Restart();
		cameraManager.Restart();
		
		gatheredCoins = 0;
		for(int i=0; i<coins.Length; i++)
			coins[i].SetActive(true);
		
		for(int i=0; i<lifts.Length; i++)
			lifts[i].Reset();
		
		for(int i=0; i<doors.Length; i++)
			doors[i].Restart();
		
		for(int i=0; i<timeModifiers.Length; i++)
			timeModifiers[i].SetActive(true);
		
		coinsToDisplay = "00/";
		if(coins.Length < 10)
			coinsToDisplay += "0" + coins.Length;
		else
			coinsToDisplay += coins.Length;
		guiManager.coins = coinsToDisplay;
		
		playerManager.Respawn();
		StartCoroutine(RestartOver());
	}
	
	public void Finished()
	{
		// Pass or fail depends only on time left: gameTime above zero counts as completed.
		if(timeManager.gameTime > 0)
		{
			// Save progress
			PlayerData.LoadFromPrefs();
			int curProgress = PlayerData.GetProgress();
			
			// Progress holds the highest scene index passed and is never lowered by replaying an
			// earlier level.
			if(curProgress < Application.loadedLevel)
			{
				PlayerData.SetProgress(Application.loadedLevel);
				PlayerData.SaveToPrefs();
				
				// Reaching maxLevelIdx arms the one-shot gift that GUIManager.Finish consumes.
				if(PlayerData.GetProgress() >= guiManager.maxLevelIdx)
				{
					guiManager.ShowGameGift();
				}
			}
			
			guiManager.Finish(true);
		}
		else
			guiManager.Finish(false);
	}
	
	public void Failed()
	{
		timeManager.PauseCounting();
	}
	
	public void CoinCollected()
	{
		gatheredCoins++;
		coinsToDisplay = string.Empty;
		// Same two-digit format as Start, e.g. the third of 12 coins shows "03/12".
		if(gatheredCoins < 10)
			coinsToDisplay = "0" + gatheredCoins + "/";
		else
			coinsToDisplay = gatheredCoins + "/";
		
		if(coins.Length < 10)
			coinsToDisplay += "0" + coins.Length;
		else
			coinsToDisplay += coins.Length;
		guiManager.coins = coinsToDisplay;
	}
	
	public bool CanFinish()
	{
		// With no coins in the level this is true from the start.
		if(gatheredCoins >= coins.Length)
			return true;
		else
			return false;
	}
	
	public void DestroyMusic()
	{
		if(musicPlayerGO)
			musicPlayerGO.GetComponent<MusicPlayer>().Destroy();
	}
	
	/// <summary>
	/// The re-enable coroutine runs on this manager, not on the target, so deactivating the target
	/// does not stop it; the wait uses scaled time.
	/// </summary>
	public void DisableObject(GameObject target, float duration)
	{
		target.SetActive(false);
		StartCoroutine(EnableObject(target, duration));
	}
	
	private IEnumerator RestartOver()
	{
		yield  return new WaitForSeconds(3.5f);
		inRestart = false;
	}
	
	private IEnumerator EnableObject(GameObject target, float waitTime)
	{
		yield return new WaitForSeconds(waitTime);
		target.SetActive(true);
	}
	
	void Update () {}
}
