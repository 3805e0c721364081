/*
 * Turns the line between two points into a direction whose angle from horizontal is rounded up to
 * a multiple of 10 degrees. For example, to lying 23° up-right of from gives 30° and (1, 0.5, 0).
 * The horizontal part is forced to 1 except at 90°, so the result is not unit length.
 */
using UnityEngine;

namespace Allemex.Minifootball.Game
{
	public static class AngleMeasurment
	{
		private static Vector3 deltaVector;

		public static Vector3 Direction (Vector3 from, Vector3 to)
		{
			deltaVector = (from - to).normalized;

			float angleFromHorVector = Vector2.Angle (deltaVector, new Vector3 (deltaVector.x, 0));

			angleFromHorVector = Angle (angleFromHorVector);

			angleFromHorVector = angleFromHorVector * Mathf.PI / 180;

			float cos = Mathf.Cos (angleFromHorVector);

			if (cos > 0.15f)
				cos = 1;

			if (from.y <= to.y) {

				if (from.x <= to.x) {
					return new Vector3 (cos, Mathf.Sin (angleFromHorVector), 0);
				} else {
					return new Vector3 (-cos, Mathf.Sin (angleFromHorVector), 0);
				}

			} else {

				if (from.x <= to.x) {
					return new Vector3 (cos, -Mathf.Sin (angleFromHorVector), 0);
				} else {
					return new Vector3 (-cos, -Mathf.Sin (angleFromHorVector), 0);
				}
			}

		}

		private static float Angle (float angle)
		{
			// Rounds up to the next multiple of 10. The angles Vector2.Angle passes in here lie
			// between 0 and 90.
			for (int i = 0; i < 36; i++) {	
				if (angle <= i * 10)
					return i * 10;
			}	
			return 0;
		}

	}
}
