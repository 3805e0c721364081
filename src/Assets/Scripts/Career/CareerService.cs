/*
 * Loads and synchronizes a player's career with a Parse backend through Unity-style coroutines
 * that return IEnumerator<Result>; a caller drives each routine with MoveNext until it ends and
 * then reads the last yielded Result as the outcome. LoadCareer is the main pipeline: it fetches
 * remote config, logs in or signs up, reads server status, folds locally stored coins, match
 * results and inventory into the player and uploads them, optionally rebuilds the league, and
 * finally settles challenges. Results are built in the private career field and copied into the
 * caller's Career through AsignCareer, which raises its change notification. Most requests are
 * wrapped either by RoutineParseServerTaskAsync, which adds a timeout, or by the ParseTasks
 * helpers. Pending data waits in PlayerPrefs keys between runs, so the order of the save steps
 * matters.
 */
#region Namespace
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

using UnityEngine;
using UnityEngine.UI;

using System.Threading.Tasks;
using Parse;

using Allemex.Minifootball.Model;
using Allemex.Minifootball.ParseServices;
#endregion

#region Code
namespace Allemex.Minifootball.Career
{
    /// <summary>
    /// Keeps per-load state in fields so the nested routines can share it: each LoadCareer call
    /// rebuilds career and points careerCurrent at the caller's object, and routines such as
    /// RoutineSaveLocalData and RoutineGetChallenges read both. Two LoadCareer routines running at
    /// once on one instance would therefore overwrite each other's state.
    /// </summary>
    public class CareerService
    {
        /// <summary>
        /// Makes the first RoutineLogin call on this instance log out any cached user before
        /// logging in. It is cleared on that first call and never set again, so later loads reuse
        /// the session.
        /// </summary>
        private bool isFirstRun = true;

        private ParseObjectWrapper parseObject;

        private ParseUserWrapper parseUser;

        /// <summary>
        /// Fresh Career assembled during LoadCareer from server data; its player, league and status
        /// are copied onto careerCurrent by AsignCareer once each stage is ready.
        /// </summary>
        private Career career;

        /// <summary>
        /// The caller's Career passed to LoadCareer. It receives the loaded data, and its player's
        /// coins, level-up events and challenge lists are also updated directly.
        /// </summary>
        private Career careerCurrent;

        private Achievements achievements;

        /// <summary>
        /// Scene passed to the last LoadCareer, kept so failure logs from nested routines name
        /// where the load started; routines called outside LoadCareer log with that stored value or
        /// the default if no load has run.
        /// </summary>
        private Scene scene;

        public CareerService()
        {
            parseObject = new ParseObjectWrapper();

            parseUser = new ParseUserWrapper();
        }

        /// <summary>
        /// LoadCareer raises CareerDataLoadingEnd on every early failure exit and, on success
        /// paths, before the challenge step starts, so a view can show data while challenges still
        /// sync.
        /// </summary>
        public event Action CareerDataLoadingStart;

        public event Action CareerDataLoadingEnd;

        /// <summary>
        /// True while LoadCareer or a shopping save is running; LoadCareer sets it back to false on
        /// each exit it reaches when pumped to the end, including every failure branch.
        /// </summary>
        public bool IsWorking { get; private set; }

        public bool TaskLoginDone { get; private set; }

        public bool TaskRefreshPlayerDone { get; private set; }

        /// <summary>
        /// Set once local coins, the stored match and inventory have been uploaded and the queued
        /// match saved, whichever branch LoadCareer takes.
        /// </summary>
        public bool TaskSaveLocalChangesDone { get; private set; }

        public bool TaskSaveRemoteDataDone { get; private set; }

        public bool TaskGetLeagueDone { get; private set; }

        public bool TaskGetLeagueMatchesDone { get; private set; }

        /// <summary>
        /// Set after challenges have been fetched and their lists copied onto careerCurrent's
        /// player.
        /// </summary>
        public bool TaskGetChallengesDone { get; private set; }

        /// <summary>
        /// Set when careerCurrent holds data a view can show: after AsignCareer in the main
        /// branches and again at the very end of LoadCareer.
        /// </summary>
        public bool TasksForViewDone { get; private set; }

        /// <summary>
        /// Reports a failed request both to Analytics, tagged with scene and step name, and to the
        /// Unity console; it only logs and changes no Result or flag.
        /// </summary>
        private void OnFailEvent(string funcName, Scene scene, Exception e)
        {
            Analytics.LogException(e, scene + " - " + funcName);

            Debug.Log(string.Format("{0} in {1} called from {2}", e.Message, funcName, scene));
        }

