// The start: does Unity's part for the game's scripts. Registers the scenes, loads "GameStart", then runs frames
// and feeds input typed on standard input, one command a line (see README).
using System;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.EventSystems;

namespace Host
{
    public static class Program
    {
        private static string _serverStateFolder;

        public static int Main(string[] args)
        {
            var options = args.ToList();
            var facebookUser = options.IndexOf("--facebook-user");
            if (facebookUser >= 0)
            {
                // The Facebook stand-in signs in this user; without it every Facebook log-in is cancelled.
                Facebook.Unity.FB.SetTestUser(options[facebookUser + 1]);
                options.RemoveRange(facebookUser, 2);
            }
            int facebookFriend;
            while ((facebookFriend = options.IndexOf("--facebook-friend")) >= 0)
            {
                // A friend of that user who plays the game (repeatable; the id is also the name shown).
                Facebook.Unity.FB.AddTestFriend(options[facebookFriend + 1], options[facebookFriend + 1], null);
                options.RemoveRange(facebookFriend, 2);
            }
            var adVideo = options.IndexOf("--ad-video");
            if (adVideo >= 0)
            {
                // The ad stand-in holds a rewarded video that this placement may show (without it no ad is shown).
                IronSource.LoadRewardedVideoForTests();
                IronSource.UncapPlacementForTests(options[adVideo + 1]);
                options.RemoveRange(adVideo, 2);
            }
            var googlePlayPlayer = options.IndexOf("--google-play-player");
            if (googlePlayPlayer >= 0)
            {
                // The Google Play stand-in signs in this player; without it every Google Play sign-in fails.
                GooglePlayGames.PlayGamesPlatform.SetTestPlayer(options[googlePlayPlayer + 1]);
                options.RemoveRange(googlePlayPlayer, 2);
            }
            var serverState = options.IndexOf("--server-state");
            if (serverState >= 0)
            {
                // Two players' runs (persistent-data folders) can share one game server stand-in state.
                _serverStateFolder = Path.GetFullPath(options[serverState + 1]);
                options.RemoveRange(serverState, 2);
            }
            if (options.Remove("--debug-tools"))
            {
                // The debug switches of GeneralSettings that the shipped settings keep off: cheats (the start screen's
                // reset and logs tools), debug mode (the on-screen log) and logs (the version display).
                var settings = Resources.Load<GeneralSettings>("GeneralSettings");
                settings.IsEnableCheats = true;
                settings.DebugMode = true;
                settings.LogsEnabled = true;
            }
            // The level editor's scene instead of the game's start.
            var creator = options.Remove("--creator");
            UnityHost.PersistentDataPath = options.Count > 0 ? options[0] : Path.Combine(Directory.GetCurrentDirectory(), "persistent");
            StartGameServer();
            Scenes.Register();
            UnityEngine.SceneManagement.SceneManager.LoadScene(creator ? Scenes.Creator : Scenes.GameStart);
            UnityHost.Run(2);
            string line;
            while (!Application.IsQuitting && (line = Console.ReadLine()) != null)
            {
                Execute(line.Trim());
            }
            return 0;
        }

        // An exception under a command is logged, as Unity logs one thrown in a menu command or an event handler.
        public static void Execute(string line)
        {
            try
            {
                Run(line);
            }
            catch (Exception e)
            {
                Debug.LogException(e);
            }
        }

