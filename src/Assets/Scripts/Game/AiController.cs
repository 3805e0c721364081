/*
 * Gives computer-controlled players their shared sensing and prediction. InitializeVariables must
 * run first: it caches the rigidbodies, collider radii and tuning values, and subscribes to out
 * events. Each UpdateInner call then snapshots the positions of the opponent (player1), the AI
 * itself (player2) and the ball. It classifies their left-to-right order into currPositionState
 * and hands control to the subclass's MakeDecision. Collision callbacks clear the jump, block and
 * out flags that subclasses set, and pick a new shoot angle. MovingObject snapshots let
 * getTimeBeforeCollision step the ball and the AI forward a few frames to predict contact.
 */
using System;
using UnityEngine;
using LeanplumSDK;
using Allemex.Minifootball;

namespace Allemex.Minifootball.Game
{
    public abstract class AiController : ActionController
    {
        protected Transform ball;
        protected Transform player1;

        protected Rigidbody2D ballRigid;
        protected Rigidbody2D player1Rigid;
        protected Rigidbody2D player2Rigid;

        /// <summary>
        /// Maneuver flags are set by subclass decision logic. OnBallCollision clears all four of
        /// them, and OnGroundCollision clears the two jump flags.
        /// </summary>
        protected bool jumpIsInProcess = false;
        protected bool rectTypeJumpIsInProcess = false;
        protected bool blockingCriticalShot = false;
        protected bool playingOutMode = false;

        protected HitLowBallState hitLowBall = HitLowBallState.Default;

        /// <summary>
        /// UpdateGameVariables writes these snapshots before MakeDecision, so all decision code in
        /// one update sees the same positions.
        /// </summary>
        protected float player1X;
        protected float player2X;
        protected float ballX;

        protected float player1Y;
        protected float player2Y;
        protected float ballY;

        protected float playerRadius;
        protected float ballRadius;

        /// <summary>
        /// These are the candidate horizontal gaps the AI keeps to the right of the ball when
        /// chasing. GetLowShootAngle always takes the last entry, 2.5.
        /// </summary>
        protected float[] shootPossibleAngles = new float[] { 1.5f, 2f, 2.5f };

        protected float defenceLowBallHitProb = 1;
        protected float defencingDistance = 13f;

        protected AiStrategy currAiStrategy = AiStrategy.Attacking;
        protected float shootAngle = 0;
        protected double attPercentOnTheStartLegendary;

        /// <summary>
        /// Millisecond timestamps for each timed action, written through ref by
        /// CheckActionDependOnTime.
        /// </summary>
        protected long lastJumpBallTooNearToMyHead = 0;
        protected long lastJumpIfBallIsOnMidHeightFromTopToBottom = 0;
        protected long lastJumpIfBallIsOnMidHeightFromBottomToTop = 0;
        protected long lastKickIfBallIsCloseEnough = 0;
        protected long lastMandatoryBlock = 0;
        protected long lastJumpToBlockBallFlyingToOwnGate = 0;

        /// <summary>
        /// The chance in [0,1] that a timed action fires once its interval allows it.
        /// </summary>
        protected double probJumpBallTooNearToMyHead = 1;
        protected double probJumpIfBallIsOnMidHeightFromTopToBottom = 1;
        protected double probJumpIfBallIsOnMidHeightFromBottomToTop = 1;
        protected double probKickIfBallIsCloseEnough = 1;
        protected double probMandatoryBlock = 1;
        protected double probJumpToBlockBallFlyingToOwnGate = 1;

        protected long timeIntervalForJump = 1;

        // new out implementation variables
        protected PositionState currPositionState = PositionState.PlayerAiBall;
        protected PositionState lastPositionState = PositionState.Default;

        /// <summary>
        /// The chance that an out event with home false switches the AI into out-play mode. It is
        /// overwritten from game params at initialization.
        /// </summary>
        protected double outHitPercent = 0.5;
        protected GameController gameController = null;

        protected AiController()
        {
        }

        public override void InitializeControlls(Parameters parameters)
        {
            // The sign of direction mirrors the sprite on x and sets the facing flag, so a
            // negative direction faces left.
            transform.localScale = new Vector3(parameters.direction * 1, 1f, 1f);
            isFacingRight = (parameters.direction > 0);
            enabled = true;
        }

