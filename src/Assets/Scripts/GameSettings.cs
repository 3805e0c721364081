/*
 * Builds and caches the game's configuration objects from three sources: values saved in Unity
 * PlayerPrefs, JSON strings in the current Parse remote config, and bundled files read through
 * Utils.FileToObject. These objects are user settings, game parameters, hint and ad data, and the
 * shop item catalogs. Each getter fills its private cache field on the first successful read and
 * returns that cached object afterwards, so later config changes are seen only when a cache is
 * cleared. Only the NeedsUpdate setter clears a cache, and only the GameParams one. The shop
 * catalog getters multiply every price by a discount from LeanplumWrapper, then drop items that
 * are not listed in a local resource file. The version properties compare the built-in app version
 * with a remote one to decide whether an update is forced.
 */
using System;
using System.Linq;
using Allemex.Minifootball.Model;
using Newtonsoft.Json;
using Parse;
using UnityEngine;

namespace Allemex.Minifootball
{
    #region Class

    #region Serializable
    public class GameSettings
    {
        #region Fields

        /// <summary>
        /// Built-in app version. It is also the fallback used when the config has no remote
        /// version, and in that case ForceUpdate is false.
        /// </summary>
        private const string APP_VERSION_STRING = "1.0.0";
        bool needsUpdate = true;

        /// <summary>
        /// Parsed once per instance from the constant. System.Version needs at least major and
        /// minor parts, and "1.0.0" has them.
        /// </summary>
        Version _appVersion = new Version(APP_VERSION_STRING);

        #endregion

        #region Getter / Setter

        /// <summary>
        /// Setting this to any value, true or false, discards the cached GameParams, so the next
        /// GameParams read parses it again from the current Parse config. The other caches are left
        /// as they are.
        /// </summary>
        public bool NeedsUpdate
        {
            get { return needsUpdate; }
            set
            {
                needsUpdate = value;

                _GameParams = null;
            }
        }

        #region Custom Getter / Setter

