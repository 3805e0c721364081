/*
 * Keyboard-driven player. Each UpdateInner call polls the bound keys and drives the inherited
 * Move, ChangeDirection and Jump. InitializeControlls copies bindings from one or two Parameters
 * presets, sets the facing through the x scale, and enables the component. The two-preset form
 * lets either set of keys steer the same player.
 */
using UnityEngine;

namespace Allemex.Minifootball.Game
{
    public class PlayerController : ActionController
    {
        protected bool hasTwoControlls = false;

        protected KeyCode keyRight = KeyCode.RightArrow;
        protected KeyCode keyLeft = KeyCode.LeftArrow;
        protected KeyCode keyJump = KeyCode.UpArrow;

        /// <summary>
        /// Second set of bindings, read only when hasTwoControlls is true.
        /// </summary>
        protected KeyCode keyRight2 = KeyCode.RightArrow;
        protected KeyCode keyLeft2 = KeyCode.LeftArrow;
        protected KeyCode keyJump2 = KeyCode.UpArrow;

        public override void UpdateInner()
        {
            MovementPlayer();
        }

        protected virtual void MovementPlayer()
        {
            // Right wins when both directions are held. With no direction key held the player gets
            // Move(None). The jump key is checked separately, so moving and jumping can happen in
            // the same frame.
            if (hasTwoControlls)
            {
                if (Input.GetKey(keyRight) || Input.GetKey(keyRight2))
                {
                    Move(Direction.Right, false);
                    ChangeDirection(Direction.Right, PositionState.Default);
                }
                else if (Input.GetKey(keyLeft) || Input.GetKey(keyLeft2))
                {
                    Move(Direction.Left, false);
                    ChangeDirection(Direction.Left, PositionState.Default);
                }
                else
                {
                    Move(Direction.None, false);
                }

                if (Input.GetKey(keyJump) || Input.GetKey(keyJump2))
                {
                    Jump();
                }
            }
            else
            {
                if (Input.GetKey(keyRight))
                {
                    Move(Direction.Right, false);
                    ChangeDirection(Direction.Right, PositionState.Default);
                }
                else if (Input.GetKey(keyLeft))
                {
                    Move(Direction.Left, false);
                    ChangeDirection(Direction.Left, PositionState.Default);
                }
                else
                {
                    Move(Direction.None, false);
                }

                if (Input.GetKey(keyJump))
                {
                    Jump();
                }
            }
        }

        /// <summary>
        /// A direction of 1 gives x scale 1 and faces right, while -1 mirrors the player and faces
        /// left. The y and z scales are forced to 1.
        /// </summary>
        public override void InitializeControlls(Parameters parameters)
        {
            keyRight = parameters.keyRight;
            keyLeft = parameters.keyLeft;
            keyJump = parameters.keyJump;
            transform.localScale = new Vector3(parameters.direction * 1, 1, 1);
            isFacingRight = parameters.direction > 0;
            enabled = true;
        }

        /// <summary>
        /// Facing comes from the first preset only; the second preset's direction is not read.
        /// </summary>
        public override void InitializeControlls(Parameters parameters1, Parameters parameters2)
        {
            keyRight = parameters1.keyRight;
            keyLeft = parameters1.keyLeft;
            keyJump = parameters1.keyJump;

            keyRight2 = parameters2.keyRight;
            keyLeft2 = parameters2.keyLeft;
            keyJump2 = parameters2.keyJump;

            transform.localScale = new Vector3(parameters1.direction * 1, 1, 1);
            isFacingRight = parameters1.direction > 0;
            hasTwoControlls = true;
            enabled = true;
        }
    }
}
