/*
 * Exercises single game scripts in a loaded mission: the path-driving cars and runner, the turret,
 * the frame-rate label, the focus image, tap logging and the path highlight. Each test sets up its
 * scene through the World base, runs a counted number of frames, then checks positions, text or
 * component state left behind. Path vertex positions come from the mesh of the "path" resource.
 */
using System;
using System.IO;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

public class ComponentTests : World
{
    /// <summary>
    /// The vertices of the "path" resource's shared mesh, read afresh on each call; the driving
    /// tests measure car positions against these to check movement vertex by vertex.
    /// </summary>
    static Vector3[] Path() => Resources.Load<GameObject>("path").GetComponent<MeshFilter>().sharedMesh.vertices;

    [Fact]
    public void Cars_drive_the_path_the_follower_at_its_axis_distance_and_an_impulse_fades()
    {
        Level("mission_1");
        train car = Find<train>("lead_car");
        Transform follower = GameObject.Find("follow_car").transform;
        Vector3 p = car.transform.position;
        // Thirty frames at 1/30 s each (the next test's speed 30 gives 1 m a frame) are one second
        // of driving; the straight-line distance covered is checked to lie within 9 to 10 m.
        Frames(30);
        Assert.InRange(Vector3.Distance(p, car.transform.position), 9f, 10f);
        Assert.Equal(50f, Vector3.Distance(new Vector3(60f, 0f, 60f), car.transform.position), 0.2f); // on the loop
        // The follower stays 15 m from the car, within 0.01, even while the car is on the loop.
        Assert.Equal(15f, Vector3.Distance(car.transform.position, follower.position), 0.01f);

        // An impulse: four frames later it has been spent (accel is no longer positive) and has
        // left the speed at 10.22; ten more frames check the speed holds.
        car.accel = 0.1f;
        Frames(4);
        Assert.Equal(10.22f, car.speed, 3);
        Assert.True(car.accel <= 0);
        Frames(10); // a spent impulse takes no speed away
        Assert.Equal(10.22f, car.speed, 3);
    }

    [Fact]
    public void A_driving_car_reaches_each_vertex_without_overshooting_and_loops()
    {
        Level("mission_1");
        Vector3[] v = Path();
        // A fresh copy of the lead car, so the scene's own car runs on separately; its speed is
        // set before it runs a frame.
        train car = UnityEngine.Object.Instantiate(Find<train>("lead_car"));
        car.speed = 30f; // 1 m a frame; it starts on vertex 40
        Frames(7);
        // Seven frames at 1 m a frame, yet the expected distance from vertex 40 is 6 m, not 7.
        Assert.Equal(6f, Vector3.Distance(v[40], car.transform.position), 3);
        float left = Vector3.Distance(v[42], car.transform.position);
        Frames(1);
        // Exactly one metre nearer vertex 42 after one frame: the car steps along the segment by
        // its speed and does not jump to or past the vertex.
        Assert.Equal(left - 1f, Vector3.Distance(v[42], car.transform.position), 3);
        Frames(60);
        // on round the loop's end: past vertex 0, by vertex 2
        Assert.True(Vector3.Distance(v[2], car.transform.position) < 2f);
    }

    [Fact]
    public void A_runner_runs_the_vertices_at_its_speed_and_loops()
    {
        Level("mission_1");
        Vector3[] v = Path();
        trainFBX runner = UnityEngine.Object.Instantiate(Find<trainFBX>("runner")); // starts on vertex 0
        Frames(2);
        Assert.Equal(0.5f, Vector3.Distance(v[0], runner.transform.position), 3);
        runner.speed = 1000f; // a vertex a frame, and a frame to move on
        Frames(2 * v.Length - 1);
        // Exact equality: after a full lap the runner must sit on vertex 0, not merely near it.
        Assert.True(runner.transform.position == v[0]);
    }

