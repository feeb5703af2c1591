/*
 * Runs the app's lifecycle as a singleton. On awake it counts launches and records the first
 * launch date in PersistenceManager. Start then marks the session as begun, starts the remote game
 * config download, and sends launch analytics. It then waits for ResourcesManager's tag config and
 * uses a per-bundle dictionary to pick CurrentMode and the minigames mode. Pause handling branches
 * on the configured game type. SessionStatus raises SessionStart or SessionEnd only when its value
 * actually changes.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Globalization;
using DarkTonic.MasterAudio;
using System.Collections.Generic;
using Offers;

public class ApplicationManager : BaseGenericSingleton<ApplicationManager> {

	public enum Mode {
		prch,
		ads
	}

    public event Action SessionEnd;
    public event Action SessionStart;

	public Mode CurrentMode { get; private set; }

    /// <summary>
    /// Counts days since LaunchDay, both in UTC, and adds one so that the first day is 1. For
    /// example, a launch 3 days and 5 hours ago gives timeSpan.Days 3, so Day is 4.
    /// </summary>
    public int Day {
        get {
            DateTime eventTime = DateTime.UtcNow;
            TimeSpan timeSpan = eventTime - LaunchDay;
            return timeSpan.Days + 1;
        }
    }

    public DateTime LaunchDay { get; private set; }
	public int LaunchNumber { get; set; }

	/// <summary>
	/// UniqueAwake sets this to true. While it is true, the hybrid pause path quits the app as soon
	/// as it is paused.
	/// </summary>
	public static bool CanQuitOnPause { get; set; }

    /// <summary>
    /// Start sets this to true and OnApplicationQuit sets it to false. Because the setter ignores a
    /// value that has not changed, repeated assignments never raise duplicate events.
    /// </summary>
    public bool SessionStatus {
        get { return sessionStatus; }
        set {
            if (sessionStatus != value) {
                sessionStatus = value;
                if (sessionStatus) { OnSessionStart(); }
                else { OnSessionEnd(); }
            }
        }
    }

    private bool isPaused;
    private bool sessionStatus;

    protected void OnApplicationPause (bool pause) {
        if (Configuration.Instance.gameType == GameType.Hybrid) {
            OnApplicationPauseHybrid(pause);
        } else {
            OnApplicationPauseDefault(pause);
        }
    }

    /// <summary>
    /// Uses isPaused so that the Unpause offer location is entered only when this object saw the
    /// matching pause. A resume with no prior pause does nothing.
    /// </summary>
    private void OnApplicationPauseDefault(bool pause) {
        if (pause) {
            isPaused = true;
        } else if (isPaused) {
            isPaused = false;
            OffersManager.Instance.EnterToOfferLocation(ScenarioLocation.Unpause);
        }
    }

    private void OnApplicationPauseHybrid(bool pause) {
        if (pause) {
            isPaused = true;
            if (CanQuitOnPause)
            {
                Quit();
            }
        } else if (isPaused) {
            isPaused = false;
            // When RefreshData returns true, the current game logic is dropped and the lobby is
            // reloaded. Otherwise the resume follows the same offer path as the default mode.
            if (PersistenceManager.RefreshData())
            {
                GameContext.GameLogic = null;
                ScenesManager.Instance.LoadLobby(true, true);
            }
            else
            {
                OffersManager.Instance.EnterToOfferLocation(ScenarioLocation.Unpause);
            }
        }
    }

	protected void OnApplicationQuit () {
        SessionStatus = false;
    }

	private void ScenesManager_LevelLoaded() {
		// The popup needs three things: the fifth launch, the lobby scene, and an unfinished rate
		// mission. The handler unsubscribes only after showing the popup, so earlier non-matching
		// loads leave it listening for the next one.
		if (LaunchNumber == 5 && ScenesManager.Instance.IsLobby && !RatePopup.MissionComplete) {
			PopupsManager.Instance.ratePopup.Show();
			ScenesManager.Instance.LevelLoaded -= ScenesManager_LevelLoaded;
		}
	}

	/// <summary>
	/// Runs as a coroutine. It waits one frame at a time, with no limit, until the tag config is
	/// ready, and only then sets the mode.
	/// </summary>
	protected IEnumerator Start() {
        SessionStatus = true;
		var factory = new UnityConfigProviderFactory();
		factory.UpdateConfig(this);
		Analytic.StartApplication();
		Analytic.SendEventFormat("launch_day_{0}", Day);
		// The lobby check for the rate popup is hooked up on the fifth launch only.
		if (LaunchNumber == 5) {
			ScenesManager.Instance.LevelLoaded += ScenesManager_LevelLoaded;
		}

		ITagConfigProvider provider = ResourcesManager.Instance;
		while (!provider.IsTagConfigReady) {
		    yield return null;
		}
		SetApplicationMode(provider);
    }

    public void Quit() {
        Application.Quit();
    }

	/// <summary>
	/// The launch number and launch day are initialized before the single Save, so both new values
	/// are written together.
	/// </summary>
	protected override void UniqueAwake () {
		base.UniqueAwake();
		Application.runInBackground = true;
		CanQuitOnPause = true;
		InitializeLaunchNumber();
        InitializeLaunchDay();
		PersistenceManager.Save();
	}

    /// <summary>
    /// On first launch the current UTC time is stored as an invariant-culture string. Later
    /// launches parse it with the same culture. If parsing fails, the current time is used for this
    /// session only, because the stored string is not overwritten, so Day reads 1.
    /// </summary>
    private void InitializeLaunchDay() {
        DateTime currentDate = DateTime.UtcNow;
        DateTime savedDate;
        
        string lastDateStr = PersistenceManager.GetString("LaunchDay", string.Empty);

        bool isDateInitialized = lastDateStr != string.Empty;

        if (!isDateInitialized)
        {
            savedDate = currentDate;
            string newDateStr = currentDate.ToString(CultureInfo.InvariantCulture);
            PersistenceManager.SetString("LaunchDay", newDateStr);
        }
        else if (!DateTime.TryParse(lastDateStr, CultureInfo.InvariantCulture, DateTimeStyles.None, out savedDate))
        {
            savedDate = currentDate;
        }

        LaunchDay = savedDate;
    }

	/// <summary>
	/// The stored counter defaults to 0, so the first launch yields 1 and the fifth yields 5.
	/// </summary>
	private void InitializeLaunchNumber() {
		int launch = PersistenceManager.GetInt("LaunchNumber", 0);
		launch++;
		PersistenceManager.SetInt("LaunchNumber", launch);
		LaunchNumber = launch;
	}

    private void OnSessionEnd() {
        Action action = SessionEnd;
        if (action != null) {
            action();
        }
    }

    private void OnSessionStart() {
        Action action = SessionStart;
        if (action != null) {
            action();
        }
    }

    /// <summary>
    /// Runs once per install, guarded by the WasAdPartSet flag. The adpart value is a percentage.
    /// If it is missing or not an integer it counts as 0, which means Coins. For example, with
    /// "30", Random.Range(0,100) &lt; 30 puts roughly 30% of installs on AdAndCoins. A value of 100
    /// or more always picks ads.
    /// </summary>
    private void SetAdPart(Dictionary<string,string> config)
    {
        if (PersistenceManager.GetInt("WasAdPartSet",0)==0) {
            string s;
            int adpart = 0;
            if (config.TryGetValue("adpart", out s)) {
                if (!int.TryParse(s, out adpart)) {
                    adpart = 0;
                }
            }
            MinigamesMode newMode;
            if (adpart != 0 && UnityEngine.Random.Range(0f, 100f) < adpart) {
                newMode = MinigamesMode.AdAndCoins;
                Analytic.SendEvent("ad_flow");
            } else {
                newMode = MinigamesMode.Coins;
                Analytic.SendEvent("purchases_flow");
            }
            GameContext.GameLogic.MinigamesMode = newMode;
            PersistenceManager.SetInt("WasAdPartSet",1);
            PersistenceManager.Save();
        }
    }

    /// <summary>
    /// The config key includes the bundle identifier. If the tag is missing, SetMode is not called,
    /// so CurrentMode keeps its default of prch, the first enum value. Minigames also fall back to
    /// Coins.
    /// </summary>
    private void SetApplicationMode(ITagConfigProvider provider) {
        string key = "add_config_" + Configuration.Instance.bundleIdentifier;
        Dictionary<string, string> config;
        if (provider.TryGetObjectByTag(key, out config)) {
            SetMode(config);
            SetAdPart(config);
        }
        else 
        {
            GameContext.GameLogic.MinigamesMode = MinigamesMode.Coins;
            Analytic.SendEvent("purchases_flow");
            Analytic.SendEvent("Failed to GetAdditionalConfig");
        }
    }

	/// <summary>
	/// A missing "mode" key or an unrecognized value leaves CurrentMode unchanged. The value "stop"
	/// quits the application instead.
	/// </summary>
	private void SetMode(Dictionary<string,string> config) {
		string value;
		if(config.TryGetValue("mode", out value)) {
			switch(value) {
			case "prch":
				CurrentMode = Mode.prch;
				break;
			case "ads":
				CurrentMode = Mode.ads;
				break;
			case "stop":
				Application.Quit();
				break;
			}
		}
	}
}