        /// <summary>
        /// Runs the whole career load as one coroutine. While it waits on inner routines it keeps
        /// yielding the same result object, which stays failed with an Unknown exception until the
        /// final step sets Failed to false, so callers must judge success only from the last value,
        /// not from values seen along the way. Inner routines are pumped to completion with
        /// MoveNext and their Current is read afterwards as their outcome.
        /// </summary>
        public IEnumerator<Result> LoadCareer(Scene scene, Career currentCareer, Achievements achievements)
        {

            // Timestamp for the per-step durations written to the debug log; it is reset after
            // each timed step.
            long start = Utils.CurrentTimeMilliseconds();

            if (null != CareerDataLoadingStart)
            {
                CareerDataLoadingStart();
            }
                

            // Flags from an earlier load are cleared before any step runs, so a caller polling
            // them never sees a stale true from a previous call.
            ResetFlags();

            // Flags
            IsWorking = true;

            // Keep scene
            this.scene = scene;

            // Actual career
            careerCurrent = currentCareer;
            // Marked stale up front; only the success branches set IsUptodate back to true through
            // AsignCareer, so a load that fails early leaves the caller's career flagged out of
            // date.
            careerCurrent.IsUptodate = false;

            // Init career instance
            career = new Career();

            // Method to delegate achievemnts
            this.achievements = achievements;

            // Starts as a failure so that every intermediate yield, and any caller that stops
            // pumping early, sees an unfinished load as failed; only the final step flips it.
            Result result = new Result{ Failed = true, Exception = new Exception(LocalException.Unknown.ToString()) };

            // Get Configs
            {
                Debug.Log("GetConfigs Started");
                // Config fetch gets exactly one retry: if the first GetConfigs run ends failed a
                // second run starts, and only if that also fails does the load stop. When
                // NeedsUpdate is already false, GetConfigs succeeds at once without a request.
                var routineUpdateConfig = GetConfigs();
                while (routineUpdateConfig.MoveNext())
                    yield return result;
                if (routineUpdateConfig.Current.Failed)
                {
                    routineUpdateConfig = GetConfigs();

                    while (routineUpdateConfig.MoveNext())
                        yield return result;
                    if (routineUpdateConfig.Current.Failed)
                    {
                        IsWorking = false;
                        if (null != CareerDataLoadingEnd)
                        {
                            CareerDataLoadingEnd();
                        }                        
                        yield break;
                    }
                }
                
            }
            Debug.Log("GetConfigs Ended - " + (Utils.CurrentTimeMilliseconds() - start));
            start = Utils.CurrentTimeMilliseconds();

            // Login user
            {
                Debug.Log("RoutineLogin Started");

                // Login runs before the status request; a failed login ends the load here without
                // another OnFailEvent, since RoutineLogin already logs each of its failures.
                var routineLogin = RoutineLogin();

                while (routineLogin.MoveNext())
                    yield return result;

                if (routineLogin.Current.Failed)
                {
                    IsWorking = false;
                    if (null != CareerDataLoadingEnd)
                    {
                        CareerDataLoadingEnd();
                    }
                    yield break;
                }
                Debug.Log("RoutineLogin Ended - " + (Utils.CurrentTimeMilliseconds() - start)); 
                start = Utils.CurrentTimeMilliseconds();
            }

            // Get status and player
            {
                Debug.Log("RoutineGetStatus Started");

                // The status response is a two-item list read by position: index 0 is the server
                // time as a DateTime and index 1 the Status object, so the casts below depend on
                // that order.
                var routineGetStatus = RoutineGetStatus();

                while (routineGetStatus.MoveNext())
                    yield return result;

                if (routineGetStatus.Current.Failed)
                {
                    OnFailEvent("getStatus", scene, routineGetStatus.Current.Exception);
                    IsWorking = false;
                    if (null != CareerDataLoadingEnd)
                    {
                        CareerDataLoadingEnd();
                    }
                    yield break;
                }

                Debug.Log("RoutineGetStatus Ended - " + (Utils.CurrentTimeMilliseconds() - start)); 
                start = Utils.CurrentTimeMilliseconds();

                // Set status
                var serverTime = (DateTime)routineGetStatus.Current.Response[0];
                career.ServerStatus = routineGetStatus.Current.Response[1] as Status;
                career.ServerStatus.TimeNow = serverTime;

                DateTime relegationTime;
                // RelegationTime comes from the Parse config fetched above, or from the cached
                // config when no refetch was needed; if the key is missing, TimeEnd falls back to
                // the server time so it equals TimeNow.
                if (!ParseConfig.CurrentConfig.TryGetValue(TableStatus.RelegationTime.ToString(), out relegationTime))
                    relegationTime = serverTime;
                career.ServerStatus.TimeEnd = relegationTime;

                // Three branches follow. A locked status with a current run other than 0 keeps the
                // caller's player without touching the player record; a current run of 0 or less
                // refreshes the player from the server and rebuilds the league; a positive run
                // that is not locked copies the caller's player, shows it at once and rebuilds the
                // league afterwards. For example IsLocked false with Run 3 takes the last branch,
                // and IsLocked true with Run 0 takes the refresh branch.
                if (career.ServerStatus.IsLocked && careerCurrent.ServerStatus.Run != 0)
                {

                    // Same object, not a copy: changes from RoutineSaveLocalData reach the
                    // caller's player directly, and its check for a distinct current player skips
                    // the second coin credit.
                    career.Player = careerCurrent.Player;

                    // Save local data
                    {
                        Debug.Log("RoutineSaveLocalData Started");

                        // RoutineSaveLocalData must run before RoutineSaveLastMatch, because it is
                        // what copies the stored career match into the key that
                        // RoutineSaveLastMatch uploads.
                        var routineSaveLocalData = RoutineSaveLocalData();

                        while (routineSaveLocalData.MoveNext())
                            yield return result;

                        if (routineSaveLocalData.Current.Failed)
                        {
                            IsWorking = false;
                            if (null != CareerDataLoadingEnd)
                            {
                                CareerDataLoadingEnd();
                            }
                            yield break;
                        }
                        Debug.Log("RoutineSaveLastMatch Ended");
                    }

                    // Save last match
                    {
                        Debug.Log("RoutineSaveLastMatch Started");

                        // Uploads the match promoted by RoutineSaveLocalData, if any; a failed
                        // upload keeps it queued for the next load unless the server reports a
                        // referenced object missing.
                        var routineSaveLastMatche = RoutineSaveLastMatch();

                        while (routineSaveLastMatche.MoveNext())
                            yield return result;

                        if (routineSaveLastMatche.Current.Failed)
                        {
                            IsWorking = false;
                            if (null != CareerDataLoadingEnd)
                            {
                                CareerDataLoadingEnd();
                            }
                            yield break;
                        }

                        Debug.Log("RoutineSaveLastMatch Ended");
                    }

                    TaskSaveLocalChangesDone = true;

                    career.IsUptodate = true;

                    // No league request in this branch: the caller's existing league is reused
                    // unchanged.
                    career.League = careerCurrent.League;

                    AsignCareer(career, careerCurrent);

                    CheckForAchievements();

                    TasksForViewDone = true;

                    if (null != CareerDataLoadingEnd)
                    {
                        CareerDataLoadingEnd();
                    }
                    // Yields mid-run with the still-failed result after raising the end event,
                    // then continues into the challenge sync below; the overall outcome comes only
                    // from the final yield.
                    yield return result;
                }
                else
                {

                    // Refresh user and player
                    if (careerCurrent.ServerStatus.Run <= 0)
                    {
                        Debug.Log("RoutineRefreshPlayer Started");

                        // Refresh user and player
                        var routineRefreshPlayer = RoutineRefreshPlayer();

                        while (routineRefreshPlayer.MoveNext())
                            yield return result;

                        if(routineRefreshPlayer.Current.Failed)
                        {
                            IsWorking = false;
                            if (null != CareerDataLoadingEnd)
                            {
                                CareerDataLoadingEnd();
                            }
                            yield break;
                        }

                        // After a successful refresh the player is read from the pointer on the
                        // current Parse user, so it is a different object from
                        // careerCurrent.Player and RoutineSaveLocalData credits local coins to
                        // both.
                        career.Player = Utils.GetPlayerFromParseObject(parseUser.GetCurrentUser().Get<ParseObject>(TableUser.Player.ToString()));

                        Debug.Log("RoutineRefreshPlayer Ended");

                        // Save local data
                        {
                            Debug.Log("RoutineSaveLocalData Started");

                            var routineSaveLocalData = RoutineSaveLocalData();

                            while (routineSaveLocalData.MoveNext())
                                yield return result;

                            if (routineSaveLocalData.Current.Failed)
                            {
                                IsWorking = false;
                                if (null != CareerDataLoadingEnd)
                                {
                                    CareerDataLoadingEnd();
                                }
                                yield break;
                            }
                            Debug.Log("RoutineSaveLastMatch Ended");
                        }

                        // Save last match
                        {
                            Debug.Log("RoutineSaveLastMatch Started");

                            var routineSaveLastMatche = RoutineSaveLastMatch();

                            while (routineSaveLastMatche.MoveNext())
                                yield return result;

                            if (routineSaveLastMatche.Current.Failed)
                            {
                                IsWorking = false;
                                if (null != CareerDataLoadingEnd)
                                {
                                    CareerDataLoadingEnd();
                                }
                                yield break;
                            }

                            Debug.Log("RoutineSaveLastMatch Ended");
                        }

                        TaskSaveLocalChangesDone = true;

                        // Actually get the league 
                        if (career.Player.IsProfessional)
                        {

                            Debug.Log("RoutineGetLeagueFull Started");

                            // League data is only requested for professional players; for others
                            // career.League keeps whatever the new Career holds, and AsignCareer
                            // copies that onto the caller.
                            var routineGetLeagueFull = RoutineGetLeagueFull(career.Player.LeagueId);

                            while (routineGetLeagueFull.MoveNext())
                                yield return result;

                            if (routineGetLeagueFull.Current.Failed)
                            {
                                OnFailEvent("getStatus", scene, routineGetLeagueFull.Current.Exception);
                                IsWorking = false;
                                if (null != CareerDataLoadingEnd)
                                {
                                    CareerDataLoadingEnd();
                                }
                                yield break;
                            }

                            Debug.Log("RoutineGetLeagueFull Ended");

                            var matchObject = new List<ParseObject>();
                            // The full-league response is read by position: index 2 is the league
                            // object and index 3 the list of its match objects; indexes 0 and 1
                            // are not read here.
                            var league = routineGetLeagueFull.Current.Response[2] as ParseObject;

                            // Set the matches
                            var matches = routineGetLeagueFull.Current.Response[3] as List<object>;

                            // Each entry is cast with as, so an entry that is not a ParseObject
                            // becomes null in matchObject instead of throwing here.
                            for (int i = 0; i < matches.Count; i++)
                            {
                                matchObject.Add(matches[i] as ParseObject);
                            }

                            // Construct the league
                            career.League = Utils.GetLeagueFromParseObject(league);

                            // Replace Local with player
                            for (int i = 0; i < career.League.Players.Length; i++)
                            {
                                // Swapping in career.Player makes the league table and the career
                                // share one player object, so later wallet or stats changes show
                                // in both; MainPlayerIndex records that slot and keeps its earlier
                                // value if the id is absent.
                                if (career.League.Players[i].Id == career.Player.Id)
                                {
                                    career.League.Players[i] = career.Player;
                                    career.League.MainPlayerIndex = i;
                                }
                            }

                            // Set the matches
                            career.League.Matches = Utils.GetMatchesFromParesObjectList(matchObject);

                            // Rewires each match's home and away players to the league's own
                            // player objects by id, so a match shows the same instances as the
                            // table.
                            for (int i = 0; i < career.League.Matches.Count; i++)
                            {
                                var homeIndex = Utils.FindPlayerIndexById(career.League.Players, career.League.Matches[i].HomePlayer.Id);
                                var awayIndex = Utils.FindPlayerIndexById(career.League.Players, career.League.Matches[i].AwayPlayer.Id);

                                // A match naming a player who is not in this league gets a server
                                // delete started without waiting for it, and it stays in the local
                                // Matches list with its original player objects.
                                if (homeIndex == -1 || awayIndex == -1)
                                {
                                    // To delete bug
                                    var ob = new ParseObject(DbTable.Match.ToString());
                                    ob.ObjectId = career.League.Matches[i].Id;
                                    ob.DeleteAsync();
                                }
                                else
                                {
                                    career.League.Matches[i].HomePlayer = career.League.Players[homeIndex];
                                    career.League.Matches[i].AwayPlayer = career.League.Players[awayIndex];
                                }
                            }

                            var myPlayerIndex = Utils.FindPlayerIndexById(career.League.Players, career.Player.Id);

                            // Construct opponents for player
                            var myOpponentIndexes = Utils.GetMatchListByIndex(myPlayerIndex, career.League.Players.Length);

                            career.League.MyMatches = Utils.MergeAndSetPlayersMatches(career, myOpponentIndexes, myPlayerIndex);

                        }

                        // With ForceUpdate set, the loaded data is still copied to the caller but
                        // marked not up to date, a separate failed Result is yielded so the caller
                        // can react, and achievements are skipped; if the caller keeps pumping,
                        // the end event fires and the challenge step still runs.
                        if (AppData.GameData.ForceUpdate)
                        {
                            career.IsUptodate = false;
                            AsignCareer(career, careerCurrent);
                            Result res = new Result();
                            res.Failed = true;
                            yield return res;

                        }
                        else
                        {
                            career.IsUptodate = true;

                            AsignCareer(career, careerCurrent);

                            CheckForAchievements();

                            TasksForViewDone = true;
                        }


                        if (null != CareerDataLoadingEnd)
                        {
                            CareerDataLoadingEnd();
                        }
                        // Mid-run yield with the still-failed result; the load continues into the
                        // challenge step.
                        yield return result;
                    }
                    else
                    {
                        // AUTOMATE
                        career.Player = Utils.ToObject<CareerPlayer>(Utils.ToJson(careerCurrent.Player));


                        // Save local data
                        {
                            Debug.Log("RoutineSaveLocalData Started");

                            // career.Player is a JSON round-trip copy of the caller's player, so
                            // the two are distinct: local coins are added to both, while stats, XP
                            // and inventory changes land only on the copy until AsignCareer
                            // replaces the caller's player.
                            var routineSaveLocalData = RoutineSaveLocalData();

                            while (routineSaveLocalData.MoveNext())
                                yield return result;

                            if (routineSaveLocalData.Current.Failed)
                            {
                                IsWorking = false;
                                if (null != CareerDataLoadingEnd)
                                {
                                    CareerDataLoadingEnd();
                                }
                                yield break;
                            }
                            Debug.Log("RoutineSaveLocalData Ended - " + (Utils.CurrentTimeMilliseconds() - start));
                            start = Utils.CurrentTimeMilliseconds();
                        }

                        // Save last match
                        {
                            Debug.Log("RoutineSaveLastMatch Started");

                            var routineSaveLastMatche = RoutineSaveLastMatch();

                            while (routineSaveLastMatche.MoveNext())
                                yield return result;

                            if (routineSaveLastMatche.Current.Failed)
                            {
                                IsWorking = false;
                                if (null != CareerDataLoadingEnd)
                                {
                                    CareerDataLoadingEnd();
                                }
                                yield break;
                            }

                            Debug.Log("RoutineSaveLastMatch Ended - " + (Utils.CurrentTimeMilliseconds() - start));
                            start = Utils.CurrentTimeMilliseconds();
                        }

                        TaskSaveLocalChangesDone = true;

                        career.IsUptodate = true;

                        // The caller's current league is shown right away; the fresh league is
                        // fetched only after the view has been released below.
                        career.League = careerCurrent.League;

                        AsignCareer(career, careerCurrent);

                        CheckForAchievements();

                        TasksForViewDone = true;

                        // The end event is raised and a mid-run result yielded before the league
                        // refresh, so the view can use the current data while the league loads.
                        if (null != CareerDataLoadingEnd)
                        {
                            CareerDataLoadingEnd();
                        }

                        yield return result;

                        //get league
                        {
                            // Actually get the league 
                            if (career.Player.IsProfessional)
                            {

                                Debug.Log("RoutineGetLeagueFull Started");

                                // Deferred league refresh, built the same way as in the refresh
                                // branch; on failure the load stops with IsWorking cleared,
                                // without another end event and without the challenge step.
                                var routineGetLeagueFull = RoutineGetLeagueFull(career.Player.LeagueId);

                                while (routineGetLeagueFull.MoveNext())
                                    yield return result;

                                if (routineGetLeagueFull.Current.Failed)
                                {
                                    OnFailEvent("getStatus", scene, routineGetLeagueFull.Current.Exception);
                                    IsWorking = false;
                                    yield break;
                                }

                                Debug.Log("RoutineGetLeagueFull Ended");

                                var matchObject = new List<ParseObject>();
                                var league = routineGetLeagueFull.Current.Response[2] as ParseObject;

                                // Set the matches
                                var matches = routineGetLeagueFull.Current.Response[3] as List<object>;

                                for (int i = 0; i < matches.Count; i++)
                                {
                                    matchObject.Add(matches[i] as ParseObject);
                                }

                                // Construct the league
                                career.League = Utils.GetLeagueFromParseObject(league);

                                // Replace Local with player
                                for (int i = 0; i < career.League.Players.Length; i++)
                                {
                                    if (career.League.Players[i].Id == career.Player.Id)
                                    {
                                        career.League.Players[i] = career.Player;
                                        career.League.MainPlayerIndex = i;
                                    }
                                }

                                // Set the matches
                                career.League.Matches = Utils.GetMatchesFromParesObjectList(matchObject);

                                for (int i = 0; i < career.League.Matches.Count; i++)
                                {
                                    var homeIndex = Utils.FindPlayerIndexById(career.League.Players, career.League.Matches[i].HomePlayer.Id);
                                    var awayIndex = Utils.FindPlayerIndexById(career.League.Players, career.League.Matches[i].AwayPlayer.Id);

                                    if (homeIndex == -1 || awayIndex == -1)
                                    {
                                        // To delete bug
                                        var ob = new ParseObject(DbTable.Match.ToString());
                                        ob.ObjectId = career.League.Matches[i].Id;
                                        ob.DeleteAsync();
                                    }
                                    else
                                    {
                                        career.League.Matches[i].HomePlayer = career.League.Players[homeIndex];
                                        career.League.Matches[i].AwayPlayer = career.League.Players[awayIndex];
                                    }
                                }

                                var myPlayerIndex = Utils.FindPlayerIndexById(career.League.Players, career.Player.Id);

                                // Construct opponents for player
                                var myOpponentIndexes = Utils.GetMatchListByIndex(myPlayerIndex, career.League.Players.Length);

                                career.League.MyMatches = Utils.MergeAndSetPlayersMatches(career, myOpponentIndexes, myPlayerIndex);

                                // A second AsignCareer publishes the rebuilt league, so
                                // careerCurrent raises its change notification again.
                                AsignCareer(career, careerCurrent);
                            }
                        }
                    }
                }

                // Refresh local challanges
                {
                    // Reached by every branch that gets this far; a failure stops the load with
                    // IsWorking cleared, and the final success result is never yielded.
                    var getChallanges = RoutineGetChallenges();

                    while (getChallanges.MoveNext())
                        yield return result;

                    if (getChallanges.Current.Failed)
                    {
                        IsWorking = false;
                        yield break;
                    }

                    // Only the challenge lists are copied onto the caller's player; in the locked
                    // branch both sides are the same object.
                    careerCurrent.Player.HomeChallangeMatches = career.Player.HomeChallangeMatches;
                    careerCurrent.Player.AwayChallangeMatches = career.Player.AwayChallangeMatches;

                    TaskGetChallengesDone = true;

                }

                // Only here does the shared result become a success, making this last yield the
                // load's outcome.
                result.Failed = false;

                IsWorking = false;

                TasksForViewDone = true;

                yield return result;
            }
        }