        /// <summary>
        /// Resolved once per instance. A copy saved in PlayerPrefs under settingskey takes
        /// precedence. Without one, the GameSettings JSON from the Parse config is used, or a
        /// default Settings if that entry is missing, and the language index is then chosen from
        /// the device language. This getter only reads PlayerPrefs and never writes to it.
        /// </summary>
        public Settings Settings
        {
            get
            {
                if (_Settings == null)
                {
                    // No local copy exists, for example on a first run or after the key was
                    // deleted, so start from the remote config.
                    if (!PlayerPrefs.HasKey("settingskey"))
                    {
                        string settingsJsonStringData;

                        // The enum member's name is the config key, so this looks up the entry
                        // named "GameSettings".
                        if (ParseConfig.CurrentConfig.TryGetValue(GameSettingsKeys.GameSettings.ToString(), out settingsJsonStringData))
                        {
                            _Settings = Utils.ToObject<Settings>(settingsJsonStringData);
                        }
                        else
                        {
                            _Settings = new Settings();
                        }

                        // Every language listed here, Unknown included, sets index 0. A language
                        // that is not listed falls to default and keeps the index that came from
                        // the config JSON or from the Settings default.
                        switch (Application.systemLanguage)
                        {
                            case SystemLanguage.Afrikaans:
                                _Settings.LanguageModeIndex = 0;
                                break;
                            case SystemLanguage.Arabic:
                                _Settings.LanguageModeIndex = 0;
                                break;
                            case SystemLanguage.Basque:
                                _Settings.LanguageModeIndex = 0;
                                break;
                            case SystemLanguage.Belarusian:
                                _Settings.LanguageModeIndex = 0;
                                break;
                            case SystemLanguage.Bulgarian:
                                _Settings.LanguageModeIndex = 0;
                                break;
                            case SystemLanguage.Catalan:
                                _Settings.LanguageModeIndex = 0;
                                break;
                            case SystemLanguage.Chinese:
                                _Settings.LanguageModeIndex = 0;
                                break;
                            case SystemLanguage.Czech:
                                _Settings.LanguageModeIndex = 0;
                                break;
                            case SystemLanguage.Danish:
                                _Settings.LanguageModeIndex = 0;
                                break;
                            case SystemLanguage.Dutch:
                                _Settings.LanguageModeIndex = 0;
                                break;
                            case SystemLanguage.English:
                                _Settings.LanguageModeIndex = 0;
                                break;
                            case SystemLanguage.Estonian:
                                _Settings.LanguageModeIndex = 0;
                                break;
                            case SystemLanguage.Faroese:
                                _Settings.LanguageModeIndex = 0;
                                break;
                            case SystemLanguage.Finnish:
                                _Settings.LanguageModeIndex = 0;
                                break;
                            case SystemLanguage.French:
                                _Settings.LanguageModeIndex = 0;
                                break;
                            case SystemLanguage.German:
                                _Settings.LanguageModeIndex = 0;
                                break;
                            case SystemLanguage.Greek:
                                _Settings.LanguageModeIndex = 0;
                                break;
                            case SystemLanguage.Hebrew:
                                _Settings.LanguageModeIndex = 0;
                                break;
                            case SystemLanguage.Icelandic:
                                _Settings.LanguageModeIndex = 0;
                                break;
                            case SystemLanguage.Indonesian:
                                _Settings.LanguageModeIndex = 0;
                                break;
                            case SystemLanguage.Italian:
                                _Settings.LanguageModeIndex = 0;
                                break;
                            case SystemLanguage.Japanese:
                                _Settings.LanguageModeIndex = 0;
                                break;
                            case SystemLanguage.Korean:
                                _Settings.LanguageModeIndex = 0;
                                break;
                            case SystemLanguage.Latvian:
                                _Settings.LanguageModeIndex = 0;
                                break;
                            case SystemLanguage.Lithuanian:
                                _Settings.LanguageModeIndex = 0;
                                break;
                            case SystemLanguage.Norwegian:
                                _Settings.LanguageModeIndex = 0;
                                break;
                            case SystemLanguage.Polish:
                                _Settings.LanguageModeIndex = 0;
                                break;
                            case SystemLanguage.Portuguese:
                                _Settings.LanguageModeIndex = 0;
                                break;
                            case SystemLanguage.Romanian:
                                _Settings.LanguageModeIndex = 0;
                                break;
                            case SystemLanguage.Russian:
                                _Settings.LanguageModeIndex = 0;
                                break;
                            case SystemLanguage.SerboCroatian:
                                _Settings.LanguageModeIndex = 0;
                                break;
                            case SystemLanguage.Slovak:
                                _Settings.LanguageModeIndex = 0;
                                break;
                            case SystemLanguage.Slovenian:
                                _Settings.LanguageModeIndex = 0;
                                break;
                            case SystemLanguage.Spanish:
                                _Settings.LanguageModeIndex = 0;
                                break;
                            case SystemLanguage.Swedish:
                                _Settings.LanguageModeIndex = 0;
                                break;
                            case SystemLanguage.Thai:
                                _Settings.LanguageModeIndex = 0;
                                break;
                            case SystemLanguage.Turkish:
                                _Settings.LanguageModeIndex = 0;
                                break;
                            case SystemLanguage.Ukrainian:
                                _Settings.LanguageModeIndex = 0;
                                break;
                            case SystemLanguage.Vietnamese:
                                _Settings.LanguageModeIndex = 0;
                                break;
                            case SystemLanguage.ChineseTraditional:
                                _Settings.LanguageModeIndex = 0;
                                break;
                            case SystemLanguage.ChineseSimplified:
                                _Settings.LanguageModeIndex = 0;
                                break;
                            case SystemLanguage.Unknown:
                                _Settings.LanguageModeIndex = 0;
                                break;
                            case SystemLanguage.Hungarian:
                                _Settings.LanguageModeIndex = 0;
                                break;
                            default:
                                break;
                        }
                    }
                    else
                    {
                        // If the stored string fails to deserialize, the key is deleted, so the
                        // next launch takes the no-key path. The same remote-config-or-default
                        // fallback is then used. Unlike the no-key path, this path does not set
                        // the language index.
                        try
                        {
                            _Settings = Utils.ToObject<Settings>(PlayerPrefs.GetString("settingskey"));
                        }
                        catch (Exception)
                        {
                            PlayerPrefs.DeleteKey("settingskey");

                            string settingsJsonStringData;

                            if (ParseConfig.CurrentConfig.TryGetValue(GameSettingsKeys.GameSettings.ToString(), out settingsJsonStringData))
                            {
                                _Settings = Utils.ToObject<Settings>(settingsJsonStringData);
                            }
                            else
                            {
                                _Settings = new Settings();
                            }
                        }
                    }
                }

                return _Settings;
            }
        }

