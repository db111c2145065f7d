/*
 * Runs the match flow: a start menu where up to four local players join or drop out, the match
 * clock, deaths, losses and the winner, plus HUD icon bars and pooled sound effects. Update reads
 * menu buttons while start is set and otherwise counts down the clock, calling ShowWinner once
 * when it runs out. Other scripts reach the instance through the static gameHandler field, which
 * Start assigns, to report deaths, play clips and refresh icons. PlayerLost marks a player as
 * ended, and CheckHandleForWinner declares a winner as soon as one player is left.
 */
using UnityEngine;
using UnityEngine.Networking;
using UnityEngine.UI;
using UnityStandardAssets.CrossPlatformInput;

public class GameHandler : MonoBehaviour {

	/// <summary>
	/// Set in Start, so calls through it before Start has run find it unassigned.
	/// </summary>
	public static GameHandler gameHandler;
	public bool credits;
	public GameObject creditsCanvas;
	public bool info;
	public GameObject infoCanvas;
	public bool start;
	public GameObject startCanvas;
	public Text MatchTimer;
	public float matchTimeLeft;
	private bool winnerShown;
	public GameObject tempCamera;
	public bool online;
	public GameObject singlePlayerViewCanvas;
	public GameObject networkingObject;
	public GameObject playerViewCanvas;
	public GameObject[] playersViewports;
	public GameObject[] playersCameras;
	public GameObject[] players;
	public GameObject[] playersConnectedUI;
	public GameObject[] playerLoseScreen;
	public GameObject[] playerWinScreen;
	public int[] playerDeaths = new int[4];
	/// <summary>
	/// All four players begin joined; Fire2 buttons remove them before the match starts.
	/// </summary>
	public bool[] playersConnect = new bool[4] {true, true, true, true};
	/// <summary>
	/// True once a player has lost; ShowWinner and CheckHandleForWinner skip such players.
	/// </summary>
	public bool[] playersEnd = new bool[4];
	public Text[] deaths;
	public GameObject[] deathIcons;
	public GameObject[] runeIcons;
	public GameObject[] healthIcons;
	public GameObject[] golemHealthIcons;
	public int currentToPlayLocation;
	/// <summary>
	/// Start replaces this array with ten new sources on this object, each at volume 0.3, which
	/// HandleClip uses in turn.
	/// </summary>
	public AudioSource[] noiseSources = new AudioSource[10];
	public AudioSource musicPlayer;

	void Start () {
		gameHandler = this;
		musicPlayer = GetComponent<AudioSource>();
		noiseSources = new AudioSource[10];
		for (int i = 0; i < noiseSources.Length; i++) {
			noiseSources[i] = gameObject.AddComponent<AudioSource>();
			noiseSources[i].volume = 0.3f;
		}
		currentToPlayLocation = 0;
	}

	void Update () {
		if (start) {
			// While credits or info are open, joining and cancelling are ignored, but the other
			// buttons still work.
			if (!credits && !info) {
				if (CrossPlatformInputManager.GetButtonDown ("Jump0")) {
					AcceptPlayer (0);
				}
				if (CrossPlatformInputManager.GetButtonDown ("Jump1")) {
					AcceptPlayer (1);
				}
				if (CrossPlatformInputManager.GetButtonDown ("Jump2")) {
					AcceptPlayer (2);
				}
				if (CrossPlatformInputManager.GetButtonDown ("Jump3")) {
					AcceptPlayer (3);
				}

				if (CrossPlatformInputManager.GetButtonDown ("Fire20")) {
					CancelPlayer (0);
				}
				if (CrossPlatformInputManager.GetButtonDown ("Fire21")) {
					CancelPlayer (1);
				}
				if (CrossPlatformInputManager.GetButtonDown ("Fire22")) {
					CancelPlayer (2);
				}
				if (CrossPlatformInputManager.GetButtonDown ("Fire23")) {
					CancelPlayer (3);
				}
			}

			if (CrossPlatformInputManager.GetButtonDown ("Cancel")) {
				OpenStartMenu ();
			}
			if (CrossPlatformInputManager.GetButtonDown ("StartButton")) {
				StartGame ();
			}
			if (CrossPlatformInputManager.GetButtonDown ("SelectButton")) {
				StartGameOnline ();
			}
			if (CrossPlatformInputManager.GetButtonDown ("XButton") && !credits) {
				OpenCredits ();
			}
			if (CrossPlatformInputManager.GetButtonDown ("YButton") && !info) {
				OpenInfo ();
			}
			if (CrossPlatformInputManager.GetButtonDown ("BButton")) {
				OpenStartMenu ();
			}
		} else {
			// Once the clock passes below zero, ShowWinner decides the match once, and the result stays.
			if (matchTimeLeft >= 0) {
				DisplayTime ();
				matchTimeLeft -= Time.deltaTime;
			} 
			else if (!winnerShown) {
				winnerShown = true;
				ShowWinner();
			}
		}
	}

