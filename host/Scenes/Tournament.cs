using Allemex.Minifootball;
using Allemex.Minifootball.Menu.Panel;
using Allemex.Minifootball.Menu.Part;
using Allemex.Minifootball.Scenes;
using UnityEngine;
using UnityEngine.UI;
using static MiniFootball.Host.MenuUi;

namespace MiniFootball.Host
{
    public static partial class SceneBuilders
    {
        // Tournament: TournamentController on the main camera with its two panels (inactive until activated): the
        // groups (PanelGroupView: a PartLeagueMini filling PartLeagueGroupRow rows from an inactive template) and the
        // knock-out bracket (PanelTreeView: children 4 and 5 are the trees from the round of 16 (30 nodes) and from the
        // quarter-finals (14 nodes); a node is a Button with a PartTreeNode, its flag as child 0, its link as child 1).
        // Beside them: the next match, the matches of a tapped team, Play and the buttons that switch the panels.
        public static void Tournament()
        {
            Image[] Tree(string name, GameObject parent, int nodes)
            {
                var tree = Node(parent, name);
                var flags = new Image[nodes];
                for (int i = 0; i < nodes; i++)
                {
                    var node = Button(tree, "Node" + i, null);
                    node.onClick.AddListener(node.gameObject.AddComponent<PartTreeNode>().OnClick);
                    node.interactable = false;
                    flags[i] = Add<Image>(node.gameObject, "Flag", false);
                    Add<Image>(node.gameObject, "Link", false);
                }
                return flags;
            }

            var controller = SceneCamera<TournamentController>(Scene.Tournament);
            controller.previousScene = Scene.Menu;
            var canvas = Node(null, "Canvas");
            controller.labelNextMatch = Label(canvas, "LabelNextMatch");
            controller.labelMatches = Label(canvas, "LabelMatches");
            controller.buttonPlay = Button(canvas, "ButtonPlay", controller.ButtonPlay).gameObject;
            Button(canvas, "ButtonGroups", () => controller.ButtonActivatePanel(0));
            Button(canvas, "ButtonTree", () => controller.ButtonActivatePanel(1));

            var group = controller.groupView = Add<PanelGroupView>(canvas, "PanelGroupView");
            group.view = View.TournamentGroup;
            group.labelheader = Label(group.gameObject, "LabelHeader");
            group.labelViewName = Label(group.gameObject, "LabelGroupName");
            var league = group.leagueFiller = Add<PartLeagueMini>(group.gameObject, "League");
            league.content = Node(league.gameObject, "Content");
            var row = Add<Image>(league.gameObject, "Row").gameObject;
            foreach (var column in new[] { "Rank", "Team", "Games", "Win", "Draw", "Lose", "GoalsFor", "GoalsAgainst", "GoalsDifference", "Points" })
            {
                if (column == "Team") Label(Add<Image>(row, column).gameObject, "Name");
                else Label(row, column);
            }
            row.AddComponent<Button>().onClick.AddListener(row.AddComponent<PartLeagueGroupRow>().OnClick);
            row.SetActive(false);
            league.simpleRow = row;
            Button(group.gameObject, "ButtonPrevious", () => group.SwipeGroup(false));
            Button(group.gameObject, "ButtonNext", () => group.SwipeGroup(true));
            Button(group.gameObject, "ButtonBack", group.ButtonBack);

            var tree = controller.treeView = Add<PanelTreeView>(canvas, "PanelTreeView");
            tree.view = View.TournamentTree;
            tree.labelheader = Label(tree.gameObject, "LabelHeader");
            tree.champion = new[] { Add<Image>(tree.gameObject, "Champion"), Add<Image>(tree.gameObject, "Cup") };
            tree.championName = Label(tree.gameObject, "ChampionName");
            foreach (var c in new Component[] { tree.champion[0], tree.champion[1], tree.championName }) c.gameObject.SetActive(false);
            tree.playoffFrom8th = Tree("From8th", tree.gameObject, 30);
            tree.playoffFrom4th = Tree("From4th", tree.gameObject, 14);
            Button(tree.gameObject, "ButtonBack", tree.ButtonBack);
            group.gameObject.SetActive(false);
            tree.gameObject.SetActive(false);
            controller.panels = new PartialScene[] { group, tree };
        }
    }
}
