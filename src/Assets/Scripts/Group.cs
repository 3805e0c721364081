/*
 * Keeps a group of teams, its round-robin schedule and the table built from results. The matches
 * getter makes the schedule only once every team is drawn, then keeps it until it is set again.
 * SimulateMatches plays the first unfinished round: it copies results the caller already has,
 * simulates the rest, and adds each result to both teams' Statistics. sortedTeams sorts a copy of
 * Teams for the table, and the lookups by team read the same schedule.
 */
using System;
using System.Collections.Generic;
using Allemex.Minifootball.Model;
using Newtonsoft.Json;

namespace Allemex.Minifootball
{
    public class Group
    {
        private Match[][] schedule;

        public Group()
        {
        }

        public Player[] Teams { get; set; }

        /// <summary>
        /// The teams in table order.
        /// </summary>
        [JsonIgnore]
        public Player[] sortedTeams
        {
            get
            {
                // Clone is a shallow copy, so sorting reorders only the copy and Teams keeps its
                // draw order.
                Player[] sorted = (Player[])Teams.Clone();
                Player.SortTeams(sorted);
                return sorted;
            }
        }

        /// <summary>
        /// The schedule round by round: every team meets every other team once.
        /// Made when all the teams of the group are drawn.
        /// </summary>
        public Match[][] matches
        {
            get
            {
                // A null in Teams is a place not yet drawn; until no slot is null, matches stays
                // null.
                if (schedule == null && Teams != null && Array.IndexOf(Teams, null) == -1)
                {
                    schedule = GenerateSchedule();
                }
                return schedule;
            }
            set
            {
                schedule = value;
            }
        }

        /// <summary>
        /// Plays the next round: a match found in alreadyPlayed keeps its result, the others are simulated.
        /// </summary>
        public void SimulateMatches(List<Match> alreadyPlayed, bool isPlayOff)
        {
            if (matches == null)
            {
                return;
            }
            // The next round is the first one that still holds an unplayed match, and that whole
            // round is played.
            Match[] round = Array.Find(matches, r => Array.Exists(r, m => !m.IsPlayed));
            if (round == null)
            {
                return;
            }
            foreach (Match match in round)
            {
                // A known result counts for the same pairing in either orientation; when home and
                // away are swapped, the scores are swapped back.
                Match played = alreadyPlayed == null ? null : alreadyPlayed.Find(p =>
                    (p.HomePlayer.Id == match.HomePlayer.Id && p.AwayPlayer.Id == match.AwayPlayer.Id) ||
                    (p.HomePlayer.Id == match.AwayPlayer.Id && p.AwayPlayer.Id == match.HomePlayer.Id));
                if (played == null)
                {
                    Simulate(match, isPlayOff);
                }
                else if (played.HomePlayer.Id == match.HomePlayer.Id)
                {
                    match.HomeScore = played.HomeScore;
                    match.AwayScore = played.AwayScore;
                }
                else
                {
                    match.HomeScore = played.AwayScore;
                    match.AwayScore = played.HomeScore;
                }
                match.IsPlayed = true;
                // Statistics are updated on the team found in Teams by Id, not on the match's own
                // reference.
                AddResult(FindTeam(match.HomePlayer.Id).Statistics, match.HomeScore, match.AwayScore);
                AddResult(FindTeam(match.AwayPlayer.Id).Statistics, match.AwayScore, match.HomeScore);
            }
        }

        public bool GroupStageIsOver()
        {
            return matches != null && Array.TrueForAll(matches, r => Array.TrueForAll(r, m => m.IsPlayed));
        }

        public Player GetTeamByIndex(int index)
        {
            // index counts table places from 0, so 0 is the leader; the table is sorted anew on
            // each call.
            return sortedTeams[index];
        }

        public Match GetNextMatchByTeamId(string teamId)
        {
            // Rounds are scanned in order, so this is the team's earliest unplayed match, or null
            // if none is left.
            return GetAllMatchesByTeamId(teamId).Find(m => !m.IsPlayed);
        }

        public List<Match> GetAllMatchesByTeamId(string teamId)
        {
            List<Match> result = new List<Match>();
            if (matches != null)
            {
                foreach (Match[] round in matches)
                {
                    result.AddRange(Array.FindAll(round, m => m.HomePlayer.Id == teamId || m.AwayPlayer.Id == teamId));
                }
            }
            return result;
        }

