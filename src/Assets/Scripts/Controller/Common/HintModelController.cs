/*
 * Decides which gameplay hint to offer, shows it in a dialog and tracks progress in preferences.
 * Each hint's state sits under hintPrefix plus its numeric value as 0 (not shown), 1 (shown) or 2
 * (never again), and the hint waiting to be shown sits under QUEUED_HINT_KEY. StartUp loads timing
 * and streak data, HintIsAvailable reads or queues a hint, HintIntervalApproved checks spacing,
 * and ShowHint displays CurrentHint. The dialog's follow action then clears the queue and sets the
 * final state. The preferences manager and dialog controller must be set beforehand.
 */
using System;
using Allemex.Minifootball.Model;
namespace Allemex.Minifootball.Controller.Common  {
        public class HintModelController {
                private const int HAS_NOT_DISPLAYED = 0;
                private const int DISPLAYED = 1;
                private const int SHOULD_NOT_DISPLAY = 2;
                private IHintDialogController _dialogController;

                private IPreferencesManager _prefsManager;

                private readonly HintData _hintData;

                /// <summary>
                /// Callbacks run after the player follows a hint; they default to no-ops, so an
                /// unassigned one can still be invoked. Several hints share one callback, for
                /// example Challenge uses the career one.
                /// </summary>
                public Action ActionFollowCareerHint = () => { };
                public Action ActionFollowQuickPlayHint = () => { };
                public Action ActionFollowOnlineHint = () => { };
                public Action ActionFollowProfileHint = () => { };
                public Action ActionFollowShopHint = () => { };
                public Action ActionFollowBoostsHint = () => { };
                public Action ActionFollowSettingsHint = () => { };

                /// <summary>
                /// The parameterless form reads the hint configuration from the global game data;
                /// CurrentHint starts at NONE, so ShowHint does nothing until a hint is loaded.
                /// </summary>
                public HintModelController () : this (AppData.GameData.HintData) {}

                public HintModelController (HintData hintData) {
                        _hintData = hintData;
                        CurrentHint = Hint.NONE;
                }

                public Hint CurrentHint { get; private set; }

                public void SetHintDialogController (IHintDialogController dialogController) {
                        _dialogController = dialogController;
                }

                public void SetPreferencesManager (IPreferencesManager prefsManager) {
                        _prefsManager = prefsManager;
                }

                /// <summary>
                /// For each stored value, reuses what preferences hold or writes a default. The
                /// last-hint time defaults to now, so the first interval is counted from the first
                /// start-up, and both streak counters default to zero. The values go into static
                /// fields on HintData shared by every instance.
                /// </summary>
                public void StartUp () {
                        if (_prefsManager.HasKey (HintData.LAST_HINT_TIMESTAMP_KEY)) {
                                HintData.lastHintTimestamp = _prefsManager.GetLong(HintData.LAST_HINT_TIMESTAMP_KEY, 0);
                        }
                        else {
                                HintData.lastHintTimestamp = DateTime.Now.Ticks;
                                _prefsManager.SetLong(HintData.LAST_HINT_TIMESTAMP_KEY, HintData.lastHintTimestamp);
                        }

                        if (_prefsManager.HasKey (HintData.WINNING_STEAK_COUNT_KEY)) {
                                HintData.winningSteak = _prefsManager.GetInt(HintData.WINNING_STEAK_COUNT_KEY, 0);
                        }
                        else {
                                HintData.winningSteak = 0;
                                _prefsManager.SetInt(HintData.WINNING_STEAK_COUNT_KEY, HintData.winningSteak);
                        }

                        if (_prefsManager.HasKey (HintData.LOSING_STEAK_COUNT_KEY)) {
                                HintData.losingSteak = _prefsManager.GetInt(HintData.LOSING_STEAK_COUNT_KEY, 0);
                        }
                        else {
                                HintData.losingSteak = 0;
                                _prefsManager.SetInt(HintData.LOSING_STEAK_COUNT_KEY, HintData.losingSteak);
                        }
                }

