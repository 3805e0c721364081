using Allemex.Minifootball;
using Allemex.Minifootball.Career;
using Allemex.Minifootball.Menu;
using Allemex.Minifootball.Menu.Panel;
using Allemex.Minifootball.Menu.Part;
using Allemex.Minifootball.Menu.Tile;
using UnityEngine;
using UnityEngine.UI;
using static MiniFootball.Host.MenuUi;

namespace MiniFootball.Host
{
    // The menu's panels, one builder each: the panel class and the objects its own code reads when it opens.
    static partial class MenuPanels
    {
        public static void Build(MenuController menu, GameObject canvas)
        {
            var leagueInfo = LeagueInfo(canvas);
            menu.panels = new PartialScene[]
            {
                MainPanel(menu, canvas),
                Kickoff<PanelKickoffController>(canvas, "PanelKickoff"),
                Tournaments(canvas),
                MatchOfTheWeek(canvas),
                Kickoff<PanelOnlineController>(canvas, "PanelOnline"),
                Stadium(canvas),
                Profile(menu, canvas),
                Statistics(canvas),
                Inventory(canvas),
                Achievements(canvas),
                Shop(canvas),
                Challenge(canvas),
                Prematch(canvas),
                CareerDialog(canvas), // the slot MenuController opens after a career load while the run's news is unread
                CareerTree(canvas, leagueInfo.transform.Find("League").GetComponent<PartLeagueMini>()),
                GetMore(canvas, "PanelGetMore"),
                LevelUp(canvas),
                PlayerInfo(canvas),
                leagueInfo,
                Language(canvas),
            };
        }

        // A closed panel with its Back button.
        static T Panel<T>(GameObject canvas, string name, View view) where T : PartialScene
        {
            var panel = Add<T>(canvas, name, false);
            panel.view = view;
            Button(panel.gameObject, "Back", panel.ButtonBack);
            return panel;
        }

        static T AsPanel<T>(T list, View view) where T : PartialScene
        {
            list.view = view;
            Button(list.gameObject, "Back", list.ButtonBack);
            return list;
        }

        // Quick play (and the online prototype): the two teams, arrows/WASD move them; the mode box goes on opening.
        static T Kickoff<T>(GameObject canvas, string name) where T : PanelKickoffController
        {
            var panel = Panel<T>(canvas, name, View.Kickoff);
            panel.HomeSelection = Team<SelectionController>(panel.gameObject, "Home");
            panel.AwaySelection = Team<SelectionController>(panel.gameObject, "Away");
            panel.modeSelectorBox = Node(panel.gameObject, "Mode");
            panel.labelMode = Label(panel.modeSelectorBox, "Text", "VsAi");
            Button(panel.modeSelectorBox, "Switch", () => panel.ButtonSwitchMode(true));
            Button(panel.gameObject, "ButtonStart", panel.ButtonStart, "Play");
            return panel;
        }

        // The four tournaments; a tile opens the Tournament scene.
        static PartialScene Tournaments(GameObject canvas)
        {
            var panel = Panel<PartialScene>(canvas, "PanelTournaments", View.TournamentSelection);
            foreach (var cup in new[] { TileCategory.WorldCup, TileCategory.Euro, TileCategory.CopaAmerica, TileCategory.ChampionsLeague })
                TournamentTile(Tile<TileTournament>(panel.gameObject, cup, false));
            return panel;
        }

        // The week's matches: a row per match, home and away cells to pick a side, then start.
        static PanelMOTWController MatchOfTheWeek(GameObject canvas)
        {
            var panel = Panel<PanelMOTWController>(canvas, "PanelMOTW", View.MatchOfTheWeek);
            panel.Rows = new GameObject[3];
            for (int i = 0; i < 3; i++)
            {
                int row = i;
                panel.Rows[i] = Node(panel.gameObject, "Row" + (i + 1), false);
                foreach (var side in new[] { "Home", "Away" })
                {
                    int col = side == "Home" ? 0 : 1;
                    var cell = Button(panel.Rows[i], side, () => { panel.SelectRow(row); panel.SelectCol(col); }).gameObject;
                    Add<Image>(cell, "Flag");
                    Label(cell, "Name");
                }
            }
            panel.buttonStartGame = Button(panel.gameObject, "ButtonStart", panel.ButtonStart, "Play");
            panel.buttonStartGame.interactable = false;
            return panel;
        }

