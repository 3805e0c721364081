/*
 * A persistent sound hub whose static wrappers forward to the live instance and do nothing without
 * one. Effects play as one-shots on sourceSound only while soundEnabled is true. Music is paused
 * or resumed on sourceMusic. _initialize maps the saved sound mode onto these two switches and
 * hooks wallet changes to the money sounds.
 */
using UnityEngine;

namespace Allemex.Minifootball
{
public class SoundController : MonoBehaviour
{
	public static SoundController Instance;
	
	public AudioClip UiEnter;
	public AudioClip UiBack;
	public AudioClip UiClick;
	public AudioClip UiSwitch;
	public AudioClip CrowdPositive;
	public AudioClip CrowdNegative;
	public AudioClip CrowdGoalPositive;
	public AudioClip CrowdGoalNegative;
	public AudioClip[] Whistles;
	public AudioClip WhistleEnd;
	public AudioClip[] CountdownSounds;
	public AudioClip BallGoal;
	public AudioClip BallPost;
	public AudioClip PlayerBump;
	public AudioClip[] BallKick;
	public AudioClip MoneyGain;
	public AudioClip MoneySpend;

	/// <summary>
	/// soundEnabled starts false, so no effect plays until _initialize or PlaySound turns it on.
	/// </summary>
	private bool soundEnabled;
	private bool musicEnabled;

	public AudioSource sourceSound;
	public AudioSource sourceMusic;

	void Awake ()
	{
		if (object.ReferenceEquals (Instance, null)) {
			print("DontDestroyOnLoad: " + gameObject.name);
			DontDestroyOnLoad (gameObject);
			Instance = this;
			// Only the surviving instance initializes, so duplicates never attach wallet handlers.
			_initialize ();
		} else if (!object.ReferenceEquals (Instance, this)) {
			print("Destroy: " + gameObject.name);
			Destroy (this.gameObject);
		}
	}

	/// <summary>
	/// Re-reads the current sound mode, so calling it applies a changed setting.
	/// </summary>
	public static void Initialize ()
	{
		if (Instance)
			Instance._initialize ();
	}
	
	void _initialize ()
	{
		// FxMusic resumes music and enables effects, Fx pauses music but keeps effects on, and Off
		// pauses music and disables effects.
		if (AppData.GameData.Settings.CurrentSoundMode == SoundMode.FxMusic) {
			PlayMusic ();
			PlaySound ();
		}
		if (AppData.GameData.Settings.CurrentSoundMode == SoundMode.Fx) {
			StopMusic ();
			PlaySound ();
		}
		
		if (AppData.GameData.Settings.CurrentSoundMode == SoundMode.Off) {
			sourceSound.Stop ();
			StopMusic ();
			StopSound ();
		}

		// Removing the handler before adding it keeps a single subscription even when Initialize
		// runs repeatedly.
		AppData.LocalWallet.OnChange -= LocalWallet_OnChange;
		AppData.LocalWallet.OnChange += LocalWallet_OnChange;
	}

	void LocalWallet_OnChange (bool obj)
	{
		// Money sounds are skipped while the career service reports it is working.
		if(!AppData.CareerService.IsWorking)
			PlayMoneyChange (obj);
	}

	void _PlayButtonClick (ButtonType type)
	{
		if (soundEnabled) {
			switch (type) {
			case ButtonType.Enter:
				sourceSound.PlayOneShot (UiEnter);
				break;
			case ButtonType.Click:
				sourceSound.PlayOneShot (UiClick);
				break;
			case ButtonType.Swipe:
				break;
			case ButtonType.Back:
				sourceSound.PlayOneShot (UiBack);
				break;
			case ButtonType.Switch:
				sourceSound.PlayOneShot (UiSwitch);
				break;
			default:
				break;
			}
		}
	}

	void _PlayMoneyChange (bool add)
	{
		if (soundEnabled) {
			if (add) {
				sourceSound.PlayOneShot (MoneyGain);
			} else {
				sourceSound.PlayOneShot (MoneySpend);
			}
		}
	}
	