	/// <summary>
	/// Example: 125.7 s floors to 125, and 125 % 60 = 5 is padded to "05", while 125.7 / 60 floors
	/// to 2, giving "2:05"; the opening 420 s shows "7:00".
	/// </summary>
	public void DisplayTime() {
		string timeText = "" + (Mathf.FloorToInt(matchTimeLeft) % 60);
		if (Mathf.FloorToInt(matchTimeLeft) % 60 < 10) {
			timeText = "0" + timeText;
		}
		MatchTimer.text = "" + Mathf.FloorToInt(matchTimeLeft/60) + ":" + timeText;
	}

	public void ShowWinner() {
		int i;
		// Deaths are negated so the fewest deaths scores highest; the array keeps the negated
		// values afterwards.
		for (i = 0; i < playersConnect.Length; i++) {
			playerDeaths [i] *= -1;
		}
		// A player who is still in play needs fewer than 99 deaths to beat this starting score. If
		// every player has ended, winner stays -1 and every player gets a lose screen.
		int bestScore = -99;
		int winner = -1;
		bool overRideForDraw = false;
		// Example: deaths {2,1,1,3} become {-2,-1,-1,-3}; player 0 leads, player 1 beats it,
		// player 2 ties player 1 and sets the flag, and player 3 is lower, so the match is a tie.
		for (i = 0; i < playersConnect.Length; i++) {
			// A later player still in play equal to the current best flags a draw; a strictly
			// better player still in play clears it.
			if (bestScore == playerDeaths [i] && !playersEnd [i])
				overRideForDraw = true;
			if (bestScore < playerDeaths [i] && !playersEnd [i]) {
				bestScore = playerDeaths [i];
				winner = i;
				overRideForDraw = false;
			}
		}
		if (overRideForDraw) {
			MatchTimer.text = "TIE!";
			for (i = 0; i < playersConnect.Length; i++) {
				// Passing false keeps CheckHandleForWinner from raising a win screen during a tie.
				PlayerLost (i, false);
			}
		} else {
			for (i = 0; i < playersConnect.Length; i++) {
				MatchTimer.text = "END!";

				if (i == winner) {
					playerWinScreen [i].SetActive (true);
				} else {
					PlayerLost (i);
				}

			}
		}
	}

	/// <summary>
	/// Cycles through the ten sources, so up to ten clips overlap and the eleventh restarts the
	/// source of the oldest. A pitch of 0.9 to 1.1 varies repeated sounds.
	/// </summary>
	public void HandleClip (AudioClip clip) {
		noiseSources [currentToPlayLocation].clip = clip;
		noiseSources [currentToPlayLocation].pitch = Random.Range (0.9f, 1.1f);
		noiseSources [currentToPlayLocation].Play ();
		currentToPlayLocation ++;
		if (currentToPlayLocation >= noiseSources.Length) {
			currentToPlayLocation = 0;
		}
	}

	public void OpenStartMenu() {
		start = true;
		credits = false;
		info = false;
		startCanvas.SetActive(true);
		infoCanvas.SetActive(false);
		creditsCanvas.SetActive (false);
		playerViewCanvas.SetActive(false);
	}

	/// <summary>
	/// Does nothing unless at least one player has joined.
	/// </summary>
	public void StartGame() {
		bool shouldStart = false;
		for (int i = 0; i < playersConnect.Length; i ++) {
			if (playersConnect [i]) {
				shouldStart = true;
				break;
			}
		}
		if (!shouldStart)
			return;

		start = false;
		credits = false;
		info = false;
		startCanvas.SetActive (false);
		creditsCanvas.SetActive (false);
		playerViewCanvas.SetActive (true);
		infoCanvas.SetActive(false);
		singlePlayerViewCanvas.SetActive(false);

		for (int i = 0; i < playersConnect.Length; i ++) {
			if (playersConnect [i]) {
				playersViewports [i].SetActive (true);
				playersCameras [i].SetActive (true);
				players [i].SetActive (true);
			} else {
				// A player who did not join is handled as lost; if only one player joined, the
				// check in PlayerLost shows that player's win screen straight away.
				PlayerLost (i);
			}
		}
		// Match length in seconds, counted down in Update.
		matchTimeLeft = 420;
		tempCamera.SetActive (false);
	}

