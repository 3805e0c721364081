/*
 * Computer-controlled player. On each active frame it reads the positions of the opponent (1),
 * itself (2) and the ball (x), sets the flag that names their left-to-right order, and runs that
 * order's decision routine. The 1x2 routine keeps mode1x2, choosing between attacking (0),
 * defending (1) and finishing a jump (2). The other routines mostly run at or jump over the ball,
 * or reuse the attacking routine. shootAngle is the x offset to the right of the ball where the AI
 * lines up, and it is chosen again after every ball contact.
 */
using UnityEngine;
using System;

namespace Allemex.Minifootball.Game
{	
	public class AiBarbiController : ActionController
	{			
		private Transform ball;
		private Transform player1;
		private Rigidbody2D ballRigid;
		private Rigidbody2D player1Rigid;
		private bool hasToGoUnder = false;
		private bool jumpIsNotOverYet = false;
		private bool hitLowBall = false;

		private float player1X;		
		private float player2X;		
		private float ballX;		
		private float player1Y;		
		private float player2Y;		
		private float ballY;		
		private float playerRadius;
		private float ballRadius;
		private float shootAngle;
		private int lastMode = -1;

		private bool State1x2 = false;
		private bool State12x = false;
		private bool State21x = false;
		private bool Statex12 = false;
		private bool Statex21 = false;
		private bool State2x1 = false;

		private bool[] mode1x2 = new bool[3];
		private bool[] mode12x = new bool[5];

		private float[] shootPossibleAngles = new float[] {1.5f, 2, 2.5f};
		private float defencingDistance = 15f;


		public GameObject MainCamera;

		GameController gameController;


		public override void InitializeControlls(Parameters parameters)
		{									
			// A positive parameters.direction faces right, setting both the x-scale sign and
			// isFacingRight.
			transform.localScale = new Vector3 (parameters.direction * 1, 1, 1);

			isFacingRight = parameters.direction > 0;

			enabled = true;			
		}

		public void InitializeVariables(Transform ballTransform, Transform opponentTransform, Rigidbody2D ballRigid)
		{
			// Must run before the first active frame, because UpdateGameVariables and the decision
			// routines read these references. MainCamera must be assigned and must carry a
			// GameController.
			ball = ballTransform;
			player1 = opponentTransform;
			this.ballRigid = ballRigid;

			ballRadius = ballRigid.GetComponent<CircleCollider2D>().radius;
			player1Rigid = player1.GetComponent<Rigidbody2D>();
			playerRadius = player1Rigid.GetComponent<CircleCollider2D>().radius;
			shootAngle = GenerateAngleForShoot();
			print("FirstShootAngle: " + shootAngle);
			gameController = MainCamera.GetComponent<GameController>();
		}

		public override void UpdateInner ()
		{
			print (shootAngle);
			UpdateGameVariables();
			MakeDecision();
		}				

		private void MakeDecision ()
		{
			// Strict position comparisons allow at most one flag, so at most one routine runs per
			// frame.
			if (State1x2) {
				MakeDecision1x2 ();
			}
			if (State12x) {
				MakeDecision12x ();
			}
			if (State21x) {
				MakeDecision21x();
			}
			if (Statex12) {
				MakeDecisionx12();
			}
			if (Statex21) {
				MakeDecisionx21();
			}
			if (State2x1) {
				MakeDecision2x1();
			}
		}

		private void MakeDecision1x2()
		{			
			int countOfPlayingMode = 0;
			// Defending is dropped once the AI is past x 50, before the active modes are counted.
			if (player2X > 50) {
				mode1x2[1] = false;
			}
			for (int i = 0; i < mode1x2.Length; i++) {
				if (mode1x2[i]) {
					countOfPlayingMode++;
				}
			}

			if (lastMode != 0) {
				RefreshModeByIndex (lastMode);
				lastMode = 0;
			}						

			ScoreController score = gameController.getScore();

			// A new mode is chosen only when none is active. A pending jump wins. Otherwise the AI
			// defends only if the opponent is closer to the ball or the ball's x speed is outside
			// 0..30, the ball is airborne, the AI is left of x 50, and AwayScore ≥ HomeScore; in
			// every other case it attacks.
			if (countOfPlayingMode == 0) {
				print ("chooseMode");
				if (jumpIsNotOverYet) {
					mode1x2[2] = true;
				} else {
					if ((distance(player2X, player2Y, ballX, ballY) > distance(player1X, player1Y, ballX, ballY)) ||
					    ballRigid.velocity.x < 0 || ballRigid.velocity.x > 30)
					{
						if (ballIsJumping() && player2X < 50 && score.AwayScore >= score.HomeScore) {
							mode1x2 [1] = true;
						} else {
							mode1x2 [0] = true;
						}
					} else {
						mode1x2 [0] = true;
					}
				}

			}

			if (countOfPlayingMode == 2) {
				throw new Exception("can't be 2 action an one time");
			}
			print (mode1x2[0] + " " + mode1x2[1] + mode1x2[2]);
			if (mode1x2[2]) {
				FinishTheJump ();
			} else if (mode1x2[1]){
				PlayDefenciveMode1x2 ();
			} else {
				PlayAttackingMode1x2 ();
			}			
		}

