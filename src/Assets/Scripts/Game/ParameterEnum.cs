/*
 * Lists five match parameter cases; Player1VsAi is 0 and the default value.
 */
using Allemex.Minifootball.Model;
using Allemex.Minifootball.Util;
using Newtonsoft.Json;

namespace Allemex.Minifootball.Game
{
    public enum ParameterEnum
    {
        Player1VsAi,
        Player1VsPlayer2,
        Player2,
        AiHome,
        AiAway
    }
}
