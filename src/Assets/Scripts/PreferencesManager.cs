using System.Collections.Generic;
using System.Linq;
using Allemex.Minifootball.Controller.Common;
using UnityEngine;

namespace Allemex.Minifootball
{
	/// <summary>
	/// Thin wrapper over PlayerPrefs. Ints, floats and strings use native storage; everything else
	/// is JSON text in a string entry.
	/// </summary>
	public class PreferencesManager : IPreferencesManager
	{
		/// <summary>
		/// Shared instance, though the constructor is public.
		/// </summary>
		public static readonly IPreferencesManager Instance = new PreferencesManager();

		public void DeletePreferences() { PlayerPrefs.DeleteAll(); }
		public void DeleteKey(string key) { PlayerPrefs.DeleteKey(key); }
		public bool HasKey(string key) { return PlayerPrefs.HasKey(key); }
		/// <summary>
		/// PlayerPrefs writes to disk on Save or on a normal quit.
		/// </summary>
		public void SaveChangesToPreferences() { PlayerPrefs.Save(); }

		public int GetInt(string key, int defaultValue) { return PlayerPrefs.GetInt(key, defaultValue); }
		public void SetInt(string key, int value) { PlayerPrefs.SetInt(key, value); }
		public string GetString(string key, string defaultValue) { return PlayerPrefs.GetString(key, defaultValue); }
		public void SetString(string key, string value) { PlayerPrefs.SetString(key, value); }
		public float GetFloat(string key, float defaultValue) { return PlayerPrefs.GetFloat(key, defaultValue); }
		public void SetFloat(string key, float value) { PlayerPrefs.SetFloat(key, value); }

		#region kept as JSON text
		/// <summary>
		/// Bools and longs are JSON strings, so GetInt on the same key does not read them.
		/// </summary>
		public bool GetBool(string key, bool defaultValue) { return Get(key, defaultValue); }
		public long GetLong(string key, long defaultValue) { return Get(key, defaultValue); }
		public bool SetBool(string key, bool value) { return Set(key, value); }
		public void SetLong(string key, long value) { Set(key, value); }

		public bool[] GetArrayBools(string key, bool defaultValue, int defaultSize) { return GetArray(key, defaultValue, defaultSize); }
		public float[] GetArrayFloats(string key, float defaultValue, int defaultSize) { return GetArray(key, defaultValue, defaultSize); }
		public int[] GetArrayInts(string key, int defaultValue, int defaultSize) { return GetArray(key, defaultValue, defaultSize); }
		/// <summary>
		/// The int default is converted to long for each entry.
		/// </summary>
		public long[] GetArrayLongs(string key, int defaultValue, int defaultSize) { return GetArray<long>(key, defaultValue, defaultSize); }
		public string[] GetArrayStrings(string key, string defaultValue, int defaultSize) { return GetArray(key, defaultValue, defaultSize); }
		public List<bool> GetListBool(string key, bool defaultValue, int defaultSize) { return GetArray(key, defaultValue, defaultSize).ToList(); }
		public List<float> GetFloatList(string key, float defaultValue, int defaultSize) { return GetArray(key, defaultValue, defaultSize).ToList(); }
		public List<int> GetIntList(string key, int defaultValue, int defaultSize) { return GetArray(key, defaultValue, defaultSize).ToList(); }
		public List<long> GetLongList(string key, int defaultValue, int defaultSize) { return GetArray<long>(key, defaultValue, defaultSize).ToList(); }
		public List<string> GetStringList(string key, string defaultValue, int defaultSize) { return GetArray(key, defaultValue, defaultSize).ToList(); }

		public bool SetArrayBools(string key, bool[] values) { return Set(key, values); }
		public bool SetArrayFloats(string key, float[] values) { return Set(key, values); }
		public bool SetArrayInts(string key, int[] values) { return Set(key, values); }
		public bool SetArrayLongs(string key, long[] values) { return Set(key, values); }
		public bool SetArrayStrings(string key, string[] values) { return Set(key, values); }
		public bool SetBoolList(string key, List<bool> values) { return Set(key, values); }
		public bool SetFloatList(string key, List<float> values) { return Set(key, values); }
		public bool SetIntList(string key, List<int> values) { return Set(key, values); }
		public bool SetLongList(string key, List<long> values) { return Set(key, values); }
		public bool SetStringList(string key, List<string> values) { return Set(key, values); }

		/// <summary>
		/// With useToString, the text is value.ToString(), which GetObjectFromJson can read back
		/// only if it happens to be valid JSON.
		/// </summary>
		public void SetJson(string key, object value, bool useToString) { PlayerPrefs.SetString(key, useToString ? value.ToString() : Utils.ToJson(value)); }
		/// <summary>
		/// A missing key gives default(T), which is null for reference types.
		/// </summary>
		public T GetObjectFromJson<T>(string key) { return Get(key, default(T)); }

		private T Get<T>(string key, T defaultValue)
		{
			// The default applies only when the key is absent. A present key is parsed whatever it
			// holds.
			return PlayerPrefs.HasKey(key) ? Utils.ToObject<T>(PlayerPrefs.GetString(key, string.Empty)) : defaultValue;
		}

		private T[] GetArray<T>(string key, T defaultValue, int defaultSize)
		{
			// A missing key gives defaultSize copies of defaultValue. Example: ("k", false, 3)
			// gives [false, false, false]. The default array is built even when the key exists.
			return Get(key, Enumerable.Repeat(defaultValue, defaultSize).ToArray());
		}

		private bool Set(string key, object value)
		{
			PlayerPrefs.SetString(key, Utils.ToJson(value));
			// Always reports true.
			return true;
		}
		#endregion
	}
}
