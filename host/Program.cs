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
            UnityHost.PersistentDataPath = options.Count > 0 ? options[0] : Path.Combine(Directory.GetCurrentDirectory(), "persistent");
            StartGameServer();
            Scenes.Register();
            UnityEngine.SceneManagement.SceneManager.LoadScene(Scenes.GameStart);
            UnityHost.Run(2);
            string line;
            while (!Application.IsQuitting && (line = Console.ReadLine()) != null)
            {
                Execute(line.Trim());
            }
            return 0;
        }

        public static void Execute(string line)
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
                case "key":
                    Input.FeedKeyDown((KeyCode)Enum.Parse(typeof(KeyCode), argument));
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
                    Console.WriteLine("commands: frames N | seconds S | click Path/To/Object | tap X Y | press X Y FRAMES | key Name | tree | quit");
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
            var server = GameServerStandIn.GameServerStub.Start(Path.Combine(Application.persistentDataPath, "gameserver"), root == null ? null : Path.Combine(root, "src"));
            Resources.Load<GeneralSettings>("GeneralSettings").ServerBaseUrl = server.BaseUrl;
            return server;
        }

        public static bool Click(string path)
        {
            return ExecuteEvents.Execute(GameObject.Find(path), new PointerEventData(EventSystem.current), ExecuteEvents.pointerClickHandler);
        }

        private static void Print(Transform t, int depth)
        {
            if (!t.gameObject.activeInHierarchy)
            {
                return;
            }
            var components = string.Join(", ", t.GetComponents<Component>().Where(c => !(c is Transform)).Select(c => c.GetType().Name));
            Console.WriteLine(new string(' ', depth * 2) + t.name + (components == "" ? "" : " [" + components + "]"));
            foreach (Transform child in t)
            {
                Print(child, depth + 1);
            }
        }
    }
}
