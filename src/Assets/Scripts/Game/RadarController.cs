/*
 * Minimap strip. Each frame it places the player and ball markers along the map's width in
 * proportion to their world x, keeping each marker's own y. Start takes the four children by
 * position (map, player 1, player 2, ball) and destroys the radar if the settings disable it.
 * SetContent builds the player markers from inventories and sets the ball sprite.
 */
using UnityEngine;
using UnityEngine.UI;
using Allemex.Minifootball.Model;

namespace Allemex.Minifootball.Game
{
    public class RadarController : MonoBehaviour
    {
        Transform map;
        Transform player1Radar, player2Radar, ballRadar;

        enum Childs
        {
            Map = 0,
            Player1 = 1,
            Player2 = 2,
            Ball = 3
        }

        public Transform PlayerOnePosition, PlayerTwoPosition, BallPosition;

        /// <summary>
        /// World x that maps to one full map width. With length 200 and a 400-wide map, a player at
        /// x 50 is drawn at marker x 100.
        /// </summary>
        public float length = 200;

        void Start()
        {
            // The child order in the hierarchy must follow Childs.
            map = transform.GetChild((int)Childs.Map).GetComponent<RectTransform>();

            player1Radar = transform.GetChild((int)Childs.Player1);
            player2Radar = transform.GetChild((int)Childs.Player2);
            ballRadar = transform.GetChild((int)Childs.Ball);

            if (AppData.GameData.Settings.RadarIsDisabled)
            {
                Destroy(gameObject);
            }
        }

        void Update()
        {
            player1Radar.transform.localPosition =
                new Vector3((PlayerOnePosition.position.x / length) * ((RectTransform)map).rect.width, player1Radar.transform.localPosition.y, 0);

            player2Radar.transform.localPosition =
                new Vector3((PlayerTwoPosition.position.x / length) * ((RectTransform)map).rect.width, player2Radar.transform.localPosition.y, 0);

            ballRadar.transform.localPosition =
                new Vector3((BallPosition.position.x / length) * ((RectTransform)map).rect.width, ballRadar.transform.localPosition.y, 0);


            // Copying the players' scale mirrors a marker whenever its player faces the other way.
            player1Radar.transform.localScale = PlayerOnePosition.localScale;
            player2Radar.transform.localScale = PlayerTwoPosition.localScale;
        }

        public void SetContent(Inventory inventory1, Inventory inventory2, Sprite sprite)
        {
            Utils.BuildPlayerViewFromModel(player1Radar.GetChild(0), inventory1);
            Utils.BuildPlayerViewFromModel(player2Radar.GetChild(0), inventory2);
            ballRadar.GetComponent<Image>().sprite = sprite;
        }
    }
}
