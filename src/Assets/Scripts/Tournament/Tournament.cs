/*
 * Holds a tournament as an array of stages indexed by CurrentStage. Stage 0 draws group-stage
 * groups, stage 1 the first play-off, and later stages the next play-off round. SimulateRound
 * plays the current stage's round; once the stage is over and CurrentStage is below
 * NumbOfNextStageTeams.Length, the qualifying teams move forward and the next stage is drawn. The
 * tournament is finished when the last stage exists and is over, and the champion is the first
 * team of the current stage's first group.
 */
using Allemex.Minifootball.Model;
using System.Collections;
using System.Collections.Generic;

namespace Allemex.Minifootball.Tournament
{
    public class Tournament : IModel
    {
        public int CurrentStage { get; set; }
        public Stage[] Stages { get; set; }

        //how many teams from group stage goes to next
        public int[] NumbOfNextStageTeams { get; set; }

        /// <summary>
        /// Stays false until the first GenerateNextStage call sets it; SimulateRound passes it to
        /// the stage.
        /// </summary>
        public bool isCurrentStagePlayOff = false;

        /// <summary>
        /// A last stage that has not been created yet counts as not finished.
        /// </summary>
        public bool IsFinished
        {
            get
            {
                return Stages[Stages.Length - 1] != null ? Stages[Stages.Length - 1].StageIsOver() : false;
            }
        }

        public bool TwoMatchRuleIsActive { get; set; }
        public int TeamsCount { get; set; }
        public string UserTeamId { get; set; }

        /// <summary>
        /// Stages 0 and 1 generate through enumerators that yield one frame per step; later stages
        /// generate synchronously in one call.
        /// </summary>
        public IEnumerator GenerateGroups(Player[] Teams)
        {
            if (CurrentStage == 0)
            {
                var task = Stages[CurrentStage].GenerateGroupStageGroups(Teams);
                while (task.MoveNext())
                {
                    yield return null;
                }
            }
            else if (CurrentStage == 1)
            {
                var task = Stages[CurrentStage].GenerateFirstPlayOffStageGroups(Teams);
                while (task.MoveNext())
                {
                    yield return null;
                }
            }
            else
            {
                Stages[CurrentStage].GenerateNextPlayOffStageGroups(Teams);
            }
        }

        public void SimulateRound(List<Model.Match> alreadyPlayed)
        {
            Stages[CurrentStage].SimulateRound(alreadyPlayed, isCurrentStagePlayOff);
            // With NumbOfNextStageTeams of length 3, stages 0, 1 and 2 advance and stage 3 is the
            // last one drawn, so Stages needs at least four slots.
            if (Stages[CurrentStage].StageIsOver() && CurrentStage < NumbOfNextStageTeams.Length)
            {
                GenerateNextStage();
            }
        }

        /// <summary>
        /// Search team in group stage and return number of his group.
        /// </summary>
        /// <param name="teamId">Id of team which are looking for.</param>
        /// <returns>Number of the group with searched team</returns>
        public int FindGroupByTeamId(string teamId)
        {
            // Always searches stage 0, whatever the current stage is.
            return Stages[0].GetGroupIndexByTeamId(teamId);
        }

        public Group[] GetGroupsOfStage(int stageIndex)
        {
            return Stages[stageIndex].Groups;
        }

        public Model.Match GetNextMatch(string teamId)
        {
            return Stages[CurrentStage].GetNextMatchByTeamId(teamId);
        }

        public void generateAllMatchForCurrentStage()
        {
            Stages[CurrentStage].GenerateAllMatches();
        }

        /// <summary>
        /// Teams are taken before CurrentStage is incremented, so NumbOfNextStageTeams is indexed
        /// by the stage being left. The empty loop drains the enumerator so the whole draw finishes
        /// inside this call.
        /// </summary>
        private void GenerateNextStage()
        {
            isCurrentStagePlayOff = true;

            Player[] teams = GetNextStageTeamsFromCurrentStage();

            CurrentStage++;

            var task = GenerateGroups(teams);
            while (task.MoveNext())
            {

            }
        }

        private Player[] GetNextStageTeamsFromCurrentStage()
        {
            return Stages[CurrentStage].GetNextStageTeams(NumbOfNextStageTeams[CurrentStage]);
        }

        /// <summary>
        /// Returns null for a stage beyond the current one or a stage not yet created.
        /// </summary>
        public List<Model.Match> getMatchesByTeamIdAndStage(int stageNumb, string teamId)
        {
            if (stageNumb > CurrentStage)
            {
                return null;
            }

            if (ReferenceEquals(Stages[stageNumb], null))
            {
                return null;
            }

            return Stages[stageNumb].getMatcheByTeamId(teamId);
        }

        /// <summary>
        /// Reads team index 0 of group 0 in the current stage.
        /// </summary>
        public Player GetChampion() {
            return Stages[CurrentStage].Groups[0].GetTeamByIndex(0);
        }
    }
}
