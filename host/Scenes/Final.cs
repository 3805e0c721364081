using Allemex.Minifootball;
using Allemex.Minifootball.Menu.Panel;
using Allemex.Minifootball.Scenes;
using UnityEngine;
using UnityEngine.UI;
using static MiniFootball.Host.MenuUi;

namespace MiniFootball.Host
{
    public static partial class SceneBuilders
    {
        // Final: the result of the match just played. FinalController shows it in its one panel,
        // PanelResultController (inactive until the controller activates it), and offers Restart, Next
        // (labelled by the mode) and Back.
        public static void Final()
        {
            var final = SceneCamera<FinalController>(Scene.Final);
            final.previousScene = Scene.Menu;
            var canvas = Node(null, "Canvas");
            var result = Add<PanelResultController>(canvas, "PanelResult", false);
            final.panels = new PartialScene[] { result };
            result.view = View.FinalResult;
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

            // the summary: a row per count, home and away values with their bars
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

            final.buttonRestart = Button(canvas, "ButtonRestart", final.ButtonRestart).gameObject;
            final.buttonNext = Button(canvas, "ButtonNext", final.ButtonNext, "Next").gameObject;
            final.buttonBack = Button(canvas, "ButtonBack", final.ButtonBack).gameObject;
        }
    }
}
