/*
 * Declares one operation that adds an integer amount of money.
 */
using Allemex.Minifootball;
using Allemex.Minifootball.Model;
using Allemex.Minifootball.Util;
using UnityEngine;

namespace Allemex.Minifootball.Controller.Common
{
    public interface IAchievementAwardController
    {
        void AddMoney(int amount);
    }
}
