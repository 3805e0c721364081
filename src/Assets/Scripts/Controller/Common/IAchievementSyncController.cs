/*
 * Declares two parameterless achievement operations, one to sync and one to update, and both
 * return void.
 */
using UnityEngine;
using Allemex.Minifootball;
using Allemex.Minifootball.ParseServices;
using Allemex.Minifootball.Util;
using Allemex.Minifootball.Model;

namespace Allemex.Minifootball.Controller.Common
{
    public interface IAchievementSyncController
    {
        void SyncAchievements();
        void UpdateAchievements();
    }
}
