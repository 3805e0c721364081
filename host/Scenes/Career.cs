using Allemex.Minifootball;
using Allemex.Minifootball.Career;
using Allemex.Minifootball.Menu.Panel;
using Allemex.Minifootball.Menu.Part;
using UnityEngine;
using UnityEngine.UI;
using static MiniFootball.Host.MenuUi;

namespace MiniFootball.Host
{
    public static partial class SceneBuilders
    {
        // Career: CareerController with its panels in CareerPanels order (all closed: it loads the career if needed,
        // then opens the home of a professional, the qualification of a newcomer, or the relegation while the
        // season is locked), the profile bar and the coins. Back from the first panels returns to the menu.
        public static void Career()
        {
            var career = SceneCamera<CareerController>(Scene.Career);
            career.previousScene = Scene.Menu;
            var canvas = Node(null, "Canvas");
            MenuPanels.Build(career, canvas);
            MenuPanels.Bars(career, canvas);
        }
    }

    static partial class MenuPanels
    {
        public static void Build(CareerController career, GameObject canvas)
        {
            var leagueInfo = LeagueInfo(canvas);
            career.panels = new PartialScene[]
            {
                CareerHome(career, canvas),
                Prematch(canvas),
                Result(canvas),
                PlayerInfo(canvas),
                Qualification(canvas, career.ButtonPlayRandomMatch),
                Relegation(career, canvas),
                Profile(career, canvas),
                Statistics(canvas),
                Inventory(canvas),
                Achievements(canvas),
                GetMore(canvas, "PanelGetMore"),
                Challenge(canvas),
                CareerTree(canvas, leagueInfo.transform.Find("League").GetComponent<PartLeagueMini>()),
                LevelUp(canvas),
                CareerDialog(canvas),
                leagueInfo,
            };
        }

        // The career's home, in tabs: Home (the time left in the run, the league's table, the fixtures strip with the
        // next match, and play), League (the full table) and Games (the home and the away fixtures).
        static PanelCareerHome CareerHome(CareerController career, GameObject canvas)
        {
            var panel = Panel<PanelCareerHome>(canvas, "PanelCareerHome", View.CareerHome);
            PartialScene Tab(string name, View view)
            {
                var tab = Add<PartialScene>(panel.gameObject, name, false);
                tab.view = view;
                return tab;
            }
            var home = Tab("Home", View.CareerHome);
            var timer = Add<Text>(home.gameObject, "TimeLeft").gameObject.AddComponent<TimeViewer>();
            timer.startColor = Color.white;
            timer.endColor = Color.red;
            panel.partLeagueMini = LeagueTable(home.gameObject, "League", false);
            panel.partFixturesMini = Fixtures(home.gameObject, "Fixtures");
            Button(home.gameObject, "Play", career.ButtonPlay, "Play");
            Button(home.gameObject, "Tree", career.ButtonTileLeagueTree, "League");
            Button(home.gameObject, "Challenge", career.ButtonTileChallange, "Challenge");
            var league = Tab("League", View.CareerLeague);
            panel.partLeagueFull = LeagueTable(league.gameObject, "Table", true);
            var games = Tab("Games", View.CareerFixtures);
            panel.partFixturesMiniHome = Fixtures(games.gameObject, "Home");
            panel.partFixturesMiniAway = Fixtures(games.gameObject, "Away");
            AddTabs(panel, ("Home", home), ("League", league), ("Games", games));
            return panel;
        }

        // A league table: its name and a row per player (place, name, points; the full row has the name in a box,
        // then games, wins, draws, losses, goals for, against, difference and points). Tapping a row shows the player.
        static PartLeagueMini LeagueTable(GameObject parent, string name, bool full)
        {
            var league = Add<PartLeagueMini>(parent, name);
            league.LeagueName = Label(league.gameObject, "Name");
            league.content = Node(league.gameObject, "Content");
            var row = Node(null, "Row");
            var part = full ? row.AddComponent<PartLeagueFullRow>() : row.AddComponent<PartLeagueMiniRow>();
            row.AddComponent<Image>();
            row.AddComponent<Button>().onClick.AddListener(Call(part, "OnClick"));
            Label(row, "Place");
            if (full) Label(Add<Image>(row, "Name").gameObject, "Text");
            foreach (var column in full ? new[] { "Games", "Wins", "Draws", "Loses", "GoalsFor", "GoalsAgainst", "Difference", "Points" } : new[] { "Name", "Points" })
                Label(row, column);
            league.simpleRow = EngineHost.MakePrefab(row);
            return league;
        }