		/// <summary>
		/// Keeps moving right until the AI is below y 2 or past x 100, then clears the flag and
		/// mode 2 so the next frame chooses again.
		/// </summary>
		private void FinishTheJump ()
		{
			Move(Direction.Right);
			if (player2Y < 2 || player2X > 100) {
				jumpIsNotOverYet = false;
				mode1x2[2] = false;
			}
		}

		private void PlayDefenciveMode1x2 ()
		{
			// Holds a band 15 to 17 units to the right of the ball: it moves right when closer,
			// moves left when farther, and stands still in between.
			if (player2X - ballX < defencingDistance) {
				Move(Direction.Right);
			} else if (player2X - ballX > (defencingDistance + 2)) {
				Move(Direction.Left);
			} else {
//				inner radius				
				Move(Direction.None);
			}
			// Leaves defending once the AI is at least as close to the ball as the opponent while
			// the ball's x velocity is within 0..30, or once the ball is not airborne.
			if ((!(distance(player2X, player2Y, ballX, ballY) > distance(player1X, player1Y, ballX, ballY)) &&
				(ballRigid.velocity.x >= 0 && ballRigid.velocity.x <= 30)) || !ballIsJumping()) {
				mode1x2 [1] = false;
			}
			if (player2X - ballX < 7) {
				if (ballRigid.velocity.x > 0) {
					
					Jump ();
				}
			}			
			
		}

		private void PlayAttackingMode1x2 ()
		{
			// Backs off to the right from a fast airborne ball close by, which skips all later
			// steps.
			if (ballIsJumping()) {
				if (ballRigid.velocity.x > 27 && player2X - ballX < 10) {
					Move(Direction.Right);
					return;
				}
			}

			// Once per kick cycle, a ball moving right faster than 20 has a 50% chance of setting
			// hitLowBall, which suppresses two of the jumps below.
			if (!hitLowBall) {
				if (ballRigid.velocity.x > 20) {
					hitLowBall = UnityEngine.Random.Range(0f, 1f) > 0.5f ? true : false;
				}
			}

			if (ballY < 14 && ballY > 7) {
				if (ballRigid.velocity.y < 5) {
					if (ballRigid.velocity.x > -20) {
						if (ballRigid.velocity.x > 0) {
							if (!hitLowBall) {
								Jump ();
							}
						} else {						
							Jump();
						}
					}
				}
			}

			if (ballY < 9 && ballY > 3) {
				if (ballRigid.velocity.y < 20 && ballRigid.velocity.y > 10) {
					if (ballRigid.velocity.x > -20 && player2X - ballX < 6) {
						
						Jump();
					}
				}
			}

			if (player2X - ballX < 1f && !hitLowBall) {
				
				Jump();
			}				

			// Lines up so that player2X − ballX lies between shootAngle − 0.3 and shootAngle; with
			// shootAngle 2 the AI stops 1.7 to 2 units right of the ball.
			if (player2X - ballX > shootAngle) {
				Move(Direction.Left);				
			} else if (player2X - ballX < shootAngle - 0.3) {
				Move(Direction.Right);				
			} else {
				Move(Direction.None);				
			}					
		}

		private bool ballIsJumping ()
		{
			// The ball counts as airborne above y 3.2 or when moving vertically faster than 9 in
			// either direction.
			if (ballY > 3.2f || ballRigid.velocity.y > 9 || ballRigid.velocity.y < -9) {
				return true;
			} else {
				return false;
			}
		}

		private void MakeDecision12x()
		{
			if (lastMode != 1) {
				RefreshModeByIndex (lastMode);
				lastMode = 1;
			}
			TryJumpOverOrGoUnderTheBall ();
		}

