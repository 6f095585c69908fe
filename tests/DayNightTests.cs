// The day/night game, scene "Game", through the start's host and commands.
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class DayNightTests
{
    // One piece north: the walk reaches the next connection and the centre, then the generator settles.
    const string Step = "key W 60\nframes 60";

    static Host Game(string onlySpawn = null)
    {
        var h = new Host("Game");
        // Pins what the pieces after the guaranteed first one spawn (null = the scene's weights).
        if (onlySpawn != null)
            foreach (var def in h.Any<Generator>().spawnDefinitions)
                def.weight = (def.objectToSpawn == null ? "nothing" : def.objectToSpawn.name) == onlySpawn ? 1 : 0;
        return h;
    }

    static string Text(Host h, string name) { return h.Get<Text>("Canvas/" + name).text; }

    static Piece[] Pieces(Host h) { return h.Find("Generator").GetComponentsInChildren<Piece>().Where(p => p.name.StartsWith("World Piece")).ToArray(); }

    static Piece PieceAt(Host h, float z) { return Pieces(h).Single(p => Mathf.Abs(p.transform.position.x) < 0.1f && Mathf.Abs(p.transform.position.z - z) < 0.1f); }

    [Fact]
    public void RoundStartsWithClockAndBatteryShown()
    {
        var h = Game();
        h.Run("frames 5");
        Assert.Equal("7:00", Text(h, "Time"));
        Assert.Equal("0%", Text(h, "Battery"));
        Assert.True(h.Find("Player").activeInHierarchy);
        h.Run("frames 600");
        Assert.Equal("7:10", Text(h, "Time"));
    }

    [Fact]
    public void WorldGrowsFromOriginAndCapsDeadEnds()
    {
        var h = Game("nothing");
        h.Run("frames 5");
        Assert.Equal(4, Pieces(h).Length);
        Assert.All(Pieces(h), p => Assert.Equal(-Piece.pieceHiddenDepth, p.transform.position.y, 3));
        Assert.Equal("25% explored", Text(h, "Explored"));

        h.Run(Step);
        var north = PieceAt(h, 4);
        Assert.Equal(0, north.transform.position.y, 3);
        Assert.Equal(-Piece.pieceHiddenDepth, PieceAt(h, 8).transform.position.y, 3);
        Assert.Equal(5, Pieces(h).Length);
        // East and west would overlap the origin's neighbours: end caps.
        Assert.Equal(2, north.GetComponentsInChildren<Connection>().Count(c => c.DeadEnd));
        Assert.Equal(2, north.transform.Cast<Transform>().Count(t => t.name == "Endcap(Clone)"));
        Assert.Equal("50% explored", Text(h, "Explored"));
    }

    [Fact]
    public void BatteryChargesAndBallIsPickedUpAndThrown()
    {
        var h = Game("Ball");
        var player = h.Get<Player>("Player");
        h.Run(Step);
        Assert.Equal("30%", Text(h, "Battery"));

        h.Run(Step);
        Assert.Equal(Pickup.Type.BALL, player.pickup);
        Assert.True(h.Find("Canvas/Ball Icon").activeSelf);
        Assert.True(h.Find("Player/Throw Indicator").activeSelf);

        h.Run("mouse 1200 540 0");
        Assert.Equal(Pickup.Type.EMPTY, player.pickup);
        Assert.False(h.Find("Canvas/Ball Icon").activeSelf);
        var ball = h.Find("Thrown Ball(Clone)");
        Assert.NotNull(ball);
        Assert.True(ball.GetComponent<Rigidbody>().velocity.magnitude > 1);
    }

    [Fact]
    public void NightFallsAndBatteryDrainsWithHeadlamp()
    {
        var h = Game();
        var gc = h.Any<GameController>();
        h.Run("key W 60", "frames 3530");
        Assert.Equal("7:59", Text(h, "Time"));
        Assert.Equal("30%", Text(h, "Battery"));
        Assert.Equal(gc.dayColor, RenderSettings.ambientLight);
        Assert.False(h.Find("Player/Headlamp").activeSelf);

        h.Run("frames 180");
        Assert.True(h.Find("Player/Headlamp").activeSelf);
        Assert.Equal("26%", Text(h, "Battery"));
        Assert.Equal("8:02", Text(h, "Time"));

        h.Run("frames 360");
        Assert.Equal(gc.nightColor.ToString(), RenderSettings.ambientLight.ToString());
        Assert.Equal("0%", Text(h, "Battery"));
        Assert.False(h.Find("Player/Headlamp").activeSelf);
    }

    [Fact]
    public void EnemyKillsAndSceneReloadsThenWinPieceWins()
    {
        var h = Game("Dog");
        h.Run(Step, Step);
        Assert.False(h.Find("Player").activeSelf);
        Assert.NotNull(h.Find("Death FX(Clone)"));
        h.Run("frames 130");
        Assert.True(h.Find("Canvas/Death Screen").activeSelf);

        h.Run("frames 120");
        Assert.True(h.Find("Player").activeSelf);
        Assert.False(h.Find("Canvas/Death Screen").activeSelf);
        Assert.Equal(4, Pieces(h).Length);

        // The new round spawns by the scene's weights again; its dogs must not end the walk.
        h.Get<Player>("Player").killable = false;
        for (int i = 0; i < 8 && !h.Find("Canvas/Win Screen").activeSelf; i++) h.Run(Step);
        Assert.True(h.Find("Canvas/Win Screen").activeSelf);
        Assert.False(h.Find("Player").activeSelf);
    }

    [Fact]
    public void EndCapsAndRocksStopThePlayer()
    {
        var h = Game("nothing");
        var gen = h.Any<Generator>();
        gen.pieces = gen.pieces.Where(p => p.name == "Crossing Rocks").ToArray();
        var player = h.Find("Player").transform;
        // On the east piece, north into its end cap (z 1.5 to 2), then west into its rocks (x 2.3 to 3.1).
        h.Run("key D 60", "frames 40", "key W 90");
        Assert.InRange(player.position.z, 1f, 1.1f);
        h.Run("key A 60");
        Assert.InRange(player.position.x, 3.4f, 3.6f);
    }

    [Fact]
    public void RockRisingOnThePlayerLetsHimStepAwayButNotDeeper()
    {
        var h = Game("nothing");
        var player = h.Find("Player").transform;
        // East along z -1.33: the east piece rises as he walks on, its rock (x 2.3 to 3.1, z -1.7 to -0.9) comes up on him.
        h.Run("key S 20", "key D 60");
        Assert.Equal(2.4f, player.position.x, 1);
        h.Run("key D 30");
        Assert.Equal(2.4f, player.position.x, 1);
        h.Run("key W 30");
        Assert.Equal(0.67f, player.position.z, 1);
        h.Run("key S 30");
        Assert.Equal(-0.5f, player.position.z, 1);
    }

    [Fact]
    public void EndCapOnThePlayerLetsHimWalkAlongItButNotDeeper()
    {
        var h = Game("nothing");
        var player = h.Find("Player").transform;
        // Onto the south piece at x 1.33: its east end cap (x 1.5 to 2, turned 90° only up to rounding) comes up on him.
        h.Run("key D 20", "key S 60", "frames 60");
        Assert.Equal(-4f, player.position.z, 1);
        h.Run("key W 15");
        Assert.Equal(-3f, player.position.z, 1);
        h.Run("key D 15");
        Assert.Equal(1.33f, player.position.x, 2);
    }

    [Fact]
    public void PlayerWalksOnlyOnShownPieces()
    {
        var h = Game("nothing");
        var player = h.Find("Player").transform;
        // North beside the origin's north connection: the hidden piece beyond stops him at the edge.
        h.Run("key D 22", "key W 60");
        Assert.Equal(1.93f, player.position.z, 2);
        Assert.Equal(-Piece.pieceHiddenDepth, PieceAt(h, 4).transform.position.y, 3);
        // Through the connection in the middle of the edge the piece rises and he walks on.
        h.Run("key A 22", "key W 60");
        Assert.Equal(5.93f, player.position.z, 2);
        Assert.Equal(0, PieceAt(h, 4).transform.position.y, 3);
    }

    [Fact]
    public void PerimeterButtonsAddAPerimeterOnEachSideAndRemoveThem()
    {
        var h = Game();
        h.Run("frames 1", "call Generator/Origin CreatePerimeter");
        var sides = h.Find("Generator/Origin").transform.Cast<Transform>().Where(t => t.name == "Perimeter").ToArray();
        Assert.Equal(4, sides.Length);
        Assert.All(sides, s => Assert.Equal(0, s.up.y, 3));
        Assert.Equal(4, sides.Select(s => s.up.ToString()).Distinct().Count());
        h.Run("call Generator/Origin CleanupPerimeter");
        Assert.DoesNotContain(h.Find("Generator/Origin").transform.Cast<Transform>(), t => t.name == "Perimeter");
    }

    // Faults in the rules the tests above rest on.

    [Fact]
    public void PieceWithEmptySpawnStillRises()
    {
        // An empty spawn definition names no object; the piece it is drawn for must still rise.
        var h = Game("nothing");
        h.Run(Step, Step);
        Assert.Equal(0, PieceAt(h, 8).transform.position.y, 3);
        Assert.Equal("75% explored", Text(h, "Explored"));
    }

    [Fact]
    public void BatteryFoundAfterFlatChargeStillLights()
    {
        var h = Game();
        h.Run("frames 4500");
        Assert.Equal("0%", Text(h, "Battery"));
        h.Run("key W 60");
        Assert.True(h.Find("Player/Headlamp").activeSelf);
        Assert.Equal("29%", Text(h, "Battery"));
    }
}
