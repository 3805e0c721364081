/*
 * Wraps the Parse SDK's static current user: logs in with the credentials Utils supplies, signs
 * up, and reads, links, saves and fetches the player object held on that user. Every method except
 * LoginAsync and SingUp goes through ParseUser.CurrentUser, so those need a logged-in user first.
 */
using UnityEngine;
using Parse;
using System.Threading.Tasks;

namespace Allemex.Minifootball.ParseServices
{
    public class ParseUserWrapper
    {
        public ParseUserWrapper()
        {
        }

        public Task<ParseUser> LoginAsync()
        {
            return ParseUser.LogInAsync(Utils.GetUserId(), Utils.GetUserPassword());
        }

        public Task LogoutAsync()
        {
            return ParseUser.LogOutAsync();
        }

        public Task<ParseUser> GetCurrentUserTask()
        {
            return ParseUser.CurrentUser.FetchAsync();
        }

        public ParseUser GetCurrentUser()
        {
            return ParseUser.CurrentUser;
        }

        /// <summary>
        /// Only changes the local user object; SaveCurrentUser must run afterwards to store the
        /// link on the server.
        /// </summary>
        public void SetCurrentUserPlayer(ParseObject playerParse)
        {
            ParseUser.CurrentUser[TableUser.Player.ToString()] = playerParse;
        }

        public Task SaveCurrentUser()
        {
            return ParseUser.CurrentUser.SaveAsync();
        }

        public Task SingUp(ParseUser user)
        {
            return user.SignUpAsync();
        }

        public Task FetchCurrentPlayer()
        {
            return ParseUser.CurrentUser.Get<ParseObject>(TableUser.Player.ToString()).FetchIfNeededAsync();
        }
    }
}
