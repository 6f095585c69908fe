// Scene "Game" of the day/night game: what the scene file would hold, built in code.
using System;
using System.Collections.Generic;
using Pathfinding;
using UnityEngine;
using UnityEngine.ProBuilder;
using UnityEngine.UI;
using UnityStub;

/// <summary>
/// Builds the "Game" scene in code. It defines the layers, makes the pickup, dog, endcap, death
/// effect and tile prefabs inside an Engine.Prefabs scope, then creates the scene objects: player,
/// camera rig, UI canvas, game controller, pathfinding grid and world generator. The scene objects
/// receive those prefabs by reference. PickupPrefab, PiecePrefab, PieceObject and UiText are the
/// shared builders for these parts.
/// </summary>
public static class GameScene
{
    /// <summary>
    /// Edge length of a square tile in world units; it sizes the tile collider and mesh, the
    /// endcap's width and the connection offsets.
    /// </summary>
    const float PieceSize = 4;

    [Scene("Game")]
    public static void Build()
    {
        // The layers are defined before anything calls LayerMask.NameToLayer, which the endcap,
        // tiles and rocks use to look them up by name.
        Layers.Define(8, "Piece");
        Layers.Define(9, "PieceHidden");
        Layers.Define(10, "PieceWall");
        Layers.Define(11, "Obstacles");
        Layers.Define(12, "ObstaclesHidden");

        GameObject battery, ball, thrownBall, dog, endcap, deathfx;
        Piece crossing, crossingRocks, goal;
        // Everything made while this scope is open is later handed out as a reference: the thrown
        // ball to the player, the rest to the game controller and generator.
        using (Engine.Prefabs())
        {
            battery = PickupPrefab("Battery", Pickup.Type.BATTERY);
            ball = PickupPrefab("Ball", Pickup.Type.BALL);
            // A thrown ball is solid, so the thrower does not take it back at once.
            thrownBall = PickupPrefab("Thrown Ball", Pickup.Type.BALL);
            thrownBall.GetComponent<SphereCollider>().isTrigger = false;
            var body = thrownBall.AddComponent<Rigidbody>();
            body.mass = 0.2f;

            // The dog moves at 2.5 against the player's 4, and its trigger sphere has radius 0.5.
            dog = new GameObject("Dog");
            dog.AddComponent<Enemy>().speed = 2.5f;
            var dogCollider = dog.AddComponent<SphereCollider>();
            dogCollider.isTrigger = true;
            dogCollider.radius = 0.5f;

            deathfx = new GameObject("Death FX");

            endcap = new GameObject("Endcap");
            endcap.layer = LayerMask.NameToLayer("PieceWall");
            // The box is PieceSize wide, 1 high and 0.5 deep, centred at z -0.25, so it spans z
            // -0.5 to 0 behind the endcap's pivot.
            var capCollider = endcap.AddComponent<BoxCollider>();
            capCollider.center = new Vector3(0, 0.5f, -0.25f);
            capCollider.size = new Vector3(PieceSize, 1, 0.5f);

            // Crossings get all four connections; the rocky one also gets a hidden obstacle. The
            // goal gets only the first connection, "Connection S".
            crossing = PiecePrefab("Crossing", 4, false);
            crossingRocks = PiecePrefab("Crossing Rocks", 4, true);
            goal = PiecePrefab("Goal", 1, false);
            var flag = new GameObject("Flag");
            // The flag sits 1 above the goal tile's top, with a 2 by 2 by 2 trigger carrying Win.
            flag.transform.SetParent(goal.transform, false);
            flag.transform.localPosition = new Vector3(0, 1, 0);
            flag.AddComponent<Win>();
            var flagCollider = flag.AddComponent<BoxCollider>();
            flagCollider.isTrigger = true;
            flagCollider.size = new Vector3(2, 2, 2);
        }

        // Light and camera
        var sun = new GameObject("Sun").AddComponent<Light>();
        sun.type = LightType.Directional;

        var player = new GameObject("Player");
        player.tag = "Player";
        // With a capsule of height 2 centred on the pivot, a player at y 1 has its bottom at y 0,
        // the height of a tile's top.
        player.transform.position = new Vector3(0, 1, 0);
        var capsule = player.AddComponent<CapsuleCollider>();
        capsule.height = 2;
        capsule.radius = 0.4f;
        var rb = player.AddComponent<Rigidbody>();
        // A kinematic body without gravity is not moved by physics forces, so only code moves the
        // player.
        rb.isKinematic = true;
        rb.useGravity = false;
        player.AddComponent<PlayerInput>();
        player.AddComponent<PlayerMover>().speed = 4;
        var headlamp = new GameObject("Headlamp");
        headlamp.transform.SetParent(player.transform, false);
        headlamp.AddComponent<Light>().type = LightType.Spot;
        // The headlamp and the throw indicator start inactive under the player.
        headlamp.SetActive(false);
        var indicator = new GameObject("Throw Indicator");
        indicator.transform.SetParent(player.transform, false);
        indicator.SetActive(false);
        var p = player.AddComponent<Player>();
        p.headlampLight = headlamp;
        p.throwIndicator = indicator;
        p.maxThrowDist = 3;
        // Only the BALL type has a definition, and it throws the solid thrown-ball prefab, not the
        // trigger ball that is picked up.
        p.pickupDefinitions = new[] { new Player.PickupDefinition { type = Pickup.Type.BALL, prefab = thrownBall } };

        var rig = new GameObject("Camera Rig");
        rig.transform.position = player.transform.position;
        // objectToFocusOn is set through Inspector because the field is not public.
        Inspector.Set(rig.AddComponent<CameraSmoothMovement>(), "objectToFocusOn", player);
        var cameraObject = new GameObject("Main Camera");
        cameraObject.tag = "MainCamera";
        cameraObject.transform.SetParent(rig.transform, false);
        // Backed off along the view direction of Euler(60, 45, 0).
        cameraObject.transform.localPosition = new Vector3(-7.07f, 17.32f, -7.07f);
        cameraObject.AddComponent<Camera>();
        var iso = cameraObject.AddComponent<IsoCamera>();
        iso.tilt = 60;
        iso.distance = 8;

        // UI
        var canvas = new GameObject("Canvas");
        canvas.AddComponent<Canvas>();
        var ui = canvas.AddComponent<UIController>();
        // Time, battery and explored texts start empty.
        ui.timeText = UiText(canvas, "Time", "");
        ui.batteryText = UiText(canvas, "Battery", "");
        ui.exploredText = UiText(canvas, "Explored", "");
        ui.ballIcon = new GameObject("Ball Icon");
        ui.ballIcon.transform.SetParent(canvas.transform, false);
        ui.ballIcon.AddComponent<Image>();
        ui.ballIcon.SetActive(false);
        // The win and death screens are texts whose game objects start inactive.
        ui.winScreen = UiText(canvas, "Win Screen", "You made it home").gameObject;
        ui.winScreen.SetActive(false);
        ui.deathScreen = UiText(canvas, "Death Screen", "You were caught").gameObject;
        ui.deathScreen.SetActive(false);

        // Game controller
        var gcObject = new GameObject("GameController");
        gcObject.tag = "GameController";
        var gc = gcObject.AddComponent<GameController>();
        gc.uiController = ui;
        // The four sounds are separate AudioSources on the controller's own object.
        gc.pickupSound = gcObject.AddComponent<AudioSource>();
        gc.throwSound = gcObject.AddComponent<AudioSource>();
        gc.connectSound = gcObject.AddComponent<AudioSource>();
        gc.endcapSound = gcObject.AddComponent<AudioSource>();
        gc.drainRate = 0.05f;
        gc.deathfx = deathfx;
        gc.sun = sun;
        gc.dayColor = new Color(0.8f, 0.8f, 0.75f);
        gc.nightColor = new Color(0.05f, 0.05f, 0.15f);
        gc.dayCameraBg = new Color(0.55f, 0.75f, 0.9f);
        gc.nightCameraBg = new Color(0.02f, 0.02f, 0.08f);
        gc.daySunBg = new Color(1f, 0.95f, 0.85f);
        gc.nightSunBg = new Color(0.2f, 0.25f, 0.5f);
        gc.daySunAngle = 50;
        gc.nightSunAngle = -10;
        gc.dayCycleTime = 60;
        gc.nightTransitionTime = 4;
        gc.campgroundSize = 4;

        // Pathfinding
        var pathObject = new GameObject("Pathfinding");
        var astar = pathObject.AddComponent<AstarPath>();
        var grid = (GridGraph)astar.data.AddGraph(typeof(GridGraph));
        // 60 by 60 nodes at 0.5 units each cover a 30 by 30 area centred on the origin.
        grid.SetDimensions(60, 60, 0.5f);
        // The grid sits at y -0.5, the middle of a tile's collider, which spans y -1 to 0.
        grid.center = new Vector3(0, -0.5f, 0);
        var pathController = pathObject.AddComponent<PathController>();
        pathController.player = player.transform;

        // World
        var genObject = new GameObject("Generator");
        // The origin comes from PieceObject, not PiecePrefab, so unlike the generated tiles it has
        // no SpawnPoint.
        var origin = PieceObject("Origin", 4, false);
        origin.transform.SetParent(genObject.transform, false);
        var gen = genObject.AddComponent<Generator>();
        gen.player = p;
        gen.endcapPrefab = endcap;
        gen.pieces = new[] { crossing, crossingRocks };
        gen.origin = origin;
        gen.winPiece = goal;
        gen.pathController = pathController;
        // The weights add up to 5, with "empty" at 2, twice any other. Only the battery has
        // guaranteeFirst.
        gen.spawnDefinitions = new[] {
            new Generator.SpawnDefinition { guaranteeFirst = true, objectToSpawn = battery, weight = 1 },
            new Generator.SpawnDefinition { objectToSpawn = ball, weight = 1 },
            new Generator.SpawnDefinition { objectToSpawn = dog, weight = 1 },
            new Generator.SpawnDefinition { empty = true, weight = 2 },
        };
    }