	public void StartGameOnline() {
		for (int i = 0; i < playersConnect.Length; i ++) {
			players [i].SetActive (false);
		}
		online = true;
		start = false;
		credits = false;
		info = false;
		startCanvas.SetActive (false);
		creditsCanvas.SetActive (false);
		playerViewCanvas.SetActive (false);
		infoCanvas.SetActive(false);
		singlePlayerViewCanvas.SetActive(true);
		// Online play hands control to the NetworkManagerHUD on networkingObject and hides all
		// four local players.
		networkingObject.GetComponent<NetworkManagerHUD> ().enabled = true;
		tempCamera.SetActive (false);
	}

	public void OpenCredits() {
		credits = true;
		start = true;
		info = false;
		playerViewCanvas.SetActive(false);
		startCanvas.SetActive(false);
		creditsCanvas.SetActive(true);
		infoCanvas.SetActive(false);
	}

	public void OpenInfo() {
		credits = false;
		start = true;
		info = true;
		playerViewCanvas.SetActive (false);
		startCanvas.SetActive (false);
		creditsCanvas.SetActive (false);
		infoCanvas.SetActive (true);
	}

	public void PlayerDeath(int player) {
		// The character is reset and the death is counted, but the player stays in the match.
		players [player].GetComponent<CharacterHandler> ().Reset ();
		playerDeaths [player] ++;
		deaths [player].text = "" + playerDeaths [player];
		deathIcons [player].SetActive (true);
	}

	public void PlayerLost(int player) {
		PlayerLost (player, true);
	}

	public void PlayerLost(int player, bool show) {
		playersConnectedUI [player].SetActive (false);
		playersEnd [player] = true;
		players [player].SetActive (false);
		playerLoseScreen [player].SetActive (true);
		if (show)
			CheckHandleForWinner ();
	}

	/// <summary>
	/// Shows a win screen only when exactly one player has not ended; with none or several left it
	/// does nothing.
	/// </summary>
	public void CheckHandleForWinner() {
		int numberLeft = 0;
		int playerPos = -1;
		for (int i = 0; i < playersEnd.Length; i ++) {
			if (!playersEnd [i]) {
				playerPos = i;
				numberLeft++;
			}
		}
		if (numberLeft == 1) {
			playerWinScreen [playerPos].SetActive (true);
		}
	}

	public void CancelPlayer(int player) {
		playersConnect [player] = false;
		playersConnectedUI [player].SetActive (false);
	}

	public void AcceptPlayer(int player) {
		playersConnect [player] = true;
		playersConnectedUI [player].SetActive (true);
	}

	/// <summary>
	/// Shows the first runes icons and hides the rest up to MAX_RUNES, so runeIcons needs at least
	/// MAX_RUNES entries. Example: runes 3, max 5 turns on icons 0 to 2 and turns off 3 and 4.
	/// </summary>
	public void UpdateRunes(int runes, int MAX_RUNES) {
		for (int i = 0; i < MAX_RUNES; i ++) {
			if (i < runes) {
				runeIcons [i].SetActive (true);
			} else {
				runeIcons [i].SetActive (false);
			}
		}
	}

	/// <summary>
	/// Follows the same pattern as UpdateRunes, using healthIcons.
	/// </summary>
	public void UpdateHealth(int playerHealth, int MAX_HEALTH) {
		for (int i = 0; i < MAX_HEALTH; i++) {
			if (i < playerHealth) {
				healthIcons [i].SetActive (true);
			} else {
				healthIcons [i].SetActive (false);
			}
		}
	}
	/// <summary>
	/// Follows the same pattern, using golemHealthIcons.
	/// </summary>
	public void UpdateHealthGolem(int gHealth, int MAX_GHEALTH) {
		for (int i = 0; i < MAX_GHEALTH; i++) {
			if (i < gHealth) {
				golemHealthIcons [i].SetActive (true);
			} else {
				golemHealthIcons [i].SetActive (false);
			}
		}
	}
}
