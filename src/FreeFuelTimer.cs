/*
 * Keeps a persistent countdown that adds fuel over time, refilling one unit every 300 seconds
 * while fuel is below 2 and at a base interval from game data otherwise. The countdown is stored
 * as a start time plus the current interval, and NextRefillSeconds is derived from both. Only the
 * start ticks go to PlayerPrefs; on load or resume, elapsed time is reconciled and TimerFinished
 * credits every interval that passed. Player data changes start or stop it, and pausing or
 * quitting schedules a notification for full fuel.
 */
using System;
using UnityEngine;
using MIVEFEN.Localization;

public class FreeFuelTimer : MonoBehaviour {

	const string prefsKey = "FFT";

	/// <summary>
	/// Created on first access to Instance and parented under the persistent anchor.
	/// </summary>
	private static FreeFuelTimer instance;
	public static FreeFuelTimer Instance {
		get {
			if (instance == null) {
				Create ();
			}
			return instance;
		}
	}

	DateTime timerStart;
	int currentRefillTime;
	
	public int BaseRefillSeconds { get; set; }
	public int FastRefillSeconds { get; set; }

	/// <summary>
	/// With a 300 second interval started 120 seconds ago this returns 180, and it goes negative
	/// once overdue.
	/// </summary>
	public int NextRefillSeconds {
		get {
			return (int)(currentRefillTime - (DateTime.Now - timerStart).TotalSeconds);
		}
		private set {
			// The setter moves timerStart so the getter returns value, which is why callers set
			// currentRefillTime first.
			timerStart = DateTime.Now.Subtract (TimeSpan.FromSeconds (currentRefillTime - value));
		}
	}

	public static void Create(){
		instance = CreationHelper.SpawnScriptInstance<FreeFuelTimer>(PersistentAnchor.Get());
		instance.Init();
	}

	void Init(){
		Init(GameData.instance.fuelRefillSeconds);
	}
	
	/// <summary>
	/// The intervals must be set before Load, because Load may run RefreshTimer, which reads them.
	/// </summary>
	void Init(int refillSeconds){
		FastRefillSeconds = 300;
		BaseRefillSeconds = refillSeconds;
		currentRefillTime = GetRefillTime ();
		Load ();
		PlayerData.ChangedEvent += PlayerDataChanged;
	}

	bool running;
	public bool IsRunning { get { return running; } }

	public void StartTimer(){
		if (!running) {
			RestartTimer ();
		} else {
			RefreshTimer ();
		}
	}

	public void RestartTimer(){
		currentRefillTime = GetRefillTime();
		NextRefillSeconds = currentRefillTime;
		this.Reinvoke(TimerFinished, NextRefillSeconds);
		running = true;
		Save ();
	}

	/// <summary>
	/// The clamp keeps remaining time within the current interval, e.g. 250 seconds left with a 120
	/// second interval becomes 120.
	/// </summary>
	public void RefreshTimer(){

		if(PlayerData.IsFuelFull()){
			StopTimer ();
		} else if (NextRefillSeconds < 0) {
			TimerFinished ();
		} else{
			int nextRefillSeconds = Mathf.Clamp(NextRefillSeconds, 0, GetRefillTime ());
			currentRefillTime = GetRefillTime();
			NextRefillSeconds = nextRefillSeconds;
			this.Reinvoke(TimerFinished, NextRefillSeconds);
			running = true;
		}
	}

	/// <summary>
	/// Spends elapsed seconds one interval at a time at each fuel level, e.g. fuel 0, base 600, 700
	/// seconds elapsed: pool 701, minus 300 and 300 gives 2 fuel, and 101 is carried so the next
	/// refill is 499 seconds away.
	/// </summary>
	void TimerFinished(){
		int fakeFuel = (int)PlayerData.Fuel;
		int timePool = (int)(DateTime.Now - timerStart).TotalSeconds + 1;
		int refillFuelAmount = 0;
		int refillTime;
		while ((refillTime = GetRefillTime (fakeFuel)) <= timePool){
			refillFuelAmount ++;
			fakeFuel ++;
			timePool -= refillTime;
		};
	
		int nextRefillSeconds = timePool;

		currentRefillTime = GetRefillTime (fakeFuel);
		NextRefillSeconds = currentRefillTime - nextRefillSeconds;

		if(refillFuelAmount > 0){
			PlayerData.AddFuel(refillFuelAmount);
		}

		RefreshTimer ();
		Save ();
	}

	public int GetRefillTime(){
		return GetRefillTime ((int)PlayerData.Fuel);
	}

	private int GetRefillTime(int currentFuel){
		if (currentFuel < 2) {
			return FastRefillSeconds;
		}
		return BaseRefillSeconds;
	}

	/// <summary>
	/// Adds the intervals for each later unit to the current remaining time, e.g. fuel 1, max 4,
	/// base 600, 100 left gives 1300.
	/// </summary>
	public int GetFullRefillTime(){
		if (PlayerData.UnlimitedFuel) {
			return 0;
		}
		int soFar = NextRefillSeconds;
		int fuel = (int)PlayerData.Fuel;
		int full = PlayerData.MaxFuel;
		while (fuel < full - 1) {
			fuel ++;
			soFar += GetRefillTime(fuel);
		}
		return soFar;
	}

	public void StopTimer(){
		running = false;
		this.CancelInvoke(TimerFinished);
	}

	/// <summary>
	/// Only the start time is kept; the interval is recomputed from current fuel when loaded.
	/// </summary>
	void Save(){
		PlayerPrefs.SetString(prefsKey, running ? timerStart.Ticks.ToString() : null);
	}

	void Load(){
		string str = PlayerPrefs.GetString(prefsKey);
		if (!string.IsNullOrEmpty(str)) {
			timerStart = new DateTime (System.Int64.Parse (str));
			RefreshTimer ();
		}
	}

	void PlayerDataChanged(){
		if (!PlayerData.IsFuelFull ()) {
			StartTimer ();
		} else {
			StopTimer ();
		}
	}

	/// <summary>
	/// Pausing schedules the notification; resuming settles time spent in the background.
	/// </summary>
	void OnApplicationPause(bool pause)
	{
		if (Global.PauseEventSuppressed ())
			return;

		if (pause) {
			SetNotifs();
		} else {
			RefreshTimer();
		}
	}

	void OnApplicationQuit()
	{
		SetNotifs ();
	}
	
	void SetNotifs()
	{
		if (!PlayerData.IsFuelFull ()) {			
			Notifications.Instance.CreateNotification ("fuelrefill", DateTime.Now.AddSeconds (FreeFuelTimer.Instance.GetFullRefillTime ()), LocalizationManager.GetText ("notif_fuel_refilled"), string.Empty);
		}
	}
}
