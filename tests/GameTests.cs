/*
 * Plays the game through Commands and checks what the engine holds afterwards. Each test gets a
 * new Commands, whose constructor clears the engine's static state and builds the menu. The test
 * then seeds Random with 1, so the level's draws repeat from run to run. StartLevel, Walk, Carry
 * and Deliver build joining, readying, walking and delivering out of text commands. The checks
 * read scripts with FindObjectsOfType and texts with GameObject.Find.
 */
using System.IO;
using System.Linq;
using TMPro;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

// The jobs of shared/JOBS.md, played through the scenes that the example builds and the commands its players use.
public class GameTests
{
    /// <summary>
    /// Matches the controller speed that Scenes sets; Walk divides distances by it.
    /// </summary>
    private const float Speed = 3;
    private readonly Commands game = new Commands(TextWriter.Null);

    public GameTests()
    {
        // The field initializer has already built the menu, so only draws made after this point,
        // such as the level's, follow the seed.
        Random.InitState(1);
    }

    [Fact]
    public void TheThemePlaysOnceWhenTheMenuComesBack()
    {
        Assert.True(AudioManager.instance.sounds[0].source.isPlaying);
        SceneManager.LoadScene("Menu");
        Run("wait 0.1");
        // Reloading the menu builds a second AudioManager and source, but only one of each may
        // remain.
        Assert.Single(All<AudioManager>());
        Assert.Single(All<AudioSource>());
    }

    [Fact]
    public void JoinedPlayersGetTheirOwnMenusAndReachTheLevel()
    {
        // Both players join and wait a second; only player 1 readies.
        Run("join", "join", "wait 1", "ready 1", "wait 0.1");
        PlayerConfig[] configs = PlayerConfigurationManager.PCInstance.playerConfigs.ToArray();
        Assert.Equal(new[] { 0, 1 }, configs.Select(c => c.input.playerIndex));
        Assert.Equal(new[] { 0, 1 }, configs.Select(c => c.playerIndex));
        Transform layout = GameObject.Find("MainLayout").transform;
        Assert.All(configs, c => Assert.Equal(layout, c.input.uiInputModule.transform.parent));
        Assert.Equal(new[] { false, true }, configs.Select(c => c.isReady));
        Assert.Null(GameObject.Find("Timer"));
        Run("ready 0", "wait 0.1");
        Assert.NotNull(GameObject.Find("Timer"));
        // Object's == treats destroyed objects as null, so this checks that the inputs survive the
        // level load.
        Assert.All(configs, c => Assert.True(c.input != null));
    }

    [Fact]
    public void ReadyCountsOnlyOnceTheMenuHasBeenShownAWhile()
    {
        // A ready sent 0.1 s after joining does not count.
        Run("wait 1", "join", "wait 0.1", "ready 0");
        PlayerConfig first = PlayerConfigurationManager.PCInstance.playerConfigs[0];
        Assert.False(first.isReady);
        Run("wait 1", "ready 0", "wait 0.1");
        Transform[] menu = first.input.uiInputModule.GetComponentsInChildren<Transform>();
        Assert.True(first.isReady);
        // The subtree lists the menu root first, then MenuPanel at [1] and ReadyText at [2].
        Assert.False(menu[1].gameObject.activeSelf);
        Assert.True(menu[2].gameObject.activeSelf);
        Assert.Null(GameObject.Find("Timer"));
        Run("join", "wait 1", "ready 1", "wait 0.1");
        Assert.NotNull(GameObject.Find("Timer"));
    }

    [Theory]
    [InlineData(2, new[] { 0, 3 })]
    [InlineData(3, new[] { 0, 3, 4 })]
    [InlineData(4, new[] { 0, 3, 1, 2 })]
    public void TheLevelPlacesPlayersAndGoalsByTheirCount(int players, int[] spawnPoints)
    {
        StartLevel(players);
        Vector2[] expected = spawnPoints.Select(i => Scenes.SpawnPoints[i]).ToArray();
        Assert.Equal(expected, All<PlayerController>().Select(p => (Vector2)p.transform.position));
        Assert.Equal(expected, All<PlayerGoal>().Select(g => (Vector2)g.transform.position));
        // Seven lost objects whatever the player count.
        Assert.Equal(7, All<LostObject>().Length);
        Assert.Equal(Enumerable.Range(0, 4).Select(i => i < players), Enumerable.Range(0, 4).Select(i => GameObject.Find("HUD" + i) != null));
    }