        private static void Run(string line)
        {
            var parts = line.Split(new[] { ' ' }, 2, StringSplitOptions.RemoveEmptyEntries);
            var argument = parts.Length > 1 ? parts[1].Trim() : "";
            switch (parts.Length == 0 ? "" : parts[0])
            {
                case "":
                    break;
                case "frames":
                    UnityHost.Run(argument == "" ? 1 : int.Parse(argument));
                    break;
                case "seconds":
                    UnityHost.RunSeconds(float.Parse(argument, System.Globalization.CultureInfo.InvariantCulture));
                    break;
                case "click":
                    Console.WriteLine(Click(argument) ? "clicked " + argument : "no active object with a click handler at " + argument);
                    UnityHost.Step();
                    break;
                case "type":
                    var field = argument.Split(new[] { ' ' }, 2);
                    Console.WriteLine(Type(field[0], field.Length > 1 ? field[1] : "") ? "typed into " + field[0] : "no active input field at " + field[0]);
                    UnityHost.Step();
                    break;
                case "choose":
                    var dropdown = argument.Split(' ');
                    Console.WriteLine(Choose(dropdown[0], int.Parse(dropdown[1])) ? "chose " + argument : "no active dropdown at " + dropdown[0]);
                    UnityHost.Step();
                    break;
                case "tap":
                    var xy = argument.Split(' ');
                    var position = new Vector3(float.Parse(xy[0], System.Globalization.CultureInfo.InvariantCulture), float.Parse(xy[1], System.Globalization.CultureInfo.InvariantCulture), 0f);
                    Input.FeedMouseDown(0, position);
                    Input.FeedTouch(new Touch { position = position, phase = TouchPhase.Began });
                    UnityHost.Step();
                    break;
                case "press":
                    var press = argument.Split(' ');
                    var at = new Vector3(float.Parse(press[0], System.Globalization.CultureInfo.InvariantCulture), float.Parse(press[1], System.Globalization.CultureInfo.InvariantCulture), 0f);
                    for (var frame = 0; frame < int.Parse(press[2]); frame++)
                    {
                        if (frame == 0)
                        {
                            Input.FeedMouseDown(0, at);
                        }
                        else
                        {
                            Input.FeedMouseHeld(0, at);
                        }
                        Input.FeedTouch(new Touch { position = at, phase = frame == 0 ? TouchPhase.Began : TouchPhase.Stationary });
                        UnityHost.Step();
                    }
                    UnityHost.Step();
                    break;
                case "drag":
                    // A press at X1 Y1 moved to X2 Y2 over FRAMES frames, then released (mouse button 0 and one touch).
                    var drag = argument.Split(' ').Select(x => float.Parse(x, System.Globalization.CultureInfo.InvariantCulture)).ToArray();
                    var previous = new Vector2(drag[0], drag[1]);
                    for (var frame = 0; frame <= drag[4] + 1; frame++)
                    {
                        var point = Vector2.Lerp(new Vector2(drag[0], drag[1]), new Vector2(drag[2], drag[3]), frame / drag[4]);
                        if (frame == 0)
                        {
                            Input.FeedMouseDown(0, point);
                        }
                        else if (frame <= drag[4])
                        {
                            Input.FeedMouseHeld(0, point);
                        }
                        Input.FeedTouch(new Touch { position = point, deltaPosition = point - previous, phase = frame == 0 ? TouchPhase.Began : frame <= drag[4] ? TouchPhase.Moved : TouchPhase.Ended });
                        previous = point;
                        UnityHost.Step();
                    }
                    break;
                case "key":
                    Input.FeedKeyDown((KeyCode)Enum.Parse(typeof(KeyCode), argument));
                    UnityHost.Step();
                    break;
                case "editor":
                    Scenes.EditorMenu(argument);
                    UnityHost.Step();
                    break;
                case "tree":
                    foreach (var root in UnityEngine.Object.FindObjectsOfType<Transform>().Where(t => t.parent == null))
                    {
                        Print(root, 0);
                    }
                    break;
                case "quit":
                    Application.Quit();
                    break;
                default:
                    Console.WriteLine("commands: frames N | seconds S | click Path/To/Object | type Path/To/Field text | choose Path/To/Dropdown N | tap X Y | press X Y FRAMES | drag X1 Y1 X2 Y2 FRAMES | key Name | editor clear|load N|save N|play N | tree | quit");
                    break;
            }
        }

        // The game server stand-in on 127.0.0.1, its accounts and saves beside the player's data; the game's server
        // address setting points at it. Asset bundles are made of the files under src/ (Assets/AssetBundles.json).
        public static GameServerStandIn.GameServerStub StartGameServer()
        {
            var root = AppContext.BaseDirectory;
            while (root != null && !Directory.Exists(Path.Combine(root, "src", "Assets")))
            {
                root = Path.GetDirectoryName(root.TrimEnd(Path.DirectorySeparatorChar));
            }
            var server = GameServerStandIn.GameServerStub.Start(_serverStateFolder ?? Path.Combine(Application.persistentDataPath, "gameserver"), root == null ? null : Path.Combine(root, "src"));
            Resources.Load<GeneralSettings>("GeneralSettings").ServerBaseUrl = server.BaseUrl;
            return server;
        }

