/*
 * A persistent once-per-second clock that advances the career server time while the career is
 * unlocked and raises RaiseTimesUpEvent once it is locked. Update counts real seconds from
 * startTime and adds one second to ServerStatus.TimeNow per tick. After the app resumes, it adds
 * the measured pause length instead. When career data finishes loading, the countdown restarts.
 */
using System;
using Allemex.Minifootball.Career;
using UnityEngine;

namespace Allemex.Minifootball
{
	public class TimeController : MonoBehaviour
	{
		public static TimeController Instance;

		void Awake ()
		{
			if (object.ReferenceEquals (Instance, null)) {
				DontDestroyOnLoad (gameObject);
				Instance = this;
				timerEnabled = true;
			} else if (!object.ReferenceEquals (Instance, this)) {
				Destroy (this.gameObject);
			}
		}

		public event Action RaiseTimesUpEvent;

		
		public TimeSpan LeftTime {
			get {
				return AppData.Career.ServerStatus.LeftTime;
			}
		}
		public TimeSpan leftTimeValue {
			get {
				return new TimeSpan (LeftTime.Ticks);
			}
		}
		public string leftTimeString {
			get {
				// Each field is split into tens and units, so 1 h 5 min 9 s prints as 01:05:09.
				return AppData.Career.ServerStatus.IsLocked ? "00:00:00" : string.Format ("{0}{1}:{2}{3}:{4}{5}", LeftTime.Hours / 10, LeftTime.Hours % 10, LeftTime.Minutes / 10, LeftTime.Minutes % 10, LeftTime.Seconds / 10, LeftTime.Seconds % 10);
			}
		}
		
		void OnEnable ()
		{
			AppData.CareerService.CareerDataLoadingEnd += CareerService_CareerDataLoadingEnd;
		}
		
		void OnDisable ()
		{
			AppData.CareerService.CareerDataLoadingEnd -= CareerService_CareerDataLoadingEnd;
		}

		void CareerService_CareerDataLoadingEnd ()
		{
			Initialize ();
		}
		
		
		public void Initialize ()
		{
			StartCountDown ();
		}


		bool timerEnabled;

		public void StartCountDown ()
		{
			timerEnabled = true;
		}

		public void StopCountDown ()
		{
			timerEnabled = false;
		}

		
		float startTime;
		void Update ()
		{
			if (!timerEnabled)
				return;
			
			// startTime begins at 0, so the first tick comes once a second of game time has passed
			// since startup.
			float t = Time.time - startTime;
			
			int mins = Mathf.FloorToInt (t / 60);
			int secs = Mathf.FloorToInt (t % 60);

			if (t >= 1) {
				startTime = Time.time;
				
				if (AppData.Career.ServerStatus.IsLocked) {
					TimeEclipsed ();
				} else {
					// After a resume, one tick adds the whole pause length in place of a single
					// second, covering the time when Update was not running.
					if(correctTime){
						correctTime = false;
						AppData.Career.ServerStatus.TimeNow = AppData.Career.ServerStatus.TimeNow.Add (TimeSpan.FromSeconds (pauseDuration));
					}else{
						AppData.Career.ServerStatus.TimeNow = AppData.Career.ServerStatus.TimeNow.Add (TimeSpan.FromSeconds (1));
					}
				}
			}
		}

		void TimeEclipsed ()
		{
			if (RaiseTimesUpEvent != null)
				RaiseTimesUpEvent ();
			// The countdown stops after the event, so the event is raised only once until
			// StartCountDown runs again.
			AppData.Career.ServerStatus.Working = true;
			StopCountDown ();
		}


		private float pauseStart;
		private float pauseDuration;
		private bool correctTime;
		
		
		public void OnApplicationPause (bool pause)
		{
			if (pause)
				pauseStart = Time.realtimeSinceStartup;
			else {
				pauseDuration = Time.realtimeSinceStartup - pauseStart;
				correctTime = true;
			}
		}

	}
}