                /// <summary>
                /// A queued hint wins: it becomes CurrentHint and true is returned. Otherwise a new
                /// hint is chosen and queued, but PrepareNextHint returns false in every branch and
                /// leaves CurrentHint unchanged, so the new hint is reported as available on a
                /// later call, when the queued key is read back.
                /// </summary>
                public bool HintIsAvailable () {
                        if (_prefsManager.HasKey (HintData.QUEUED_HINT_KEY)) {
                                CurrentHint = (Hint) _prefsManager.GetInt(HintData.QUEUED_HINT_KEY, 0);
                                return true;
                        }
                        return PrepareNextHint();
                }

                private bool PrepareNextHint () {
                        // Walks the priority array from its last index down to 1, so higher
                        // indices are tried first and index 0 is never examined; for a length of 4
                        // the indices are 3, 2, 1. The first hint that qualifies is queued and the
                        // walk stops.
                        for (int i = _hintData.HintPriorities.Length - 1; i > 0; i--) {
                                Hint hint = (Hint) _hintData.HintPriorities[i];
                                int hintstate = _prefsManager.GetInt(HintData.hintPrefix + (int) hint, 0);
                                if (hintstate == HAS_NOT_DISPLAYED) {
                            switch (hint)
                            {
                                    // An Online hint in its unshown state is never queued here.
                                    case Hint.Online:
                                            break;
                                    case Hint.Boosts:
                                            // Boosts qualifies only while LOSING_STEAK_KEY exists
                                            // in preferences; ShowHint deletes that key, so it
                                            // must be set again before Boosts can qualify again.
                                            if (_prefsManager.HasKey(HintData.LOSING_STEAK_KEY)) {
                                                    SetHint(hint);
                                                    return false;
                                            }
                                            break;
                                    case Hint.Difficulty:
                                            // Difficulty also needs the winning-streak key and a
                                            // difficulty other than Dumb.
                                            if (_prefsManager.HasKey (HintData.WINNING_STEAK_KEY) && AppData.GameData.Settings.CurrentDifficultyMode != Difficulty.Dumb) {
                                                    SetHint(hint);
                                                    return false;
                                            }
                                            break;
                                    default:
                                            SetHint(hint);
                                            return false;
                            }
                                } else if (hintstate == DISPLAYED) {
                                        if (_hintData.ShouldLoopHints) {
                                                SetHint(hint);
                    
                                                return false;
                                        }
                                }
                        }

                        return false;
                }

                /// <summary>
                /// Persists the queued hint right away so it survives a restart; it does not change
                /// CurrentHint.
                /// </summary>
                public void SetHint (Hint hint) {
                        _prefsManager.SetInt(HintData.QUEUED_HINT_KEY, (int) hint);
                        _prefsManager.SaveChangesToPreferences();
                }

                /// <summary>
                /// Ticks are 100-nanosecond units and TimeSpan.Days keeps only whole days, so 36
                /// hours since the last hint counts as 1 day and fails an interval of 2. A clock
                /// set back before the stored time gives a negative count.
                /// </summary>
                public bool HintIntervalApproved () {
                        var ticks = DateTime.Now.Ticks - HintData.lastHintTimestamp;
                        var convertTicksToDays = new TimeSpan(ticks).Days;
                        return convertTicksToDays >= _hintData.HintDisplayInterval;
                }