        /// <summary>
        /// Fetches Parse config only when AppData marks it as needing an update, and clears that
        /// mark only on success, so a failure leaves it set for the next call. On failure it yields
        /// the failed result first and then logs it.
        /// </summary>
        private IEnumerator<Result> GetConfigs()
        {
            Result result = new Result();
            if (AppData.GameData.NeedsUpdate)
            {
                var task = GetConfigsTask();
                while (task.MoveNext())
                    yield return result;
                if (task.Current.Failed)
                {
                    result.Failed = true;
                    result.Exception = task.Current.Exception;
                    yield return result;
                    // Unknown, Timeout and None messages, or any exception that is not a
                    // ParseException, count as non-server failures: they are only logged, since
                    // there is no Parse error code to inspect.
                    if (task.Current.Exception.Message.Equals(LocalException.Unknown.ToString())
                    || task.Current.Exception.Message.Equals(LocalException.Timeout.ToString())
                    || task.Current.Exception.Message.Equals(LocalException.None.ToString())
                    || !(task.Current.Exception is ParseException))
                    {
                        OnFailEvent("GetConfigsTask", scene, task.Current.Exception);
                        yield break;
                    }
                    var code = ((ParseException)task.Current.Exception).Code;
                    // The server rejected the session token: the last user id is stored and a
                    // logout is started without waiting for it, which drops the cached session.
                    if ((int)code == (int)ParseException.ErrorCode.InvalidSessionToken)
                    {
                        Utils.SetLastUserId();
                        ParseUser.LogOutAsync();
                    }

                    OnFailEvent("GetConfigsTask", scene, task.Current.Exception);

                    yield break;
                }
                
            }
            AppData.GameData.NeedsUpdate = false;
            yield return result;
        }

        /// <summary>
        /// Public wrapper that runs the config request through the timeout routine and passes its
        /// results through unchanged.
        /// </summary>
        public IEnumerator<Result> GetConfigsTask()
        {
            var task = RoutineParseServerTaskAsync(ParseConfig.GetAsync());
            while (task.MoveNext())
                yield return task.Current;
        }

        /// <summary>
        /// Only the progress flags are cleared; IsWorking and the cached career fields are handled
        /// by LoadCareer itself.
        /// </summary>
        private void ResetFlags()
        {
            // Reset flags
            TaskLoginDone = false;
            TaskRefreshPlayerDone = false;
            TaskSaveLocalChangesDone = false;
            TaskSaveRemoteDataDone = false;
            TaskGetLeagueDone = false;
            TaskGetLeagueMatchesDone = false;
            TaskGetChallengesDone = false;
            TasksForViewDone = false;

        }

        /// <summary>
        /// Copies league, player, status, freshness and last-league info from the loaded career
        /// onto the caller's career and raises its change notification. When current is null the
        /// new career itself is flagged main and notified; the reassignment is local to this
        /// method, so the caller's reference stays as it was.
        /// </summary>
        private void AsignCareer(Career career, Career current)
        {
            if (null == current)
            {
                current = career;

                current.IsMainCareer = true;
            }
            else
            {
                current.League = career.League;

                current.Player = career.Player;

                current.ServerStatus = career.ServerStatus;

                current.IsUptodate = career.IsUptodate;

                current.LastLeagueInfo = career.LastLeagueInfo;

                // The filter runs on every assignment and builds a new list, so the catalog never
                // keeps a Health entry even if the server sends one; since the player object is
                // shared, career.Player's catalog changes too.
                if (current.Player.Inventory.Boost.Catalog != null)
                {
                    // Don't allow Health to be sold
                    current.Player.Inventory.Boost.Catalog = current.Player.Inventory.Boost.Catalog.Where(p => !p.Name.Equals("Health")).ToList();
                }
            }
            // Update Data Changed
            current.CareerDataChanged();
        }

