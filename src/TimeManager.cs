using UnityEngine;
using System.Collections;

/// <summary>
/// Level countdown in whole seconds, shown as MM:SS. Time spent paused is added back so pauses do
/// not use up time.
/// </summary>
public class TimeManager : MonoBehaviour {

	public GUIManager guiManager;
	public int gameTime;
	private bool canCount = false;
	private int minutes;
	private int seconds;
	private string displayTime;
	private string minutesS;
	private string secondsS;
	private string displaySTime = "00:00";
	private float startTime;
	private float pauseStartTime;
	private float pauseTime;
	private int pauses;
	private int startingGameTime;
	
	/// <summary>
	/// Formats gameTime for display before counting starts, and records it as the time to return to
	/// on Restart. Example: 125 gives "02:05".
	/// </summary>
	public void Calibrate () {
		startingGameTime = gameTime;
		int tmp = gameTime;
		minutes = 0;
		seconds = 0;
		while (tmp >= 60) {
			minutes += 1;
			tmp -= 60;		
		}
		seconds = Mathf.CeilToInt (tmp);
		
		if(minutes < 10) {
			minutesS = "0"+ minutes;
		} else {
			minutesS = ""+minutes;	
		}		
		if(seconds < 10) {
			secondsS = "0" + seconds;
		} else {
			secondsS = ""+ seconds;
		}
		
		displaySTime = minutesS + ":" + secondsS;
		
		//update GUI
		guiManager.timeToDisplay = displaySTime;
	}
	
	private void Update () {
		if(canCount) {
			//tmp var on how much seconds left, convert to min/sec
			gameTime = Mathf.RoundToInt(startTime - Time.time + pauseTime);
			float tmp = gameTime;
			minutes = 0;
			seconds = 0;
			while (tmp >= 60) {
				minutes += 1;
				tmp -= 60;		
			}
			seconds = Mathf.CeilToInt (tmp);
			//parse to string
			if(minutes < 10) {
				minutesS = "0"+ minutes.ToString();
			} else {
				minutesS = minutes.ToString();	
			}		
			if(seconds < 10) {
				secondsS = "0" + seconds.ToString();
			} else {
				secondsS = seconds.ToString();
			}
			displayTime = minutesS + ":" + secondsS;
			
			//update GUI
			guiManager.timeToDisplay = displayTime;
			
			//if <= 0 stop 
			if(gameTime <= 0) { 
				canCount = false;
			}
		}
	}
	
	/// <summary>
	/// Goes back to startingGameTime, which a checkpoint may have changed, and waits for
	/// StartCounting.
	/// </summary>
	public void Restart() {
		//reset timer
		canCount = false;
		gameTime = startingGameTime;
		pauseTime = 0.0f;
		pauses = 0;
		//parse new time to min/sec
		float tmp = gameTime;
		minutes = 0;
		seconds = 0;
		while (tmp >= 60) {
			minutes += 1;
			tmp -= 60;		
		}
		seconds = Mathf.CeilToInt(tmp);
		
		//parse to string
		if(minutes < 10) {
			minutesS = "0"+ minutes.ToString();
		} else {
			minutesS = minutes.ToString();	
		}		
		if(seconds < 10) {
			secondsS = "0" + seconds.ToString();
		} else {
			secondsS = seconds.ToString();
		}
		displayTime = minutesS + ":" + secondsS;
		
		//update GUI
		guiManager.timeToDisplay = displayTime;
	}
	
	public void StartCounting () {
		startTime = gameTime + Time.time;
		canCount = true;
	}
	
	public void PauseCounting () {
		canCount = false;
		if (pauses++ == 0) {
			pauseStartTime = Time.time;
		}
	}
	
	public void ContinueCounting () {
		// Pauses add up, so several time power-ups in one run each give back their full pause;
		// overlapping ones count once, and counting goes on when the last of them ends.
		if (pauses > 0 && --pauses > 0) {
			return;
		}
		pauseTime += Time.time - pauseStartTime;
		canCount = true;
	}
	
	public string CalculateRemTime() {
		//return remaining time
		return displayTime;
	}
	
	public IEnumerator TimeModifier () {
		//pause
		PauseCounting();
		//wait 5 sec
		yield return new WaitForSeconds (5.0f);
		//continue
		ContinueCounting ();
	}
	
	public void SetStartingGameTime(int time) {
		startingGameTime = time;
	} 
	
};
