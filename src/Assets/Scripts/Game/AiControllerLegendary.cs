/*
 * Holds the full decision logic that the lower difficulty levels inherit and prune. Each
 * MakeDecision first picks an AiStrategy from the position state and the base-class flags, then
 * runs one mode: attacking, defending, chasing back, playing an out, finishing a jump or blocking
 * a shot. Each mode chains small checks that may each call Jump or MoveAndChangeDirection. Random
 * timed actions go through CheckActionDependOnTime, with a probability and a timestamp per action.
 */
using System;
using UnityEngine;

namespace Allemex.Minifootball.Game
{
	public class AiControllerLegendary : AiController
	{
		public AiControllerLegendary ()
		{
		}

		public override void InitializeVariables(Transform ballTransform, Transform opponentTransform, Rigidbody2D ballRigid)
		{
			base.InitializeVariables(ballTransform, opponentTransform, ballRigid);
			
			// With every chance at 1, a timed action fires whenever its 1000 ms interval allows.
			// Subclasses lower probMandatoryBlock after this runs.
			probJumpBallTooNearToMyHead = 1;
			probJumpIfBallIsOnMidHeightFromTopToBottom = 1;
			probJumpIfBallIsOnMidHeightFromBottomToTop = 1;
			probKickIfBallIsCloseEnough = 1;
			probMandatoryBlock = 1;			
			probJumpToBlockBallFlyingToOwnGate = 1;
			
			timeIntervalForJump = 1000;
		}

		protected override void MakeDecision()
		{
			currAiStrategy = GetPreferableAiStrategy();
			log("#####: Ai x= " + player2X + "; Ai y= " + player2Y + 
				"; Ball x= " + ballX + "; Ball y= " + ballY +
				"; Ai Strategy= " + currAiStrategy);

			log("#####: Ai vx= " + player2Rigid.velocity.x + "; Ai vy= " + player2Rigid.velocity.y + 
				"; Ball vx= " + ballRigid.velocity.x + "; Ball vy= " + ballRigid.velocity.y +
				";");

			// AiStrategy.Uncknown matches no case, so no mode runs in that frame, but
			// lastPositionState is still updated.
			switch (currAiStrategy)
			{
				case AiStrategy.Attacking:
					{
						PlayAttackingMode();
					}
					break;
				case AiStrategy.Defencing:
					{
						PlayDefenciveMode();
					}
					break;
				case AiStrategy.ChaseToRestore1x2:
					{
						ChaseToRestore1x2();
					}
					break;
				case AiStrategy.FinishOut:
					{
						PlayOutMode();
					}
					break;
				case AiStrategy.FinishJump:
					{
						FinishTheJump();
					}
					break;
				case AiStrategy.BlockCriticalShot:
					{
						BlockingCriticalShotMode();
					}
					break;
			}
			lastPositionState = currPositionState;
		}

		protected virtual AiStrategy GetPreferableAiStrategy()
		{
			AiStrategy preferableModeForCurrState = AiStrategy.Uncknown;
			// In the three states with the AI left of the ball, it either finishes an out or
			// chases back. With the ball leftmost, it attacks.
			switch (currPositionState)
			{
				case PositionState.PlayerAiBall:
				case PositionState.AiPlayerBall:
				case PositionState.AiBallPlayer:
					{
						if (playingOutMode)
						{
							preferableModeForCurrState = AiStrategy.FinishOut;
						}
						else
						{
							preferableModeForCurrState = AiStrategy.ChaseToRestore1x2;
						}
					}
					break;
				case PositionState.BallPlayerAi:
				case PositionState.BallAiPlayer:
					{
						preferableModeForCurrState = AiStrategy.Attacking;
					}
					break;
				// With the ball between the opponent and the AI, the checks run in priority order.
				// An unfinished jump comes first, then a flagged block, then out play, then a
				// fresh mandatory-block check, and finally the choice between defence and attack.
				case PositionState.PlayerBallAi:
					{
						if (jumpIsInProcess)
						{
							preferableModeForCurrState = AiStrategy.FinishJump;
							break;
						}
						if (blockingCriticalShot)
						{
							preferableModeForCurrState = AiStrategy.BlockCriticalShot;						
						}
                        else if (playingOutMode)
						{
							preferableModeForCurrState = AiStrategy.FinishOut;
						}
						else if (ShouldChooseMandatoryBlock())
						{
							preferableModeForCurrState = AiStrategy.BlockCriticalShot;
						} else
						{
							preferableModeForCurrState = ShouldChooseDefencingMode() ? AiStrategy.Defencing : AiStrategy.Attacking;
						}
					}
					break;
			}
			return preferableModeForCurrState;
		}