        public static bool Click(string path)
        {
            return ExecuteEvents.Execute(Find(path), new PointerEventData(EventSystem.current), ExecuteEvents.pointerClickHandler);
        }

        // "Path/Name#2" is the second active object of that name under Path (clones share their name), on any segment.
        private static GameObject Find(string path)
        {
            var hash = path.IndexOf('#');
            if (hash < 0)
            {
                return GameObject.Find(path);
            }
            var slash = path.LastIndexOf('/', hash);
            var parent = slash < 0 ? null : GameObject.Find(path.Substring(0, slash));
            var children = slash < 0 ? UnityEngine.Object.FindObjectsOfType<Transform>().Where(t => t.parent == null) : parent == null ? new Transform[0] : parent.transform.Cast<Transform>();
            Transform at = null;
            foreach (var segment in path.Substring(slash + 1).Split('/').Select(s => s.Split('#')))
            {
                at = children.Where(t => t.name == segment[0] && t.gameObject.activeInHierarchy).Skip(segment.Length > 1 ? int.Parse(segment[1]) - 1 : 0).FirstOrDefault();
                children = at == null ? new Transform[0] : at.Cast<Transform>();
            }
            return at == null ? null : at.gameObject;
        }

        // Choosing an option sets the dropdown's value (the option's index), which raises its onValueChanged, as a player's pick does.
        public static bool Choose(string path, int option)
        {
            var go = Find(path);
            var dropdown = go == null ? null : go.GetComponent<TMPro.TMP_Dropdown>();
            if (dropdown == null || !dropdown.IsInteractable())
            {
                return false;
            }
            dropdown.value = option;
            return true;
        }

        // Typing replaces the field's text with the characters, each passed through its onValidateInput, as TextMeshPro does.
        public static bool Type(string path, string text)
        {
            var go = Find(path);
            var field = go == null ? null : go.GetComponent<TMPro.TMP_InputField>();
            if (field == null || !field.IsInteractable())
            {
                return false;
            }
            field.text = "";
            foreach (var c in text)
            {
                var ch = field.onValidateInput == null ? c : field.onValidateInput(field.text, field.text.Length, c);
                if (ch != '\0')
                {
                    field.text += ch;
                }
            }
            return true;
        }

        private static void Print(Transform t, int depth)
        {
            if (!t.gameObject.activeInHierarchy)
            {
                return;
            }
            var components = string.Join(", ", t.GetComponents<Component>().Where(c => !(c is Transform)).Select(Describe));
            Console.WriteLine(new string(' ', depth * 2) + t.name + (components == "" ? "" : " [" + components + "]"));
            foreach (Transform child in t)
            {
                Print(child, depth + 1);
            }
        }

        // A component's name and what it shows: a text or input field its text, a sound source the clip it plays, a toggle whether it is on, a selectable whether it is interactable.
        private static string Describe(Component c)
        {
            var name = c.GetType().Name;
            var text = c is UnityEngine.UI.Text ? ((UnityEngine.UI.Text)c).text : c is TMPro.TMP_Text ? ((TMPro.TMP_Text)c).text : c is TMPro.TMP_InputField ? ((TMPro.TMP_InputField)c).text : null;
            if (text != null)
            {
                return name + " \"" + text.Replace("\n", "\\n") + "\"";
            }
            var audio = c as AudioSource;
            if (audio != null)
            {
                return name + (audio.isPlaying ? " (playing " + audio.clip.name + ")" : "");
            }
            var selectable = c as UnityEngine.UI.Selectable;
            if (selectable == null)
            {
                return name;
            }
            var toggle = c as UnityEngine.UI.Toggle;
            return name + " (" + (toggle == null ? "" : toggle.isOn ? "on, " : "off, ") + (selectable.IsInteractable() ? "interactable" : "not interactable") + ")";
        }
    }
}