        /// <summary>
        /// Parsed from the GameParams config entry on the first read, or on the first read after
        /// NeedsUpdate was set. A default GameParams is used when the key is missing. Unlike
        /// Settings, no PlayerPrefs copy is consulted.
        /// </summary>
        public GameParams GameParams
        {
            get
            {
                if (_GameParams == null)
                {
                    string gameParamsJsonStringData;

                    if (ParseConfig.CurrentConfig.TryGetValue(GameSettingsKeys.GameParams.ToString(), out gameParamsJsonStringData))
                    {
                        _GameParams = Utils.ToObject<GameParams>(gameParamsJsonStringData);
                    }
                    else
                    {
                        _GameParams = new GameParams();
                    }
                }

                return _GameParams;
            }
        }

        /// <summary>
        /// Local build version from APP_VERSION_STRING. It has no JsonIgnore attribute, so Json.NET
        /// includes it when this object is serialized.
        /// </summary>
        public Version AppVersion
        {
            get
            {
                return _appVersion;
            }
        }

        /// <summary>
        /// Excluded from JSON because it is recomputed from the live config on every read instead
        /// of being stored.
        /// </summary>
        [JsonIgnore]
        public Version AppVersionRemote
        {
            get
            {

                // The Android key is read whatever platform the game runs on. The other AppVersion
                // keys in the enum are not read anywhere in this class.
                string k = GameSettingsKeys.AppVersionAndroid.ToString();

                string v;

                if (ParseConfig.CurrentConfig.TryGetValue(k, out v))
                {
                    // The Version constructor throws on a string it cannot parse, such as "1" or
                    // "abc", and that exception reaches the caller.
                    return new Version(v);
                }

                // With no remote value, the remote version equals the local one, so ForceUpdate
                // reports false.
                return new Version(APP_VERSION_STRING);

            }
        }

        [JsonIgnore]
        public bool ForceUpdate
        {
            get
            {
                // Only the major and minor parts are compared. Local 1.0.0 against remote 1.1.0
                // gives 1.0 < 1.1, so true. Against remote 1.0.9 both become 1.0, so false; a
                // patch-only increase never forces an update. AppVersionRemote is evaluated twice
                // here, and each read queries the config.
                Version v = new Version(AppVersionRemote.Major, AppVersionRemote.Minor);
                Version w = new Version(AppVersion.Major, AppVersion.Minor);

                if (w.CompareTo(v) < 0)
                {
                    return true;
                }

                return false;
            }
        }