    /// <summary>
    /// Pickups are trigger spheres of radius 0.4; GameScene makes the thrown ball solid afterwards.
    /// </summary>
    static GameObject PickupPrefab(string name, Pickup.Type type)
    {
        var go = new GameObject(name);
        go.AddComponent<Pickup>().type = type;
        var collider = go.AddComponent<SphereCollider>();
        collider.isTrigger = true;
        collider.radius = 0.4f;
        return go;
    }

    /// <summary>
    /// A generated tile is a PieceObject plus a SpawnPoint child 0.5 above its top, stored in
    /// piece.SpawnPoint.
    /// </summary>
    static Piece PiecePrefab(string name, int connections, bool rocks)
    {
        var piece = PieceObject(name, connections, rocks);
        var spawn = new GameObject("SpawnPoint");
        spawn.transform.SetParent(piece.transform, false);
        spawn.transform.localPosition = new Vector3(0, 0.5f, 0);
        piece.SpawnPoint = spawn;
        return piece;
    }

    // A square tile, its top at the pivot's height, with connections on up to four edges
    // (back first, since a tile with one connection is entered from it).
    static Piece PieceObject(string name, int connections, bool rocks)
    {
        var go = new GameObject(name);
        go.layer = LayerMask.NameToLayer("Piece");
        var box = go.AddComponent<BoxCollider>();
        // Centre y -0.5 with height 1 gives y -1 to 0, so the collider's top is at the pivot.
        box.center = new Vector3(0, -0.5f, 0);
        box.size = new Vector3(PieceSize, 1, PieceSize);
        // The tile's ProBuilder mesh, the collider's box: corner i has bit 1 for +x, 2 for the top, 4 for +z;
        // the faces (top, bottom, S, N, W, E) are wound so their normals point out.
        var mesh = go.AddComponent<ProBuilderMesh>();
        for (int i = 0; i < 8; i++)
            mesh.positions.Add(new Vector3((i & 1) == 0 ? -PieceSize / 2 : PieceSize / 2, (i & 2) == 0 ? -1 : 0, (i & 4) == 0 ? -PieceSize / 2 : PieceSize / 2));
        foreach (var q in new[] { new[] { 2, 6, 7, 3 }, new[] { 0, 1, 5, 4 }, new[] { 0, 2, 3, 1 }, new[] { 5, 7, 6, 4 }, new[] { 4, 6, 2, 0 }, new[] { 1, 3, 7, 5 } })
            mesh.faces.Add(new Face { indexes = { q[0], q[1], q[2], q[0], q[2], q[3] } });
        var piece = go.AddComponent<Piece>();

        var obstacles = new List<GameObject>();
        if (rocks)
        {
            var rock = new GameObject("Rocks");
            // The rock sits in the +x/+z corner. Its 0.8-wide box spans 0.9 to 1.7 on both axes,
            // inside the tile's half-size of 2.
            rock.layer = LayerMask.NameToLayer("ObstaclesHidden");
            rock.transform.SetParent(go.transform, false);
            rock.transform.localPosition = new Vector3(1.3f, 0.5f, 1.3f);
            rock.AddComponent<BoxCollider>().size = new Vector3(0.8f, 1, 0.8f);
            obstacles.Add(rock);
        }
        // hiddenObstacles is always set, as an empty array on a tile without rocks.
        Inspector.Set(piece, "hiddenObstacles", obstacles.ToArray());

        // yaws and names pair by index, and the first connections entries are used. Example: yaw
        // 180 puts "Connection S" at (0, 0.5, -2) on the back edge, and yaw 90 puts E at (2, 0.5,
        // 0).
        float[] yaws = { 180, 0, 90, 270 };
        string[] names = { "Connection S", "Connection N", "Connection E", "Connection W" };
        for (int i = 0; i < connections; i++)
        {
            var c = new GameObject(names[i]);
            c.transform.SetParent(go.transform, false);
            var rotation = Quaternion.Euler(0, yaws[i], 0);
            c.transform.localRotation = rotation;
            c.transform.localPosition = rotation * Vector3.forward * (PieceSize / 2) + Vector3.up * 0.5f;
            var trigger = c.AddComponent<BoxCollider>();
            trigger.isTrigger = true;
            // Each connection is a trigger 2 wide and 0.5 deep, lying along its edge because it is
            // rotated with the connection.
            trigger.size = new Vector3(2, 1, 0.5f);
            c.AddComponent<Connection>();
        }
        return piece;
    }

    /// <summary>
    /// Creates a named child of the canvas holding a Text with the given string, and returns the
    /// Text.
    /// </summary>
    static Text UiText(GameObject canvas, string name, string text)
    {
        var go = new GameObject(name);
        go.transform.SetParent(canvas.transform, false);
        var t = go.AddComponent<Text>();
        t.text = text;
        return t;
    }
}