        /// <summary>
        /// Unlocks achievements from the caller's career after AsignCareer has copied the loaded
        /// player onto it. Win thresholds are checked independently, so a total unlocks every lower
        /// tier too: 250 wins unlocks the 200, 100, 50, 20, 10, 5 and single-win items. Unlock is
        /// called again for items already unlocked on every load.
        /// </summary>
        private void CheckForAchievements()
        {
            if (careerCurrent.Player.Statistics.Win >= 10000)
            {
                achievements.Unlock((int)AchievementItem.Win10000CareerMatches);
            }
            if (careerCurrent.Player.Statistics.Win >= 5000)
            {
                achievements.Unlock((int)AchievementItem.Win5000CareerMatches);
            }
            if (careerCurrent.Player.Statistics.Win >= 1000)
            {
                achievements.Unlock((int)AchievementItem.Win1000CareerMatches);
            }
            if (careerCurrent.Player.Statistics.Win >= 500)
            {
                achievements.Unlock((int)AchievementItem.Win500CareerMatches);
            }
            if (careerCurrent.Player.Statistics.Win >= 200)
            {
                achievements.Unlock((int)AchievementItem.Win200CareerMatches);
            }
            if (careerCurrent.Player.Statistics.Win >= 100)
            {
                achievements.Unlock((int)AchievementItem.Win100CareerMatches);
            }
            if (careerCurrent.Player.Statistics.Win >= 50)
            {
                achievements.Unlock((int)AchievementItem.Win50CareerMatches);
            }
            if (careerCurrent.Player.Statistics.Win >= 20)
            {
                achievements.Unlock((int)AchievementItem.Win20CareerMatches);
            }
            if (careerCurrent.Player.Statistics.Win >= 10)
            {
                achievements.Unlock((int)AchievementItem.Win10CareerMatches);
            }
            if (careerCurrent.Player.Statistics.Win >= 5)
            {
                achievements.Unlock((int)AchievementItem.Win5CareerMatches);
            }
            if (careerCurrent.Player.Statistics.Win >= 1)
            {
                achievements.Unlock((int)AchievementItem.WinACareerMatch);
            }

            // Placement rewards apply only when the last run ended in LaLiga; First, Second and
            // Third map to their own items, and any other position value below 10 unlocks the
            // middle item.
            if (careerCurrent.Player.LastRunInfo.LastLeagueIndex == (int)LeagueIndex.LaLiga)
            {
                if (careerCurrent.Player.LastRunInfo.LastLeaguePosition == (int)LeagueLaLigaPlace.First)
                {
                    achievements.Unlock((int)AchievementItem.MasterChampion);
                }
                else if (careerCurrent.Player.LastRunInfo.LastLeaguePosition == (int)LeagueLaLigaPlace.Second)
                {
                    achievements.Unlock((int)AchievementItem.Master2nd);
                }
                else if (careerCurrent.Player.LastRunInfo.LastLeaguePosition == (int)LeagueLaLigaPlace.Third)
                {
                    achievements.Unlock((int)AchievementItem.Master3rd);
                }
                else if (careerCurrent.Player.LastRunInfo.LastLeaguePosition < 10)
                {
                    achievements.Unlock((int)AchievementItem.MasterMiddle);
                }
            }

            if (null != careerCurrent.League && careerCurrent.League.MyMatches != null)
            {
                // The perfect season needs every match in MyMatches to have a higher home score
                // than away score; an empty MyMatches array also passes the equal-count test and
                // unlocks it.
                if (careerCurrent.League.MyMatches.Where(p => p.HomeScore > p.AwayScore).Count() == careerCurrent.League.MyMatches.Length)
                {
                    achievements.Unlock((int)AchievementItem.WinAllCareerMatches);    // The Perfect Season
                }
            }
        }


        #region Login / Fetch player
        /// <summary>
        /// Makes sure a Parse user is logged in, signing up when login is refused. On this
        /// instance's first call any cached user is logged out first, after its id is recorded,
        /// which forces a fresh login. Login failures with ObjectNotFound or OtherCause lead to
        /// RoutineSignup; other failures end with a failed Result, and success ends with the plain
        /// result.
        /// </summary>
        public IEnumerator<Result> RoutineLogin()
        {
            Result result = new Result();
            if (isFirstRun)
            {
                isFirstRun = false;
                if (null != parseUser.GetCurrentUser())
                {
                    Utils.SetLastUserId();
                }
                // While the logout runs it yields null, so callers must not dereference
                // intermediate values; LoadCareer only reads Current after the loop.
                var taskLogout = RoutineParseServerTaskAsync(parseUser.LogoutAsync());
                while (taskLogout.MoveNext())
                    yield return null;
            }

            // A login is attempted when no user is cached, which is always the case right after
            // the first-run logout; on later calls an existing session skips straight to the final
            // yield.
            if (null == parseUser.GetCurrentUser())
            {
                var task = RoutineParseServerTaskAsync(parseUser.LoginAsync());

                while (task.MoveNext())
                    yield return result;
                if (task.Current.Failed)
                {
                    // Failures without a Parse error code are logged and end the routine with a
                    // failed result.
                    if (task.Current.Exception.Message.Equals(LocalException.Unknown.ToString())
                        || task.Current.Exception.Message.Equals(LocalException.Timeout.ToString())
                        || task.Current.Exception.Message.Equals(LocalException.None.ToString())
                        || !(task.Current.Exception is ParseException))
                    {
                        OnFailEvent("LoginUser2", scene, task.Current.Exception);

                        result.Failed = true;

                        result.Exception = task.Current.Exception;

                        yield return result;
                        yield break;
                    }

                    var code = ((ParseException)task.Current.Exception).Code;

                    // Username or password is invalid
                    if (code == ParseException.ErrorCode.ObjectNotFound || code == ParseException.ErrorCode.OtherCause)
                    {
                        // These two codes are taken to mean no account exists yet, so one is
                        // created; signup results pass through while it runs, and a successful
                        // signup falls through to the final yield.
                        var taskSignup = RoutineSignup();

                        while (taskSignup.MoveNext())
                            yield return taskSignup.Current;

                        if (taskSignup.Current.Failed)
                        {
                            OnFailEvent("Signup", scene, taskSignup.Current.Exception);

                            result.Failed = true;

                            result.Exception = taskSignup.Current.Exception;

                            yield return result;
                            yield break;
                        }
                    }
                    else
                    {
                        OnFailEvent("LoginUser2", scene, task.Current.Exception);

                        result.Failed = true;

                        result.Exception = task.Current.Exception;

                        yield return result;
                        yield break;
                    }
                }
            }
            // relogin
            yield return result;
        }

        /// <summary>
        /// Creates a Parse user from the stored user id and password and attaches a newly built
        /// player object before SignUpAsync. Platform and device model are stored as strings;
        /// concatenating the empty string converts them.
        /// </summary>
        private IEnumerator<Result> RoutineSignup()
        {
            var user = new ParseUser()
            {
                Username = Utils.GetUserId(),
                Password = Utils.GetUserPassword(true)
            };

            user[TableUser.Platform.ToString()] = Application.platform + string.Empty;
            user[TableUser.Device.ToString()] = SystemInfo.deviceModel + string.Empty;

            var player = new CareerPlayer();
            // Starting inventory: Buy is called five times for each supply entry, so with 3
            // supplies the new player gets 15 Buy calls.
            for (int i = 0; i < 5; i++)
            {
                for (int j = 0; j < AppData.GameData.BoostsItemsData.Supplies.Count; j++)
                    player.Inventory.Boost.Buy(AppData.GameData.BoostsItemsData.Supplies[j]);

            }

            var playerParse = Utils.GetParseObjectForPlayer(player);

            user[TableUser.Player.ToString()] = playerParse;

            var task = RoutineParseServerTaskAsync(user.SignUpAsync());

            while (task.MoveNext())
                yield return task.Current;
        }
        #endregion

        #region FetchStatus
        /// <summary>
        /// Wraps the status-and-data request; the outcome's Response is the positional list
        /// LoadCareer unpacks.
        /// </summary>
        private IEnumerator<Result<List<object>>> RoutineGetStatus()
        {
            // Set task
            var task = ParseTasks<List<object>>.RoutineParseServerTaskAsync(parseObject.GetStatusAndData());

            while (task.MoveNext())
                yield return task.Current;
        }

        private IEnumerator<Result<LastLeagueInfo>> RoutineGetLastLeagueInfo(int run, int index)
        {
            var task = ParseTasks<LastLeagueInfo>.RoutineParseServerTaskAsync(parseObject.GetLastLeagueInfo(run, index));

            while (task.MoveNext())
                yield return task.Current;
        }

        #endregion

        #region RefreshPlayer
        /// <summary>
        /// Loads the current user's player from the server, or creates one when the user has no
        /// player pointer. If the first fetch fails with ObjectNotFound, the user is refetched and
        /// the player fetch tried once more. Inner task values pass through while waiting; the last
        /// yield is this routine's own result, failed only where a step failed.
        /// </summary>
        private IEnumerator<Result> RoutineRefreshPlayer()
        {
            Result result = new Result();

            // ContainsKey checks the local user object, so the choice depends on what the last
            // login or fetch brought back.
            if (parseUser.GetCurrentUser().ContainsKey(TableUser.Player.ToString()))
            {
                var task = TaskRefreshPlayer();

                while (task.MoveNext())
                    yield return task.Current;

                if (task.Current.Failed)
                {
                    // Non-Parse failures are logged and reported without a retry.
                    if (task.Current.Exception.Message.Equals(LocalException.Unknown.ToString())
                        || task.Current.Exception.Message.Equals(LocalException.Timeout.ToString())
                        || task.Current.Exception.Message.Equals(LocalException.None.ToString())
                        || !(task.Current.Exception is ParseException))
                    {
                        OnFailEvent("FetchPlayer", scene, task.Current.Exception);

                        result.Failed = true;

                        result.Exception = task.Current.Exception;

                    }
                    else
                    {
                        var code = ((ParseException)task.Current.Exception).Code;

                        // Username or password is invalid
                        if (code == ParseException.ErrorCode.ObjectNotFound)
                        {
                            // This part fetches the current user to bypass a possible error on fetch current player 
                            // recently fixed on parse's cloud code. It is needed for the decromentation to old apps.

                            task = TaskRefreshUser();

                            while (task.MoveNext())
                                yield return task.Current;

                            if (task.Current.Failed)
                            {
                                OnFailEvent("FetchPlayer", scene, task.Current.Exception);

                                result.Failed = true;

                                result.Exception = task.Current.Exception;
                            }
                            else
                            {
                                task = TaskRefreshPlayer();

                                while (task.MoveNext())
                                    yield return task.Current;

                                if (task.Current.Failed)
                                {
                                    OnFailEvent("FetchPlayer", scene, task.Current.Exception);

                                    result.Failed = true;

                                    result.Exception = task.Current.Exception;
                                }
                            }

                        }
                        else
                        {
                            OnFailEvent("FetchPlayer", scene, task.Current.Exception);

                            result.Failed = true;

                            result.Exception = task.Current.Exception;
                        }
                    }
                }

            }
            else
            {
                // Create new player;
                var task = TaskBindPlayer();

                while (task.MoveNext())
                    yield return task.Current;

                if (task.Current.Failed)
                {
                    OnFailEvent("BindPlayer", scene, task.Current.Exception);

                    result.Failed = true;

                    result.Exception = task.Current.Exception;
                }
            }

            // The single final yield carries the outcome, so callers reading Current after the
            // loop see this result rather than an inner task's value.
            yield return result;
        }