        /// <summary>
        /// Same resolution order as Settings, using the PlayerPrefs key hintskey. The remote
        /// fallback parses the GameSettings config entry as HintData, so hint fields are taken from
        /// that same JSON object. There is no language step.
        /// </summary>
        public HintData HintData
        {
            get
            {
                if (_HintData == null)
                {
                    if (!PlayerPrefs.HasKey("hintskey"))
                    {
                        string hintJsonStringData;

                        if (ParseConfig.CurrentConfig.TryGetValue(GameSettingsKeys.GameSettings.ToString(), out hintJsonStringData))
                        {
                            _HintData = Utils.ToObject<HintData>(hintJsonStringData);
                        }
                        else
                        {
                            _HintData = new HintData();
                        }
                    }
                    else
                    {
                        try
                        {
                            // Deserialization failure is caught below. The bad key is then
                            // removed, so later launches go straight to the config-or-default
                            // branch.
                            _HintData = Utils.ToObject<HintData>(PlayerPrefs.GetString("hintskey"));
                        }
                        catch (Exception)
                        {
                            PlayerPrefs.DeleteKey("hintskey");

                            string hintJsonStringData;

                            if (ParseConfig.CurrentConfig.TryGetValue(GameSettingsKeys.GameSettings.ToString(), out hintJsonStringData))
                            {
                                _HintData = Utils.ToObject<HintData>(hintJsonStringData);
                            }
                            else
                            {
                                _HintData = new HintData();
                            }
                        }
                    }
                }

                return _HintData;
            }
        }

        /// <summary>
        /// Same pattern as HintData, with the adskey preference and the AdsData type. It also falls
        /// back to the GameSettings config entry when no usable saved copy exists.
        /// </summary>
        public AdsData AdsData
        {
            get
            {
                if (_AdsData == null)
                {
                    if (!PlayerPrefs.HasKey("adskey"))
                    {
                        string adsJsonStringData;

                        if (ParseConfig.CurrentConfig.TryGetValue(GameSettingsKeys.GameSettings.ToString(), out adsJsonStringData))
                        {
                            _AdsData = Utils.ToObject<AdsData>(adsJsonStringData);
                        }
                        else
                        {
                            _AdsData = new AdsData();
                        }
                    }
                    else
                    {
                        try
                        {
                            _AdsData = Utils.ToObject<AdsData>(PlayerPrefs.GetString("adskey"));
                        }
                        catch (Exception)
                        {
                            PlayerPrefs.DeleteKey("adskey");

                            string adsJsonStringData;

                            if (ParseConfig.CurrentConfig.TryGetValue(GameSettingsKeys.GameSettings.ToString(), out adsJsonStringData))
                            {
                                _AdsData = Utils.ToObject<AdsData>(adsJsonStringData);
                            }
                            else
                            {
                                _AdsData = new AdsData();
                            }
                        }
                    }
                }

                return _AdsData;
            }
        }

        /// <summary>
        /// Price multiplier for boots. It is Leanplum's discountPercentage once LeanplumWrapper
        /// reports it has started, and 1 otherwise, which leaves prices unchanged. All five
        /// discount getters in this class return the same value.
        /// </summary>
        public double BootsDiscount
        {
            get
            {
                if (LeanplumWrapper.learnplumStarted)
                {
                    return LeanplumWrapper.Instance.discountPercentage;
                }
                else
                {
                    return 1;
                }


            }
        }

        public double BoostsDiscount
        {
            get
            {
                if (LeanplumWrapper.learnplumStarted)
                {
                    return LeanplumWrapper.Instance.discountPercentage;
                }
                else
                {
                    return 1;
                }


            }
        }

        public double KitsDiscount
        {
            get
            {
                if (LeanplumWrapper.learnplumStarted)
                {
                    return LeanplumWrapper.Instance.discountPercentage;
                }
                else
                {
                    return 1;
                }


            }
        }

        public double PlayersDiscount
        {
            get
            {
                if (LeanplumWrapper.learnplumStarted)
                {
                    return LeanplumWrapper.Instance.discountPercentage;
                }
                else
                {
                    return 1;
                }


            }
        }

        /// <summary>
        /// Used by StarsItemsData to scale pack prices.
        /// </summary>
        public double StarsDiscount
        {
            get
            {
                if (LeanplumWrapper.learnplumStarted)
                {
                    return LeanplumWrapper.Instance.discountPercentage;
                }
                else
                {
                    return 1;
                }


            }
        }