        // The stadium (a field and a sky each: 3 x 4) and the ball, in tabs; a tap on an item keeps it in the settings
        // (`tap Canvas/PanelStadium/<Stadium|Ball> OnItemClick <index>` is what a tap on the index-th item does).
        static PartialScene Stadium(GameObject canvas)
        {
            var panel = Panel<PartialScene>(canvas, "PanelStadium", View.StadiumSelection);
            var stadiums = ListView<StadiumListController>(panel.gameObject, "Stadium", Marked(), "Textures/Stadiums/Stadium_", true);
            stadiums.view = View.StadiumSelection;
            stadiums.itemCount = AppData.STADIUMS_QUANTITY * AppData.SKY_QUANTITY;
            var balls = ListView<BallListController>(panel.gameObject, "Ball", Marked(), "Textures/Balls/", true);
            balls.view = View.BallSelection;
            balls.inerName = "Matchball_";
            AddTabs(panel, ("CustomizeStadium", stadiums), ("Ball", balls));
            return panel;
        }

        // A list item whose mark (the chosen or unlocked one) shows a tick.
        static ItemIndexer Marked()
        {
            var item = Item<ItemIndexer>();
            Label(item.imageBottom.gameObject, "Tick").text = "\u2713";
            return EngineHost.MakePrefab(item.gameObject).GetComponent<ItemIndexer>();
        }

        // The profile: the profile settings tile (name, skill points and stats) and the ways to statistics,
        // inventory and achievements.
        static PanelProfileController Profile(MainScene scene, GameObject canvas)
        {
            var panel = Panel<PanelProfileController>(canvas, "PanelProfile", View.Profile);
            var tile = (TileController)Add(Node(panel.gameObject, "Settings"), "Allemex.Minifootball.Menu.Tile.TileProfileSettings");
            tile.Body = Node(tile.gameObject, "Body");
            tile.Loading = Add<Image>(tile.gameObject, "Loading", false).gameObject;
            Set(tile, "playerName", Add<InputField>(tile.Body, "Name"));
            var tooShort = Label(tile.Body, "TooShort", "NameTooShort");
            tooShort.gameObject.SetActive(false);
            Set(tile, "labelTooShort", tooShort);
            Set(tile, "points", Label(tile.Body, "Points"));
            Set(tile, "playerStatsView", Stats(tile.Body, "Stats"));
            SkillButtons(tile, tile.Body);
            Button(panel.gameObject, "Statistics", Call(scene, "ButtonPersonalStatistics"), "Statistics");
            Button(panel.gameObject, "Inventory", Call(scene, "ButtonPersonalItems"), "Inventory");
            Button(panel.gameObject, "Achievements", Call(scene, "ButtonAchievments"), "Achievements");
            return panel;
        }

        // Minus and plus per stat (speed, stamina, jump, shoot): ButoonMinus/ButoonPlus with the stat's number.
        static void SkillButtons(Component target, GameObject parent)
        {
            var skills = Node(parent, "Skills");
            string[] stats = { "Speed", "Stamina", "Jump", "Shoot" };
            for (int i = 0; i < 4; i++)
            {
                int stat = i;
                var row = Node(skills, stats[i]);
                Button(row, "Minus", () => target.SendMessage("ButoonMinus", stat));
                Button(row, "Plus", () => target.SendMessage("ButoonPlus", stat));
            }
        }

        static PanelPersonalStatistics Statistics(GameObject canvas)
        {
            var panel = Panel<PanelPersonalStatistics>(canvas, "PanelStatistics", View.PersonalStatistics);
            panel.labelHeader = Label(panel.gameObject, "Header", "Statistics");
            foreach (var (field, key) in new[] { ("Games", "Games"), ("Wins", "Wins"), ("Draws", "Draws"), ("Loose", "Loses"),
                ("First", "Champion"), ("Runnerup", "Runnerup"), ("GoalsF", "GoalsFor"), ("GoalsA", "GoalsAgainst"),
                ("MostGoals", "MostGoals"), ("AutoGoals", "AutoGoals") })
            {
                var row = Node(panel.gameObject, field);
                Set(panel, "label" + field, Label(row, "Name", key));
                Set(panel, "label" + field + "Value", Label(row, "Value"));
            }
            // the titles: the cups won (local) and the career's honours (champion and runner-up per league, two cells)
            var cups = ListView<TrophiesListController>(panel.gameObject, "Trophies", Item<ItemIndexer>(), "Textures/Trophies/");
            cups.view = View.LocalTrophies;
            var honour = Item<ItemIndexerDoubleName>();
            honour.labelDetail = Label(honour.gameObject, "Detail");
            EngineHost.MakePrefab(honour.gameObject);
            var honours = ListView<TrophiesListController>(panel.gameObject, "Honours", honour, "Textures/Trophies/");
            honours.view = View.CareerTrophies;
            honours.isLeagueTrophies = true;
            AddTabs(panel, ("Title", cups), ("Career", honours));
            return panel;
        }

