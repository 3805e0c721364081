/*
 * Immutable control presets: three key bindings and a facing sign, 1 or -1, which the controllers
 * apply as the x scale. The five presets sit in Values in a fixed order. GetParameter looks one up
 * by the integer value of a ParameterEnum, so those values must index this array.
 */
using UnityEngine;

namespace Allemex.Minifootball.Game
{
    public class Parameters
    {
        public readonly KeyCode keyLeft;
        public readonly KeyCode keyRight;
        public readonly KeyCode keyJump;

        public readonly int direction;

        public Parameters(KeyCode keyLeft, KeyCode keyRight, KeyCode keyJump, int direction)
        {
            this.keyLeft = keyLeft;
            this.keyRight = keyRight;
            this.keyJump = keyJump;
            this.direction = direction;
        }

        public static readonly Parameters Player1VsAi = new Parameters(KeyCode.LeftArrow, KeyCode.RightArrow, KeyCode.UpArrow, 1);
        public static readonly Parameters Player1VsPlayer2 = new Parameters(KeyCode.A, KeyCode.D, KeyCode.W, 1);
        public static readonly Parameters Player2 = new Parameters(KeyCode.LeftArrow, KeyCode.RightArrow, KeyCode.UpArrow, -1);  
        public static readonly Parameters AiHome = new Parameters(KeyCode.LeftArrow, KeyCode.RightArrow, KeyCode.UpArrow, 1);
        public static readonly Parameters AiAway = new Parameters(KeyCode.LeftArrow, KeyCode.RightArrow, KeyCode.UpArrow, -1);

        /// <summary>
        /// Order matters here: index 0 is Player1VsAi, 1 Player1VsPlayer2, 2 Player2, 3 AiHome and
        /// 4 AiAway, matching GetParameter's cast.
        /// </summary>
        public static Parameters[] Values = { Player1VsAi, Player1VsPlayer2, Player2, AiHome, AiAway };

        public static Parameters GetParameter (ParameterEnum e)
        {
            return Values[(int)e];
        }
    }
}
