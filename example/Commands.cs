/*
 * Runs the game from lines of text. The constructor empties the engine, registers the scene
 * builders, asks for the Menu scene and runs one frame, so the menu exists before the first
 * command. Run splits a line into words and dispatches on the first one. join makes a player from
 * the join prefab. ready, move, take and push act on a joined player by number, and wait runs
 * frames. Parse and index errors in a line print a message and the run goes on.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using TMPro;
using UnityEngine;
using UnityEngine.InputSystem;
using UnityEngine.SceneManagement;

// Plays Unity's part: starts the game in its menu, and turns each command into what a player's device, the menu's
// buttons or the passing frames do.
public class Commands
{
    /// <summary>
    /// wait turns seconds into whole frames of this length.
    /// </summary>
    private const float FrameLength = 1 / 60f;
    private readonly TextWriter output;
    /// <summary>
    /// PlayerInputs in join order; the player number in a command is a position in this list.
    /// </summary>
    private readonly List<PlayerInput> players = new List<PlayerInput>();

    public Commands(TextWriter output)
    {
        this.output = output;
        Engine.Clear();
        Scenes.Register();
        SceneManager.LoadScene("Menu");
        // A requested load happens only at the start of the next frame, so this frame builds the
        // menu.
        Engine.Frame(FrameLength);
    }

    public void Run(string line)
    {
        // Repeated spaces give no empty words, and a blank line gives no words, which case null
        // ignores.
        string[] words = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
        try
        {
            switch (words.FirstOrDefault())
            {
                case null:
                    break;
                // This guard is tried before the plain join case, so a fifth join prints a message
                // and makes nothing.
                case "join" when players.Count == 4:
                    output.WriteLine("No more than four players can join");
                    break;
                case "join":
                    // As Unity's PlayerInputManager does for a joining device.
                    players.Add(GameObject.Instantiate(Scenes.JoinPrefab).GetComponent<PlayerInput>());
                    PlayerConfigurationManager.PCInstance.OnPlayerJoin(players.Last());
                    break;
                // Player is called inside the guard, so a missing or bad number throws here and is
                // reported below.
                case "ready" when Player(words[1]).uiInputModule == null:
                    output.WriteLine("No setup menu is shown");
                    break;
                case "ready":
                    Player(words[1]).uiInputModule.GetComponent<PlayerSetupMenuController>().ReadyPlayer();
                    break;
                case "move":
                    Player(words[1]).Perform("Move", new Vector2(Number(words[2]), Number(words[3])));
                    break;
                case "take":
                    // The number is the button's value: "take 0 1" presses and "take 0 0"
                    // releases.
                    Player(words[1]).Perform("TakeAction", Number(words[2]));
                    break;
                case "push":
                    // Push sends only a press, never a release.
                    Player(words[1]).Perform("PushAction", 1f);
                    break;
                case "wait":
                    // For example, "wait 0.5" runs 0.5 / (1/60) = 30 frames. A wait that rounds to
                    // zero or below runs none.
                    for (int frames = (int)Math.Round(Number(words[1]) / FrameLength); frames > 0; frames--)
                    {
                        Engine.Frame(FrameLength);
                    }
                    break;
                case "show":
                    Show();
                    break;
                default:
                    output.WriteLine("Unknown command: " + line);
                    break;
            }
        }
        catch (Exception e) when (e is FormatException or OverflowException or IndexOutOfRangeException or ArgumentOutOfRangeException)
        {
            output.WriteLine("Bad command: " + line);
        }
    }

    private PlayerInput Player(string index) => players[int.Parse(index, CultureInfo.InvariantCulture)];

    /// <summary>
    /// The invariant culture reads "0.5" with a dot whatever the machine's locale.
    /// </summary>
    private static float Number(string text) => float.Parse(text, CultureInfo.InvariantCulture);

    private static string Text(GameObject shown) => shown.GetComponent<TextMeshProUGUI>().text;

    private void Show()
    {
        // GameObject.Find sees only active objects, and the Timer exists only in the level, so its
        // absence means the menu is showing.
        GameObject timer = GameObject.Find("Timer");
        if (timer == null)
        {
            PlayerConfigurationManager.PCInstance.playerConfigs.ForEach(c => output.WriteLine($"Player {c.playerIndex}: {(c.isReady ? "ready" : "not ready")}"));
            return;
        }
        output.WriteLine($"Timer {Text(timer)}{(timer.GetComponent<TextMeshProUGUI>().color.Equals(Color.red) ? " (red)" : "")}");
        // i is the position in this array and also names the Score text that is read.
        PlayerController[] controllers = GameObject.FindObjectsOfType<PlayerController>();
        for (int i = 0; i < controllers.Length; i++)
        {
            // The first LostObject anywhere under the player, or "nothing" when there is none.
            string held = controllers[i].GetComponentInChildren<LostObject>()?.data.objectName ?? "nothing";
            output.WriteLine($"Player {i} at {(Vector2)controllers[i].transform.position} holds {held}, score {Text(GameObject.Find("Score" + i))}");
        }
        foreach (PlayerGoal goal in GameObject.FindObjectsOfType<PlayerGoal>())
        {
            string[] wanted = goal.GetComponentsInChildren<SpriteRenderer>().Select(s => s.sprite?.name ?? "nothing").ToArray();
            output.WriteLine($"Goal {goal.playerIndex} at {(Vector2)goal.transform.position} wants {string.Join(", ", wanted)}");
        }
        // This lists every active lost object, held ones too.
        foreach (LostObject lost in GameObject.FindObjectsOfType<LostObject>())
        {
            output.WriteLine($"{lost.data.objectName} at {(Vector2)lost.transform.position}");
        }
    }
}