        // The player's own items: the shop's panel without the Buy button, its lists showing what is owned (the
        // InventoryPlayers..InventoryPacks views); a tap equips, leaving saves. PanelPersonalItemsController can't
        // be it: it never fills its lists nor equips.
        static PanelShopItemController Inventory(GameObject canvas)
        {
            var panel = Panel<PanelShopItemController>(canvas, "PanelInventory", View.InventoryPlayers);
            panel.player = PlayerModel(Node(panel.gameObject, "PlayerView"), "Player");
            panel.playerStatsView = Stats(Node(panel.gameObject, "StatsView"), "Stats");
            AddTabs(panel, ItemTabs(panel.gameObject, true));
            return panel;
        }

        // Players, boots, kits, boosts and packs (PanelShopItemController's tabs 0-4): the shop's lists, or the
        // inventory's.
        static (string, PartialScene)[] ItemTabs(GameObject panel, bool personal)
        {
            var rich = Item<ItemIndexerRich>();
            var tabs = new (string, PartialScene)[]
            {
                ("Players", ListView<PlayerListController>(panel, "Players", rich, "Textures/Heads/Head_", personal)),
                ("Boots", ListView<BootListController>(panel, "Boots", rich, "Textures/Player/Boot/Boot", personal)),
                ("ShopKits", ListView<KitsListController>(panel, "Kits", rich, "Textures/Player/Kit/Kit_", personal)),
                ("ShopBoosts", ListView<BoostListController>(panel, "Boosts", Item<ItemIndexerBoost>(), "Textures/Boosts/boost_", personal)),
                ("ShopBuyPacks", ListView<PackListController>(panel, "Packs", Item<ItemIndexerPack>(), "", personal)),
            };
            for (int i = 0; i < tabs.Length; i++) // the views ShopPlayers..ShopPacks, InventoryPlayers..InventoryPacks
                tabs[i].Item2.view = (personal ? View.InventoryPlayers : View.ShopPlayers) + i;
            return tabs;
        }

        static AchievementsListController Achievements(GameObject canvas)
            => AsPanel(ListView<AchievementsListController>(canvas, "PanelAchievements", Marked(), "Textures/Achievements/"), View.Achievements);

        // The shop: a tab per kind of item, the player as the items would dress them, with the stats, the Buy
        // button and Share. No get-more tab: the code's tab 5 is a leftover (its item taps would throw in
        // OnClickCallBack); more coins are the GetMore button's panel, as the no-money dialog opens it.
        static PanelShopItemController Shop(GameObject canvas)
        {
            var panel = Panel<PanelShopItemController>(canvas, "PanelShop", View.ShopPlayers);
            panel.player = PlayerModel(Node(panel.gameObject, "PlayerView"), "Player");
            panel.playerStatsView = Stats(Node(panel.gameObject, "StatsView"), "Stats");
            panel.buttonBuy = Button(panel.gameObject, "Buy", panel.ButtonBuy);
            // Share: what the screenshot camera sees, as a PNG under the data folder
            Button(panel.gameObject, "Share", panel.ButtonShare, "Share");
            Node(panel.gameObject, "ScreenshotCamera").AddComponent<UnityEngine.Camera>().targetTexture = new RenderTexture(512, 512, 24);
            AddTabs(panel, ItemTabs(panel.gameObject, false));
            return panel;
        }

