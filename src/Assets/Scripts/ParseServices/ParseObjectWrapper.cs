/*
 * Builds Parse Server queries, cloud-function calls and save or delete requests for the career
 * data, and hands each back as a running Task without waiting on it. Class and column names come
 * from enum members turned into strings with ToString, so renaming an enum member changes the
 * server field a query targets. No state is kept between calls, so the methods can be used in any
 * order, and their tasks can be polled with the ParseTasks enumerators.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Parse;
using Allemex.Minifootball.Career;
using System.Threading.Tasks;

namespace Allemex.Minifootball.ParseServices
{
    public class ParseObjectWrapper
    {
        public ParseObjectWrapper()
        {
        }

        /// <summary>
        /// Returns the first row of the Status class with no filter or ordering, so if there are
        /// several rows the server decides which one comes back.
        /// </summary>
        public Task<ParseObject> GetStatus()
        {
            ParseQuery<ParseObject> query = ParseObject.GetQuery(DbTable.Status.ToString());
            return query.FirstAsync();
        }

        /// <summary>
        /// Calls the getStatusFull cloud function with no parameters; the reply is an untyped list
        /// the caller has to unpack.
        /// </summary>
        public Task<List<object>> GetStatusAndData()
        {
            return ParseCloud.CallFunctionAsync<List<object>>("getStatusFull", null);
        }

        /// <summary>
        /// Queries the registered LastLeagueInfo subclass, matching both the run number and the
        /// league index, and returns the first hit.
        /// </summary>
        public Task<LastLeagueInfo> GetLastLeagueInfo(int run, int index)
        {
            return new ParseQuery<LastLeagueInfo>()
                .WhereEqualTo(TableStatus.Run.ToString(), run)
                .WhereEqualTo(TableLeague.Index.ToString(), index)
                .FirstAsync();
        }

        /// <summary>
        /// Include returns the league's Players pointers already filled in, so no separate fetch
        /// per player is needed.
        /// </summary>
        public Task<ParseObject> GetLeagueWithPlayers(int index)
        {
            ParseQuery<ParseObject> query = ParseObject.GetQuery(DbTable.League.ToString());
            return query.WhereEqualTo(TableLeague.Index.ToString(), index)
                .Include(TableLeague.Players.ToString())
                .FirstAsync();
        }

        public Task<ParseObject> GetLeague(int index)
        {
            ParseQuery<ParseObject> query = ParseObject.GetQuery(DbTable.League.ToString());
            return query.WhereEqualTo(TableLeague.Index.ToString(), index)
                .FirstAsync();
        }

        public Task<ParseObject> GetLeague(string index)
        {
            ParseQuery<ParseObject> query = ParseObject.GetQuery(DbTable.League.ToString());
            return query.WhereEqualTo(TableLeague.Index.ToString(), index)
                .FirstAsync();
        }

        public Task<List<object>> GetLeagueFull(string index)
        {
            IDictionary<string, object> parameters = new Dictionary<string, object>();
            parameters.Add("leagueId", index);
            return ParseCloud.CallFunctionAsync<List<object>>("getLeagueFull", parameters);
        }

        /// <summary>
        /// Loads the league by the object id of the league pointer stored on the player, with its
        /// players included; the player must already carry that pointer.
        /// </summary>
        public Task<ParseObject> GetLeagueFromPlayer(ParseObject player)
        {
            ParseQuery<ParseObject> query = ParseObject.GetQuery(DbTable.League.ToString());
            return query.Include(TableLeague.Players.ToString())
                .GetAsync(player.Get<ParseObject>(TablePlayer.League.ToString()).ObjectId);
        }

        /// <summary>
        /// Matches of one league and run with both summary pointers filled in; the result is capped
        /// at 400 rows, so any beyond that are not returned.
        /// </summary>
        public Task<IEnumerable<ParseObject>> GetMatches(string league, int run)
        {
            ParseQuery<ParseObject> query = ParseObject.GetQuery(DbTable.Match.ToString());
            return query.WhereEqualTo(TableMatch.Run.ToString(), run)
                .WhereEqualTo(TableMatch.LeagueId.ToString(), league)
                .Include(TableMatch.HomeSumarry.ToString())
                .Include(TableMatch.AwaySumarry.ToString())
                .Limit(400)
                .FindAsync();
        }

        public Task<IEnumerable<ParseObject>> GetHomeChallangeMatches(string playerId)
        {
            // An unsaved object holding only the class and object id is enough to compare against
            // a pointer column, so the player is never fetched.
            ParseObject player = new ParseObject(DbTable.Player.ToString()) { ObjectId = playerId };
            return ParseObject.GetQuery(DbTable.Challanges.ToString())
                .Include(TableChallanges.HomePlayer.ToString())
                .Include(TableChallanges.AwayPlayer.ToString())
                .Include(TableChallanges.HomeMatch.ToString())
                .Include(TableChallanges.AwayMatch.ToString())
                .WhereEqualTo(TableChallanges.HomePlayer.ToString(), player)
                .FindAsync();
        }

        public Task<IEnumerable<ParseObject>> GetAwayChallangeMatches(string playerId)
        {
            ParseObject player = new ParseObject(DbTable.Player.ToString()) { ObjectId = playerId };
            return ParseObject.GetQuery(DbTable.Challanges.ToString())
                .Include(TableChallanges.HomePlayer.ToString())
                .Include(TableChallanges.AwayPlayer.ToString())
                .Include(TableChallanges.HomeMatch.ToString())
                .Include(TableChallanges.AwayMatch.ToString())
                .WhereEqualTo(TableChallanges.AwayPlayer.ToString(), player)
                .FindAsync();
        }

        /// <summary>
        /// Asks for the three most recently created WeekMatches rows, newest first.
        /// </summary>
        public Task GetWeekMatches()
        {
            var query = ParseObject.GetQuery(DbTable.WeekMatches.ToString())
                .OrderByDescending(TableWeekMatches.createdAt.ToString())
                .Limit(3);
            return query.FindAsync();
        }


        /// <summary>
        /// Finds players whose level lies roughly twenty percent either side of the given one, ORed
        /// with a query for one fixed player by object id.
        /// </summary>
        public Task<IEnumerable<ParseObject>> GetRandomPlayer(int level)
        {
            var maxLevel = (int) Mathf.Round(level * 1.2f);
            var minLevel = (int) Mathf.Round(level * 0.8f);

            // Rounding can leave the upper bound below level times 1.2, so it is raised by one;
            // for level 1, 1.2 rounds to 1 and becomes 2.
            if (level * 1.2f > maxLevel)
            {
                maxLevel++;
            }

            // The lower bound drops by one when rounding did not go below level times 0.8, unless
            // it is already 0; level 1 gives 0 to 2, level 3 keeps 2 to 4.
            if (level * 0.8f <= minLevel && minLevel != 0)
            {
                minLevel--;
            }

            var query0 = ParseObject.GetQuery(DbTable.Player.ToString())
                .WhereEqualTo("objectId", "1vEdewT09T");

            return ParseObject.GetQuery(DbTable.Player.ToString())
                .WhereLessThanOrEqualTo(TablePlayer.Level.ToString(), maxLevel)
                .WhereGreaterThanOrEqualTo(TablePlayer.Level.ToString(), minLevel)
                .Or(query0)
                .FindAsync();
        }

        /// <summary>
        /// Lowercases the search text and returns players whose NormalizedName contains it
        /// anywhere.
        /// </summary>
        public Task<IEnumerable<ParseObject>> GetPlayersByName(string name)
        {
            return ParseObject.GetQuery(DbTable.Player.ToString())
                .WhereContains(TablePlayer.NormalizedName.ToString(), name.ToLower())
                .FindAsync();
        }

        public Task<IEnumerable<ParseObject>> GetPlayers()
        {
            return ParseObject.GetQuery(DbTable.Player.ToString())
                .FindAsync();
        }

        public Task<ParseObject> GetAchievements(string id)
        {
            return ParseObject.GetQuery(DbTable.Achievements.ToString())
                .WhereEqualTo(TableAchievements.UserId.ToString(), id)
                .FirstAsync();
        }

        public Task Save(ParseObject ob)
        {
            return ob.SaveAsync();
        }

        public Task Delete(ParseObject ob)
        {
            return ob.DeleteAsync();
        }
    }
}