		private void BlockingCriticalShotMode()
		{
			MoveAndChangeDirection(Direction.Right, PositionState.Default, false);
			Jump();
			// The flag clears once the AI is more than 7 units right of the ball. Until then, or
			// until a ball contact, the AI moves right and jumps every frame.
			float angleBetween = player2X - ballX;
			if (angleBetween > 7.0)
			{
				blockingCriticalShot = false;
			}
		}

		protected bool ShouldChooseMandatoryBlock()
		{
			float aiToBallX = Math.Abs(player2X - ballX);
			bool aiBelowBall = player2Y < ballY;
			float opponentToBallX = ballX - player1X;
			bool opponentBelowBall = player1Y - ballY < 0.0f;
			// Fires only when all of these hold: the AI is within 2 units of the ball on x and
			// below it; the opponent is airborne, below the ball and less than 9 units left of it;
			// and the timed check passes. Setting the flag makes the next frame pick
			// BlockCriticalShot through the earlier branch.
			if (aiToBallX < 2.0f && aiBelowBall && opponentToBallX < 9.0f && opponentBelowBall && !PlayerIsOnTheGround(player1Y) && CheckActionDependOnTime(timeIntervalForJump, probMandatoryBlock, ref lastMandatoryBlock))
			{
				blockingCriticalShot = true;
			}
			return false;
		}

		protected virtual void PlayAttackingMode()
		{
			// The head-height jump runs before StayRightToBall, so it can fire even in frames
			// where the rest of the attack is skipped.
			JumpWhenBallIsTooNearToMyHead();

			if (StayRightToBall())
			{
				return;
			}
			JumpIfBallIsOnMidHeightFromTopToBottom();
			JumpIfBallIsOnMidHeightFromBottomToTop();
			KickIfBallIsCloseEnough();
			ChaseBallWithFixedAngle();
			JumpIfOpponentBlockingUs();
		}

		protected virtual void JumpIfOpponentBlockingUs()
		{
			// Jumps whenever the AI is less than 2.8 units right of the opponent, and also
			// whenever it is left of them.
			if (player2X - player1X < 2.8)
			{
				Jump();
			}
		}

		protected virtual void PlayDefenciveMode()
		{
			StayOnDefencinDistance();
			ChooseBallHitStyle();
			JumpToBlockBallFlyingToOwnGate();
		}

		protected virtual void ChaseToRestore1x2()
		{	
			TryJumpOverOrGoUnderTheBall();
			
			if (player1X - player2X < 5.0f && currPositionState == PositionState.AiPlayerBall)
			{
				Jump();
			}
		}

		protected virtual void PlayOutMode()
		{
			print("playing out mode");
			// Walks left until the ball is more than 0.75 units to its right, then stops and
			// jumps. For example, AI at 10 and ball at 10.5 gives -0.5, still above -0.75, so it
			// keeps walking.
			if (player2X - ballX > -0.75)
			{
				MoveAndChangeDirection(Direction.Left, currPositionState);
			}
			else
			{
				Move(Direction.None);
				print("jump out");
				Jump();
			}
		}

		protected virtual void FinishTheJump()
		{
			MoveAndChangeDirection(Direction.Right, currPositionState);
			if (player2Y < 2.0f || player2X > 100)
			{
				jumpIsInProcess = false;
			}
		}