        // Challenges: the tab of the challenges received and sent (a row each), and the tab to find a player.
        static PanelChallangeController Challenge(GameObject canvas)
        {
            var panel = Panel<PanelChallangeController>(canvas, "PanelChallenge", View.ChallengesHome);
            var friends = (PartialScene)Add(Node(panel.gameObject, "Friends", false), "Allemex.Minifootball.Menu.PanelChallangeFriend");
            friends.view = View.ChallengesHome;
            var part = Add<PartChallange>(friends.gameObject, "Challenges");
            part.content = Node(part.gameObject, "Content").transform;
            part.scrollRect = part.gameObject.AddComponent<ScrollRect>();
            part.scrollBar = Add<Scrollbar>(part.gameObject, "Scrollbar").gameObject;
            part.announcement = Node(part.gameObject, "Empty", false);
            part.simpleRow = ChallengeRow();
            Set(friends, "partChallangeSent", part);
            AddTabs(panel, ("Challenge", friends), ("Players", FindFriend(panel)));
            return panel;
        }

        // A challenge row as PartChallangeRow fills it: the match (the marks of the side played, the home name, the
        // leg's score, the aggregate, the away name), then the coins at stake with Play on a challenge to answer.
        static GameObject ChallengeRow()
        {
            var row = Add<PartChallangeRow>(null, "Row");
            var match = Node(row.gameObject, "Match");
            var side = Node(match, "Side");
            Add<Image>(side, "Home");
            Add<Image>(side, "Away");
            Label(match, "HomeName");
            Label(Node(match, "Leg"), "Score");
            Label(match, "Aggregate");
            Label(match, "AwayName");
            var coins = Add<Image>(row.gameObject, "Coins").gameObject;
            Label(coins, "Text");
            Button(coins, "Play", Call(row, "PlayGame"), "Play").gameObject.SetActive(false);
            return EngineHost.MakePrefab(row.gameObject);
        }

        // Finding a player by name, or by league (its letter and number, or the Master League button); the results
        // tile lists the players found, a row opens the player.
        static PanelFindFriend FindFriend(PanelChallangeController challenge)
        {
            var panel = Add<PanelFindFriend>(challenge.gameObject, "Find", false);
            panel.view = View.ChallengesSearch;
            panel.panelChallangeController = challenge;
            panel.InputFieldName = Add<InputField>(panel.gameObject, "Name");
            panel.InputFieldLeagueRank = Add<InputField>(panel.gameObject, "LeagueRank");
            panel.InputFieldLeagueNumb = Add<InputField>(panel.gameObject, "LeagueNumber");
            Button(panel.gameObject, "Search", panel.OnClickSearch);
            Button(panel.gameObject, "MasterLeague", panel.ButtonSearchMasterLeague, "MasterLeague");
            var results = panel.searchResultController = Add<TileSearchResultController>(panel.gameObject, "Results");
            results.panelFindFriend = panel;
            results.Body = Node(results.gameObject, "Body");
            results.Loading = Add<Image>(results.gameObject, "Loading", false).gameObject;
            results.content = Node(results.Body, "Content").transform;
            var row = Add<PartFindPlayerMiniRow>(null, "Row");
            row.gameObject.AddComponent<Image>();
            row.gameObject.AddComponent<Button>().onClick.AddListener(Call(row, "OnClick"));
            Add<Image>(row.gameObject, "Badge");
            Label(Node(row.gameObject, "Name"), "Text");
            results.simpleRow = EngineHost.MakePrefab(row.gameObject);
            return panel;
        }

        // Before a career match: both players, with their level badges, and the start.
        static PanelNextMatchController Prematch(GameObject canvas)
        {
            var panel = Panel<PanelNextMatchController>(canvas, "PanelPrematch", View.Prematch);
            panel.HomeSelection = Team<TeamViewController>(panel.gameObject, "Home", true);
            panel.AwaySelection = Team<TeamViewController>(panel.gameObject, "Away", true);
            Button(panel.gameObject, "ButtonStart", panel.StartGame, "Play");
            return panel;
        }

        // The newcomer's way to a league: score toward the qualification score, and a match to play.
        static PanelQualification Qualification(GameObject canvas, UnityEngine.Events.UnityAction play)
        {
            var panel = Panel<PanelQualification>(canvas, "PanelQualification", View.CareerQualification);
            panel.labelWelcome = Label(panel.gameObject, "Welcome");
            panel.progressBar = Add<Image>(panel.gameObject, "Bar");
            panel.progressValue = Label(panel.gameObject, "Progress");
            panel.scoreValue = Label(panel.gameObject, "Score");
            Button(panel.gameObject, "Play", play, "Play");
            return panel;
        }