    [Fact]
    public void GoalsShowObjectivesDrawnFromTheSpawnedObjectsUntilNoneAreLeft()
    {
        StartLevel(4);
        string[] shown = All<PlayerGoal>().SelectMany(Wanted).ToArray();
        // Four goals with three slots each make 12. The filled slots name exactly the spawned
        // objects, duplicates included.
        Assert.Equal(12, shown.Length);
        Assert.Equal(Spawned(), shown.Where(n => n != null).OrderBy(n => n));
    }

    [Fact]
    public void MoveWalksAtSpeedAndTheHandsKeepFacingTheLastWay()
    {
        StartLevel(2);
        Run("move 0 1 0", "wait 1", "move 0 0 0", "wait 0.1");
        // One second at speed 3 from x = -6 ends at -3. The move "0 0 0" then stops the player.
        Assert.Equal(Scenes.SpawnPoints[0].x + Speed, Player(0).transform.position.x, 3);
        Assert.Equal(0.07f, Hands(0).localPosition.x, 3);
    }

    [Fact]
    public void TakeGrabsAnObjectInReachAndTheReleaseDropsIt()
    {
        StartLevel(2);
        // A take with nothing in reach leaves the hands empty.
        Run("take 0 1", "take 0 0");
        Assert.Null(Player(0).GetComponentInChildren<LostObject>());
        LostObject lost = All<LostObject>()[0];
        Walk(0, lost.transform.position);
        Run("take 0 1", "move 0 0 -1", "wait 0.5");
        Assert.Equal(lost, Player(0).GetComponentInChildren<LostObject>());
        Assert.Equal((Vector2)Hands(0).position, (Vector2)lost.transform.position);
        Vector2 dropped = lost.transform.position;
        Run("take 0 0", "wait 0.5");
        Assert.Null(lost.transform.parent);
        Assert.Equal(dropped, (Vector2)lost.transform.position);
    }

    [Fact]
    public void PushStunsAndDisarmsTheOtherPlayerOnly()
    {
        StartLevel(2);
        LostObject lost = All<LostObject>()[0];
        Walk(1, lost.transform.position);
        Run("take 1 1");
        Vector2 victim = Player(1).transform.position;
        Walk(0, victim - new Vector2(2, 0));
        // Player 0 moves right for 0.3 s, player 1 tries to move up, player 0 pushes and turns
        // downward.
        Run("move 0 1 0", "wait 0.3", "move 1 0 1", "push 0", "move 0 0 -1", "wait 0.5");
        Assert.Null(lost.transform.parent);
        // Player 1 has not moved up, so it is stunned, and the push has carried it more than 0.5
        // to the right.
        Assert.Equal(victim.y, Player(1).transform.position.y);
        Assert.True(Player(1).transform.position.x > victim.x + 0.5f);
        Assert.True(Player(0).transform.position.y < victim.y - 1);
        Run("wait 0.5");
        Assert.True(Player(1).transform.position.y > victim.y);
    }

    [Fact]
    public void AWantedObjectScoresAndAWrongOneBlocksTheGoal()
    {
        StartLevel(2);
        PlayerGoal goal = All<PlayerGoal>()[0];
        // Carries an unwanted object into the goal and drops it there. Then a wanted object
        // brought in on that visit leaves the score at "00" until the player walks out and back.
        Carry(0, Lying(goal, false), goal);
        Run("take 0 0");
        LostObject right = Lying(goal, true);
        Carry(0, right, goal);
        Assert.Equal("00", Text("Score0"));
        Walk(0, Scenes.SpawnPoints[1]);
        Walk(0, goal.transform.position);
        Assert.Equal("01", Text("Score0"));
        var expected = Spawned().ToList();
        expected.Remove(right.data.objectName);
        // The delivered object's name leaves the goals' wanted lists.
        Assert.Equal(expected, All<PlayerGoal>().SelectMany(Wanted).OrderBy(n => n));
        Run("take 0 0", "wait 0.1");
        Assert.Equal(new Vector2(100, 100), (Vector2)right.transform.position);
    }

