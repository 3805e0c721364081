using System.Collections.Generic;
using Allemex.Minifootball;
using Allemex.Minifootball.Career;
using Allemex.Minifootball.Menu;
using Allemex.Minifootball.Menu.Panel;
using Allemex.Minifootball.Menu.Tile;
using UnityEngine;
using UnityEngine.UI;
using static MiniFootball.Host.MenuUi;

namespace MiniFootball.Host
{
    public static partial class SceneBuilders
    {
        // Menu: MenuController with its panels in MainMenuPanels order (all closed; it opens the main one) and the
        // CareerStatusLoader (it refreshes the career while the panels come and go), the profile bar, and the coins
        // with the GetMore button. The main panel holds the tabs and, per tab, a page of tiles.
        public static void Menu()
        {
            var menu = SceneCamera<MenuController>(Scene.Menu);
            menu.gameObject.AddComponent<CareerStatusLoader>();
            var canvas = Node(null, "Canvas");
            MenuPanels.Build(menu, canvas);
            MenuPanels.Bars(menu, canvas);
        }
    }

    static partial class MenuPanels
    {
        // The profile bar (name, level, XP; a tap opens the profile) and the coins with the GetMore button.
        public static void Bars(MainScene scene, GameObject canvas)
        {
            var bar = Add<ProfileBarController>(canvas, "ProfileBar");
            bar.gameObject.AddComponent<Button>().onClick.AddListener(bar.OnClick);
            bar.labelName = Label(bar.gameObject, "Name");
            bar.labelLevel = Label(bar.gameObject, "Level");
            bar.labelXP = Label(bar.gameObject, "XP");
            bar.barXP = Add<Image>(bar.gameObject, "Bar");
            bar.player = Node(bar.gameObject, "Player").transform;
            Add<SpriteRenderer>(bar.player.gameObject, "Kit");
            Add<SpriteRenderer>(bar.player.gameObject, "Head");

            var getMore = Button(canvas, "GetMore", Call(scene, "ButtonGetMore"));
            Add<Image>(getMore.gameObject, "Plus");
            getMore.gameObject.AddComponent<MoneyController>().labelValue = Label(getMore.gameObject, "Value");
        }

        // PanelMainMenu: the tab buttons (Settings shows an icon, the others their name), the pages they switch
        // (Tabs order; the code slides an animator on the Home, Play and Store pages' kit and tournament tiles) and
        // the tiles, which report their clicks to MenuController.ActionOnTileClick.
        public static PanelMainMenu MainPanel(MenuController menu, GameObject canvas)
        {
            var main = Add<PanelMainMenu>(canvas, "PanelMain", false);
            main.view = View.Main;
            var tabs = Node(main.gameObject, "Tabs");
            var pages = Node(main.gameObject, "Pages");
            main.SwipeObject = pages;
            var names = System.Enum.GetNames(typeof(Tabs));
            main.Tabs = new Button[names.Length];
            main.Panels = new GameObject[names.Length];
            for (int i = 0; i < names.Length; i++)
            {
                int index = i;
                main.Tabs[i] = Button(tabs, names[i], () => main.ButtonTab(index), i == 0 ? null : names[i]);
                if (i == 0) Add<Image>(main.Tabs[i].gameObject, "Icon");
                main.Panels[i] = Node(pages, names[i]);
            }
            var tiles = new List<TileController>();
            T Tile<T>(Tabs page, TileCategory category, bool title = true) where T : TileController
            {
                var tile = MenuUi.Tile<T>(main.Panels[(int)page], category, title);
                tiles.Add(tile);
                return tile;
            }

            SettingsPage(menu, main.Panels[(int)Tabs.Settings]);
            Tile<TileController>(Tabs.Settings, TileCategory.CustomizeStadium);
            Tile<TileController>(Tabs.Settings, TileCategory.Help);
            Tile<TileController>(Tabs.Settings, TileCategory.About);
            Tile<TileController>(Tabs.Settings, TileCategory.MoreApps);

            Tile<TileAchievements>(Tabs.Home, TileCategory.Achievements).achievmentsStats = Label(tiles[tiles.Count - 1].Body, "Unlocked");
            Slide(Tile<TileController>(Tabs.Home, TileCategory.ShopKits), 1);

            Tile<TileController>(Tabs.Play, TileCategory.QuickPlay);
            MotwTile(Tile<TileMOTWeek>(Tabs.Play, TileCategory.MatchesOfTheWeek));
            TournamentTile(Tile<TileTournament>(Tabs.Play, TileCategory.TournamentActive, false));
            Slide(Tile<TileController>(Tabs.Play, TileCategory.AllTournaments), 2);

            NextMatchesTile(Tile<TileCareerNextMatches>(Tabs.Career, TileCategory.CareerNextMatch));
            LeagueTableTile(Tile<TileCareerLeagueTable>(Tabs.Career, TileCategory.CareerLeagueTable));
            Tile<TileController>(Tabs.Career, TileCategory.League);

            var challenge = Tile<TileChallenge>(Tabs.Online, TileCategory.Challenge);
            challenge.playerModel = PlayerModel(challenge.Body, "Player").gameObject;
            Fail(challenge);
            Tile<TileController>(Tabs.Online, TileCategory.CreateRoom);
            Tile<TileController>(Tabs.Online, TileCategory.FindRoom);
            Button(main.Panels[(int)Tabs.Online], "Multiplayer", () => menu.ButtonActivatePanel((int)MenuController.MainMenuPanels.Online), "Online");

            Tile<TileController>(Tabs.Store, TileCategory.ShopBuyPacks);
            Tile<TileController>(Tabs.Store, TileCategory.ShopBoosts);
            Slide(Tile<TileController>(Tabs.Store, TileCategory.ShopKits), 1);
            Tile<TileController>(Tabs.Store, TileCategory.ShopAddMoreCoins);
            main.Tiles = tiles.ToArray();
            return main;
        }