        // The tree of leagues: the middle one with its parent, neighbours and children; each a button and a name.
        static PanelCareerTree CareerTree(GameObject canvas, PartLeagueMini league)
        {
            var panel = Panel<PanelCareerTree>(canvas, "PanelCareerTree", View.LeagueTree);
            GameObject Node(string name, int button)
            {
                var node = MenuUi.Node(panel.gameObject, name);
                Button(node, "Button", () => panel.onButtonClick(button));
                Label(MenuUi.Node(node, "Label"), "Text");
                return node;
            }
            panel.top = Node("Top", 0);
            Add<Image>(panel.top, "Master", false);
            panel.left = Node("Left", 1);
            panel.mid = Node("Mid", 2);
            panel.right = Node("Right", 3);
            panel.bottomLeft = Node("BottomLeft", 4);
            panel.bottomRight = Node("BottomRight", 5);
            panel.partLeagueMini = league;
            return panel;
        }

        // More coins: a video, the offer wall, rating, sharing (as the catalogue lists them; a tap on one gets it),
        // and the button restoring purchases (the code hides it when the list opens).
        static MoreListController GetMore(GameObject parent, string name)
        {
            var list = ListView<MoreListController>(parent, name, Item<ItemIndexerCoin>(), "Textures/Coins/Coin_");
            list.buttonEquip = Button(list.gameObject, "Get", list.ButtonBuy);
            list.buttonRestore = Button(list.gameObject, "Restore", list.RestorePurchases, "Restore Purchases");
            return AsPanel(list, View.GetMore);
        }

        // A new level: the skill points to spend on the stats, then continue (saves).
        static PanelLevelUpController LevelUp(GameObject canvas)
        {
            var panel = Panel<PanelLevelUpController>(canvas, "PanelLevelUp", View.LevelUp);
            panel.labelLevel = Label(panel.gameObject, "Level");
            panel.points = Label(panel.gameObject, "Points");
            panel.statsView = StatSliders(panel.gameObject, "Stats").gameObject;
            SkillButtons(panel, panel.gameObject);
            panel.buttonContinue = Button(panel.gameObject, "Continue", panel.ButtonSave, "Next").gameObject;
            return panel;
        }

        // Another player: model, stats, record, and the challenge button.
        static PanelInfoController PlayerInfo(GameObject canvas)
        {
            var panel = Panel<PanelInfoController>(canvas, "PanelPlayerInfo", View.PlayerInfo);
            panel.labelName = Label(panel.gameObject, "Name");
            panel.playerModel = PlayerModel(panel.gameObject, "Player");
            panel.playerStatsView = Stats(panel.gameObject, "Stats");
            foreach (var field in new[] { "Game", "Win", "Draw", "Lose", "GoalF", "GoalA" })
                Set(panel, "label" + field, Label(panel.gameObject, field));
            panel.labelButton = Label(Button(panel.gameObject, "Challenge", panel.OnButtonChallangeClick).gameObject, "Text");
            return panel;
        }

        // A league's table (filled by the career tree): its name and a row per player.
        static PartialScene LeagueInfo(GameObject canvas)
        {
            var panel = Panel<PartialScene>(canvas, "PanelLeagueInfo", View.LeagueInfo);
            LeagueTable(panel.gameObject, "League", false);
            return panel;
        }

        // The languages, each with its tick; confirming reloads the scene in the chosen one.
        static PanelLanguegeSelector Language(GameObject canvas)
        {
            var panel = Panel<PanelLanguegeSelector>(canvas, "PanelLanguage", View.MainTabSettings);
            var languages = System.Enum.GetNames(typeof(Language));
            panel.selectionTicks = new Image[languages.Length];
            for (int i = 0; i < languages.Length; i++)
            {
                int index = i;
                panel.selectionTicks[i] = Add<Image>(Button(panel.gameObject, languages[i], () => panel.ButtonSelect(index), languages[i]).gameObject, "Tick");
            }
            Button(panel.gameObject, "Confirm", panel.ButtonConfirm, "Ok");
            return panel;
        }
    }
}