        public override void InitializeVariables(Transform ballTransform, Transform opponentTransform, Rigidbody2D ballRigid)
        {
            ball = ballTransform;
            player1 = opponentTransform;

            this.ballRigid = ballRigid;
            // The radii are later summed into the contact distance for collision prediction.
            // playerRadius is read from the opponent's collider and is used for the AI as well.
            ballRadius = ballRigid.GetComponent<CircleCollider2D>().radius;

            player1Rigid = player1.GetComponent<Rigidbody2D>();
            playerRadius = player1Rigid.GetComponent<CircleCollider2D>().radius;

            player2Rigid = GetComponent<Rigidbody2D>();

            attPercentOnTheStartLegendary = AppData.GameData.GameParams.AttackPercentOnTheStartLegendary;

            shootAngle = GenerateAngleForShoot();

            // Subscribing here makes GameController_OnOut run on each out. gameController is
            // cached because that handler reads the score from it.
            Camera.main.GetComponent<OutController>().RegisterForOutEvent(GameController_OnOut);
            outHitPercent = AppData.GameData.GameParams.OutHitPercent;
            gameController = Camera.main.GetComponent<GameController>();
            statsMultiplier = LeanplumWrapper.Instance.SecondStatsMultiplierDifficulty;
        }

        public override void UpdateInner()
        {
            UpdateGameVariables();
            MakeDecision();
        }

        private void UpdateGameVariables()
        {
            player1X = player1.transform.position.x;
            player2X = transform.position.x;
            ballX = ball.transform.position.x;

            player1Y = player1.transform.position.y;
            player2Y = transform.position.y;
            ballY = ball.transform.position.y;

            // These checks are not exclusive. When x values tie, every matching branch writes and
            // the last one wins. For example, with opponent, ball and AI all at x = 5, all six
            // conditions hold and the state ends as AiBallPlayer.
            currPositionState = PositionState.PlayerAiBall;
            if (player1X <= ballX && ballX <= player2X)
            {
                currPositionState = PositionState.PlayerBallAi;
            }

            if (player1X <= player2X && player2X <= ballX)
            {
                currPositionState = PositionState.PlayerAiBall;
            }

            if (player2X <= player1X && player1X <= ballX)
            {
                currPositionState = PositionState.AiPlayerBall;
            }

            if (ballX <= player1X && player1X <= player2X)
            {
                currPositionState = PositionState.BallPlayerAi;
            }

            if (ballX <= player2X && player2X <= player1X)
            {
                currPositionState = PositionState.BallAiPlayer;
            }

            if (player2X <= ballX && ballX <= player1X)
            {
                currPositionState = PositionState.AiBallPlayer;
            }
        }

        protected abstract void MakeDecision();

        protected bool BallIsJumping()
        {
            // The ball counts as airborne above y 3.2, or when moving vertically faster than 9 in
            // either direction, so a fast bounce near the ground also counts.
            if (ballY > 3.2f || ballRigid.velocity.y > 9.0f || ballRigid.velocity.y < -9.0f)
            {
                return true;
            }

            return false;
        }

        protected bool IsAiPostionNearOwnGate()
        {
            return (player2X > 50);
        }

        /// <summary>
        /// Predicts when the two objects come within dist of each other by stepping both forward up
        /// to 15 frames of the current Time.deltaTime. Both structs are advanced in place through
        /// ref, so the caller sees the last simulated positions. Returns 0 if they are already in
        /// contact, or the simulated time of the first step that reaches dist. Returns -1 if no
        /// step reaches it.
        /// </summary>
        public float getTimeBeforeCollision(ref MovingObject player, ref MovingObject ball, float dist)
        {
            log("player.positionX = " + player.positionX
                + "; player.positionY = " + player.positionY
                + "; ball.positionX = " + ball.positionX
                + "; ball.positionY = " + ball.positionY);
            log("player.velocityX = " + player.velocityX
                + "; player.velocityY = " + player.velocityY
                + "; ball.velocityX = " + ball.velocityX
                + ";  ball.velocityY = " + ball.velocityY
                + "; player.accelerationX = " + player.accelerationX
                + "; player.accelerationY = " + player.accelerationY
                + "; ball.accelerationX = " + ball.accelerationX
                + ";  ball.accelerationY = " + ball.accelerationY
                );

            if (distance(player.positionX, player.positionY, ball.positionX, ball.positionY) < dist)
            {
                return 0.0f;
            }

            int N = 15;
            float deltaTime = Time.deltaTime;
            for (int t = 0; t < N; t++)
            {
                //сдвинем мяч
                ball.positionX += ball.velocityX * deltaTime;
                ball.positionY += ball.velocityY * deltaTime;
                // Below one radius of height, the ball's vertical velocity flips as a bounce, but
                // its position is not corrected.
                if (ball.positionY < ballRadius)
                {
                    ball.velocityY *= -1;

                }
                //сдвинем игрока
                player.positionX += player.velocityX * deltaTime;
                player.positionY += player.velocityY * deltaTime;

                //расчитаем скорости
                ball.velocityX += ball.accelerationX * deltaTime;
                ball.velocityY += ball.accelerationY * deltaTime;

                //расчитаем скорости игрока (ускорение может быть только по ОХ, к примеру бежит в нашу сторону)
                player.velocityX += player.accelerationX;
                player.velocityY += player.accelerationY;

                if (player.velocityX > this.maxSpeed)
                {
                    player.velocityX = this.maxSpeed;
                }
                //смотрим не пересек ли мяч AI
                if (distance(player.positionX, player.positionY, ball.positionX, ball.positionY) <= dist)
                {
                    return deltaTime * t;
                }
            }
            return -1.0f;
        }

