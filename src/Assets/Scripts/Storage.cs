/*
 * A serializable, string-keyed bag of values whose typed getters fall back to an empty string, 0,
 * 0f or false when a key is absent.
 */
using System.Collections.Generic;
using Allemex.Minifootball.Model;

namespace Allemex.Minifootball
{
	[System.Serializable]
	public class Storage : IModel
	{
		private Dictionary<string,object> _storege = new Dictionary<string, object>();
		
		public Dictionary<string,object>  storege {
			get {
				return _storege;
			}
			set {
				_storege = value;
			}
		}

		public string GetString (string key)
		{
			// Each getter casts directly, so a stored value of another type throws
			// InvalidCastException.
			if(storege.ContainsKey(key))
				return (string)storege[key];
			return string.Empty;
		}

		public int GetInt (string key)
		{
			if(storege.ContainsKey(key))
				return (int)storege[key];
			return 0;
		}

		public float GetFloat (string key)
		{
			if(storege.ContainsKey(key))
				return (float)storege[key];
			return 0f;
		}

		public bool GetBool (string key)
		{
			if(storege.ContainsKey(key))
				return (bool)storege[key];
			return false;
		}

		
		/// <summary>
		/// Only strings have a setter, which adds the key or overwrites an existing value.
		/// </summary>
		public void SetString (string key,string value)
		{
			storege [key] = value;
		}

	}
}