        /// <summary>
        /// The catalog loads only while the cache is empty and the BootsData key exists. If the key
        /// is missing, null is returned and the lookup is tried again on the next read.
        /// </summary>
        public ItemsCollection<Item> BootsItemsData
        {
            get
            {
                string bootsJsonStringData;

                if (_BootsItems == null && ParseConfig.CurrentConfig.TryGetValue(GameSettingsKeys.BootsData.ToString(), out bootsJsonStringData))
                {
                    _BootsItems = Utils.ToObject<ItemsCollection<Item>>(bootsJsonStringData);
                    // The discount is applied once, at load, and the cast truncates toward zero.
                    // For example, price 199 with multiplier 0.85 gives 169.15, which is stored as
                    // 169. If the discount changes later, the cached items keep their old prices.
                    foreach (var item in _BootsItems.Supplies)
                    {
                        item.Price =(int)(item.Price * BootsDiscount);
                    }
                    // Bundled list of Addr values. Any item whose Addr is not in this list is
                    // removed from Supplies. The list is read on every load of the catalog, and
                    // the search is linear.
                    var localResources = Utils.FileToObject<string[]>("TeamsData/LocalResourcesData/BootsResourcesData");
                	    
                	_BootsItems.Supplies = _BootsItems.Supplies.Where(p=> localResources.Contains(p.Addr)).ToList();
                }

                return _BootsItems;
            }
        }

        public ItemsCollection<Item> BoostsItemsData
        {
            get
            {
                string boostsJsonStringData;

                // Same load, discount and filter steps as BootsItemsData, using the BoostsData
                // key, BoostsDiscount and the boosts resource list.
                if (_BoostsItems == null && ParseConfig.CurrentConfig.TryGetValue(GameSettingsKeys.BoostsData.ToString(), out boostsJsonStringData))
                {
                    _BoostsItems = Utils.ToObject<ItemsCollection<Item>>(boostsJsonStringData);

                    foreach (var item in _BoostsItems.Supplies)
                    {
                        item.Price =(int)(item.Price * BoostsDiscount);
                    }
                    var localResources = Utils.FileToObject<string[]>("TeamsData/LocalResourcesData/BoostsResourcesData");
                	    
                	_BoostsItems.Supplies = _BoostsItems.Supplies.Where(p=> localResources.Contains(p.Addr)).ToList();
                }

                return _BoostsItems;
            }
        }

        /// <summary>
        /// Unlike the other catalogs, a missing CoinsData key falls back to the bundled
        /// CoinItemsFREE file. Coins get no discount and no resource filtering.
        /// </summary>
        public ItemsCollection<ItemCoin> CoinsItemsData
        {
            get
            {
                if( _CoinItems == null)
                {
                    var coinsJsonStringData = string.Empty;
                    if (ParseConfig.CurrentConfig.TryGetValue(GameSettingsKeys.CoinsData.ToString(), out coinsJsonStringData))
                    {
                        _CoinItems = Utils.ToObject<ItemsCollection<ItemCoin>>(coinsJsonStringData);
                    }
                    else
                    {
                  
                        // From here on the variable holds a bundled file name, not JSON content.
                        coinsJsonStringData = "CoinItemsFREE";
                        _CoinItems = Utils.FileToObject<ItemsCollection<ItemCoin>>(coinsJsonStringData);
                        
                        
                    }
                }
                	
                 return _CoinItems;
            }
        }

