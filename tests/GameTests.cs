/*
 * Drives the game through Game.Boot and Game.Type, which takes a line of input such as "Vertical=1
 * x60" and returns the screen text, then checks the scene it leaves behind. FLOOR0 is the expected
 * layout of floor zero. At turns its letters into world positions that the building, movement,
 * key, door, spell and enemy tests compare against. The helpers look objects up by name or tag
 * each time they are read, so they see the current scene even after a floor is rebuilt. Tests also
 * write STATUS and MAKI fields directly to set up a state before stepping the game.
 */
using System.Linq;
using STA;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>Each test starts from a freshly loaded game scene, built by the example as the game runs it.</summary>
public class GameTests
{
    /// <summary>
    /// Rows run top to bottom, so row 7 - z holds z. '#' is solid, and every other character is an
    /// open cell of one unit, 33 in all, which is the GROUND count the level tests expect after
    /// floor zero is built again. Letters mark the player, keys 1 to 4, the LOOK object, the enemy,
    /// the cracked wall, statues and the door.
    /// </summary>
    static readonly string[] FLOOR0 =
    {
        "##########",
        "#P..1#..2#",
        "#.##.#.#.#",
        "#..I.E...#",
        "#.##C###.#",
        "#3......4#",
        "#S#####DS#",
        "##########",
    };

    public GameTests()
    {
        // Reset before booting, so the game starts with time at normal speed whatever an earlier
        // test left.
        Time.timeScale = 1;
        Game.Boot(1);
        // Runs the game briefly before each test, so the scene the tests read has already taken
        // some steps.
        Game.Type("x3");
    }

    static MAKI Maki => GameObject.Find("MAKI").GetComponent<MAKI>();
    static Transform Player => GameObject.Find("PLAYER").transform;
    static string Dados => GameObject.Find("DADOS").GetComponent<Text>().text;
    static GameObject[] Tagged(string tag) => GameObject.FindGameObjectsWithTag(tag);
    static Vector3 V(float x, float y, float z) => new Vector3(x, y, z);
    /// <summary>
    /// Sorted position strings let two groups of objects compare equal regardless of the order in
    /// which they were found.
    /// </summary>
    static string[] Places(GameObject[] all) => all.Select(g => g.transform.position.ToString()).OrderBy(s => s).ToArray();

    /// <summary>Where a letter of the drawing stands: x is its column, z its row counted from the bottom.</summary>
    static Vector3 At(char c) => Enumerable.Range(0, 8).Where(z => FLOOR0[7 - z].Contains(c)).Select(z => V(FLOOR0[7 - z].IndexOf(c), 0, z)).Single();

    /// <summary>
    /// Positions match within 0.02 units, which absorbs float drift from movement and turning.
    /// </summary>
    static void Near(Vector3 want, Vector3 got) => Assert.True(Vector3.Distance(want, got) < .02f, $"{want} != {got}");

    [Fact]
    public void StartOnTheTitleLoadsTheGame()
    {
        Game.Boot(0);
        Assert.Equal("TITLE: press Start", Game.Type("x3"));
        Assert.StartsWith("GAME", Game.Type("Start"));
    }