		protected virtual bool ShouldChooseDefencingMode()
		{
			ScoreController score = gameController.getScore();
			// Defence needs five things: the opponent at least as close to the ball as the AI, or
			// the ball moving right faster than 30; an airborne ball; the AI not beyond x 50; the
			// away score not behind; and at least one player on the ground.
			bool firstCond = distance(player2X, player2Y, ballX, ballY) >= distance(player1X, player1Y, ballX, ballY);
			bool secondCond = ballRigid.velocity.x > 30; //ball is accelerated
			bool thirdCond = !(PlayerIsOnTheGround(player1Y) || PlayerIsOnTheGround(player2Y));
			bool fourCond = score.AwayScore >= score.HomeScore;
			return (firstCond || secondCond) && BallIsJumping() && !IsAiPostionNearOwnGate() && fourCond && !thirdCond;			
		}

		protected virtual bool StayRightToBall()
		{
			float dist2X = player2X - ballX;
			if (BallIsJumping())
			{
				// Retreats right when an airborne ball moves right faster than 27 and is less than
				// 10 units left of the AI. Returning true skips the rest of the attack.
				if (ballRigid.velocity.x > 27.0f && dist2X < 10)
				{
					MoveAndChangeDirection(Direction.Right, currPositionState);
					return true;
				}
			}
			return false;
		}

		protected virtual void JumpIfBallIsOnMidHeightFromTopToBottom()
		{
			bool conditionOne = ballY < 14.0f && ballY > 7.0f && ballRigid.velocity.y < 0;
			bool conditionTwo = ballRigid.velocity.x > -20.0f;
			
			if (conditionOne && conditionTwo && player2X - ballX < 8.0f &&
				CheckActionDependOnTime(timeIntervalForJump, probJumpIfBallIsOnMidHeightFromTopToBottom, ref lastJumpIfBallIsOnMidHeightFromTopToBottom))
			{
				Jump();
			}
		}

		protected virtual void JumpIfBallIsOnMidHeightFromBottomToTop()
		{
			float pos2x = player2X - ballX;
			bool conditionOne = ballY < 9.0 && ballY > 3.0;
			bool conditionTwo = ballRigid.velocity.y < 20.0f && ballRigid.velocity.y > 10.0f;
			bool conditionThree = ballRigid.velocity.x > -20.0f && pos2x < 6.0;
			
			if (conditionOne && conditionTwo && conditionThree &&
				CheckActionDependOnTime(timeIntervalForJump, probJumpIfBallIsOnMidHeightFromBottomToTop, ref lastJumpIfBallIsOnMidHeightFromBottomToTop))
			{
				Jump();
			}
		}

		protected virtual void KickIfBallIsCloseEnough()
		{
			float pos2X = player2X - ballX;
			// Jumps and steps left toward a slow, right-moving ball (x speed between 0 and 10)
			// that is within 3 units left of the AI.
			if (pos2X < 3.0f)
			{
				if (ballRigid.velocity.x < 10.0f)
				{
					if (ballRigid.velocity.x > 0 && CheckActionDependOnTime(timeIntervalForJump, probKickIfBallIsCloseEnough, ref lastKickIfBallIsCloseEnough))
					{
						MoveAndChangeDirection(Direction.Left, currPositionState);
						Jump();
					}
				}
			}
		}

		protected virtual void ChaseBallWithFixedAngle()
		{
			// Keeps the AI shootAngle units right of the ball. With shootAngle 2 and the ball at
			// 7: AI at 10 gives 1, so it moves left; AI at 8.8 gives -0.2, so it moves right,
			// passing the ball's x speed; AI at 8 gives -1, so it moves right normally.
			float ballAndPlayerError = player2X - ballX - shootAngle;
			if (ballAndPlayerError > 0)
			{
				MoveAndChangeDirection(Direction.Left, currPositionState);
			}
			else if (ballAndPlayerError > -0.5)
			{
				MoveAndChangeDirection(Direction.Right, currPositionState, true, ballRigid.velocity.x);
			}
			else
			{
				MoveAndChangeDirection(Direction.Right, currPositionState);
			}
		}

		protected virtual void ChooseBallHitStyle()
		{
			// A new random pick happens only after OnBallCollision resets the state to Default, so
			// there is one pick per ball contact.
			if (hitLowBall == HitLowBallState.Default)
			{
				hitLowBall = (UnityEngine.Random.Range(0.0f, 1.0f) < defenceLowBallHitProb) ? HitLowBallState.HitLowBall : HitLowBallState.NotHitLowBall;
			}
		}