                public void ShowHint () {
                        int currentHintIndex = (int) CurrentHint;

                        switch (CurrentHint) {
                                // NONE returns before the final save, leaving preferences
                                // untouched.
                                case Hint.NONE:
                                        return;
                                case Hint.Career:
                                        ShowHintForCategory(currentHintIndex, "HintGreetings", ActionCareerHint);
                                        break;
                                case Hint.Challenge:
                                        ShowHintForCategory(currentHintIndex, "ChallengeHint", ActionCareerHint);
                                        break;
                                case Hint.QuickPlay:
                                        ShowHintForCategory(currentHintIndex, "QuickPlayHint", ActionQuickPlayHint);
                                        break;
                                case Hint.WeeklyMatch:
                                        ShowHintForCategory(currentHintIndex, "WeeklyMatchHint", ActionQuickPlayHint);
                                        break;
                                case Hint.Tournament:
                                        ShowHintForCategory(currentHintIndex, "TournamentHint", ActionQuickPlayHint);
                                        break;
                                case Hint.Online:
                                        ShowHintForCategory(currentHintIndex, "OnlineHint", ActionOnlineHint);
                                        break;
                                case Hint.Profile:
                                        ShowHintForCategory(currentHintIndex, "ProfileHint", ActionProfileHint);
                                        break;
                                case Hint.Shop:
                                        ShowHintForCategory(currentHintIndex, "ShopHint", ActionShopHint);
                                        break;
                                case Hint.Items:
                                        ShowHintForCategory(currentHintIndex, "ItemsHint", ActionShopHint);
                                        break;
                                case Hint.Boosts:
                                        ShowHintForCategory(currentHintIndex, "BoostHint", ActionBoostsHint);
                                        // Showing Boosts removes the losing-streak flag and count
                                        // from preferences, and PrepareNextHint needs that flag
                                        // for Boosts to qualify again.
                                        _prefsManager.DeleteKey (HintData.LOSING_STEAK_KEY);
                                        _prefsManager.DeleteKey (HintData.LOSING_STEAK_COUNT_KEY);
                                        break;
                                case Hint.Settings:
                                        ShowHintForCategory(currentHintIndex, "SettingsHint", ActionSettingsHint);
                                        break;
                                case Hint.Difficulty:
                                        ShowHintForCategory(currentHintIndex, "DifficultyHint", ActionSettingsHint);
                                        // Likewise, Difficulty removes the winning-streak flag and
                                        // count.
                                        _prefsManager.DeleteKey (HintData.WINNING_STEAK_KEY);
                                        _prefsManager.DeleteKey (HintData.WINNING_STEAK_COUNT_KEY);
                                        break;
                                default:
                                        throw new ArgumentOutOfRangeException();
                        }
                        // One save covers the state, timestamp and key deletions written above.
                        _prefsManager.SaveChangesToPreferences();
                }

                /// <summary>
                /// Marks the hint shown before opening the dialog, then resets the last-hint time
                /// in memory and preferences, which restarts the interval measured by
                /// HintIntervalApproved.
                /// </summary>
                private void ShowHintForCategory (int idx, string content, Action actionFollow) {
                        _prefsManager.SetInt(HintData.hintPrefix + idx, DISPLAYED);
                        _dialogController.DisplayHintDialog(content, actionFollow);
                        HintData.lastHintTimestamp = DateTime.Now.Ticks;
                        _prefsManager.SetLong(HintData.LAST_HINT_TIMESTAMP_KEY, HintData.lastHintTimestamp);
                }

                /// <summary>
                /// Each wrapper runs the shared follow callback and then clears the queued hint.
                /// </summary>
                private void ActionQuickPlayHint () {
                        ActionFollowQuickPlayHint();
                        DeleteQueuedHint();
                }

                private void ActionCareerHint () {
                        ActionFollowCareerHint();
                        DeleteQueuedHint();
                }

                private void ActionOnlineHint () {
                        ActionFollowOnlineHint();
                        DeleteQueuedHint();
                }

                private void ActionProfileHint () {
                        ActionFollowProfileHint();
                        DeleteQueuedHint();
                }

                private void ActionShopHint () {
                        ActionFollowShopHint();
                        DeleteQueuedHint();
                }

                private void ActionBoostsHint () {
                        ActionFollowBoostsHint();
                        DeleteQueuedHint();
                }

                /// <summary>
                /// Here the queue is cleared before the follow callback runs, the reverse of the
                /// other wrappers.
                /// </summary>
                private void ActionSettingsHint () {
                        DeleteQueuedHint ();
                        ActionFollowSettingsHint();
                }

                /// <summary>
                /// Uses CurrentHint as it stands when the dialog callback fires. Difficulty goes
                /// back to state 0 so it can be queued again when its conditions recur; every other
                /// hint is set to 2 and is never chosen again. Deleting the queued key makes
                /// HintIsAvailable choose afresh.
                /// </summary>
                private void DeleteQueuedHint () {
                        int idx = (int) CurrentHint;
                        _prefsManager.SetInt(HintData.hintPrefix + idx, CurrentHint == Hint.Difficulty ? HAS_NOT_DISPLAYED : SHOULD_NOT_DISPLAY);
                        _prefsManager.DeleteKey(HintData.QUEUED_HINT_KEY);
                        _prefsManager.SaveChangesToPreferences();
                }
        }
}