        // The animated art a page slides in: child `index` of the tile's body.
        static void Slide(TileController tile, int index)
        {
            while (tile.Body.transform.childCount < index) Add<Image>(tile.Body, "Art");
            Add<Animator>(tile.Body, "Slide");
        }

        // SettingsController: sound, match time, difficulty and radar with their arrows; the language opens its panel,
        // or its arrows step through the languages (the scene reloads in the new one).
        static void SettingsPage(MenuController menu, GameObject page)
        {
            var settings = page.AddComponent<SettingsController>();
            Text Row(string name, System.Action<bool> change)
            {
                var row = Node(page, name);
                Button(row, "Previous", () => change(false));
                Button(row, "Next", () => change(true));
                return Label(row, "Value");
            }
            settings.soundText = Row("Sound", settings.OnClickChangeSound);
            settings.matchTimeText = Row("MatchTime", settings.OnClickChangeMatchTime);
            settings.difficultyText = Row("Difficulty", settings.OnClickChangeDifficulty);
            settings.radarText = Row("Radar", settings.OnClickChangeRadar);
            var language = Button(page, "Language", menu.OpenLanguageSelector).gameObject;
            settings.languageText = Label(language, "Text");
            Button(language, "Previous", () => settings.OnClickChangeLanguage(false));
            Button(language, "Next", () => settings.OnClickChangeLanguage(true));
        }

        // TileMOTWeek: two rows of kits (home and away) with the team names.
        static void MotwTile(TileMOTWeek tile)
        {
            (tile.Row1, tile.Row1HomeTeam, tile.labelRow1Player1, tile.Row1AwayTeam, tile.labelRow1Player2) = MatchRow(tile.Body, "Row1");
            (tile.Row2, tile.Row2HomeTeam, tile.labelRow2Player1, tile.Row2AwayTeam, tile.labelRow2Player2) = MatchRow(tile.Body, "Row2");
        }

        // TileCareerNextMatches: the next two league matches, the friendly picture, or the qualification bar.
        static void NextMatchesTile(TileCareerNextMatches tile)
        {
            tile.table = Node(tile.Body, "Table");
            (tile.Row1, tile.Row1HomeTeam, tile.labelRow1Player1, tile.Row1AwayTeam, tile.labelRow1Player2) = MatchRow(tile.table, "Row1");
            (tile.Row2, tile.Row2HomeTeam, tile.labelRow2Player1, tile.Row2AwayTeam, tile.labelRow2Player2) = MatchRow(tile.table, "Row2");
            tile.imageFriendly = Add<Image>(tile.Body, "Friendly", false).gameObject;
            tile.qualify = Node(tile.Body, "Qualify", false);
            tile.barFiller = Add<Image>(tile.qualify, "Bar");
            tile.barValue = Label(tile.qualify, "Percent");
            tile.labelPoints = Label(tile.qualify, "Points");
            Fail(tile);
        }

        // TileCareerLeagueTable: the league's top five, or the call to qualify.
        static void LeagueTableTile(TileCareerLeagueTable tile)
        {
            tile.table = Node(tile.Body, "Table");
            tile.leagueName = Label(tile.table, "League");
            for (int i = 0; i < 5; i++)
            {
                var row = Node(tile.table, "Row" + (i + 1));
                tile.teams[i] = Label(row, "Name");
                tile.scores[i] = Label(row, "Score");
            }
            tile.qualify = Node(tile.Body, "Qualify", false);
            Label(tile.qualify, "Text", "Qualification");
            Fail(tile);
        }

        // A career tile's failure view: the tile's name as child 0.
        static void Fail(TileCareer tile)
        {
            tile.Fail = Node(tile.gameObject, "Fail", false);
            Label(tile.Fail, "Text");
        }

        // TileTournament: its title, the last match (badges and score) in the body, or the default picture.
        static void TournamentTile(TileTournament tile)
        {
            tile.labelTitle = Label(tile.gameObject, "Title");
            tile.labelMatchValue = Label(tile.Body, "Match");
            tile.badgeHome = Add<Image>(tile.Body, "Home");
            tile.badgeAway = Add<Image>(tile.Body, "Away");
            tile.Default = Node(tile.gameObject, "Default", false);
            Add<Image>(tile.Default, "Picture");
        }

        // A match in a tile's row: the home team's kit and name, then the away team's.
        static (GameObject, GameObject, Text, GameObject, Text) MatchRow(GameObject parent, string name)
        {
            var row = Node(parent, name);
            return (row, KitView(row, "Home"), Label(row, "HomeName"), KitView(row, "Away"), Label(row, "AwayName"));
        }

        // A team shown by its kit and head (Utils.BuildProfilePlayerViewFromModelOnlyKitsUI reads children 1 and 2).
        static GameObject KitView(GameObject parent, string name)
        {
            var view = Node(parent, name);
            Add<Image>(view, "Frame");
            Add<Image>(view, "Kit");
            Add<Image>(view, "Head");
            return view;
        }
    }
}