        /// <summary>
        /// Fetches the current user's player through the wrapper, with the timeout applied.
        /// </summary>
        private IEnumerator<Result> TaskRefreshPlayer()
        {
            var task = RoutineParseServerTaskAsync(parseUser.FetchCurrentPlayer());

            while (task.MoveNext())
                yield return task.Current;
        }

        /// <summary>
        /// Refetches the current user; used only as the recovery step before a second player fetch.
        /// </summary>
        private IEnumerator<Result> TaskRefreshUser()
        {
            var task = RoutineParseServerTaskAsync(parseUser.GetCurrentUserTask());

            while (task.MoveNext())
                yield return task.Current;
        }

        /// <summary>
        /// Gives a user without a player a new one, stocked the same way as in RoutineSignup, and
        /// saves the user with the new player pointer.
        /// </summary>
        private IEnumerator<Result> TaskBindPlayer()
        {
            var player = new CareerPlayer();

            for (int i = 0; i < 5; i++)
            {
                for (int j = 0; j < AppData.GameData.BoostsItemsData.Supplies.Count; j++)
                    player.Inventory.Boost.Buy(AppData.GameData.BoostsItemsData.Supplies[j]);
            }

            var playerParse = Utils.GetParseObjectForPlayer(player);

            parseUser.GetCurrentUser()[TableUser.Player.ToString()] = playerParse;

            var task = ParseTasks.RoutineParseServerTaskAsync(parseUser.SaveCurrentUser());

            while (task.MoveNext())
                yield return task.Current;
        }
        #endregion

        #region SaveLocalChanges
        /// <summary>
        /// Folds data kept on the device since the last sync into career.Player and uploads it.
        /// Coins from the local wallet move to the player, a stored career match is replayed into
        /// stats, XP and level-up coins, and a stored inventory replaces the player's. With nothing
        /// to fold in it yields success without a request; after a successful upload the stored
        /// keys are deleted, and on failure they stay for the next load.
        /// </summary>
        private IEnumerator<Result> RoutineSaveLocalData()
        {
            // Get local money and compensate
            int localMoney = AppData.LocalWallet.Coins;
            career.Player.Wallet.AddCoins(localMoney);
            // When career.Player and careerCurrent.Player are distinct objects both receive the
            // coins, so the caller's player shows them before AsignCareer; when they are the same
            // object this check keeps them from being added twice.
            if (career.Player != careerCurrent.Player) careerCurrent.Player.Wallet.AddCoins(localMoney);
            // Coins leave the local wallet before the upload, whatever its outcome.
            AppData.LocalWallet.RemoveCoins(localMoney);

            // Save locally if needed
            bool needsSave = localMoney != 0;

            // Get local match and compensate for stats, level and money
            if (PlayerPrefs.HasKey("lastmatchcareerkey"))
            {
                // Level before replaying the match, used below to detect a level-up.
                var curLevel = career.Player.Level.Current;

                var match = Utils.ToObject<CareerMatch>(PlayerPrefs.GetString("lastmatchcareerkey"));
                UpdateStatisticsForResult(career.Player.Statistics, match.HomeScore, match.AwayScore);
                // The level difference is the away player's stat sum minus the home player's: with
                // away 120 and home 100 it is 20, which XpOnResult divides by the fraction for the
                // result.
                UpdateLevelForResult(career.Player.Level,
                                     match.HomeScore, match.AwayScore,
                                     match.AwayPlayer.Stats.Sum - match.HomePlayer.Stats.Sum,
                                     match.Category);
                // Several levels gained in one match still pay one level-up reward, based on the
                // final level, and fire one level-up event on the caller's player.
                if (curLevel < career.Player.Level.Current)
                {
                    UpdateWalletForLevelUp(career.Player.Wallet, career.Player.Level.Current);

                    careerCurrent.Player.Level.FireLevelUp();
                }

                // Copied to the upload key only if the match belongs to the same run as the fresh
                // server status and is not a friendly; other matches still count toward stats and
                // XP but are never queued for upload.
                if (careerCurrent.ServerStatus.Run == career.ServerStatus.Run
                    && match.Category != MatchCategory.Friendly)
                {
                    PlayerPrefs.SetString("lastmatchcareerpluskey", PlayerPrefs.GetString("lastmatchcareerkey"));
                }

                needsSave = true;
            }

            // Get local inventory (surely it has been used)
            if (PlayerPrefs.HasKey("playerinventorykey"))
            {
                Debug.Log("Inventory has key");
                // The stored inventory replaces the player's inventory wholesale rather than being
                // merged.
                career.Player.Inventory = Utils.ToObject<Allemex.Minifootball.Model.Inventory>(PlayerPrefs.GetString("playerinventorykey"));
                needsSave = true;
            }

            // No coins and nothing stored locally: success with no request and nothing deleted.
            if (!needsSave)
            {
                yield return new Result{ Failed = false };
                yield break;
            }
            // save the player
            var task = TaskSyncPlayer(career.Player);

            while (task.MoveNext())
                yield return task.Current;

            // On failure the keys are kept and the routine ends with the failed sync result as its
            // last value.
            if (task.Current.Failed)
            {
                OnFailEvent("SyncPlayerTask", scene, task.Current.Exception);
                yield break;
            }

            // Delete old save
            PlayerPrefs.DeleteKey("lastmatchcareerkey");
            // lastmatchcareerkey is deleted here but the upload key is not, so the match stays
            // queued for RoutineSaveLastMatch, which runs next.
            PlayerPrefs.DeleteKey("playerinventorykey");
            PlayerPrefs.DeleteKey("localcreditkey");
        }

        /// <summary>
        /// Sets the player form built by GetParseObjectForPlayerShort on the current user and saves
        /// the user.
        /// </summary>
        public IEnumerator<Result> TaskSyncPlayer(CareerPlayer player)
        {
            parseUser.SetCurrentUserPlayer(Utils.GetParseObjectForPlayerShort(player));

            var task = RoutineParseServerTaskAsync(parseUser.SaveCurrentUser());

            while (task.MoveNext())
                yield return task.Current;
        }

        /// <summary>
        /// The level-up reward scales with the new level: with CoinsOnLevelUp 10, reaching level 5
        /// adds 50 coins, and the same amount is logged as an economy event.
        /// </summary>
        private void UpdateWalletForLevelUp(Wallet wallet, int current)
        {
            wallet.AddCoins(current * AppData.GameData.GameParams.CoinsOnLevelUp);

            Analytics.LogEvent("Economy", "Add On LevelUp", "Coins", current * AppData.GameData.GameParams.CoinsOnLevelUp);
        }

        /// <summary>
        /// Wins and draws have their own counters, while a loss only increases Games. Scores are
        /// from the home side's view, so 2-1 counts a win and 1-1 a draw.
        /// </summary>
        private void UpdateStatisticsForResult(Statistics statistics, int homeScore, int awayScore)
        {
            int diff = homeScore - awayScore;
            if (diff > 0)
            {

                statistics.Win++;
            }
            else if (diff == 0)
            {
                statistics.Draw++;
            }

            statistics.Games++;
        }

        /// <summary>
        /// XP for one match from the home side's view. League values are the default, replaced by
        /// friendly or qualification values by category. The level difference is divided by the
        /// fraction for the result with integer division, then 1 is added: a win with base 100,
        /// difference 25 and fraction 10 gives 100 + 2 + 1 = 103, and a difference of -25 gives 100
        /// - 2 + 1 = 99.
        /// </summary>
        public int XpOnResult(int homeScore, int awayScore, int levelDifference, MatchCategory category)
        {
            int diff = homeScore - awayScore;

            int win = AppData.GameData.GameParams.XpOnWinLeague;
            int draw = AppData.GameData.GameParams.XpOnDrawLeague;
            int lose = AppData.GameData.GameParams.XpOnLoseLeague;

            if (category == MatchCategory.Friendly)
            {
                win = AppData.GameData.GameParams.XpOnWinFriendly;
                draw = AppData.GameData.GameParams.XpOnDrawFriendly;
                lose = AppData.GameData.GameParams.XpOnLoseFriendly;
            }
            else if (category == MatchCategory.Qualification)
            {
                win = AppData.GameData.GameParams.XpOnWinQualification;
                draw = AppData.GameData.GameParams.XpOnDrawQualification;
                lose = AppData.GameData.GameParams.XpOnLoseQualification;
            }

            if (diff > 0)
            {
                return win + levelDifference / AppData.GameData.GameParams.XpOnWinFraction + 1;
            }
            else if (diff == 0)
            {
                return draw + levelDifference / AppData.GameData.GameParams.XpOnDrawFraction + 1;
            }
            else
            {
                return lose + levelDifference / AppData.GameData.GameParams.XpOnLoseFraction + 1;
            }
        }

