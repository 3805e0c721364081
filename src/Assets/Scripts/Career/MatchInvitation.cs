/*
 * Plain data holder for an invitation between two career players, carrying the bet, the date and
 * the home and away matches, with no behaviour of its own.
 */
using Allemex.Minifootball.Model;
using Parse;
using System;
using System.Diagnostics.CodeAnalysis;
using UnityEngine;
using UnityEngine.UI;

namespace Allemex.Minifootball.Career
{
    class MatchInvitation
    {
        public string Id { get; set; }
        public int BetAmount { get; set; }
        public CareerPlayer FromPlayer { get; set; }
        public CareerPlayer ToPlayer { get; set; }
        public DateTime Date { get; set; }
        public Match HomeMatch { get; set; }
        public Match AwayMatch { get; set; }
    }
}
