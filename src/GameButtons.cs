/*
 * Button handlers that freeze time and audio to pause, and undo that freeze before resuming,
 * restarting, loading a level or the menu.
 */
using UnityEngine;
using UnityEngine.UI;

public class GameButtons : MonoBehaviour {
	public GameObject PauseUI;

	void Start () {
	
	}

	public void Restart(){
		AdmobAd.Instance ().LoadInterstitialAd (false);
		// Time scale and audio are reset before loading, since a restart from the pause panel
		// would otherwise start frozen.
		Time.timeScale = 1;
		AudioListener.pause = false;
		Application.LoadLevel(Application.loadedLevelName);
	}

	public void Resume(){
		Time.timeScale = 1;
		AudioListener.pause = false;
		PauseUI.SetActive (false);
	}

	public void Next(string nextlevelname){
		Time.timeScale = 1;

		// Saves "level" as one less than the scene name, so "3" stores 2; other names leave it
		// unchanged.
		if (nextlevelname.Equals("2")) {
			PlayerPrefs.SetInt("level",1);
		}
		if (nextlevelname.Equals("3")) {
			PlayerPrefs.SetInt("level",2);
		}
		if (nextlevelname.Equals("4")) {
			PlayerPrefs.SetInt("level",3);
		}
		if (nextlevelname.Equals("5")) {
			PlayerPrefs.SetInt("level",4);
		}

		AudioListener.pause = false;
		AdmobAd.Instance ().LoadInterstitialAd (false);
		Application.LoadLevel (nextlevelname);
	}
	
	public void Menu(){
		AdmobAd.Instance ().LoadInterstitialAd (false);
		Time.timeScale = 1;
		AudioListener.pause = false;
		Application.LoadLevel ("MainMenu");
	}

	public void Pause(){
		Time.timeScale = 0;
		AudioListener.pause = true;
		PauseUI.SetActive (true);
	}
}
