using System;
using Allemex.Minifootball;
using Allemex.Minifootball.Menu;
using Allemex.Minifootball.Menu.Panel;
using Allemex.Minifootball.Menu.Part;
using Allemex.Minifootball.Menu.Tile;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

namespace MiniFootball.Host
{
    /// <summary>Makes the UI objects of the menu scenes: each one a RectTransform child of its parent.</summary>
    static class MenuUi
    {
        public static GameObject Node(GameObject parent, string name, bool active = true)
        {
            var go = new GameObject(name);
            go.AddComponent<RectTransform>();
            if (parent != null) go.transform.SetParent(parent.transform, false);
            go.SetActive(active);
            return go;
        }

        public static T Add<T>(GameObject parent, string name, bool active = true) where T : Component
            => Node(parent, name, active).AddComponent<T>();

        // A Text; with a key, the game's LabelLocalizer fills it from the strings.
        public static Text Label(GameObject parent, string name, string key = null, bool upper = false)
        {
            var text = Add<Text>(parent, name);
            if (key != null)
            {
                var localizer = text.gameObject.AddComponent<LabelLocalizer>();
                localizer.labelKey = key;
                localizer.useUpperCase = upper;
            }
            return text;
        }

        // A Button (with an Image, and a label as child 0 when a key is given).
        public static Button Button(GameObject parent, string name, UnityAction onClick, string key = null)
        {
            var button = Add<Button>(parent, name);
            button.gameObject.AddComponent<Image>();
            if (key != null) Label(button.gameObject, "Text", key, true);
            if (onClick != null) button.onClick.AddListener(onClick);
            return button;
        }

        // The public method of a component as a listener (kept pointing at the copy when the object is instantiated).
        public static UnityAction Call(Component target, string method)
            => (UnityAction)Delegate.CreateDelegate(typeof(UnityAction), target, method);

        // The game's internal components, by name, and their fields.
        public static Component Add(GameObject go, string type)
            => go.AddComponent(typeof(MainScene).Assembly.GetType(type, true));

        public static void Set(object target, string field, object value) => target.GetType().GetField(field).SetValue(target, value);

        // The camera that carries a scene's controller (the game finds it through Camera.main).
        public static GameObject MainCamera()
        {
            var camera = new GameObject("Main Camera") { tag = "MainCamera" };
            camera.AddComponent<UnityEngine.Camera>();
            return camera;
        }

        public static T SceneCamera<T>(Scene scene) where T : MainScene
        {
            var controller = MainCamera().AddComponent<T>();
            controller.scene = scene;
            return controller;
        }

        // A player drawn from sprites, as Utils.BuildPlayerViewFromModel fills it: kit, sleeves, body and head, boots.
        public static Transform PlayerModel(GameObject parent, string name)
        {
            var player = Node(parent, name);
            Add<SpriteRenderer>(player, "Kit");
            Add<SpriteRenderer>(Node(player, "Arms"), "Sleeves");
            Add<SpriteRenderer>(Add<SpriteRenderer>(player, "Body").gameObject, "Head");
            var boots = Node(player, "Boots");
            Add<SpriteRenderer>(boots, "Left");
            Add<SpriteRenderer>(boots, "Right");
            return player.transform;
        }

        // Speed, stamina, jump and shoot rows: name, three fill bars and the value.
        public static StatViewController Stats(GameObject parent, string name)
        {
            var view = Add<StatViewController>(parent, name);
            string[] rows = { "Speed", "Stamina", "Jump", "Shoot" };
            view.statsNames = new Text[4];
            view.statsValues = new Text[4];
            view.statsFillerBasic = new Image[4];
            view.statsFillerAdd1 = new Image[4];
            view.statsFillerAdd2 = new Image[4];
            for (int i = 0; i < 4; i++)
            {
                var row = Node(view.gameObject, rows[i]);
                view.statsNames[i] = Label(row, "Name");
                view.statsFillerBasic[i] = Add<Image>(row, "Basic");
                view.statsFillerAdd1[i] = Add<Image>(row, "Items");
                view.statsFillerAdd2[i] = Add<Image>(row, "Boost");
                view.statsValues[i] = Label(row, "Value");
            }
            return view;
        }

        // Stat rows as Utils.UpdateStat reads them: name, a slider (fill image, value text) and the slider of the extra.
        public static Transform StatSliders(GameObject parent, string name)
        {
            var view = Node(parent, name);
            foreach (var stat in new[] { "Speed", "Stamina", "Jump", "Shoot" })
            {
                var row = Node(view, stat);
                Label(row, "Name", stat);
                foreach (var bar in new[] { "Bar", "Extra" })
                {
                    var slider = Add<Slider>(row, bar).gameObject;
                    Node(slider, "Background");
                    Add<Image>(Node(slider, "Fill Area"), "Fill");
                    if (bar == "Bar") Label(slider, "Value");
                }
            }
            return view.transform;
        }