    [Fact]
    public void TheTimerCountsDownAndTheEarlierOfTwoTiedLeadersWins()
    {
        StartLevel(2);
        PlayerGoal[] goals = All<PlayerGoal>();
        TextMeshProUGUI timer = GameObject.Find("Timer").GetComponent<TextMeshProUGUI>();
        Deliver(0, goals[0]);
        Deliver(1, goals[1]);
        // About 44 s have passed since the level began: four one-second walks plus this wait.
        Run("take 0 0", "take 1 0", "wait 40");
        Assert.Equal("16", timer.text);
        Assert.NotEqual(Color.red, timer.color);
        Run("wait 1");
        Assert.Equal(Color.red, timer.color);
        // Time is up, so this delivery no longer scores. Score1 stays "01", and player 0, who
        // reached the tied score first, shows WIN.
        Run("wait 16");
        Deliver(1, goals[1]);
        Assert.Equal("01", Text("Score1"));
        Assert.Equal("WIN", Text("Score0"));
    }

    private void Run(params string[] lines)
    {
        foreach (string line in lines)
        {
            game.Run(line);
        }
    }

    private void StartLevel(int players)
    {
        // The one-second wait lets each menu accept a ready.
        Run(Enumerable.Repeat("join", players).Append("wait 1").ToArray());
        Run(Enumerable.Range(0, players).Select(i => "ready " + i).Append("wait 0.1").ToArray());
    }

    // Walks the player in a straight line for one second, so that its hands end on the target.
    private void Walk(int player, Vector2 target)
    {
        Vector2 from = Player(player).transform.position;
        // The target is moved 0.07 back toward the start, where the hands end, then divided by
        // Speed to give the input for one second. From (-6, -3) to (-3, -3) the stop is (-3.07,
        // -3), so the input is (2.93 / 3, 0).
        Vector2 way = (target - (target - from).normalized * 0.07f - from) / Speed;
        // The invariant format writes decimals with a dot, as Commands parses them.
        Run(System.FormattableString.Invariant($"move {player} {way.x} {way.y}"), "wait 1", $"move {player} 0 0");
    }

    private void Carry(int player, LostObject lost, PlayerGoal goal)
    {
        Walk(player, lost.transform.position);
        Run($"take {player} 1");
        Walk(player, goal.transform.position);
    }

    private static T[] All<T>() where T : Object => GameObject.FindObjectsOfType<T>();

    private void Deliver(int player, PlayerGoal goal) => Carry(player, Lying(goal, true), goal);

    private static PlayerController Player(int index) => All<PlayerController>()[index];

    /// <summary>
    /// [1] is the player's first child transform, its hands.
    /// </summary>
    private static Transform Hands(int player) => Player(player).GetComponentsInChildren<Transform>()[1];

    private static string Text(string name) => GameObject.Find(name).GetComponent<TextMeshProUGUI>().text;

    /// <summary>
    /// An empty slot gives null.
    /// </summary>
    private static string[] Wanted(PlayerGoal goal) => goal.GetComponentsInChildren<SpriteRenderer>().Select(s => s.sprite?.name).ToArray();

    private static IOrderedEnumerable<string> Spawned() => All<LostObject>().Select(o => o.data.objectName).OrderBy(n => n);

    /// <summary>
    /// The first lost object on the floor and not marked for removal whose name the goal wants, or
    /// does not want.
    /// </summary>
    private static LostObject Lying(PlayerGoal goal, bool wanted) =>
        All<LostObject>().First(o => o.isInFloor && !o.readyForDestroy && Wanted(goal).Contains(o.data.objectName) == wanted);
}