    [Fact]
    public void FloorZeroIsBuiltAsDrawn()
    {
        // One ground cell for each non-'#' character; for example, 'P' in row 1 gives (1, 0, 6).
        Vector3[] cells = (from x in Enumerable.Range(0, 10) from z in Enumerable.Range(0, 8) where FLOOR0[7 - z][x] != '#' select V(x, 0, z)).ToArray();
        Vector3[] sides = { V(1, 0, 0), V(-1, 0, 0), V(0, 0, 1), V(0, 0, -1) };
        string[] Sorted(System.Collections.Generic.IEnumerable<Vector3> all) => all.Select(v => v.ToString()).OrderBy(s => s).ToArray();

        Assert.Equal(Sorted(cells), Places(Tagged("GROUND")));
        Assert.Equal(Sorted(cells.Select(c => c + V(0, 1, 0))), Places(Tagged("CEIL")));
        // A wall stands on each face between an open cell and a solid neighbour, half a unit out
        // and half a unit up. P at (1, 0, 6) has '#' to the west, so there is a wall at (0.5, 0.5,
        // 6). Only objects named WALL count, because statues carry the same tag.
        Assert.Equal(Sorted(from c in cells from s in sides where !cells.Contains(c + s) select c + s / 2 + V(0, .5f, 0)),
            Places(Tagged("WALL").Where(g => g.name == "WALL").ToArray()));
        Near(At('P') + V(0, .5f, 0), Player.position);
        Assert.Same(Player, GameObject.Find("Main Camera").transform.parent);
        Near(Player.position, GameObject.Find("Main Camera").transform.position);
        // Key INDEX 0 to 3 matches letters 1 to 4, which is why finding key 1 sets KEYS[0].
        KEYS[] keys = Object.FindObjectsOfType<KEYS>().OrderBy(k => k.INDEX).ToArray();
        Assert.Equal(new[] { 0, 1, 2, 3 }, keys.Select(k => k.INDEX));
        Assert.Equal(Sorted("1234".Select(c => At(c) + V(0, .5f, 0))), Places(keys.Select(k => k.gameObject).ToArray()));
        Near(At('D') + V(0, .2f, 0), Tagged("DOOR").Single().transform.position);
        Near(At('I') + V(0, .5f, 0), Object.FindObjectsOfType<LOOK>().Single().transform.position);
        Near(At('C') + V(0, .5f, 0), Tagged("WALL_CRACKED").Single().transform.position);
        Near(At('E'), Tagged("ENEMY").Single().transform.position);
        Assert.Equal(Sorted(cells.Where(c => FLOOR0[7 - (int)c.z][(int)c.x] == 'S')), Places(Tagged("WALL").Where(g => g.name == "STATUE").ToArray()));
        Assert.All(Tagged("GROUND"), g => Assert.Contains(g.GetComponent<Renderer>().material.mainTexture, Maki.GROUND_TEXTURE));
        Texture[] walls = Tagged("WALL").Where(g => g.name == "WALL").Select(g => g.GetComponent<Renderer>().material.mainTexture).ToArray();
        // Ordering both sides by hash code compares the set of textures used on walls with the
        // full WALL_TEXTURE list, so every listed texture must appear on some wall.
        Assert.Equal(Maki.WALL_TEXTURE.OrderBy(t => t.GetHashCode()), walls.Distinct().OrderBy(t => t.GetHashCode()));
        Assert.False(Maki.SCREEN.activeSelf);
    }

    [Fact]
    public void WalkingAndRunningFollowTheFacing()
    {
        Vector3 start = Player.position;
        // The player starts facing +z, so holding Vertical forward moves along z.
        Game.Type("Vertical=1 x60");
        Assert.True(Maki.SOM.isPlaying);
        Assert.False(Maki.SPEEDLINE.activeSelf);
        Game.Type("");
        // Sixty walking steps cover 1.5 units.
        Near(start + V(0, 0, 1.5f), Player.position);
        Game.Type("Vertical=1 L1 x60");
        Assert.True(Maki.SPEEDLINE.activeSelf);
        Game.Type("");
        // The same 60 steps with L1 held cover 3 more units, twice the walking distance.
        Near(start + V(0, 0, 4.5f), Player.position);
    }

    [Fact]
    public void TheRightStickTurnsThePlayerAndTheCamera()
    {
        // Eighteen steps of V2 give a quarter turn from +z to +x. The camera follows because it is
        // the player's child.
        Game.Type("V2=1 x18");
        Near(V(1, 0, 0), Player.forward);
        Near(V(1, 0, 0), GameObject.Find("Main Camera").transform.forward);
    }

    [Fact]
    public void StartPausesTimeAndMovementAndResumesThem()
    {
        Game.Type("Start");
        Assert.True(Maki.PAUSED.activeSelf);
        Vector3 place = Player.position, facing = Player.forward;
        float time = Time.time;
        string clock = Maki.GAMETIME.text;
        // Both sticks are held long enough to move and turn the player if the game were running.
        Game.Type("Vertical=1 V2=1 x90");
        Near(place, Player.position);
        Near(facing, Player.forward);
        Assert.Equal(time, Time.time);
        Assert.Equal(clock, Maki.GAMETIME.text);
        Game.Type("Start");
        Assert.False(Maki.PAUSED.activeSelf);
        Game.Type("Vertical=1 x30");
        // After resuming, 30 steps must move the player more than half a unit, which shows input
        // works again.
        Assert.True(Player.position.z > place.z + .5f);
    }

    [Fact]
    public void TheHudShowsTheStatsAndTheGameTime()
    {
        // MP rises from 40.02 to a shown 45 of 80 during the 100 steps, so it refills over time
        // and is shown rounded.
        STATUS.MP = 40.02f;
        STATUS.XP = 50;
        Maki.KEYS[2] = 1;
        // HIT starts fully opaque and must fade to an alpha between 0.01 and 0.1.
        Maki.HIT.color = new Color(1, 1, 1, 1);
        string screen = Game.Type("x100");
        Assert.Contains("| LV 1  XP 50/100  HP 100/100  MP 45/80  MAGICPOWER  23  KEYS [0] [0] [1] [0] |", screen);
        Assert.InRange(Maki.HIT.color.a, .01f, .1f);
        // Adding 3589 steps to the earlier ones brings the clock to 61 seconds.
        Assert.Contains("| GAME TIME: 00:01:01 |", Game.Type("x3589"));
    }