        protected override void OnBallCollision(Transform obj)
        {
            log("BAAAAAAAAAAAAAAAAAAAAAANG");

            base.OnBallCollision(obj);
            // When both the AI and the ball are beyond x -60, the low shot angle is used whatever
            // hit style was chosen.
            if (player2X < -60 && ballX < -60)
            {
                shootAngle = GetLowShootAngle();
            }
            else
            {
                shootAngle = (hitLowBall == HitLowBallState.HitLowBall) ? GetLowShootAngle() : GenerateAngleForShoot();
            }
            // A ball contact ends every in-progress maneuver, so the next decision starts from the
            // position state alone.
            hitLowBall = HitLowBallState.Default;
            rectTypeJumpIsInProcess = false;
            jumpIsInProcess = false;
            blockingCriticalShot = false;
            playingOutMode = false;
        }

        protected override void OnGroundCollision()
        {
            base.OnGroundCollision();
            jumpIsInProcess = false;
            rectTypeJumpIsInProcess = false;
        }

        private void GameController_OnOut(bool home)
        {
            ScoreController score = gameController.getScore();
            playingOutMode = false;
            double r = UnityEngine.Random.Range(0.0f, 1.0f);
            // Out mode starts only for an out with home false, with probability outHitPercent, and
            // only while the away score is at least the home score. For example, with
            // outHitPercent 0.5 and a 1–1 score, about half of such outs enable it.
            if (!home && r < outHitPercent && score.AwayScore >= score.HomeScore)
            {
                playingOutMode = true;
            }
        }

        protected float GenerateAngleForShoot()
        {
            // The integer overload of Random.Range excludes its upper bound, so the index is 0, 1
            // or 2.
            int randAngle = UnityEngine.Random.Range(0, shootPossibleAngles.Length);
            return shootPossibleAngles[randAngle];
        }

        protected float GetLowShootAngle()
        {
            return shootPossibleAngles[shootPossibleAngles.Length - 1];
        }

        protected double distance(double x1, double y1, double x2, double y2)
        {
            return System.Math.Sqrt((x2 - x1) * (x2 - x1) + (y2 - y1) * (y2 - y1));
        }

        protected bool PlayerIsOnTheGround(float playerY)
        {
            if (playerY < 2.0f)
            {
                return true;
            }

            return false;
        }

        public static void log(string s)
        {
        }

        /// <summary>
        /// accelerationX is the controller's own acceleration, and accelerationY stays 0.
        /// </summary>
        protected MovingObject buildPlayerMovingObject()
        {
            MovingObject res = new MovingObject();
            res.positionX = player2X;
            res.positionY = player2Y;
            res.velocityX = player2Rigid.velocity.x;
            res.velocityY = player2Rigid.velocity.y;
            res.accelerationX = this.accelaration;
            return res;
        }

        protected MovingObject buildBallMovingObject()
        {
            MovingObject res = new MovingObject();
            res.positionX = ballX;
            res.positionY = ballY;
            res.velocityX = ballRigid.velocity.x;
            res.velocityY = ballRigid.velocity.y;
            // Only vertical acceleration is set, to the negated gravityScale; x acceleration stays
            // 0.
            res.accelerationY = -ballRigid.gravityScale;
            return res;
        }

        public struct MovingObject
        {
            public float velocityX;
            public float velocityY;
            public float positionX;
            public float positionY;
            public float accelerationX;
            public float accelerationY;
        }
    }
}
