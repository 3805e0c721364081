/*
 * Touch-driven player. UI code sets the write-only TouchLeft, TouchRight and TouchJump flags, and
 * each UpdateInner call turns them into the inherited Move, ChangeDirection and Jump.
 * InitializeControlls uses only the preset's facing sign, not its keys, to set the x scale and
 * facing before enabling the component.
 */
using UnityEngine;

namespace Allemex.Minifootball.Game
{
    public class TouchController : ActionController
    {
        bool canMove = false;

        bool keyRight = false;
        bool keyLeft = false;
        bool keyJump = false;

        public bool TouchLeft
        {
            set
            {
                keyLeft = value;
            }
        }

        public bool TouchRight
        {
            set
            {
                keyRight = value;
            }
        }

        public bool TouchJump
        {
            set
            {
                keyJump = value;
            }
        }

        public override void UpdateInner()
        {
            MovementPlayer();
        }

        private void MovementPlayer()
        {
            // Right takes priority when both flags are set. A flag stays in effect until it is set
            // false again, so releasing a touch has to clear it.
            if (keyRight)
            {
                Move(Direction.Right, false);
                ChangeDirection(Direction.Right, PositionState.Default);
            }
            else if (keyLeft)
            {
                Move(Direction.Left, false);
                ChangeDirection(Direction.Left, PositionState.Default);
            }
            else
            {
                Move(Direction.None, false);
            }

            if (keyJump)
            {
                Jump();
            }
        }

        public override void InitializeControlls(Parameters parameters)
        {
            transform.localScale = new Vector3(parameters.direction * 1, 1, 1);
            isFacingRight = parameters.direction > 0;
            enabled = true;
        }
    }
}
