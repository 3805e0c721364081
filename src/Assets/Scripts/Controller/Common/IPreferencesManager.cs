/*
 * Declares a typed key-value preferences store with getters and setters for bool, float, int, long
 * and string values, and for arrays and lists of each. Every getter takes a default value. Array
 * and list getters also take a default size. A separate call saves changes to the preferences,
 * apart from the setters. SetJson and GetObjectFromJson<T> form a pair that stores an object under
 * a key and reads it back as T.
 */
using System;
using System.Collections.Generic;
using Allemex.Minifootball.Model;
using Allemex.Minifootball.Util;
using UnityEngine;
using Newtonsoft.Json;

namespace Allemex.Minifootball.Controller.Common
{
    public interface IPreferencesManager 
    {
        void DeletePreferences();
        void DeleteKey(string key);
        bool GetBool(string key, bool defaultValue = false);
        /// <summary>
        /// The array and list getters take both the element default and defaultSize. The interface
        /// does not say how a missing key turns into a collection, so check the implementation.
        /// </summary>
        bool[] GetArrayBools(string key, bool defaultValue = false, int defaultSize = 0);
        List<bool> GetListBool(string key, bool defaultValue = false, int defaultSize = 0);
        float GetFloat(string key, float defaultValue = 0f);
        float[] GetArrayFloats(string key, float defaultValue = 0f, int defaultSize = 0);
        List<float> GetFloatList(string key, float defaultValue = 0f, int defaultSize = 0);
        int GetInt(string key, int defaultValue = 0);
        int[] GetArrayInts(string key, int defaultValue = 0, int defaultSize = 0);
        List<int> GetIntList(string key, int defaultValue = 0, int defaultSize = 0);
        long GetLong(string key, long defaultValue = 0);
        /// <summary>
        /// The long array and list getters take an int default, which converts implicitly to long.
        /// A default outside the int range cannot be passed here.
        /// </summary>
        long[] GetArrayLongs(string key, int defaultValue = 0, int defaultSize = 0);
        List<long> GetLongList(string key, int defaultValue = 0, int defaultSize = 0);
        string GetString(string key, string defaultValue = "");
        string[] GetArrayStrings(string key, string defaultValue = "", int defaultSize = 0);
        List<string> GetStringList(string key, string defaultValue = "", int defaultSize = 0);
        bool HasKey(string key);
        void SaveChangesToPreferences();
        /// <summary>
        /// SetBool and the collection setters return bool, while SetFloat, SetInt, SetLong and
        /// SetString return void. Callers can only check success on the former.
        /// </summary>
        bool SetBool(string key, bool value);
        bool SetArrayBools(string key, bool[] values);
        bool SetBoolList(string key, List<bool> values);
        void SetFloat(string key, float value);
        bool SetArrayFloats(string key, float[] values);
        bool SetFloatList(string key, List<float> values);
        void SetInt(string key, int value);
        bool SetArrayInts(string key, int[] values);
        bool SetIntList(string key, List<int> values);
        void SetLong(string key, long value);
        bool SetArrayLongs(string key, long[] values);
        bool SetLongList(string key, List<long> values);
        void SetString(string key, string value);
        bool SetArrayStrings(string key, string[] values);
        bool SetStringList(string key, List<string> values);
        /// <summary>
        /// The useToString flag changes how the value is stored. Read the value back with
        /// GetObjectFromJson&lt;T&gt; under the same key.
        /// </summary>
        void SetJson(string key, object value, bool useToString = false);
        T GetObjectFromJson<T>(String key);
    }
}