        /// <summary>
        /// Adds the XP from XpOnResult; any level-up it causes is detected by the caller comparing
        /// levels.
        /// </summary>
        private void UpdateLevelForResult(Level level, int homeScore, int awayScore, int levelDifference, MatchCategory category)
        {
            int xp = XpOnResult(homeScore, awayScore, levelDifference, category);

            level.AddXp(xp);
        }

        // Save last match, if any
        private IEnumerator<Result> RoutineSaveLastMatch()
        {
            // Uploads the match queued under the upload key. Non-Parse failures and Parse errors
            // other than ObjectNotFound keep it for a later load, and success removes it. Without
            // a queued match it yields success at once.
            if (PlayerPrefs.HasKey("lastmatchcareerpluskey"))
            {
                Debug.Log("LAST_MATCH_CAREER_KEY_PLUS");
                var match = Utils.ToObject<CareerMatch>(PlayerPrefs.GetString("lastmatchcareerpluskey"));
                var taskSaveMatch = TaskSaveMatchResult(match, career.Player);

                while (taskSaveMatch.MoveNext())
                    yield return taskSaveMatch.Current;

                if (taskSaveMatch.Current.Failed)
                {
                    if (taskSaveMatch.Current.Exception.Message.Equals(LocalException.Unknown.ToString())
                        || taskSaveMatch.Current.Exception.Message.Equals(LocalException.Timeout.ToString())
                        || taskSaveMatch.Current.Exception.Message.Equals(LocalException.None.ToString())
                        || !(taskSaveMatch.Current.Exception is ParseException))
                    {
                        OnFailEvent("SaveMatchResult", scene, taskSaveMatch.Current.Exception);

                        yield break;
                    }
                    var code = ((ParseException)taskSaveMatch.Current.Exception).Code;
                    if (code == ParseException.ErrorCode.ObjectNotFound)
                    {
                        // Drop the stored match, it can not be uploaded
                        PlayerPrefs.DeleteKey("lastmatchcareerpluskey");
                    }

                    OnFailEvent("SaveMatchResult", scene, taskSaveMatch.Current.Exception);

                    yield break;
                }

                // The success path has no yield of its own; the last value is the save task's
                // successful result.
                PlayerPrefs.DeleteKey("lastmatchcareerpluskey");

            }
            else
            {
                yield return new Result { Failed = false };
            }
        }

        /// <summary>
        /// Builds a new Match row with player pointers set by id only. The home pointer uses the
        /// given player's id, not match.HomePlayer, so the row is tied to the player passed in.
        /// </summary>
        public IEnumerator<Result> TaskSaveMatchResult(CareerMatch match, CareerPlayer player)
        {
            var result = new ParseObject(DbTable.Match.ToString());

            var pl1 = new ParseObject(DbTable.Player.ToString());
            pl1.ObjectId = player.Id;

            var pl2 = new ParseObject(DbTable.Player.ToString());
            pl2.ObjectId = match.AwayPlayer.Id;

            result[TableMatch.HomePlayer.ToString()] = pl1;
            result[TableMatch.AwayPlayer.ToString()] = pl2;
            result[TableMatch.HomeScore.ToString()] = match.HomeScore;
            result[TableMatch.AwayScore.ToString()] = match.AwayScore;
            result[TableMatch.HomeSumarry.ToString()] = Utils.GetParseObjectForSumarry(match.HomeSumarry, pl1);
            result[TableMatch.AwaySumarry.ToString()] = Utils.GetParseObjectForSumarry(match.AwaySumarry, pl2);
            result[TableMatch.Category.ToString()] = match.Category.ToString();

            // An empty or missing league id is stored as the Qualification category name instead.
            if (!string.IsNullOrEmpty(match.LeagueId))
            {
                result[TableMatch.LeagueId.ToString()] = match.LeagueId;
            }
            else
            {
                result[TableMatch.LeagueId.ToString()] = MatchCategory.Qualification.ToString();
            }
            result[TableMatch.Run.ToString()] = match.Run;

            var task = RoutineParseServerTaskAsync(result.SaveAsync());

            while (task.MoveNext())
                yield return task.Current;
        }

        /// <summary>
        /// Wraps the full-league request; its Response list is unpacked by position in LoadCareer.
        /// </summary>
        private IEnumerator<Result<List<object>>> RoutineGetLeagueFull(string id)
        {
            var task = ParseTasks<List<object>>.RoutineParseServerTaskAsync(parseObject.GetLeagueFull(id));

            while (task.MoveNext())
                yield return task.Current;
        }

        private IEnumerator<Result> RoutineGetLeagueMatches()
        {
            yield return null;
        }

        /// <summary>
        /// Syncs challenges in three stages: upload a challenge result stored on the device, then
        /// fetch challenges where the player is home and where they are away, claiming each
        /// finished one the player won. Claim rewards go into the local wallet and are saved to
        /// prefs, so they reach the player record when RoutineSaveLocalData runs on a later load. A
        /// failed fetch yields a failed result, and a failed claim save ends with that save's
        /// failure.
        /// </summary>
        private IEnumerator<Result> RoutineGetChallenges()
        {
            if (PlayerPrefs.HasKey("lastMatchChallange"))
            {
                Debug.Log("LastChallengeSave started");
                var challangeMatch = Utils.ToObject<ChallangeMatch>(PlayerPrefs.GetString("lastMatchChallange"));

                var saveChallangeMatchResult = SaveChallangeMatchResult(challangeMatch);

                while (saveChallangeMatchResult.MoveNext())
                    yield return saveChallangeMatchResult.Current;

                // A failed upload keeps the stored challenge for the next run and does not stop
                // the sync.
                if (saveChallangeMatchResult.Current.Failed)
                    OnFailEvent("SaveChallangeMatchResult", scene, saveChallangeMatchResult.Current.Exception);
                else
                    PlayerPrefs.DeleteKey("lastMatchChallange");

                Debug.Log("LastChallengeSave ended");
            }

            Debug.Log("SynChallenges started");
            Result result = new Result();

            var getChallangeMatches = GetHomeChallangeMatches(career.Player.Id);

            while (getChallangeMatches.MoveNext())
                yield return result;

            if (getChallangeMatches.Current.Failed)
            {
                OnFailEvent("GetHomeChallangeMatches", scene, getChallangeMatches.Current.Exception);

                result.Failed = true;
                result.Exception = getChallangeMatches.Current.Exception;
                yield return result;
                yield break;
            }

            // The home list is built with returnMoney true, so stale unfinished home challenges
            // are refunded and deleted while it is built.
            career.Player.HomeChallangeMatches = GetChallangeMatchesFromParesObjectList(getChallangeMatches.Current.Response, true);

            // Check for completed challanges 
            for (int i = 0; i < career.Player.HomeChallangeMatches.Count; i++)
            {
                var curr = career.Player.HomeChallangeMatches[i];
                // Claimable when finished, not yet claimed and the home side leads on aggregate;
                // Claim is set before saving so the saved row records the claim.
                if (curr.IsFinished && !curr.Claim && curr.Aggregate.HomeScore > curr.Aggregate.AwayScore)
                {
                    curr.Claim = true;

                    var task1 = SaveChallangeMatchResult(curr);

                    while (task1.MoveNext())
                        yield return task1.Current;
                    if (task1.Current.Failed)
                    {
                        OnFailEvent("SaveChallangeMatchResult", scene, task1.Current.Exception);

                        yield break;
                    }

                    // The reward is twice CoinsOnChallenge: with 50 configured the local wallet
                    // gains 100.
                    AppData.LocalWallet.AddCoins(2 * AppData.GameData.GameParams.CoinsOnChallenge);
                    AppData.LocalWallet.SaveInPrefs();

                    Analytics.LogEvent("Economy", "Add On Challenge", "Coins", 2 * AppData.GameData.GameParams.CoinsOnChallenge);
                }
            }


            getChallangeMatches = GetAwayChallangeMatches(career.Player.Id);

            while (getChallangeMatches.MoveNext())
                yield return result;

            if (getChallangeMatches.Current.Failed)
            {
                OnFailEvent("GetAwayChallangeMatches", scene, getChallangeMatches.Current.Exception);

                result.Failed = true;
                result.Exception = getChallangeMatches.Current.Exception;
                yield return result;
                yield break;
            }

            // The away list is built without refunds: stale unfinished away challenges are simply
            // left out.
            career.Player.AwayChallangeMatches = GetChallangeMatchesFromParesObjectList(getChallangeMatches.Current.Response);

            // Check for completed challanges 
            for (int i = 0; i < career.Player.AwayChallangeMatches.Count; i++)
            {
                var curr = career.Player.AwayChallangeMatches[i];
                // Mirror of the home check: the player wins as the away side when the aggregate
                // away score is higher.
                if (curr.IsFinished && !curr.Claim && curr.Aggregate.AwayScore > curr.Aggregate.HomeScore)
                {
                    curr.Claim = true;

                    var task1 = SaveChallangeMatchResult(curr);

                    while (task1.MoveNext())
                        yield return task1.Current;

                    if (task1.Current.Failed)
                    {
                        OnFailEvent("SaveChallangeMatchResult", scene, task1.Current.Exception);

                        yield break;
                    }

                    AppData.LocalWallet.AddCoins(2 * AppData.GameData.GameParams.CoinsOnChallenge);
                    AppData.LocalWallet.SaveInPrefs();

                    Analytics.LogEvent("Economy", "Add On Challenge", "Coins", 2 * AppData.GameData.GameParams.CoinsOnChallenge);
                }
            }
            Debug.Log("SynChallenges ended");
        }