        private Player FindTeam(string id)
        {
            return Array.Find(Teams, p => p.Id == id);
        }

        private static void AddResult(Statistics statistics, int goalsFor, int goalsAgainst)
        {
            // Losses are not counted; they are Games minus Win minus Draw.
            statistics.Games++;
            statistics.GoalsFor += goalsFor;
            statistics.GoalsAgainst += goalsAgainst;
            if (goalsFor > goalsAgainst)
            {
                statistics.Win++;
            }
            else if (goalsFor == goalsAgainst)
            {
                statistics.Draw++;
            }
        }

        /// <summary>
        /// The stronger team (by the sum of its stats) wins, draws or loses with the chances of
        /// AppData.SimulationMatchDiff0..5, one table for every 40 points of difference (10 a stat).
        /// A play-off match has no draw.
        /// </summary>
        private static void Simulate(Match match, bool isPlayOff)
        {
            int diff = match.HomePlayer.Stats.Sum - match.AwayPlayer.Stats.Sum;
            // One table per 40 points of difference: 95 gives 95 / 40 = 2, so
            // SimulationMatchDiff2, and 200 or more uses table 5.
            int[] chances = new[] { AppData.SimulationMatchDiff0, AppData.SimulationMatchDiff1, AppData.SimulationMatchDiff2,
                AppData.SimulationMatchDiff3, AppData.SimulationMatchDiff4, AppData.SimulationMatchDiff5 }[Math.Min(5, Math.Abs(diff) / 40)];
            int draw = isPlayOff ? 0 : chances[1];
            // Random.Range excludes its maximum, so the roll is uniform over the summed weights.
            // With chances {50, 30, 20}, 0..49 is a win for the stronger team, 50..79 a draw and
            // 80..99 its loss. In a play-off the draw range is empty.
            int roll = UnityEngine.Random.Range(0, chances[0] + draw + chances[2]);
            if (roll >= chances[0] && roll < chances[0] + draw)
            {
                match.HomeScore = match.AwayScore = UnityEngine.Random.Range(0, AppData.DrawMaxScore + 1);
                return;
            }
            int looser = UnityEngine.Random.Range(0, (isPlayOff ? AppData.PlayOffLooserMaxScore : AppData.GroupLooserMaxScore) + 1);
            // The winner scores at least one goal more than the loser, so a decided match never
            // ends level.
            int winner = looser + UnityEngine.Random.Range(1, (isPlayOff ? AppData.PlayOffWinnerMaxScoreOffSet : AppData.GroupWinnerMaxScoreOffSet) + 1);
            // A zero difference counts the home team as the stronger one.
            bool homeWins = (roll < chances[0]) == (diff >= 0);
            match.HomeScore = homeWins ? winner : looser;
            match.AwayScore = homeWins ? looser : winner;
        }

        /// <summary>
        /// Round-robin by the circle method: the first team stays, the others turn round it.
        /// </summary>
        private Match[][] GenerateSchedule()
        {
            List<Player> teams = new List<Player>(Teams);
            // With an odd count a null is added, and the team paired with it sits out that round:
            // 5 teams give 5 rounds of 2 matches.
            if (teams.Count % 2 == 1)
            {
                teams.Add(null);
            }
            int n = teams.Count;
            Match[][] result = new Match[n - 1][];
            for (int round = 0; round < n - 1; round++)
            {
                List<Match> roundMatches = new List<Match>();
                for (int i = 0; i < n / 2; i++)
                {
                    // Sides swap with the round's parity, so the fixed first team alternates
                    // between home and away.
                    Player home = teams[round % 2 == 0 ? i : n - 1 - i];
                    Player away = teams[round % 2 == 0 ? n - 1 - i : i];
                    if (home != null && away != null)
                    {
                        roundMatches.Add(new Match { HomePlayer = home, AwayPlayer = away });
                    }
                }
                result[round] = roundMatches.ToArray();
                // The last team moves to index 1 while index 0 stays put, so each pair meets once
                // in n - 1 rounds: A, B, C, D pairs A-D and B-C, and then A, D, B, C pairs A-C and
                // D-B.
                teams.Insert(1, teams[n - 1]);
                teams.RemoveAt(n);
            }
            return result;
        }
    }
}
