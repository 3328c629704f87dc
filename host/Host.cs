// The host: does Unity's part for this game and no more. It registers the prefabs and the scenes
// (built in code), loads the first scene, runs about 60 frames a second on the engine stand-in,
// takes typed commands on standard input and prints what the screen shows.
using System;
using System.Collections.Concurrent;
using System.Globalization;
using System.Linq;
using System.Threading;
using Photon.Chat.Demo;
using Photon.Pun;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public static class Host
{
    /// <summary>
    /// Settings are applied before Register and the first scene load: the seed fixes
    /// UnityEngine.Random, the time scale multiplies every frame's deltaTime, and the port goes
    /// into the same AppSettings object that ConnectUsingSettings later reads.
    /// </summary>
    public static void Main(string[] args)
    {
        // Parsing and printing become culture-neutral, so Option, 'wait 1.5' and the numbers that
        // look prints use a dot as the decimal mark on any machine.
        CultureInfo.CurrentCulture = CultureInfo.InvariantCulture;
        bool quick = args.Contains("--quick");
        UnityEngine.Random.InitState(Option(args, "--seed", Environment.TickCount));
        Time.timeScale = Option(args, "--time-scale", 1f);
        PhotonNetwork.PhotonServerSettings.AppSettings.Port = Option(args, "--port", PhotonNetwork.PhotonServerSettings.AppSettings.Port);
        Register(quick);
        SceneManager.LoadScene(args.Contains("--chat") ? "DemoChat" : "Launcher");

        // Console.ReadLine blocks, so it runs on a background thread, and this thread-safe queue
        // hands each line to the main thread, which runs every frame and all game code.
        BlockingCollection<string> commands = new BlockingCollection<string>();
        new Thread(() =>
        {
            string line;
            while ((line = Console.ReadLine()) != null)
            {
                commands.Add(line);
            }
            // At end of input a final quit is queued, so piped commands end the program instead of
            // leaving the frames running forever.
            commands.Add("quit");
        }) { IsBackground = true }.Start();
        // A command runs inside a frame, after Start and before Update, as Unity's input would.
        float waitUntil = 0f;
        Engine.BeforeUpdate += () =>
        {
            // At most one command runs per frame, and none while Time.time is below waitUntil;
            // only wait returns a future time, so after 'wait 2' at time 3.0 the next command
            // waits until 5.0.
            if (Time.time >= waitUntil && commands.TryTake(out string command))
            {
                // The split keeps at most three words, so 'type CreateInput my room' sets the text
                // 'my room' with its space; if Run throws, Safe logs it and waitUntil keeps its
                // old value.
                Engine.Safe(() => waitUntil = Run(command.Trim().Split(' ', 3, StringSplitOptions.RemoveEmptyEntries)));
            }
        };
        while (true)
        {
            // Each frame adds 1/60 s times Time.timeScale to game time; with the 16 ms sleep on
            // top of the frame's own work, real speed stays a little under 60 frames a second.
            Engine.Frame(1f / 60f);
            Thread.Sleep(16);
        }
    }

    /// <summary>
    /// '--time-scale 2' gives 2f, converted to the default's type; an absent flag, or one given
    /// last, yields the default, and a value that does not convert throws out of Main.
    /// </summary>
    static T Option<T>(string[] args, string name, T otherwise)
    {
        int at = Array.IndexOf(args, name);
        return at >= 0 && at + 1 < args.Length ? (T)Convert.ChangeType(args[at + 1], typeof(T)) : otherwise;
    }

    // Runs one command and gives the game time until which the next one waits.
    static float Run(string[] words)
    {
        string verb = words.Length > 0 ? words[0] : "";
        string name = words.Length > 1 ? words[1] : "";
        if (verb == "click")
        {
            // N counts from 1 among active objects of that name in creation order, so 'click NAME
            // 2' takes the second; 0 or a number past the end gives null and the message below.
            int nth = words.Length > 2 ? int.Parse(words[2]) : 1;
            GameObject go = Engine.objects.Where(o => o.name == name && o.activeInHierarchy).ElementAtOrDefault(nth - 1);
            if (go == null)
            {
                Console.WriteLine("No active object named " + name);
            }
            else if (go.GetComponent<Button>() != null)
            {
                Engine.Safe(go.GetComponent<Button>().onClick.Invoke);
            }
            else
            {
                // The component list is copied first so a handler that adds components cannot
                // break the loop; Engine.Call skips behaviours lacking the method, so each message
                // reaches only scripts that declare it.
                foreach (MonoBehaviour behaviour in go.components.OfType<MonoBehaviour>().ToList())
                {
                    Engine.Call(behaviour, "OnMouseDown");
                    Engine.Call(behaviour, "OnMouseUpAsButton");
                    Engine.Call(behaviour, "OnPointerClick", new UnityEngine.EventSystems.PointerEventData());
                }
            }
        }
        else if (verb == "type")
        {
            // GameObject.Find sees only active objects, so a hidden or missing field throws here
            // and Safe logs it; with no text given, the field is emptied.
            GameObject.Find(name).GetComponent<InputField>().text = words.Length > 2 ? words[2] : "";
        }
        else if (verb == "look")
        {
            foreach (GameObject go in Engine.objects.Where(o => o.activeInHierarchy))
            {
                SpriteRenderer renderer = go.GetComponent<SpriteRenderer>();
                if (renderer != null && renderer.enabled)
                {
                    Console.WriteLine("look " + go.name + " at " + go.transform.position + " on " + (go.transform.parent?.name ?? "-")
                        + " sprite " + renderer.sprite?.name + " colour " + renderer.color);
                }
                if (go.GetComponent<Button>() != null)
                {
                    Console.WriteLine("look button " + go.name);
                }
            }
            Console.WriteLine("look done");
        }
        else if (verb == "wait")
        {
            // At Time.time 4.0, 'wait 1.5' returns 5.5; a missing or non-numeric number throws and
            // Safe logs it.
            return Time.time + float.Parse(name);
        }
        else if (verb == "quit")
        {
            Environment.Exit(0);
        }
        else if (verb != "")
        {
            Console.WriteLine("Commands: click NAME [N], type NAME TEXT, look, wait SECONDS, quit");
        }
        return 0f;
    }

    // The prefabs (made before any scene, so they stand outside it) and the scenes by name.
    public static void Register(bool quick)
    {
        GameObject piece = Make("Piece");
        piece.AddComponent<PhotonView>();
        Draw(piece, "piece");
        if (quick)
        {
            piece.AddComponent<CharacterBehaviour>();
        }
        else
        {
            piece.AddComponent<PlayerProperties>();
        }
        // Only the piece goes into Engine.Resources, the table PhotonNetwork.Instantiate spawns
        // from by name; bomb and target reach CarGame as direct references.
        Engine.Resources[piece.name] = piece;
        GameObject bomb = Make("Bomb");
        Draw(bomb, "bomb");
        bomb.AddComponent<WeaponInformation>();
        GameObject target = Make("Target");
        Draw(target, "target");
        target.AddComponent<Target>();

        // Engine.LoadScene runs the builder after dropping the previous scene's objects, so every
        // load builds fresh ones.
        Scene("Launcher", () => Make("ConnectToServer").AddComponent<ConnectToServer>());
        Scene("Lobby", () =>
        {
            CreateAndJoin lobby = Make("Lobby").AddComponent<CreateAndJoin>();
            lobby.createInput = Make("CreateInput").AddComponent<InputField>();
            lobby.joinInput = Make("JoinInput").AddComponent<InputField>();
            lobby.statusText = Label("StatusText");
            Clickable("CreateButton", lobby.CreateRoom);
            Clickable("JoinButton", lobby.JoinRoom);
            lobby.startButton = Clickable("StartButton", lobby.LoadArena);
        });
        // The cast gives both arms one delegate type; both builders capture the prefabs made
        // above, so every load of CarGame reuses the same prefab objects.
        Scene("CarGame", quick ? (Action)(() => QuickGame(piece)) : () => CarGame(piece, bomb, target));
        Scene("DemoChat", () =>
        {
            Make("ChatGui").AddComponent<ChatGui>().CurrentChannelText = Label("CurrentChannelText");
            foreach (string channel in new[] { "Region", "Guild" })
            {
                ChannelSelector selector = Make(channel + "Channel").AddComponent<ChannelSelector>();
                Make(channel + "ChannelLabel", selector.transform).AddComponent<Text>();
                selector.SetChannel(channel);
            }
            Make("ChatAppIdChecker").AddComponent<ChatAppIdCheckerUI>().Description = Label("Description");
        });
    }

    static void CarGame(GameObject piece, GameObject bomb, GameObject target)
    {
        GameObject manager = Make("GameManager");
        // A fixed ViewID lets every game in the room reach this view through PhotonView.Find;
        // ownerActor stays 0, so the master client owns it, and Instantiate's IDs start at 1001
        // (actor 1 times 1000 plus 1), so they never meet it.
        manager.AddComponent<PhotonView>().ViewID = 1;
        CarGameManager game = manager.AddComponent<CarGameManager>();
        game.playerPrefab = piece;
        game.bombPrefab = bomb;
        game.targetlock = target;
        foreach (var field in typeof(CarGameManager).GetFields().Where(f => f.FieldType == typeof(Sprite)))
        {
            field.SetValue(game, new Sprite { name = field.Name });
        }
        game.rollDiceButton = Clickable("RollDiceButton", game.RollDice);
        game.diceResult = Label("DiceResult");
        game.missedTurnText = Label("MissedTurnText");
        game.playerText = Label("PlayerText");
        game.playerTurnText = Label("PlayerTurnText");

        // Every effect a tile offers stands among the first tiles, so any first roll meets one.
        Transform board = Make("Board").transform;
        for (int i = 0; i < game.totalTiles; i++)
        {
            // Tiles sit ten to a row, x from 0 to 9, each row one lower: tile 23 stands at (3,
            // -2).
            TileInformation tile = Make("Tile" + i, board, i % 10, -(i / 10)).AddComponent<TileInformation>();
            tile.givesPlayerPistols = i == 1 ? 1 : 0;
            tile.givesPlayerRockets = i == 2 ? 1 : 0;
            tile.givesPlayerLootBox = i == 3;
            tile.givesPlayerUltimate = i == 4 ? 1 : 0;
            tile.makesPlayerMissTurn = i == 5;
            tile.makesPlayerMove = i == 6 ? 2 : i == 7 ? -3 : 0;
        }

        game.lapTexts = Make("LapTexts");
        for (int car = 1; car <= 4; car++)
        {
            Make("Lap" + car, game.lapTexts.transform).AddComponent<Text>().gameObject.SetActive(false);
        }
        game.items_Players = Make("Items_Players");
        for (int car = 1; car <= 4; car++)
        {
            TotalItems items = Make("Car" + car + "Items", game.items_Players.transform).AddComponent<TotalItems>();
            // The new TotalItems' itemsCapacity sets how many slots each car gets; slot n of car c
            // stands at (10 + n, c), right of the ten-wide board.
            for (int slot = 1; slot <= items.itemsCapacity; slot++)
            {
                GameObject weapon = Make("Car" + car + "Slot" + slot, items.transform, 10 + slot, car);
                Draw(weapon, "slot");
                weapon.AddComponent<PlayerInventory>().playerId = car;
                items.Weapons.Add(weapon);
            }
        }
    }

    static void QuickGame(GameObject piece)
    {
        Transform route = Make("Route").transform;
        for (int i = 0; i <= 68; i++)
        {
            Make("Square (" + i + ")", route, i % 10, -(i / 10));
        }
        GameObject manager = Make("GameManager");
        manager.AddComponent<PhotonView>().ViewID = 1;
        GameManager game = manager.AddComponent<GameManager>();
        game.playerPrefab = piece;
        game.rollDiceButton = Clickable("RollDiceButton", game.RollDice);
        game.diceResult = Label("DiceResult");
        game.displayIcon = Make("DisplayIcon", null, -2, 0);
        Draw(game.displayIcon, "displayIcon");
    }

    static void Scene(string name, Action build)
    {
        Engine.Scenes[name] = () =>
        {
            Console.WriteLine("scene: " + name);
            build();
        };
    }

    static GameObject Make(string name, Transform parent = null, float x = 0f, float y = 0f)
    {
        GameObject go = new GameObject(name);
        go.transform.position = new Vector3(x, y, 0f);
        // Position is set before parenting; since positions here are world positions, a child
        // keeps (x, y) as given.
        go.transform.SetParent(parent);
        return go;
    }

    static Text Label(string name)
    {
        return Make(name).AddComponent<Text>();
    }

    static Button Clickable(string name, Action onClick)
    {
        Button button = Make(name).AddComponent<Button>();
        button.onClick.AddListener(onClick);
        return button;
    }

    static void Draw(GameObject go, string sprite)
    {
        go.AddComponent<SpriteRenderer>().sprite = new Sprite { name = sprite };
    }
}