        // A strip of fixtures: a cell per match (home and away names, then the score, PLAY on the next match or VS);
        // a cell opens the next match or the result. It scrolls to the first match not played.
        static PartFixturesMini Fixtures(GameObject parent, string name)
        {
            var strip = Add<PartFixturesMini>(parent, name);
            strip.content = Node(strip.gameObject, "Content");
            strip.scrollBar = Add<Scrollbar>(strip.gameObject, "Scrollbar");
            strip.needsCorrection = true;
            var cell = Add<PartFixturesMiniRow>(null, "Match");
            cell.gameObject.AddComponent<Image>();
            cell.gameObject.AddComponent<Button>().onClick.AddListener(cell.OnClick);
            foreach (var side in new[] { "Home", "Away" }) Label(Node(cell.gameObject, side), "Name");
            var score = Node(cell.gameObject, "Score");
            foreach (var part in new[] { "Home", "Away", "Between" }) Label(score, part);
            strip.simpleRow = EngineHost.MakePrefab(cell.gameObject);
            return strip;
        }

        // A match played: both players (levels in the career, flags otherwise), names, score, result, stage and
        // the summary, a row per count with the home and away values and bars.
        static PanelResultController Result(GameObject canvas)
        {
            var result = Panel<PanelResultController>(canvas, "PanelResult", View.MatchResult);
            ResultView(result);
            return result;
        }

        internal static void ResultView(PanelResultController result)
        {
            var panel = result.gameObject;
            result.player1Model = PlayerModel(panel, "PlayerHome").gameObject;
            result.player2Model = PlayerModel(panel, "PlayerAway").gameObject;
            result.badgeHome = Add<Image>(panel, "BadgeHome");
            result.badgeAway = Add<Image>(panel, "BadgeAway");
            result.player1Level = Label(Node(panel, "LevelHome"), "Level");
            result.player2Level = Label(Node(panel, "LevelAway"), "Level");
            result.homeTeamName = Label(panel, "HomeName");
            result.labelResultScore = Label(panel, "Score");
            result.AwayTeamName = Label(panel, "AwayName");
            result.labelResultSummary = Label(panel, "Result");
            result.labelStageSummary = Label(panel, "Stage");
            result.statisticPart = Node(panel, "Statistics");
            (Text, Text, Image, Image) Row(string name)
            {
                var row = Node(result.statisticPart, name);
                return (Label(row, "Home"), Label(row, "Away"), Add<Image>(row, "BarHome"), Add<Image>(row, "BarAway"));
            }
            (result.ballPossHome, result.ballPossAway, result.sliderBallPossHome, result.sliderBallPossAway) = Row("Possession");
            (result.shotsHome, result.shotsAway, result.sliderShotsHome, result.sliderShotsAway) = Row("Shots");
            (result.savesHome, result.savesAway, result.sliderSavesHome, result.sliderSavesAway) = Row("Saves");
            (result.throwInHome, result.throwInAway, result.sliderThrowInHome, result.sliderThrowInAway) = Row("Outs");
            (result.woodWorkHome, result.woodWorkAway, result.sliderWoodWorkHome, result.sliderWoodWorkAway) = Row("Woodwork");
        }

        // While the season is locked: the relegation text, and a friendly match to play meanwhile.
        static PanelRelegation Relegation(CareerController career, GameObject canvas)
        {
            var panel = Panel<PanelRelegation>(canvas, "PanelRelegation", View.CareerRelegation);
            panel.labelRelegation = Label(panel.gameObject, "Text");
            Button(panel.gameObject, "Friendly", career.ButtonPlayFriendlyMatch, "Friendly");
            return panel;
        }

        // The run's news, once: welcome, qualified, held, promoted or relegated.
        static PanelCareerDialog CareerDialog(GameObject canvas)
        {
            var panel = Panel<PanelCareerDialog>(canvas, "PanelCareerDialog", View.CareerDialog);
            panel.labelTitle = Label(panel.gameObject, "Title");
            panel.labelContent = Label(panel.gameObject, "Content");
            return panel;
        }
    }
}