    [Fact]
    public void RenderersPastNineUnitsAreHiddenUntilThePlayerComesBack()
    {
        // This picks the first renderer more than 9 units from the start at P (1, 6). Moving to
        // key 4 at (8, 2) brings the player to the far side of the floor.
        Renderer far = Object.FindObjectsOfType<Renderer>().First(r => Vector3.Distance(r.transform.position, Player.position) > 9);
        Assert.False(far.enabled);
        Player.position = At('4') + V(0, .5f, 0);
        Game.Type("");
        Assert.True(far.enabled);
        Player.position = At('P') + V(0, .5f, 0);
        Game.Type("");
        Assert.False(far.enabled);
    }

    [Fact]
    public void ASpellAtAWallIsSpentThereForFiveMp()
    {
        // The border wall lies just past P's row in the direction the player faces, so the spell
        // hits within two steps. It costs 5 of the 80 MP, and the small margin allows for
        // regeneration.
        Game.Type("R1");
        Assert.NotNull(GameObject.Find("MAGIC"));
        Assert.True(Maki.SOM.isPlaying);
        Game.Type("x2");
        Assert.Null(GameObject.Find("MAGIC"));
        Assert.NotNull(GameObject.Find("HIT_FX"));
        Assert.InRange(STATUS.MP, 75, 75.2f);
    }

    [Fact]
    public void ASpellTakesTheCrackedWallAway()
    {
        // E sits beside the cell north of C, next to the spell's path, so the enemy is removed
        // first. The empty step lets Unity finish the destroy at the end of the frame.
        foreach (GameObject marker in Tagged("ENEMY"))
            Object.Destroy(marker);
        Game.Type("");
        // Two cells north of C, facing south toward it.
        Player.position = At('C') + V(0, .5f, 2);
        Player.eulerAngles = V(0, 180, 0);
        Game.Type("R1 x40");
        Assert.Empty(Tagged("WALL_CRACKED"));
        Assert.NotNull(GameObject.Find("CRACK_FX"));
        Assert.Null(GameObject.Find("MAGIC"));
    }

    [Fact]
    public void ASpellThatMeetsNothingIsGoneAfterThreeSecondsAndLowMpCastsNone()
    {
        // Far outside the floor, so nothing lies in the spell's path.
        Player.position = V(50, .5f, 50);
        // The spell is still there after R1 and 179 more steps but gone two steps later, which is
        // where the test puts its three-second limit.
        Game.Type("R1 x179");
        Assert.NotNull(GameObject.Find("MAGIC"));
        Game.Type("x2");
        Assert.Null(GameObject.Find("MAGIC"));
        // Just under the 5 MP a spell costs, so R1 casts nothing.
        STATUS.MP = 4.9f;
        Game.Type("R1");
        Assert.Null(GameObject.Find("MAGIC"));
    }

    [Fact]
    public void WalkingIntoAKeyFindsIt()
    {
        // Walking east from P along row 1 reaches key 1 at (4, 0, 6).
        Game.Type("Horizontal=1 x104");
        Assert.Equal(new[] { 1, 0, 0, 0 }, Maki.KEYS);
        Assert.Equal("You found the key <Color=green>1</Color>", Dados);
        Game.Type("x61");
        // The key message clears within 61 more steps, and only the touched key object is removed.
        Assert.Equal("Information will appear here", Dados);
        Assert.Equal(3, Object.FindObjectsOfType<KEYS>().Length);
    }

    [Fact]
    public void TheLastKeyFindsThemAll()
    {
        Maki.KEYS[1] = Maki.KEYS[2] = Maki.KEYS[3] = 1;
        Player.position = At('1') + V(0, .5f, 0);
        // The all-keys message lasts longer than the 61 steps that clear a single-key message.
        Game.Type("x61");
        Assert.Equal("<Color=green>You found all keys</Color>", Dados);
        Game.Type("x120");
        Assert.Equal("Information will appear here", Dados);
        Assert.Equal(3, Object.FindObjectsOfType<KEYS>().Length);
    }