        // A menu tile: the TileController (OnClick on the tile's Button), Body (the title as child 0) and Loading.
        public static T Tile<T>(GameObject parent, TileCategory category, bool title = true) where T : TileController
        {
            var tile = Add<T>(parent, category.ToString());
            tile.tile = category;
            tile.gameObject.AddComponent<Image>();
            tile.gameObject.AddComponent<Button>().onClick.AddListener(tile.OnClick);
            tile.Body = Node(tile.gameObject, "Body");
            if (title) Label(tile.Body, "Title", category.ToString(), true);
            tile.Loading = Add<Image>(tile.gameObject, "Loading", false).gameObject;
            return tile;
        }

        // A ListViewController (closed, opened as a panel or a tab): its scrolled content, arrows and the item prefab.
        public static T ListView<T>(GameObject parent, string name, ItemIndexer item, string images = "", bool personal = false) where T : ListViewController
        {
            var list = Add<T>(parent, name, false);
            list.isPersonal = personal;
            list.pathToImageResource = images;
            list.itemPrefab = item.gameObject;
            var viewport = Node(list.gameObject, "Viewport");
            list.viewPortWidth = (RectTransform)viewport.transform;
            list.scrollRect = viewport.AddComponent<ScrollRect>();
            list.content = Node(viewport, "Content").transform;
            list.scrollBar = Add<Scrollbar>(list.gameObject, "Scrollbar");
            list.leftArrow = Button(list.gameObject, "Left", () => list.OnArrowClick(false));
            list.rightArrow = Button(list.gameObject, "Right", () => list.OnArrowClick(true));
            list.announcement = Node(list.gameObject, "Empty", false);
            return list;
        }

        // The prefab of a list's item: its ItemIndexer (OnClick on the item's Button), title, description, badge,
        // the mark below it and the best-seller badge, plus what the kind of item shows.
        public static T Item<T>() where T : ItemIndexer
        {
            var item = Add<T>(null, "Item");
            item.gameObject.AddComponent<Image>();
            item.gameObject.AddComponent<Button>().onClick.AddListener(Call(item, "OnClick"));
            item.labelTitle = Label(item.gameObject, "Title");
            item.labelDescription = Label(item.gameObject, "Description");
            item.imageBadge = Add<Image>(item.gameObject, "Badge");
            item.imageBadge.gameObject.AddComponent<Animator>();
            item.imageBottom = Add<Image>(item.gameObject, "Mark", false);
            item.bestSellerBadge = Add<Image>(item.gameObject, "BestSeller", false);
            switch (item)
            {
                case ItemIndexerRich rich:
                    rich.tick = Add<Image>(rich.gameObject, "Tick", false);
                    rich.labelStat = Label(rich.gameObject, "Stat");
                    rich.labelEquip = Label(rich.gameObject, "Equip", "Equip");
                    break;
                case ItemIndexerBoost boost:
                    boost.labelQuantity = Label(boost.gameObject, "Quantity");
                    boost.labelStat = Label(boost.gameObject, "Stat");
                    break;
                case ItemIndexerPack pack:
                    pack.playerModel = Node(pack.gameObject, "Player").transform;
                    pack.playerModel.gameObject.AddComponent<Animator>();
                    foreach (var part in new[] { "Body", "Sleeve", "Kit", "Head", "Shorts", "LeftLeg", "RightLeg", "LeftBoot", "RightBoot" })
                        Add<Image>(pack.playerModel.gameObject, part);
                    pack.statSpeed = Label(pack.gameObject, "Speed");
                    pack.statPower = Label(pack.gameObject, "Shoot");
                    pack.statStamina = Label(pack.gameObject, "Stamina");
                    pack.statJump = Label(pack.gameObject, "Jump");
                    break;
            }
            EngineHost.MakePrefab(item.gameObject);
            return item;
        }

        // A panel's tabs: a header button per tab (its name as child 0) that opens it.
        public static void AddTabs(PartialScene panel, params (string key, PartialScene tab)[] tabs)
        {
            var headers = Node(panel.gameObject, "Tabs");
            panel.tabHeaders = new Button[tabs.Length];
            panel.tabs = new PartialScene[tabs.Length];
            for (int i = 0; i < tabs.Length; i++)
            {
                int index = i;
                panel.tabHeaders[i] = Button(headers, tabs[i].tab.name, () => panel.TabClick(index), tabs[i].key);
                panel.tabs[i] = tabs[i].tab;
            }
        }

        // A team as TeamViewController draws it; a SelectionController's league label is the button that switches league.
        public static T Team<T>(GameObject parent, string name, bool level = false) where T : TeamViewController
        {
            var view = Add<T>(parent, name);
            view.playerModel = PlayerModel(view.gameObject, "Player");
            view.playerStatsView = Stats(view.gameObject, "Stats");
            view.playerLabel = Label(view.gameObject, "Team");
            view.playerBadge = Add<Image>(view.gameObject, "Badge");
            if (level) Label(view.playerBadge.gameObject, "Level");
            if (view is SelectionController selection)
            {
                Button(view.gameObject, "Previous", () => selection.ButtonSwipeTeams(false));
                Button(view.gameObject, "Next", () => selection.ButtonSwipeTeams(true));
                Button(view.gameObject, "Random", selection.ButtonRandom);
                view.leagueLabel = Label(Button(view.gameObject, "League", selection.ButtonSwitchLeague).gameObject, "Text");
            }
            return view;
        }
    }
}