        /// <summary>
        /// Turns fetched challenge rows into ChallangeMatch objects, dropping unfinished rows
        /// created more than a week before the server time. With returnMoney set, each dropped row
        /// is refunded CoinsOnChallenge once, tracked by id in a saved list, and a delete is
        /// started. Rows that fail to convert are skipped. It reads career.ServerStatus, so a
        /// status must already be loaded.
        /// </summary>
        public List<ChallangeMatch> GetChallangeMatchesFromParesObjectList(IEnumerable<ParseObject> ob, bool returnMoney = false)
        {
            var challangesList = new List<ChallangeMatch>();

            var oldChallengeIds = PreferencesManager.Instance.GetStringList("oldchallengeskey", string.Empty);

            for (int i = 0; i < ob.Count(); i++)
            {
                var cur = ob.ElementAt(i);
                // Ticks are 100-nanosecond units: 7 days x 86,400 s x 10,000,000 =
                // 6,048,000,000,000. Finished challenges are kept whatever their age.
                if (career.ServerStatus.TimeNow.Ticks - cur.CreatedAt.Value.Ticks > 6048000000000L && // older than a week
                    !cur.Get<bool>(TableChallanges.IsFinished.ToString()))
                {
                    if (returnMoney)
                    {
                        // The saved id list limits the refund to one per challenge even if the row
                        // comes back on a later fetch.
                        if (!oldChallengeIds.Contains(cur.ObjectId))
                        {
                            oldChallengeIds.Add(cur.ObjectId);

                            AppData.LocalWallet.AddCoins(AppData.GameData.GameParams.CoinsOnChallenge);
                            AppData.LocalWallet.SaveInPrefs();
                        }

                        cur.DeleteAsync();
                    }
                }
                else
                {
                    var challange = GetChallangeMatchFormParseObject(cur);
                    if (challange != null)
                    {
                        challangesList.Add(challange);
                    }
                }
            }

            // The id list is saved on every call, also when nothing changed.
            PreferencesManager.Instance.SetStringList("oldchallengeskey", oldChallengeIds);

            return challangesList;
        }

        /// <summary>
        /// Converts one challenge row; any exception while reading fields or nested objects returns
        /// null, which the caller skips.
        /// </summary>
        private ChallangeMatch GetChallangeMatchFormParseObject(ParseObject ob)
        {
            var challange = new ChallangeMatch();

            try
            {
                challange.Id = ob.ObjectId;

                challange.HomePlayer = Utils.GetPlayerFromParseObject(ob.Get<ParseObject>(TableChallanges.HomePlayer.ToString()));

                challange.AwayPlayer = Utils.GetPlayerFromParseObject(ob.Get<ParseObject>(TableChallanges.AwayPlayer.ToString()));

                challange.HomeMatch = Utils.GetMatchFormParseObject(ob.Get<ParseObject>(TableChallanges.HomeMatch.ToString())) as CareerMatch;

                challange.IsFinished = ob.Get<bool>(TableChallanges.IsFinished.ToString());

                challange.Claim = ob.Get<bool>(TableChallanges.Claim.ToString());

                // The away match is only read for finished challenges.
                if (challange.IsFinished)
                {
                    challange.AwayMatch = Utils.GetMatchFormParseObject(ob.Get<ParseObject>(TableChallanges.AwayMatch.ToString())) as CareerMatch;
                }

                challange.Data = ob;
            }
            catch (System.Exception)
            {
                Debug.LogError("Was Erro for Challange " + ob.ObjectId);
                challange = null;
            }
            return challange;
        }

        /// <summary>
        /// Queries challenges where the player is the home side; the Response rows feed
        /// GetChallangeMatchesFromParesObjectList.
        /// </summary>
        public IEnumerator<Result<IEnumerable<ParseObject>>> GetHomeChallangeMatches(string playerId)
        {
            var task = ParseTasks<IEnumerable<ParseObject>>.RoutineParseServerTaskAsync(parseObject.GetHomeChallangeMatches(playerId));

            while (task.MoveNext())
                yield return task.Current;
        }

        public IEnumerator<Result<IEnumerable<ParseObject>>> GetAwayChallangeMatches(string playerId)
        {
            var task = ParseTasks<IEnumerable<ParseObject>>.RoutineParseServerTaskAsync(parseObject.GetAwayChallangeMatches(playerId));

            while (task.MoveNext())
                yield return task.Current;
        }

        /// <summary>
        /// Writes a challenge row by its id with player pointers, the home match and, for finished
        /// challenges, the away match, plus the finished and claim flags.
        /// </summary>
        public IEnumerator<Result> SaveChallangeMatchResult(ChallangeMatch match)
        {
            var result = new ParseObject(DbTable.Challanges.ToString());

            var pl1 = new ParseObject(DbTable.Player.ToString());
            var pl2 = new ParseObject(DbTable.Player.ToString());
            pl1.ObjectId = match.HomePlayer.Id;
            pl2.ObjectId = match.AwayPlayer.Id;

            // Setting ObjectId targets the existing row, so a claim updates the fetched challenge
            // instead of adding a new one.
            result.ObjectId = match.Id;
            result[TableChallanges.HomePlayer.ToString()] = pl1;
            result[TableChallanges.AwayPlayer.ToString()] = pl2;
            result[TableChallanges.HomeMatch.ToString()] = Utils.GetParseObjectForMatch(match.HomeMatch);


            if (match.IsFinished)
            {
                result[TableChallanges.AwayMatch.ToString()] = Utils.GetParseObjectForMatch(match.AwayMatch);
            }
            result[TableChallanges.IsFinished.ToString()] = match.IsFinished;
            result[TableChallanges.Claim.ToString()] = match.Claim;
            var task = SaveParseObject(result);

            while (task.MoveNext())
                yield return task.Current;

        }

        /// <summary>
        /// Generic save through the parseObject wrapper, used by the challenge, achievement and
        /// player saves.
        /// </summary>
        public IEnumerator<Result> SaveParseObject(ParseObject ob)
        {
            var task = ParseTasks.RoutineParseServerTaskAsync(parseObject.Save(ob));

            while (task.MoveNext())
                yield return task.Current;
        }

        public IEnumerator<Result<IEnumerable<ParseObject>>> GetRandomPlayer(int level)
        {
            var task = ParseTasks<IEnumerable<ParseObject>>.RoutineParseServerTaskAsync(parseObject.GetRandomPlayer(level));

            while (task.MoveNext())
                yield return task.Current;
        }

        public IEnumerator<Result<ParseObject>> GetLeagueWithPlayers(int index)
        {
            var task = ParseTasks<ParseObject>.RoutineParseServerTaskAsync(parseObject.GetLeagueWithPlayers(index));

            while (task.MoveNext())
                yield return task.Current;
        }

        public IEnumerator<Result<IEnumerable<ParseObject>>> GetLeagueMatches(string league, int run)
        {
            var task = ParseTasks<IEnumerable<ParseObject>>.RoutineParseServerTaskAsync(parseObject.GetMatches(league, run));

            while (task.MoveNext())
                yield return task.Current;
        }

        /// <summary>
        /// Merges local achievements with the remote record for id and saves the result. If the
        /// record is missing, the local set is saved as a new record; other fetch errors end
        /// failed. On success the merged catalog and record id are written back onto achiev.
        /// IsSyncing is set for the whole run and cleared on every path that reaches the end.
        /// </summary>
        public IEnumerator<Result> SyncAchievements(string id, Achievements achiev)
        {
            Debug.Log("SyncAchievements Started");

            achiev.IsSyncing = true;

            Result result = new Result();

            var task = GetAchievements(id);

            while (task.MoveNext())
                yield return result;

            if (task.Current.Failed)
            {
                if (task.Current.Exception.Message.Equals(LocalException.Unknown.ToString())
                        || task.Current.Exception.Message.Equals(LocalException.Timeout.ToString())
                        || task.Current.Exception.Message.Equals(LocalException.None.ToString())
                        || !(task.Current.Exception is ParseException))
                {
                    OnFailEvent("GetAchievements", Scene.None, task.Current.Exception);

                    result.Failed = true;
                    result.Exception = task.Current.Exception;
                    yield return result;
                }
                else
                {

                    Debug.Log(((ParseException)task.Current.Exception).Code);

                    // No record exists yet for this user, so the local set becomes the first
                    // remote record, and SaveLocalAchievementsOnRemote writes the new id back onto
                    // achiev.
                    if (((ParseException)task.Current.Exception).Code == ParseException.ErrorCode.ObjectNotFound)
                    {
                        Debug.Log("start new save");

                        var task2 = SaveLocalAchievementsOnRemote(achiev);

                        while (task2.MoveNext())
                            yield return result;

                        if (task2.Current.Failed)
                        {
                            OnFailEvent("SaveLocalAchievementsOnRemote_SUB_1", Scene.None, task2.Current.Exception);

                            result.Failed = true;
                            result.Exception = task2.Current.Exception;
                            yield return result;
                        }
                    }
                    else
                    {
                        OnFailEvent("GetAchievements", Scene.None, task.Current.Exception);

                        result.Failed = true;
                        result.Exception = task.Current.Exception;
                        yield return result;
                    }
                }
                achiev.IsSyncing = false;

                Debug.Log("SyncAchievements Ended");
                yield break;
            }

            // Merge in place
            var remote = Utils.ToObject<Achievements>(task.Current.Response.Get<string>(TableAchievements.Value.ToString()));

            // Merge Here
            remote = MergeAchievements(remote, achiev);

            // Keeping the fetched ObjectId makes the save below update the existing record.
            remote.Id = task.Current.Response.ObjectId;

            var taskSave = SaveLocalAchievementsOnRemote(remote);

            while (taskSave.MoveNext())
                yield return result;

            if (taskSave.Current.Failed)
            {
                OnFailEvent("SaveLocalAchievementsOnRemote_SUB_2", Scene.None, taskSave.Current.Exception);

                result.Failed = true;
                result.Exception = taskSave.Current.Exception;

                yield return result;
            }

            // Set local data on end
            achiev.Id = remote.Id;
            achiev.Catalog = remote.Catalog;
            achiev.IsSyncing = false;

            // Catalog and id are applied even if the save failed; only IsUptodate reflects the
            // save outcome.
            achiev.IsUptodate = !taskSave.Current.Failed;

            Debug.Log("SyncAchievements Ended");
        }