    [Fact]
    public void TheDoorNeedsAllKeysThenBuildsTheFloorAgain()
    {
        // Standing on the door cell without all keys shows the locked message, and leaving the
        // cell clears it.
        Vector3 door = Tagged("DOOR").Single().transform.position;
        Player.position = door;
        Game.Type("");
        Assert.Equal("...Requires all keys...", Dados);
        Player.position = At('P') + V(0, .5f, 0);
        Game.Type("");
        Assert.Equal("Information will appear here", Dados);
        Maki.KEYS = new[] { 1, 1, 1, 1 };
        // HP is lowered so the test can check that changing floors refills it.
        STATUS.HP = 50;
        Player.position = door;
        Game.Type("Start");
        Assert.Equal("...Changing levels...", Dados);
        Game.Type("x10");
        // Start toggles pause, so pressing it a second time returns to the pause state from before
        // the first press.
        Game.Type("Start");
        Game.Type("x120");
        // During the change the SCREEN is shown and floor zero's ground is gone. Sixty-two steps
        // later the floor is back with all 33 cells, the keys are reset to zero and HP is
        // refilled.
        Assert.True(Maki.SCREEN.activeSelf);
        Assert.Empty(Tagged("GROUND"));
        Game.Type("x62");
        Assert.False(Maki.SCREEN.activeSelf);
        Assert.Equal(33, Tagged("GROUND").Length);
        Assert.Equal(new int[4], Maki.KEYS);
        Assert.Equal(100, STATUS.HP);
    }

    [Fact]
    public void AnEnemyComesAtThePlayerAndHitsForTen()
    {
        // Two units east of E, in the open part of row 3.
        Player.position = At('E') + V(2, .5f, 0);
        Game.Type("x2");
        ENEMY enemy = Object.FindObjectsOfType<ENEMY>().Single();
        Assert.True(enemy.GetComponent<AudioSource>().isPlaying);
        Game.Type("x20");
        Assert.True(Vector3.Distance(enemy.transform.position, Player.position) < 1.2f);
        Game.Type("x60");
        // Once the enemy reaches the player, one hit costs 10 of 100 HP and makes HIT show.
        Assert.Equal(90, STATUS.HP);
        Assert.True(Maki.HIT.color.a > .3f);
    }

    [Fact]
    public void TwoSpellsKillAnEnemyForThirtyFiveXpOnceEvenBeforeItsIntro()
    {
        // The player first steps onto I, then moves two cells west of it facing +x, which puts E
        // four cells ahead.
        Player.position = At('I') + V(0, .5f, 0);
        Game.Type("");
        Player.position = At('I') + V(-2, .5f, 0);
        Player.eulerAngles = V(0, 90, 0);
        Game.Type("x2");
        ENEMY enemy = Object.FindObjectsOfType<ENEMY>().Single();
        Assert.False(enemy.INTRO);
        // R1 is pressed in two separate steps with an empty step between, giving two casts.
        Game.Type("R1");
        Game.Type("");
        Game.Type("R1 x150");
        Assert.True(enemy.HP <= 0);
        Assert.Equal(35, STATUS.XP);
        Assert.NotNull(GameObject.Find("DEATH_FX"));
        // After the enemy is gone XP is still 35, so the kill paid out only once.
        Game.Type("x60");
        Assert.Empty(Object.FindObjectsOfType<ENEMY>());
        Assert.Equal(35, STATUS.XP);
    }

    [Fact]
    public void XpPastNxpLevelsUpAndNoHpGoesBackToTheTitle()
    {
        // One point over the starting NXP of 100 raises the level. The test accepts ranges for the
        // new totals and expects HP to refill to the new maximum.
        STATUS.XP = 101;
        Game.Type("");
        Assert.Equal(2, STATUS.LV);
        Assert.InRange(STATUS.NXP, 300, 398);
        Assert.InRange(STATUS.HP_TOTAL, 110, 119);
        Assert.Equal(STATUS.HP_TOTAL, STATUS.HP);
        Assert.InRange(STATUS.MP_TOTAL, 85, 89);
        // Zero HP sends the game back to the title on the next step, and Start then begins again
        // with HP 100.
        STATUS.HP = 0;
        Assert.Equal("TITLE: press Start", Game.Type(""));
        Game.Type("Start");
        Game.Type("x2");
        Assert.Equal(100, STATUS.HP);
    }

    [Fact]
    public void SpaceBringsFloorOneThenFloorZeroButNotWhilePaused()
    {
        // While paused, Space does nothing and no SCREEN appears.
        Game.Type("Start");
        Game.Type("Space");
        Assert.False(Maki.SCREEN.activeSelf);
        Game.Type("Start");
        Game.Type("Space");
        Assert.True(Maki.SCREEN.activeSelf);
        Assert.Empty(Tagged("GROUND"));
        // Floor one has 23 ground cells and puts the player at (3, 0.5, 3). Space pressed there
        // loads floor zero's 33 cells again.
        Game.Type("x61");
        Assert.Equal(23, Tagged("GROUND").Length);
        Near(V(3, .5f, 3), Player.position);
        Game.Type("");
        Game.Type("Space");
        Game.Type("x61");
        Assert.Equal(33, Tagged("GROUND").Length);
    }
}