		public void JumpWhenBallIsTooNearToMyHead()
		{
			float dist2X = player2X - ballX;
			bool conditionOne = ballY < 7.0f;
			bool conditionTwo = ballRigid.velocity.x > 0;
			bool conditionThree = ballY > 3.5f;
			if (dist2X < 3.0f && conditionOne && conditionTwo && conditionThree &&
				CheckActionDependOnTime(timeIntervalForJump, probJumpBallTooNearToMyHead, ref lastJumpBallTooNearToMyHead))
			{
				Jump();
			}
		}

		protected virtual bool CheckActionDependOnTime(long deltaTime, double probabilty, ref long lastEventTime)
		{
			bool res = false;
			// Uses wall-clock milliseconds. The action passes only when more than deltaTime ms
			// have passed since lastEventTime and a uniform draw falls below the probability.
			// lastEventTime is overwritten on every call, whether or not the action passes.
			long currTime = System.DateTime.Now.Ticks / System.TimeSpan.TicksPerMillisecond;
			if (currTime - lastEventTime > deltaTime)
			{
				double rand = UnityEngine.Random.Range(0.0f, 1.0f);
				if (rand < probabilty)
				{
					res = true;
				}
			}
			lastEventTime = currTime;
			return res;
		}

		protected virtual void JumpToBlockBallFlyingToOwnGate()
		{
			JumpWhenBallIsTooNearToMyHead();
			//performance optimization; if ball hitted low player can not block it;
			if (hitLowBall == HitLowBallState.NotHitLowBall)
			{
				float pos2x = player2X - ballX;
				bool conditionOne = pos2x < 8.0f && pos2x >= 2.0f;
				bool conditionTwo = ballRigid.velocity.x > 0 && ballY < 20.0f && ballY > 10.0f;
				if (conditionOne && conditionTwo &&
					CheckActionDependOnTime(timeIntervalForJump, probJumpToBlockBallFlyingToOwnGate, ref lastJumpToBlockBallFlyingToOwnGate))
				{
					Jump();
				}
			}
		}

		protected virtual void StayOnDefencinDistance()
		{
			float pos2X = player2X - ballX;
			// Holds the AI about defencingDistance units right of the ball. With the default 13:
			// closer than 13 moves right; 13 to 16 moves left, passing the ball's x speed with
			// slowDown true; farther moves left normally.
			if (pos2X < defencingDistance)
			{
				MoveAndChangeDirection(Direction.Right, currPositionState);
			}
			else
			{
				bool slowDown = pos2X < defencingDistance + 3.0f;
				MoveAndChangeDirection(Direction.Left, currPositionState, slowDown, ballRigid.velocity.x);
			}
		}

		protected virtual void TryJumpOverOrGoUnderTheBall()
		{
			// MakeDiagonalJumpOverBallFromMidDistance returns false on every path, so the go-under
			// step runs after it in the same frame.
			if (MakeRectTypeJumpOverBall())
			{
				return;
			}
			if (MakeDiagonalJumpOverBallFromMidDistance())
			{
				return;
			}
			TryGoUnderTheBallAvoidCollision();
		}

		protected virtual bool MakeRectTypeJumpOverBall()
		{
			//jump will be done in moments when ball during fly are turning dawn
			if (!jumpIsInProcess)
			{
				// Starts when the ball is 3 to 5.4 units right of the AI, below height 3, and
				// falling slower than 8.
				float deltax = ballX - player2X;
				bool cond1 = deltax < 5.4f && deltax > 3f;
				bool cond2 = ballY < 3f && ballRigid.velocity.y < 0 && ballRigid.velocity.y > -8;
				if (cond1 && cond2)
				{
					Jump();			
					rectTypeJumpIsInProcess = true;
					jumpIsInProcess = true;
					return true;
				}
			}

			//performance optimization; perform this only while jump is in process and rect jump intent were initially activated
			if (rectTypeJumpIsInProcess && jumpIsInProcess)
			{
				// Landing with zero vertical speed ends both flags. Before that, the AI holds
				// still while rising below height 2.5, otherwise it moves right. It returns true
				// so that no other maneuver runs.
				if (PlayerIsOnTheGround(player2Y))
				{
					if (player2Rigid.velocity.y == 0)
					{
						rectTypeJumpIsInProcess = false;
						jumpIsInProcess = false;
						return false;
					}
				}
				bool dir1Cond = player2Rigid.velocity.y > 0;
				bool dir2Cond = player2Y < 2.5f;
				if (dir1Cond && dir2Cond)
				{
					MoveAndChangeDirection(Direction.None, currPositionState);
				}
				else
				{
					MoveAndChangeDirection(Direction.Right, currPositionState);
				}
				return true;
			}
			return false;
		}

