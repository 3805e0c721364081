using System;
using Allemex.Minifootball;
using Allemex.Minifootball.Game;
using UnityEngine;
using UnityEngine.UI;
using static MiniFootball.Host.MenuUi;

namespace MiniFootball.Host
{
    public static partial class SceneBuilders
    {
        // Game: the match. A side view: the pitch is x -100..100 on the ground (top at y 0); behind each end a goal
        // 4 deep under a crossbar 7 high, filled by the goal-line trigger (tag Line); the out trigger (Out) is the
        // space above and behind it, side walls (Boarder) close the ends. The players carry a solid circle
        // and a trigger circle of the same size (their kicks and bumps); Player2's TouchController is swapped by
        // GameController for the opponent controller of the mode and difficulty. Controls: the touch buttons set
        // Player1's TouchController.TouchLeft/TouchRight/TouchJump (`tap Player1 set_TouchRight true` ... `false`).
        // Sizes as the opponent AI reckons them: a ball of radius 1.2 rests below y 1.27 (a ground ball, lifted
        // by a kick), ball and player touch at 2.5 (its widest shooting offset, just under its kick reach 3 and
        // the 2.53 it steers around), two players at 2.6 (under its 2.8), a player rests below y 2 and its jump
        // (impulse 9.6 on mass 1, apex 4.7) clears a ground ball. Drag 0.4: a kick (33 across) dies out within
        // about 80, so a ball cleared from midfield doesn't roll into a goal by itself.
        public static void Game()
        {
            var game = SceneCamera<GameController>(Scene.Game);
            var goals = game.gameObject.AddComponent<GoalController>();
            var outs = game.gameObject.AddComponent<OutController>();

            GameObject At(string name, float x, float y)
            {
                var go = new GameObject(name);
                go.transform.position = new Vector3(x, y, 0);
                return go;
            }
            void Box(GameObject go, string tag, float w, float h, bool trigger)
            {
                go.tag = tag;
                var box = go.AddComponent<BoxCollider2D>();
                box.size = new Vector2(w, h);
                box.isTrigger = trigger;
            }
            GameObject Effect(string name)
            {
                var go = new GameObject(name);
                go.AddComponent<Animator>();
                return EngineHost.MakePrefab(go);
            }
            GameObject Player(string name, float x)
            {
                var go = PlayerModel(null, name).gameObject;
                go.transform.position = new Vector3(x, 10, 0);
                go.tag = "Player";
                go.AddComponent<Rigidbody2D>();
                go.AddComponent<CircleCollider2D>().radius = 1.3f;
                var reach = go.AddComponent<CircleCollider2D>();
                reach.radius = 1.3f;
                reach.isTrigger = true;
                go.AddComponent<Animator>();
                var touch = go.AddComponent<TouchController>();
                touch.enabled = false;
                touch.boostEffectOnSpeed = Effect("SpeedEffect");
                touch.boostEffectOnJump = Effect("JumpEffect");
                touch.boostEffectOnShoot = Effect("ShootEffect");
                return go;
            }

            // The pitch
            game.Player1 = Player("Player1", -8);
            game.Player2 = Player("Player2", 8);
            var ball = game.Ball = At("Ball", 0, 10);
            ball.tag = "Ball";
            ball.AddComponent<SpriteRenderer>();
            var body = ball.AddComponent<Rigidbody2D>();
            body.mass = 0.3f;
            body.gravityScale = 3;
            body.drag = 0.4f;
            var round = ball.AddComponent<CircleCollider2D>();
            round.radius = 1.2f;
            round.sharedMaterial = new PhysicsMaterial2D { bounciness = 0.6f };
            var ballController = ball.AddComponent<BallController>();
            ballController.LeftEdge = At("BallLeftEdge", -104, 0).transform;
            ballController.RightEdge = At("BallRightEdge", 104, 0).transform;
            ballController.TopEdge = At("BallTopEdge", 0, 60).transform;
            goals.Ball = outs.Ball = ball;
            At("PlayerLeftEdge", -97, 0);
            At("PlayerRightEdge", 97, 0);
            At("PlayerTopEdge", 0, 30);
            Box(At("Ground", 0, -1), "Ground", 260, 2, false);
            foreach (var side in new[] { -1, 1 })
            {
                var end = side < 0 ? "Left" : "Right";
                Box(At("Boarder" + end, side * 106, 40), "Boarder", 2, 80, false);
                Box(At("GoalLine" + end, side * 102, 3.5f), "Line", 4, 7, true);
                var bar = At("Crossbar" + end, side * 102.25f, 7.3f);
                Box(bar, "Bar", 4.5f, 0.6f, false);
                Box(bar, "Bar", 4.9f, 1, true);
                Box(At("Out" + end, side * 106, 33.8f), "Out", 12, 52.4f, true);
            }

            // The stadium art (DrawStadium, DrawBanners, Photographing)
            var stadium = game.StadiumNew = Node(null, "StadiumNew", false);
            game.field = Node(stadium, "Field");
            for (int i = 0; i < 61; i++) Add<SpriteRenderer>(game.field, "Tile" + i);
            game.banners = Node(stadium, "Banners");
            for (int i = 0; i < 22; i++) Add<SpriteRenderer>(game.banners, "Banner" + i);
            game.sky = Add<SpriteRenderer>(stadium, "Sky").gameObject;
            game.Phorograps = new[] { Node(stadium, "Photographer1", false), Node(stadium, "Photographer2", false) };

            // The screen
            var canvas = Node(null, "Canvas");
            game.LoadPanel = Node(canvas, "LoadPanel");
            game.labelHome = Label(canvas, "Home");
            game.labelScore = Label(canvas, "Score");
            game.labelAway = Label(canvas, "Away");
            game.timerDown = Add<TimerDown>(canvas, "TimerDown");
            game.timerDown.timeText = Label(game.timerDown.gameObject, "Time");
            game.timerUp = Add<TimerUp>(canvas, "TimerUp", false);
            game.timerUp.timeText = Label(game.timerUp.gameObject, "Time");
            StaminaBarController StaminaBar(string name)
            {
                var bar = Add<StaminaBarController>(canvas, name);
                bar.bar = Add<Image>(bar.gameObject, "Bar");
                bar.animator = bar.gameObject.AddComponent<Animator>();
                return bar;
            }
            game.StaminaBarLeft = StaminaBar("StaminaBarLeft");
            game.StaminaBarRight = StaminaBar("StaminaBarRight");
            game.Controlls = Node(canvas, "Controlls", false);
            foreach (var control in new[] { "Left", "Right", "Jump" }) Add<Image>(game.Controlls, control);
            game.tablo = Node(canvas, "Tablo", false);
            foreach (var board in new[] { "Kickoff", "Three", "Two", "One", "Goal", "Out", "FullTime" }) Node(game.tablo, board, false);

            var radar = Add<RadarController>(canvas, "Radar");
            Node(radar.gameObject, "Map").GetComponent<RectTransform>().sizeDelta = new Vector2(400, 40);
            PlayerModel(Node(radar.gameObject, "Player1"), "View");
            PlayerModel(Node(radar.gameObject, "Player2"), "View");
            Add<Image>(radar.gameObject, "Ball");
            radar.PlayerOnePosition = game.Player1.transform;
            radar.PlayerTwoPosition = game.Player2.transform;
            radar.BallPosition = ball.transform;

            // Pause: the button, and the panel that slides in from below
            game.pauseButton = Button(canvas, "ButtonPause", game.ButtonPause);
            game.panelPause = Node(canvas, "PanelPause");
            game.panelPause.transform.localPosition = new Vector3(0, -2500, 0);
            Button(game.panelPause, "ButtonResume", game.ButtonResume);
            Button(game.panelPause, "ButtonGiveUp", game.ButtonGiveUp);
            var sound = Node(game.panelPause, "Sound"); // the sound switch: on mutes
            sound.AddComponent<AudioSource>();
            sound.AddComponent<Toggle>().onValueChanged.AddListener(sound.AddComponent<ButtonSoundController>().ButtonSoundSwitch);

            // Boosts: a button per boost (Jump, Shoot, Speed, Stamina) with its timer cover, count and shop button
            var boosts = Add<InGameBoostController>(canvas, "BoostButtons", false);
            game.boostButtons = boosts.gameObject;
            boosts.player = game.Player1.transform;
            boosts.boostEffectOnJump = Effect("JumpBoostEffect");
            boosts.boostEffectOnShoot = Effect("ShootBoostEffect");
            boosts.boostEffectOnSpeed = Effect("SpeedBoostEffect");
            boosts.boostEffectOnStamina = Effect("StaminaBoostEffect");
            var names = Enum.GetNames(typeof(Allemex.Minifootball.Model.Boost.Boosts));
            boosts.boostButtons = new Button[4];
            boosts.boostShop = new Button[4];
            boosts.boostButtonsCover = new Image[4];
            boosts.boostCounts = new Text[4];
            for (int i = 0; i < 4; i++)
            {
                int index = i;
                var button = (boosts.boostButtons[i] = Button(game.boostButtons, names[i], () => boosts.UseBoost(index))).gameObject;
                (boosts.boostButtonsCover[i] = Add<Image>(button, "Cover")).fillAmount = 0;
                boosts.boostCounts[i] = Label(button, "Count");
                boosts.boostShop[i] = Button(button, "Shop", () => boosts.ShopBoost(index));
            }

            // The boost shop, sliding in from below: one boost, how many to buy, the total and the coins
            var shop = Add<InGameBoostShop>(canvas, "BoostShop", false);
            game.boostShop = shop.gameObject;
            game.boostShop.transform.localPosition = new Vector3(0, -2500, 0);
            shop.itemName = Label(game.boostShop, "Name");
            shop.itemCount = Label(game.boostShop, "Count");
            shop.itemPrice = Label(game.boostShop, "Price");
            shop.itemBadge = Add<Image>(game.boostShop, "Badge");
            shop.totalCount = Label(game.boostShop, "TotalCount");
            shop.totalPrice = Label(game.boostShop, "TotalPrice");
            shop.playerMoney = Label(game.boostShop, "Coins");
            Button(game.boostShop, "ButtonMore", () => shop.ButtonSwipe(true));
            Button(game.boostShop, "ButtonLess", () => shop.ButtonSwipe(false));
            shop.buttonBuy = Button(game.boostShop, "ButtonBuy", shop.ButtonBuy);
            Button(game.boostShop, "ButtonCancel", shop.ButtonCancel);
        }
    }
}