        public ItemsCollection<Item> KitsItemsData
        {
            get
            {
                string kitsJsonStringData;

                // Kits follow the boots pattern, using the KitsData key, KitsDiscount and the kits
                // resource list.
                if (_KitsItems == null && ParseConfig.CurrentConfig.TryGetValue(GameSettingsKeys.KitsData.ToString(), out kitsJsonStringData))
                {
                    _KitsItems = Utils.ToObject<ItemsCollection<Item>>(kitsJsonStringData);

                    foreach (var item in _KitsItems.Supplies)
                    {
                        item.Price =(int)(item.Price * KitsDiscount);
                    }
                    
                    var localResources = Utils.FileToObject<string[]>("TeamsData/LocalResourcesData/KitsResourcesData");
                	    
                	_KitsItems.Supplies = _KitsItems.Supplies.Where(p=> localResources.Contains(p.Addr)).ToList();
                }

                return _KitsItems;
            }
        }

        public ItemsCollection<Item> PlayerItemsData
        {
            get
            {
                string playersJsonStringData;

                // Player items are filtered against the heads resource list, which is the same
                // file StarsItemsData uses.
                if (_PlayerItems == null && ParseConfig.CurrentConfig.TryGetValue(GameSettingsKeys.PlayersData.ToString(), out playersJsonStringData))
                {
                    _PlayerItems = Utils.ToObject<ItemsCollection<Item>>(playersJsonStringData);

                    foreach (var item in _PlayerItems.Supplies)
                    {
                        item.Price =(int)(item.Price * PlayersDiscount);
                    }
                    
                     var localResources = Utils.FileToObject<string[]>("TeamsData/LocalResourcesData/HeadsResourcesData");
                	    
                	_PlayerItems.Supplies = _PlayerItems.Supplies.Where(p=> localResources.Contains(p.Addr)).ToList();
                }

                return _PlayerItems;
            }
        }

        public ItemsCollection<Pack> StarsItemsData
        {
            get
            {
                string starsJsonStringData;

                if (_StarsItems == null && ParseConfig.CurrentConfig.TryGetValue(GameSettingsKeys.StarsData.ToString(), out starsJsonStringData))
                {
                    _StarsItems = Utils.ToObject<ItemsCollection<Pack>>(starsJsonStringData);

                    foreach (var item in _StarsItems.Supplies)
                    {
                        item.Price =(int)(item.Price * StarsDiscount);
                    }
                    var localResources = Utils.FileToObject<string[]>("TeamsData/LocalResourcesData/HeadsResourcesData");
                	    
                	// Packs are matched by their Head's Addr, not by an address of their own.
                	_StarsItems.Supplies = _StarsItems.Supplies.Where(p=> localResources.Contains(p.Head.Addr)).ToList();
                }

                return _StarsItems;
            }
        }

        #endregion

        #endregion

        #region Public

        /// <summary>
        /// Each member's ToString is used as the exact Parse config key name, so renaming a member
        /// changes which config entry is read.
        /// </summary>
        public enum GameSettingsKeys
        {
            BootsData,
            BoostsData,
            CoinsData,
            KitsData,
            PlayersData,
            StarsData,
            GameParams,
            GameSettings,
            AppVersionIOS,
            AppVersionAndroid,
            AppVersionWindows8,
            AppVersionWindows10,
            AppVersionWindowsMobile8,
            AppVersionWindowsMobile10
        }

        #endregion

        #region Private

        /// <summary>
        /// Item caches filled lazily by the catalog getters. This class never resets them, so each
        /// keeps its first successful load for the lifetime of the object.
        /// </summary>
        ItemsCollection<Item> _BootsItems;
        ItemsCollection<Item> _BoostsItems;
        ItemsCollection<ItemCoin> _CoinItems;
        ItemsCollection<Item> _KitsItems;
        ItemsCollection<Item> _PlayerItems;
        ItemsCollection<Pack> _StarsItems;
        /// <summary>
        /// The only cache that is reset, by the NeedsUpdate setter.
        /// </summary>
        GameParams _GameParams;
        /// <summary>
        /// These three caches are never reset here, so PlayerPrefs values written after the first
        /// read are not seen by this instance.
        /// </summary>
        Settings _Settings;
        HintData _HintData;
        AdsData _AdsData;

        #endregion
    }

    #endregion

    #endregion

}