	/// <summary>
	/// num indexes CountdownSounds directly, so it must be within the array's length.
	/// </summary>
	void _PlayCountdown (int num)
	{
		if (soundEnabled) {
			sourceSound.PlayOneShot (CountdownSounds [num]);
		}
	}
	
	void _PlayWhistleEnd ()
	{
		if (soundEnabled) {
			sourceSound.PlayOneShot (WhistleEnd);
		}
	}
	
	void _PlayWhistle (int num)
	{
		if (soundEnabled) {
			sourceSound.PlayOneShot (Whistles [num]);
		}
	}

	/// <summary>
	/// Like the other static wrappers, this uses Unity's bool check, which is also false once the
	/// instance is destroyed.
	/// </summary>
	public static void PlayButtonClick (ButtonType type)
	{
		if(Instance)
		Instance._PlayButtonClick (type);
	}

	public static void PlayMoneyChange (bool add)
	{
		if(Instance)
		Instance._PlayMoneyChange (add);
	}

	public static void PlayCountdown (int num)
	{
		if(Instance)
		Instance._PlayCountdown (num);
	}
	
	public static void PlayWhistleEnd ()
	{
		if(Instance)
		Instance._PlayWhistleEnd ();
	}
	
	public static void PlayWhistle (int num)
	{
		if(Instance)
		Instance._PlayWhistle (num);
	}
	
	/// <summary>
	/// Music is resumed with UnPause and halted with Pause, rather than being played or stopped.
	/// </summary>
	public static void PlayMusic ()
	{
		if(Instance)
		Instance.sourceMusic.UnPause ();
	}
	
	public static void StopMusic ()
	{
		if(Instance)
		Instance.sourceMusic.Pause ();
	}
	
	public static void StopSound ()
	{
		if(Instance)
		Instance.soundEnabled = false;
	}
	
	public static void PlaySound ()
	{
		if(Instance)
		Instance.soundEnabled = true;
	}

	public static void PlayOnGoal (bool home)
	{
		if(Instance)
		Instance._PlayOnGoal (home);
	}

	/// <summary>
	/// A home goal plays the negative crowd clip, and any other goal plays the positive one.
	/// </summary>
	void _PlayOnGoal (bool home)
	{
		if (soundEnabled) {
			if (home) {
				sourceSound.PlayOneShot (CrowdGoalNegative);
			} else {
				sourceSound.PlayOneShot (CrowdGoalPositive);
			}
		}	
	}

	public static void PlayOnBallPost ()
	{
		if(Instance)
		Instance._PlayOnBallPost ();
	}

	void _PlayOnBallPost ()
	{
		if (soundEnabled) {
			sourceSound.PlayOneShot (BallPost);
		}
	}

	public static void PlayOnPlayerBump ()
	{
		if(Instance)
		Instance._PlayOnPlayerBump ();
	}

	void _PlayOnPlayerBump ()
	{
		if (soundEnabled) {
			sourceSound.PlayOneShot (PlayerBump);
		}
	}

	public static void PlayOnBallGoal ()
	{
		if(Instance)
		Instance._PlayOnBallGoal ();
	}

	void _PlayOnBallGoal ()
	{
		if (soundEnabled) {
			sourceSound.PlayOneShot (BallGoal);
		}
	}

	public static void PlayOnBallKick ()
	{
		if(Instance)
		Instance._PlayOnBallKick ();
	}
	
	void _PlayOnBallKick ()
	{
		if (soundEnabled) {
			// The integer Random.Range excludes its maximum, so any clip in BallKick can be
			// picked; an empty array throws.
			sourceSound.PlayOneShot (BallKick [UnityEngine.Random.Range (0, BallKick.Length)]);
		}
	}

	public static void PlayGameEnd (bool pos)
	{
		if(Instance)
		Instance._PlayGameEnd (pos);
	}
	
	void _PlayGameEnd (bool pos)
	{
		if (soundEnabled) {
			sourceSound.PlayOneShot (pos ? CrowdPositive : CrowdNegative);
		}
	}
}
}