		private void TryJumpOverOrGoUnderTheBall ()
		{
			// When a low ball is 5.4 to 8 units ahead, the AI jumps and runs right. When the ball
			// is nearer, up to 2 units behind, it jumps in place. Both set jumpIsNotOverYet, which
			// only FinishTheJump in the 1x2 state clears.
			if (player2X - ballX > -8 && player2X - ballX < -5.4) {			
				if (ballY < 3) {
				if (ballRigid.velocity.y < 9 && ballRigid.velocity.y > -1) {
							if (ballRigid.velocity.x < 26) {
							jumpIsNotOverYet = true;
							Jump ();
							Move (Direction.Right);
							return;
						}
					}
				}
			} else if (player2X - ballX > -5.4 && player2X - ballX < 2 && ballY < 3) {
				if (ballRigid.velocity.y < 10 && ballRigid.velocity.y > -11) {
					Jump ();
					jumpIsNotOverYet = true;
					return;
				}						
			}

			// Stands still near the ball when the ball is no more than 0.35 behind and no jump is
			// pending; otherwise it runs right.
			if (distance (player2X, player2Y, ballX, ballY) < 4 && (ballX > (player2X - 0.35f)) && !jumpIsNotOverYet) {
				Move (Direction.None);
				return;
			}
				
			Move (Direction.Right);
		}

		private void MakeDecision21x()
		{
			// Each state records itself in lastMode and passes the previous one to
			// RefreshModeByIndex.
			if (lastMode != 2) {
				RefreshModeByIndex (lastMode);
				lastMode = 2;
			}
			TryJumpOverOrGoUnderTheBall ();
			// Also jumps when the opponent is less than 5 units ahead.
			if (player1X - player2X < 5) {
				Jump ();
			}			
		}

		private void MakeDecisionx12()
		{
			if (lastMode != 3) {
				RefreshModeByIndex (lastMode);
				lastMode = 3;
			}
			PlayAttackingMode1x2 ();
			// Also jumps when the opponent is less than 2.8 units behind.
			if (player2X - player1X < 2.8) {
				Jump ();
			}
		}

		private void MakeDecisionx21()
		{
			if (lastMode != 4) {
				RefreshModeByIndex (lastMode);
				lastMode = 4;
			}
			PlayAttackingMode1x2 ();
		}

		private void MakeDecision2x1()
		{
			if (lastMode != 5) {
				RefreshModeByIndex (lastMode);
				lastMode = 5;
			}
			TryJumpOverOrGoUnderTheBall ();
		}

		private void RefreshModeByIndex (int index)
		{
			// Only index 0, the 1x2 state, holds mode data, so leaving 1x2 clears mode1x2 and
			// other indices do nothing. lastMode starts at -1.
			if (index == 0) {
				for (int i = 0; i < mode1x2.Length; i++) {
					mode1x2[i] = false;
				}
				hasToGoUnder = false;
			}

		}

		private void UpdateGameVariables()
		{
			player1X = player1.transform.position.x;
			player2X = transform.position.x;
			ballX = ball.transform.position.x;
			player1Y = player1.transform.position.y;
			player2Y = transform.position.y;
			ballY = ball.transform.position.y;
			RefreshAllState();
			// When two x positions are equal, no flag is set and MakeDecision does nothing that
			// frame.
			if (player1X < ballX && ballX < player2X) {
				State1x2 = true;
			}
			if (player1X < player2X && player2X < ballX) {
				State12x = true;
			}
			if (player2X < player1X && player1X < ballX) {
				State21x = true;
			}
			if (ballX < player1X && player1X < player2X) {
				Statex12 = true;
			}
			if (ballX < player2X && player2X < player1X) {
				Statex21 = true;
			}
			if (player2X < ballX && ballX < player1X) {
				State2x1 = true;
			}
		}

		private void RefreshAllState ()
		{
			State1x2 = false;
			State12x = false;
			State21x = false;
			Statex12 = false;
			Statex21 = false;
			State2x1 = false;
		}

		protected override void OnBallCollision(Transform obj)
		{
			base.OnBallCollision (obj);
			// After a kick the AI takes the largest offset, 2.5, when both it and the ball are
			// left of x -60 or hitLowBall was set; otherwise it picks one of the three at random.
			// Clearing modes 0 and 1 makes the 1x2 routine choose again, while a pending jump's
			// mode 2 is kept.
			if (player2X < -60 && ballX < -60) {
				shootAngle = GetLowShootAngle ();
			} else {
				shootAngle = hitLowBall ? GetLowShootAngle () : GenerateAngleForShoot ();
			}

			Refresh1x2Mode ();
			hitLowBall = false;
			if (State1x2) {
				Refresh1x2Mode ();
			}
		}

		private void Refresh1x2Mode ()
		{
			mode1x2 [0] = false;
			mode1x2 [1] = false;
		}

		private float GenerateAngleForShoot()
		{
			// The integer overload of Random.Range excludes the upper bound, so the index is 0, 1
			// or 2.
			int index = UnityEngine.Random.Range(0, shootPossibleAngles.Length);
			return shootPossibleAngles[index];
		}

		private float GetLowShootAngle ()
		{
			return shootPossibleAngles[2];
		}

		private double distance (double x1, double y1, double x2, double y2) {
			return System.Math.Sqrt ((x2 - x1) * (x2 - x1) + (y2 - y1) * (y2 - y1));
		}
	}	
}
