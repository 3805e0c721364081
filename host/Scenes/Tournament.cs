using Allemex.Minifootball;
using Allemex.Minifootball.Menu.Panel;
using Allemex.Minifootball.Menu.Part;
using Allemex.Minifootball.Scenes;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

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
            T Ui<T>(string name, Transform parent) where T : Component
            {
                var go = new GameObject(name);
                go.transform.SetParent(parent);
                return go.AddComponent<T>();
            }
            Button ButtonOn(string name, Transform parent, UnityAction onClick)
            {
                var button = Ui<Button>(name, parent);
                button.onClick.AddListener(onClick);
                return button;
            }
            Image[] Tree(string name, Transform parent, int nodes)
            {
                var tree = new GameObject(name).transform;
                tree.SetParent(parent);
                var flags = new Image[nodes];
                for (int i = 0; i < nodes; i++)
                {
                    var node = Ui<Button>("Node" + i, tree);
                    node.onClick.AddListener(node.gameObject.AddComponent<PartTreeNode>().OnClick);
                    node.interactable = false;
                    flags[i] = Ui<Image>("Flag", node.transform);
                    flags[i].gameObject.SetActive(false);
                    Ui<Image>("Link", node.transform).gameObject.SetActive(false);
                }
                return flags;
            }

            var camera = new GameObject("Main Camera") { tag = "MainCamera" };
            camera.AddComponent<Camera>();
            var controller = camera.AddComponent<TournamentController>();
            controller.scene = Scene.Tournament;
            controller.previousScene = Scene.Menu;
            var canvas = new GameObject("Canvas").transform;
            controller.labelNextMatch = Ui<Text>("LabelNextMatch", canvas);
            controller.labelMatches = Ui<Text>("LabelMatches", canvas);
            controller.buttonPlay = ButtonOn("ButtonPlay", canvas, controller.ButtonPlay).gameObject;
            ButtonOn("ButtonGroups", canvas, () => controller.ButtonActivatePanel(0));
            ButtonOn("ButtonTree", canvas, () => controller.ButtonActivatePanel(1));

            var group = controller.groupView = Ui<PanelGroupView>("PanelGroupView", canvas);
            group.view = View.TournamentGroup;
            group.labelheader = Ui<Text>("LabelHeader", group.transform);
            group.labelViewName = Ui<Text>("LabelGroupName", group.transform);
            var league = group.leagueFiller = Ui<PartLeagueMini>("League", group.transform);
            league.content = Ui<RectTransform>("Content", league.transform).gameObject;
            var row = Ui<Image>("Row", league.transform).gameObject;
            foreach (var column in new[] { "Rank", "Team", "Games", "Win", "Draw", "Lose", "GoalsFor", "GoalsAgainst", "GoalsDifference", "Points" })
            {
                if (column == "Team") Ui<Text>("Name", Ui<Image>(column, row.transform).transform);
                else Ui<Text>(column, row.transform);
            }
            row.AddComponent<Button>().onClick.AddListener(row.AddComponent<PartLeagueGroupRow>().OnClick);
            row.SetActive(false);
            league.simpleRow = row;
            ButtonOn("ButtonPrevious", group.transform, () => group.SwipeGroup(false));
            ButtonOn("ButtonNext", group.transform, () => group.SwipeGroup(true));
            ButtonOn("ButtonBack", group.transform, group.ButtonBack);

            var tree = controller.treeView = Ui<PanelTreeView>("PanelTreeView", canvas);
            tree.view = View.TournamentTree;
            tree.labelheader = Ui<Text>("LabelHeader", tree.transform);
            tree.champion = new[] { Ui<Image>("Champion", tree.transform), Ui<Image>("Cup", tree.transform) };
            tree.championName = Ui<Text>("ChampionName", tree.transform);
            foreach (var c in new Component[] { tree.champion[0], tree.champion[1], tree.championName }) c.gameObject.SetActive(false);
            tree.playoffFrom8th = Tree("From8th", tree.transform, 30);
            tree.playoffFrom4th = Tree("From4th", tree.transform, 14);
            ButtonOn("ButtonBack", tree.transform, tree.ButtonBack);
            group.gameObject.SetActive(false);
            tree.gameObject.SetActive(false);
            controller.panels = new PartialScene[] { group, tree };
        }
    }
}