    [Fact]
    public void The_turret_faces_its_target_and_holds_while_its_car_collides()
    {
        Level("mission_1");
        Transform turret = GameObject.Find("bashnya").transform;
        Bashnya b = turret.GetComponent<Bashnya>();
        // Facing means forward points from the aimed point (LookTo_shift taken from LookTo's local
        // space into world space) through the turret; the vectors are compared exactly.
        bool Facing() => turret.forward == (turret.position - b.LookTo.TransformPoint(b.LookTo_shift)).normalized;
        Assert.True(Facing());

        GameObject rock = new GameObject("rock");
        // A trigger box at the origin of the turret's parent; repair_mode is set on the first
        // checked car before the frame runs, and that frame reports a collision.
        rock.AddComponent<BoxCollider>().isTrigger = true;
        rock.transform.SetParent(turret.parent, false);
        b.tc_to_check[0].repair_mode = 1f;
        Quaternion held = turret.localRotation;
        Frames(1);
        Assert.True(b.tc_to_check[0].collided);
        Assert.Equal(held, turret.localRotation);
        // While the collision lasts, the turret's rotation is held and LookTo_shift.x reads 3.
        Assert.Equal(3f, b.LookTo_shift.x);

        // Moving the rock 100 m up clears the collision within one frame, and the turret faces its
        // target again.
        rock.transform.localPosition = new Vector3(0f, 100f, 0f);
        Frames(1);
        Assert.False(b.tc_to_check[0].collided);
        Assert.True(Facing());
    }

    [Fact]
    public void The_fps_label_gives_version_and_rate_capped_at_254_but_not_in_a_distribution_build()
    {
        // With the distribution flag set, no GUI text is drawn after a frame with both scenes
        // added.
        Scenes.Add<Advertisment>("Advertisment").For_Distribution = true;
        Scenes.Add<FPSDisplay>("FPS");
        Frames(1);
        Assert.Null(Host.GuiText);

        PlayerPrefs.SetFloat("Version", 1.5f);
        SceneManager.LoadScene("mission_1");
        Frames(1); // the smoothed frame time starts near 0
        // With the smoothed frame time near zero, the rate would be huge, so 254 shows the cap;
        // the version is shown to three decimals, followed by three spaces.
        Assert.Equal("1.500   254", Host.GuiText);
        Frames(60);
        // After 60 frames the smoothing settles on the fixed 1/30 s frame time, which gives 30.
        Assert.Equal("1.500   30", Host.GuiText);
    }

    [Fact]
    public void The_focus_image_is_twice_the_larger_canvas_side()
    {
        SceneManager.LoadScene("mission_1");
        // A canvas scale of 1.5 on a 1920-pixel-wide screen (the tap test aims at its centre, 960
        // by 540) gives 1280 units on the larger side; twice that is the expected 2560 on both
        // axes.
        Find<Canvas>("Canvas").scaleFactor = 1.5f;
        Frames(1);
        Assert.Equal(new Vector2(2560f, 2560f), Find<Image>("Image_BUTTON_FOCUS").rectTransform.sizeDelta);
    }

    [Fact]
    public void A_new_tap_on_an_object_logs_its_name()
    {
        Level("mission_1");
        // Logging is switched on explicitly; the captured Console.Out is where the tapped name is
        // expected to arrive.
        Debug.unityLogger.logEnabled = true; // as in a development build
        Transform cam = Camera.main.transform;
        // A collider 20 m straight ahead of the main camera, so a ray from the screen centre
        // reaches it.
        new GameObject("crate").AddComponent<BoxCollider>().transform.position = cam.TransformPoint(new Vector3(0f, 0f, 20f));
        StringWriter log = new StringWriter();
        TextWriter console = Console.Out;
        Console.SetOut(log);
        Host.Touches.Add(new Touch { position = new Vector2(960f, 540f), phase = TouchPhase.Began });
        Frames(1);
        // The same touch held still on a second frame must not log again: the expected log has
        // exactly one line.
        Host.Touches[0] = new Touch { position = new Vector2(960f, 540f), phase = TouchPhase.Stationary };
        Frames(1);
        // Console output is restored before the assert.
        Console.SetOut(console);
        Assert.Equal("User tapped on game object crate" + Environment.NewLine, log.ToString());
    }

    [Fact]
    public void The_path_highlight_sets_its_line_and_opacity()
    {
        Level("mission_1");
        path_highlight ph = Find<path_highlight>("path_highlight");
        LineRenderer line = ph.GetComponent<LineRenderer>();
        ph.set_position(new[] { Vector3.zero, Vector3.one, Vector3.up });
        // set_position passes on all three points: the count is 3 and the second point comes back
        // unchanged.
        Assert.Equal((3, Vector3.one), (line.positionCount, line.GetPosition(1)));
        ph.set_opacity(0.2f);
        // The whole tint is checked: opacity sets the alpha while red, green and blue stay 1, 0.8
        // and 0.
        Assert.Equal(new Color(1f, 0.8f, 0f, 0.2f), line.sharedMaterial.GetColor("_TintColor"));
    }
}
