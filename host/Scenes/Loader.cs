using Allemex.Minifootball;
using Allemex.Minifootball.Scenes;
using UnityEngine;
using UnityEngine.UI;
using static MiniFootball.Host.MenuUi;

namespace MiniFootball.Host
{
    public static partial class SceneBuilders
    {
        // Loader: the objects that live across scenes (each keeps one Instance and calls DontDestroyOnLoad; the
        // LoaderController is the first to need them), then the camera with the LoaderController: the intro movie,
        // then First (no favourite team kept yet) or Menu.
        public static void Loader()
        {
            new GameObject("Parse").AddComponent<ParseMaster>();
            var loading = Add(Node(null, "Loading"), "Allemex.Minifootball.LoadingController");
            var panel = Node(loading.gameObject, "PanelLoading", false);
            Set(loading, "PanelLoading", panel);
            Set(loading, "labelLoadingText", Label(panel, "Label"));
            Dialog("Dialog", "Allemex.Minifootball.DialogController");
            Dialog("HintDialog", "Allemex.Minifootball.HintDialogController");
            var sound = new GameObject("Sound").AddComponent<SoundController>();
            sound.sourceSound = sound.gameObject.AddComponent<AudioSource>();
            sound.sourceMusic = sound.gameObject.AddComponent<AudioSource>();
            // each clip by its name (what plays is logged); the match's are played by index: whistles 0-2, countdown
            // 0-3, a random kick; the music source carries its clip
            foreach (var field in typeof(SoundController).GetFields())
                if (field.FieldType == typeof(AudioClip)) field.SetValue(sound, new AudioClip { name = field.Name });
            AudioClip[] Clips(string name, int count)
            {
                var clips = new AudioClip[count];
                for (int i = 0; i < count; i++) clips[i] = new AudioClip { name = name + i };
                return clips;
            }
            sound.Whistles = Clips("Whistle", 3);
            sound.CountdownSounds = Clips("Countdown", 4);
            sound.BallKick = Clips("BallKick", 3);
            sound.sourceMusic.clip = new AudioClip { name = "Music" };

            // the small achievement popup slides in; the big one is claimed with its button
            var achievements = Add<AchievementController>(null, "Achievements");
            achievements.PopupSmall = Node(achievements.gameObject, "PopupSmall");
            achievements.PupupSmallDescription = Label(achievements.PopupSmall, "Description");
            achievements.PupupSmallBadge = Add<Image>(achievements.PopupSmall, "Badge");
            achievements.PopupBig = Node(achievements.gameObject, "PopupBig", false);
            achievements.PupupBigTitle = Label(achievements.PopupBig, "Title", "Achievements");
            achievements.PupupBigDescription = Label(achievements.PopupBig, "Description");
            achievements.PupupBigBadge = Add<Image>(achievements.PopupBig, "Badge");
            var ok = Button(achievements.PopupBig, "Ok", achievements.ButtonOk, "Ok");
            // they outlive the scenes: their labels follow the language each time the panel opens
            achievements.PupupBigTitle.GetComponent<LabelLocalizer>().destroyAfterStart = false;
            ok.transform.GetChild(0).GetComponent<LabelLocalizer>().destroyAfterStart = false;

            var analytics = new GameObject("Analytics");
            analytics.AddComponent<GoogleAnalyticsV3>();
            analytics.AddComponent<Analytics>();
            analytics.AddComponent<FyberHandler>();
            new GameObject("Time").AddComponent<TimeController>();
            new GameObject("Hints").AddComponent<HintController>();
            new GameObject("Navigation").AddComponent<NavigationController>();
            SceneCamera<LoaderController>(Scene.Loader);

            // DialogController, HintDialogController: title, content, and the confirm, cancel and ok buttons
            void Dialog(string name, string type)
            {
                var dialog = Add(Node(null, name), type);
                var box = Node(dialog.gameObject, "PanelDialog", false);
                Set(dialog, "panelDialog", box);
                Set(dialog, "labelTitle", Label(box, "Title"));
                Set(dialog, "labelContent", Label(box, "Content"));
                Set(dialog, "labelConfirm", Label(Button(box, "Confirm", Call(dialog, "ButtonConfirm")).gameObject, "Text"));
                Set(dialog, "labelCancel", Label(Button(box, "Cancel", Call(dialog, "ButtonCancel")).gameObject, "Text"));
                Set(dialog, "labelOk", Label(Button(box, "Ok", Call(dialog, "ButtonOk")).gameObject, "Text", "Ok"));
            }
        }
    }
}
