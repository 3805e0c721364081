/*
 * Persisted game options, each kept as an index into a list of allowed values, so the Current
 * properties and Language read the selected entry. The Change methods step an index forward or
 * back with wrap-around. SaveSettings writes the string form to PlayerPrefs. The derived
 * properties are JsonIgnore, so only the value lists and indexes are serialized.
 */
using Allemex.Minifootball.Model;
using Newtonsoft.Json;
using UnityEngine;

namespace Allemex.Minifootball
{
	public class Settings : IModel
	{
		private int _gameDifficultyModeIndex = 0;
		
		private int[] _matchTimeValues = new int[]{ 30, 45, 60, 90, 120, 180 };
		/// <summary>
		/// Index 2 selects 60 from the match time list by default.
		/// </summary>
		private int _matchTimeIndex = 2;
		private int _careerMatchTime = 60;
		
		private Difficulty[] _gameDifficultyModeValues = new Difficulty[]{
			Difficulty.Dumb,
			Difficulty.Amateur,
			Difficulty.SemiPro,
			Difficulty.Pro,
			Difficulty.World,
			Difficulty.Legendary
		};
		
		private SoundMode[] _soundModeValues = new SoundMode[]{ SoundMode.FxMusic, SoundMode.Fx, SoundMode.Off };
		
		private Language[] _languageModeValues = new Language[]{ Language.en_us, Language.ka_ge };

		public int[] MatchTimeValues {
			get {
				return _matchTimeValues;
			}
			set {
				_matchTimeValues = value;
			}
		}

		public int MatchTimeIndex {
			get {
				return _matchTimeIndex;
			}
			set {
				_matchTimeIndex = value;
			}
		}

		/// <summary>
		/// This throws if MatchTimeIndex is outside MatchTimeValues, for example after a shorter
		/// list is assigned.
		/// </summary>
		[JsonIgnore]
		public int CurrentMatchTime {
			get {
				return _matchTimeValues [MatchTimeIndex];
			}
		}

		public int CareerMatchTime {
			get {
				return _careerMatchTime;
			}
			set {
				_careerMatchTime = value;
			}
		}

		public bool RadarIsDisabled {
			get;
			set;
		}

		public Difficulty[] GameDifficultyModeValues {
			get {
				return _gameDifficultyModeValues;
			}
			set {
				_gameDifficultyModeValues = value;
			}
		}

		public int GameDifficultyModeIndex {
			get {
				return _gameDifficultyModeIndex;
			}
			set {
				_gameDifficultyModeIndex = value;
			}
		}

		[JsonIgnore]
		public Difficulty CurrentDifficultyMode {
			get {
				return _gameDifficultyModeValues [GameDifficultyModeIndex];
			}
		}
		
		public SoundMode[] SoundModeValues {
			get {
				return _soundModeValues;
			}
			set {
				_soundModeValues = value;
			}
		}
		
		public int SoundModeIndex {
			get;
			set;
		}

		[JsonIgnore]
		public SoundMode CurrentSoundMode {
			get {
				return _soundModeValues [SoundModeIndex];
			}
		}

		public Language[] LanguageModeValues {
			get {
				return _languageModeValues;
			}
			set {
				_languageModeValues = value;
			}
		}

		public int LanguageModeIndex {
			get;
			set;
		}

		[JsonIgnore]
		public Language Language {
			get {
				return _languageModeValues [LanguageModeIndex];
			}
		}

		private int[] StadiumIndex;

		/// <summary>
		/// While the field is unset, reads return a new pair of zeros that is not stored.
		/// </summary>
		public int[] StadiumIndexes {
			get {
				if(object.ReferenceEquals(StadiumIndex, null)){
					return new int[2];
				}
				return StadiumIndex;
			}
			set {
				StadiumIndex = value;
			}
		}

		public int BallIndex {
			get;
			set;
		}


		public void ChangeSoundMode (bool next)
		{
			SoundModeIndex = UpdateParameter (next, SoundModeIndex, SoundModeValues.Length);
		}

		public void ChangeMatchTime (bool next)
		{
			MatchTimeIndex = UpdateParameter (next, MatchTimeIndex, _matchTimeValues.Length);
		}
		
		public void ChangeDifficultyMode (bool next)
		{
			GameDifficultyModeIndex = UpdateParameter (next, GameDifficultyModeIndex, _gameDifficultyModeValues.Length);
		}

		public void ChangeLanguage (bool next)
		{
			LanguageModeIndex = UpdateParameter (next, LanguageModeIndex, _languageModeValues.Length);
			// The event is logged after the index changes, so it carries the newly selected
			// language.
			Analytics.LogEvent("Settings", "Change Language", Language.ToString());
		}
		
		/// <summary>
		/// The index wraps in both directions. With length 3, next from 2 gives 3 % 3 = 0, and
		/// previous from 0 gives (-1 + 3) % 3 = 2. Adding length before the modulo keeps the result
		/// non-negative when stepping back from index 0.
		/// </summary>
		int UpdateParameter (bool next, int param, int length)
		{
			int parameter = param;
			if (next) {
				parameter++;
				parameter = parameter % length;
				return parameter;
			} else {
				parameter--;
				parameter = (parameter + length) % length;
				return parameter;
			}
		}

		/// <summary>
		/// Stores the result of ToString under the settingskey preference and writes the
		/// preferences to disk.
		/// </summary>
		public void SaveSettings ()
		{
			PlayerPrefs.SetString ("settingskey", ToString ());
			PlayerPrefs.Save ();
		}
	}
}
