/*
 * Fills the value labels of a personal statistics panel when the panel initializes. Match counts
 * and goal figures come from AppData.LocalStatistics, and first-place and runner-up counts come
 * from the career player's honors list. Initialize does all its work in one pass and ends with
 * yield break, so it finishes in the same frame it starts. Each number is turned into text through
 * string interpolation.
 */
using Allemex.Minifootball.Career;
using Allemex.Minifootball.Model;
using Allemex.Minifootball.Menu;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

namespace Allemex.Minifootball.Menu.Panel
{
public class PanelPersonalStatistics : PartialScene
    {
        // References to the statistics game objects
        [SerializeField] public Text labelHeader;
        /// <summary>
        /// Labels come in pairs of a caption Text and a value Text, and Initialize writes only the
        /// value Texts, so the captions and labelHeader keep whatever text they already have.
        /// </summary>
        [SerializeField] public Text labelGames;
        [SerializeField] public Text labelGamesValue;

        [SerializeField] public Text labelWins;
        [SerializeField] public Text labelWinsValue;

        [SerializeField] public Text labelDraws;
        [SerializeField] public Text labelDrawsValue;

        [SerializeField] public Text labelLoose;
        [SerializeField] public Text labelLooseValue;

        [SerializeField] public Text labelFirst;
        [SerializeField] public Text labelFirstValue;

        [SerializeField] public Text labelRunnerup;
        [SerializeField] public Text labelRunnerupValue;

        [SerializeField] public Text labelGoalsF;
        [SerializeField] public Text labelGoalsFValue;

        [SerializeField] public Text labelGoalsA;
        [SerializeField] public Text labelGoalsAValue;

        [SerializeField] public Text labelMostGoals;
        [SerializeField] public Text labelMostGoalsValue;

        [SerializeField] public Text labelAutoGoals;
        [SerializeField] public Text labelAutoGoalsValue;

        // Update the labelValue of all of the appropriate statistics game objects.
        protected override IEnumerator Initialize()
        {
            // The game, win, draw and loss counts are copied as they are, with no percentages or
            // derived totals.
            labelGamesValue.text = $"{AppData.LocalStatistics.Games}";
            labelWinsValue.text = $"{AppData.LocalStatistics.Win}";
            labelDrawsValue.text = $"{AppData.LocalStatistics.Draw}";
            labelLooseValue.text = $"{AppData.LocalStatistics.Lose}";
            // The honors entry whose Index is 1 supplies the first-place count. If no entry has
            // Index 1, the label shows 0. The same query runs twice, once to test for the entry
            // and once to read it.
            labelFirstValue.text = AppData.Career.Player.HonorsList.Where(l => l.Index == 1).FirstOrDefault() != null ?
                $"{AppData.Career.Player.HonorsList.Where(l => l.Index == 1).FirstOrDefault().Champion}" : $"{ 0 }";

            // The runner-up count is read from the same Index 1 honors entry as the first-place
            // count, with the same fallback to 0.
            labelRunnerupValue.text = AppData.Career.Player.HonorsList.Where(l => l.Index == 1).FirstOrDefault() != null ?
                $"{AppData.Career.Player.HonorsList.Where(l => l.Index == 1).FirstOrDefault().Runnerup}" : $"{0}";
            labelGoalsFValue.text = $"{AppData.LocalStatistics.GoalsFor}";
            labelGoalsAValue.text = $"{AppData.LocalStatistics.GoalsAgainst}";
            labelMostGoalsValue.text = $"{AppData.LocalStatistics.MostGoals}";
            labelAutoGoalsValue.text = $"{AppData.LocalStatistics.AutoGoals}";
            yield break;
        }
    }
}