		protected virtual bool MakeDiagonalJumpOverBallFromMidDistance()
		{
			//jump will be done in moments when ball during flying up
			if (jumpIsInProcess)
			{
				return false;
			}

			if (PlayerIsOnTheGround(player2Y))
			{
				if (player2Rigid.velocity.y == 0)
				{
					jumpIsInProcess = false;
					return false;
				}
			}
			float dx = ballX - player2X;
			// Requires the ball 5.4 to 8 units right of the AI, x speed below 17, height below 3,
			// and vertical speed between -1 and 9.
			bool cond1 = dx < 8.0f && dx > 5.4f;
			bool cond2x = ballRigid.velocity.x < 17.0f ;
			bool cond2y = ballY < 3f && ballRigid.velocity.y < 9 && ballRigid.velocity.y > -1;
			if (cond1 && cond2x && cond2y)
			{
				jumpIsInProcess = true;
				Jump();			
				MoveAndChangeDirection(Direction.Right, currPositionState);
			}
			return false;
		}

		protected virtual bool TryGoUnderTheBallAvoidCollision()
		{
			// Prediction runs only when the ball is within 4 units, or less than 1.35 units right
			// of the AI (which includes anywhere left of it), and no jump is in process.
			bool useAdditionalRectEstimation = distance(player2X, player2Y, ballX, ballY) < 4 || ballX - player2X < 1.35;
			if (useAdditionalRectEstimation && !jumpIsInProcess)
			{
				MovingObject player = buildPlayerMovingObject();
				MovingObject ball = buildBallMovingObject();
				
				float contactDistance = (ballRadius + playerRadius + 0.03f);
				float timeBeforeCollision = getTimeBeforeCollision(ref player, ref ball, contactDistance);
				// Uses the positions that getTimeBeforeCollision left in the structs, which are at
				// the predicted contact or after the last simulated step.
				float collisionAngle = player.positionX - ball.positionX;
				log("slowDown: timeBeforeCollision=" + timeBeforeCollision 
					+ "; delta time= " + Time.deltaTime
					+ "; collisionAngle= " + collisionAngle);
				if (timeBeforeCollision >= 0 && timeBeforeCollision < 10 * Time.deltaTime && collisionAngle < 0.15)
				{
					float coeff = player2Rigid.velocity.x;
					// Slows more as contact nears. At 4 frames away, k1 is 6, so an AI x speed of
					// 12 becomes 2, then it is capped at the ball's x speed. Within 3 frames, the
					// AI stops instead.
					float k1 = Math.Abs(10 - timeBeforeCollision / Time.deltaTime);
					if (k1 > 0)
					{
						coeff = coeff / k1;
					}
					if (coeff > ballRigid.velocity.x)
					{
						coeff = ballRigid.velocity.x;
					}
					
					bool doNotMove = (timeBeforeCollision < 3 * Time.deltaTime);
					if (doNotMove)
					{
						MoveAndChangeDirection(Direction.None, currPositionState);						
					}
					else
					{
						MoveAndChangeDirection(Direction.Right, currPositionState, true, coeff);
					}
					return true;
				}
			}
			MoveAndChangeDirection(Direction.Right, currPositionState);
			return false;
		}

		public override void RandomizeStart()
		{
			// When ShouldPlayAttModeOnTheStart agrees, the AI starts at 99.5% of its x, for
			// example 60 becomes 59.7.
			if (ShouldPlayAttModeOnTheStart(attPercentOnTheStartLegendary))
			{
				player2Rigid.transform.position = new Vector3(player2Rigid.transform.position.x * 0.995f, player2Rigid.transform.position.y, player2Rigid.transform.position.z);
			}
		}
	}
}