        public IEnumerator<Result<ParseObject>> GetAchievements(string id)
        {
            var task = ParseTasks<ParseObject>.RoutineParseServerTaskAsync(parseObject.GetAchievements(id));

            while (task.MoveNext())
                yield return task.Current;
        }

        /// <summary>
        /// Unions unlocked items: an item unlocked in either the remote copy or the local
        /// achievements ends up unlocked, matched by Id. The base is AppData.AchievemntsModel,
        /// whose catalog is changed in place and then shared with the returned object, so that
        /// model shows the merge too.
        /// </summary>
        private Achievements MergeAchievements(Achievements remote, Achievements achievements)
        {
            var local = AppData.AchievemntsModel;

            // Get the achievements already completed
            for (int i = 0; i < remote.Catalog.Length; i++)
            {
                if (remote.Catalog[i].IsUnlocked)
                    local.Catalog.Where(a => a.Id == remote.Catalog[i].Id).FirstOrDefault().IsUnlocked = true;
            }

            // And the ones which were completed locally
            for (int i = 0; i < achievements.Catalog.Length; i++)
            {
                if (achievements.Catalog[i].IsUnlocked)
                    local.Catalog.Where(a => a.Id == achievements.Catalog[i].Id).FirstOrDefault().IsUnlocked = true;
            }

            remote.Catalog = local.Catalog;

            return remote;
        }

        /// <summary>
        /// Saves achievements as the string from its ToString, keyed with the user id. With no Id a
        /// new record is created; after a successful save the object's ObjectId is copied back so
        /// later syncs update that record.
        /// </summary>
        private IEnumerator<Result> SaveLocalAchievementsOnRemote(Achievements achievements)
        {
            ParseObject ob = new ParseObject(DbTable.Achievements.ToString());

            ob.ObjectId = achievements.Id;
            ob[TableAchievements.UserId.ToString()] = Utils.GetUserId();
            ob[TableAchievements.Value.ToString()] = achievements.ToString();

            var task = SaveParseObject(ob);

            while (task.MoveNext())
                yield return task.Current;

            if (task.Current.Failed)
            {
                OnFailEvent("SaveLocalAchievementsOnRemote", Scene.None, task.Current.Exception);
                Debug.Log("fail 5");
                yield break;
            }

            // Set new local id
            achievements.Id = ob.ObjectId;
        }

        /// <summary>
        /// Saves the player in the form built by GetParseObjectForPlayerAfterLevelUp.
        /// </summary>
        public IEnumerator<Result> SaveUserPlayerAfterLevelUp(CareerPlayer player)
        {
            var pl = Utils.GetParseObjectForPlayerAfterLevelUp(player);
            var task = SaveParseObject(pl);

            while (task.MoveNext())
                yield return task.Current;
        }

        /// <summary>
        /// Replaces the player pointer on ParseUser.CurrentUser with the full player form and saves
        /// the user through the generic save.
        /// </summary>
        public IEnumerator<Result> SaveUserPlayer(CareerPlayer player)
        {
            ParseUser.CurrentUser[TableUser.Player.ToString()] = Utils.GetParseObjectForPlayerFull(player);
            var task = SaveParseObject(ParseUser.CurrentUser);

            while (task.MoveNext())
                yield return task.Current;
        }

        /// <summary>
        /// Saves the wallet and the inventory of the player after shopping
        /// </summary>
        /// <param name="id"></param>
        /// <param name="inventory"></param>
        /// <param name="wallet"></param>
        /// <param name="curCareer"></param>
        public IEnumerator<Result> SaveCareerPlayerAfterShopping(string id, Model.Inventory inventory, Wallet wallet, Career curCareer)
        {
            // Marks the service busy and raises the start event so a view can react; a failed save
            // is only logged, and the end event, the IsWorking reset and CareerDataChanged follow
            // in either case.
            IsWorking = true;

            if (null != CareerDataLoadingStart)
            {
                CareerDataLoadingStart();
            }


            var result = new ParseObject(DbTable.Player.ToString());

            result.ObjectId = id;
            // Only Inventory and Wallet are set on an object identified by id, so the save writes
            // those two fields of the existing player row.
            result[TablePlayer.Inventory.ToString()] = inventory.ToString();
            result[TablePlayer.Wallet.ToString()] = wallet.ToString();

            var task = SaveParseObject(result);

            while (task.MoveNext())
                yield return task.Current;

            if (task.Current.Failed)
            {
                OnFailEvent("SaveCareerPlayerAfterShopping", scene, task.Current.Exception);
            }

            if (null != CareerDataLoadingEnd)
            {
                CareerDataLoadingEnd();
            }

            IsWorking = false;

            curCareer.CareerDataChanged();
        }

        /// <summary>
        /// Saves the wallet of the player after shopping
        /// </summary>
        /// <param name="curCareer"></param>
        public IEnumerator<Result> SaveCareerPlayerAfterShopping(CareerPlayer curCareer)
        {
            // Same flow as the overload above, but it writes only the wallet and raises no career
            // change notification.
            IsWorking = true;

            if (null != CareerDataLoadingStart)
            {
                CareerDataLoadingStart();
            }


            var result = new ParseObject(DbTable.Player.ToString());

            result.ObjectId = curCareer.Id;
            result[TablePlayer.Wallet.ToString()] = curCareer.Wallet.ToString();

            var task = SaveParseObject(result);

            while (task.MoveNext())
                yield return task.Current;

            if (task.Current.Failed)
            {
                OnFailEvent("SaveCareerPlayerAfterShopping", scene, task.Current.Exception);
            }

            if (null != CareerDataLoadingEnd)
            {
                CareerDataLoadingEnd();
            }

            IsWorking = false;
        }

        public IEnumerator<Result<IEnumerable<ParseObject>>> GetWeekMatches()
        {
            var task = ParseTasks<IEnumerable<ParseObject>>.RoutineParseServerTaskAsync(parseObject.GetWeekMatches());

            while (task.MoveNext())
                yield return task.Current;
        }

        public IEnumerator<Result<IEnumerable<ParseObject>>> GetPlayersByName(string name)
        {
            var task = ParseTasks<IEnumerable<ParseObject>>.RoutineParseServerTaskAsync(parseObject.GetPlayersByName(name));

            while (task.MoveNext())
                yield return task.Current;
        }

        #endregion

        #region TimeOut

        /// <summary>
        /// Drives a Parse Task through ParseTasks.RoutineParseServerTask and adds a timeout. While
        /// waiting it yields a result marked failed with Unknown, so callers must read the final
        /// value. A timeout yields a Timeout failure and stops waiting while the Task itself keeps
        /// running; otherwise the final value is success or the Task's exception.
        /// </summary>
        public IEnumerator<Result> RoutineParseServerTaskAsync(Task task)
        {
            Result result = new Result { Failed = true, Exception = new Exception(LocalException.Unknown.ToString()) };

            float timeStart = Time.time;

            var routine = ParseTasks.RoutineParseServerTask(task);

            while (routine.MoveNext())
            {
                // RequestTimeout is compared in seconds of Time.time, which follows
                // Time.timeScale; with RequestTimeout 10, a request still pending more than 10
                // scaled seconds after the start fails as Timeout.
                if (Time.time - timeStart > AppData.GameData.GameParams.RequestTimeout)
                {
                    // TIMEOUT
                    result.Failed = true;
                    result.Exception = new Exception(LocalException.Timeout.ToString());
                    yield return result;
                    yield break;
                }

                yield return result;
            }

            if (routine.Current.Failed)
            {
                // A new Result is made for the failure, carrying the inner exception so callers
                // can inspect its Parse error code.
                result = new Result { Failed = true, Exception = routine.Current.Exception };
            }
            else
            {
                result.Failed = false;
                result.Exception = null;

            }
            yield return result;
        }

        /// <summary>
        /// Polls a Task each frame until it completes, faults or is canceled. Faults report the
        /// first inner exception, a cancel without an exception reports OperationCanceledException,
        /// and success puts the Task itself in Response. No timeout is applied here.
        /// </summary>
        public IEnumerator<Result<Task>> RoutineParseServerTask(Task task)
        {
            Result<Task> result = new Result<Task>() { Failed = false, Exception = null, Response = null };

            while (!task.IsCompleted && !task.IsCanceled && !task.IsFaulted)
            {
                yield return result;
            }

            if (task.IsFaulted || task.IsCanceled)
            {
                result.Failed = true;
                // Task.Exception is an AggregateException, so only its first inner exception is
                // kept; callers test that one against ParseException.
                result.Exception = task.Exception != null ? task.Exception.InnerExceptions[0] : new OperationCanceledException();
            }
            else if (task.IsCompleted)
            {
                result.Failed = false;
                result.Exception = null;
                result.Response = task;
            }

            yield return result;
        }
        #endregion
    }
}
#endregion
