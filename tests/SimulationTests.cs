// One short test for each job of the simulation, run through the scripts in the example's layout,
// frame by frame, then the rules that the jobs rest on.
using System;
using System.Linq;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior (DisableTestParallelization = true)]

/// <summary>
/// Engine and Time are static, so each test starts with Layout.Build, which clears them. The
/// assembly attribute keeps the tests from running in parallel.
/// </summary>
public class SimulationTests
{
    // Where car_movement places a car of approaches 1 to 4 on the crossing; the roundabout's are 40 to the right.
    static readonly Vector2[] starts = { default, new Vector2 (0.28f, -17), new Vector2 (-0.28f, 17), new Vector2 (-17, -0.28f), new Vector2 (17, 0.28f) };

    static Transform[] Cars ()
    {
        // Skip(1) drops the "car" object's own transform, which GetComponentsInChildren lists
        // first, and keeps what lies below it.
        return GameObject.Find ("car").transform.GetComponentsInChildren<Transform> ().Skip (1).ToArray ();
    }

    // The approach a car came from, by its heading: 1 north, 2 south, 3 east, 4 west.
    static int Approach (Transform car)
    {
        Vector3 up = car.up;
        // With up = (-sin a, cos a), an angle of 0 gives (0, 1), which is 1. 180 gives (0, -1),
        // which is 2. 270 gives (1, 0), which is 3, and 90 gives (-1, 0), which is 4. The 0.5
        // bounds tell the four right-angle headings apart.
        return up.y > 0.5f ? 1 : up.y < -0.5f ? 2 : up.x > 0.5f ? 3 : 4;
    }

    // A car made as Manege_code makes one, again until it is at the wanted approach.
    static GameObject Car (Manege_code m, bool circle, int approach)
    {
        // Instantiate's SetActive runs the clone's Awake before the heading is read, and isCircle
        // is set again before each clone. A clone at another approach is destroyed between frames,
        // which removes it at once.
        while (true)
        {
            m.isCircle = circle;
            GameObject car = (GameObject) UnityEngine.Object.Instantiate (m.car);
            if (Approach (car.transform) == approach)
            {
                return car;
            }
            UnityEngine.Object.Destroy (car);
        }
    }

    static bool Until (Func<bool> done, float seconds)
    {
        // Checks before each step and stops at the first success. The check after the loop lets a
        // condition met on the last step count. From t = 0 with seconds = 3, that is at most 150
        // steps.
        for (float end = Time.time + seconds; Time.time < end; Engine.Step ())
        {
            if (done ())
            {
                return true;
            }
        }
        return done ();
    }

    static bool Gone (GameObject car)
    {
        return !Cars ().Contains (car.transform);
    }

    static bool Near (Vector3 p, Vector2 q)
    {
        // Only x and y are compared, to within 0.001.
        return Math.Abs (p.x - q.x) < 0.001f && Math.Abs (p.y - q.y) < 0.001f;
    }

    [Fact]
    public void Spawning_makes_a_car_at_an_approach_of_each_junction_every_period ()
    {
        Layout.Build ();
        for (int spawn = 1; spawn <= 2; spawn++)
        {
            Assert.True (Until (() => Cars ().Length == 2 * spawn, 3));
            Assert.Equal (2 * spawn, Time.time, 1);
        }
        // Skip(2) leaves the second pair. Ordering by x puts the crossing's car, near x = 0,
        // before the roundabout's, near x = 40.
        Transform[] made = Cars ().Skip (2).OrderBy (t => t.position.x).ToArray ();
        for (int junction = 0; junction < 2; junction++)
        {
            Vector2 start = starts[Approach (made[junction])];
            Assert.True (Near (made[junction].position, new Vector2 (start.x + 40 * junction, start.y)));
        }
    }

    [Fact]
    public void A_car_in_a_spawn_checking_area_blocks_spawns_at_that_approach_of_that_junction ()
    {
        Manege_code m = Layout.Build ();
        // A car-tagged box is left on approach 1's spawn point of the crossing only. For 6 s no
        // crossing car may come from approach 1, while the roundabout's approach 1 must still get
        // one.
        m.traffic_per_minute = 300;
        GameObject blocker = new GameObject ("blocker");
        blocker.tag = "car";
        blocker.AddComponent<BoxCollider2D> ().size = new Vector2 (0.4f, 0.4f);
        blocker.transform.position = starts[1];
        bool roundabout = false;
        for (Engine.Step (); Time.time < 6; Engine.Step ())
        {
            Assert.DoesNotContain (Cars (), t => t.position.x < 20 && Approach (t) == 1);
            roundabout |= Cars ().Any (t => t.position.x > 20 && Approach (t) == 1);
        }
        Assert.True (roundabout);
        // At (5, 5) the blocker is off that spawn point, so approach 1 of the crossing must spawn
        // again within 6 s.
        blocker.transform.position = new Vector2 (5, 5);
        Assert.True (Until (() => Cars ().Any (t => t.position.x < 20 && Approach (t) == 1), 6));
    }

    [Fact]
    public void The_lights_alternate_and_a_car_stands_in_an_active_stop_line_until_it_turns_off ()
    {
        Manege_code m = Layout.Build ();
        m.traffic_per_minute = 0;
        BoxCollider2D v1 = m.stop_trigger_vertical1.GetComponent<BoxCollider2D> ();
        BoxCollider2D h1 = m.stop_trigger_horizental1.GetComponent<BoxCollider2D> ();
        GameObject car = Car (m, false, 1);
        // After 9.8 s the northbound car stands around vertical1's line at y = -2, while that box
        // is on and horizental1's is off.
        Engine.Run (9.8f);
        float y = car.transform.position.y;
        Assert.InRange (y, -2.7f, -1.3f);
        Assert.True (v1.enabled && !h1.enabled);
        // Near t = 10.2 both boxes are on and the car has not moved. With wating_time 2, by t =
        // 12.3 only horizental1 is on and the car has moved on.
        Engine.Run (0.4f);
        Assert.True (v1.enabled && h1.enabled);
        Assert.Equal (y, car.transform.position.y);
        Engine.Run (2.1f);
        Assert.True (!v1.enabled && h1.enabled);
        Assert.True (car.transform.position.y > y);
        // The same pattern repeats after the next light_time of 10: both on near t = 22.4, then
        // vertical1 alone by t = 24.5.
        Engine.Run (10.1f);
        Assert.True (v1.enabled && h1.enabled);
        Engine.Run (2.1f);
        Assert.True (v1.enabled && !h1.enabled);
    }

    [Fact]
    public void A_crossing_car_speeds_up_crosses_leaves_and_counts_to_the_crossing ()
    {
        Manege_code m = Layout.Build ();
        m.traffic_per_minute = 0;
        GameObject car = Car (m, false, 3);
        Engine.Run (1.5f);
        float x = car.transform.position.x;
        Engine.Step ();
        // After 1.5 s at accel 4, the car moves a full speed of 4 × 0.02 = 0.08 per step.
        Assert.Equal (m.speed * Engine.FixedStep, car.transform.position.x - x, 4);
        Assert.True (Until (() => Gone (car), 15));
        // It is removed only beyond x = 18, the edge of the crossing's 36-wide render_zone.
        Assert.True (car.transform.position.x > 18);
        Assert.Equal (1, m.Ccar_pass);
        Assert.Equal (0, m.Rcar_pass);
        // With one car made at t = 0, the crossing's total time equals the time it left.
        Assert.Equal (Time.time, m.CAll_car_time, 3);
        Assert.Equal (m.CAll_car_time.ToString (), m.Ccarcounter.text);
    }

    [Fact]
    public void A_roundabout_car_circles_the_island_and_leaves_on_the_far_side_in_its_own_lane ()
    {
        Manege_code m = Layout.Build ();
        m.traffic_per_minute = 0;
        // Each exit is on the far side, 6 from the centre, keeping the approach's lane offset.
        // Approach 1 enters at x = 40.28 from the south and leaves at (40.28, 6).
        Vector2[] exits = { default, new Vector2 (40.28f, 6), new Vector2 (39.72f, -6), new Vector2 (46, -0.28f), new Vector2 (34, 0.28f) };
        for (int approach = 1; approach <= 4; approach++)
        {
            GameObject car = Car (m, true, approach);
            Vector3 heading = car.transform.up;
            bool quarter = false;
            Assert.True (Until (() =>
            {
                // A quarter of the way round: on the side of the island to the right of the approach.
                Vector3 p = car.transform.position - new Vector3 (40, 0, 0);
                // The cross product of the offset from the centre and the heading. For approach 1,
                // with heading (0, 1), it is p.x, so the car must pass x > 43.5, east of the
                // island.
                quarter |= p.x * heading.y - p.y * heading.x > 3.5f;
                return Near (car.transform.position, exits[approach]);
            }, 15));
            Assert.True (quarter);
            Assert.Equal (approach, Approach (car.transform));
            Assert.True (Until (() => Gone (car), 15));
            // One car per approach is made in turn, so the count reaches the approach's number.
            Assert.Equal (approach, m.Rcar_pass);
        }
        Assert.Equal (0, m.Ccar_pass);
        // After four cars the shown value is the total time divided by 4.
        Assert.Equal ((m.RAll_car_time / 4).ToString (), m.Rcarcounter.text);
    }

    [Fact]
    public void A_car_that_leaves_the_island_before_its_third_Rflag_keeps_circling_it ()
    {
        Manege_code m = Layout.Build ();
        m.traffic_per_minute = 0;
        GameObject car = Car (m, true, 1);
        // The car passes the south and east Rflags. With turn_right then off, it must still carry
        // on round to the north side and leave at its exit within 1 s.
        Assert.True (Until (() => car.transform.position.x > 43.5f, 10));
        GameObject.Find ("turn_right").GetComponent<BoxCollider2D> ().enabled = false;
        Assert.True (Until (() => car.transform.position.x > 40.5f && car.transform.position.y > 3, 10));
        Assert.True (Until (() => Near (car.transform.position, new Vector2 (40.28f, 6)), 1));
    }

    [Fact]
    public void A_Counter_keeps_the_cars_inside_and_shows_cars_a_minute_since_the_first_left ()
    {
        Manege_code m = Layout.Build ();
        m.traffic_per_minute = 0;
        Counter counter = GameObject.Find ("Ccounter").GetComponent<Counter> ();
        // An eastbound car, then a westbound one 3 s later. Each enters and leaves the 4 by 4 area
        // in turn.
        Car (m, false, 3);
        Engine.Run (3);
        Car (m, false, 4);
        Assert.True (Until (() => counter.InCarCount == 1, 5));
        Assert.True (Until (() => counter.InCarCount == 0, 5));
        float first = Time.time;
        Assert.True (Until (() => counter.InCarCount == 1, 5));
        Assert.True (Until (() => counter.InCarCount == 0, 5));
        // One car over the seconds since the first left, scaled to a minute. With a 3 s gap, that
        // reads 20.
        Assert.Equal (1 / (Time.time - first) * 60, float.Parse (counter.text.text), 3);
    }

    [Fact]
    public void The_roundabout_entries_close_while_its_Counter_holds_can_in_car_cars ()
    {
        Manege_code m = Layout.Build ();
        m.traffic_per_minute = 0;
        // A limit of one car, so the first car inside the area closes all four entries.
        m.can_in_car = 1;
        Counter counter = m.Counter.GetComponent<Counter> ();
        BoxCollider2D[] entries = m.Round_st.Select (o => o.GetComponent<BoxCollider2D> ()).ToArray ();
        Car (m, true, 1);
        Assert.True (Until (() => counter.InCarCount == 1, 5));
        Assert.All (entries, e => Assert.True (e.enabled));
        GameObject held = Car (m, true, 3);
        // The second car, on approach 3, stands still at its closed entry. Once the area is empty
        // the entries open and the car moves within 0.5 s.
        Engine.Run (3);
        float x = held.transform.position.x;
        Engine.Step ();
        Assert.Equal (x, held.transform.position.x);
        Assert.True (Until (() => counter.InCarCount == 0, 5));
        Assert.All (entries, e => Assert.False (e.enabled));
        Engine.Run (0.5f);
        Assert.True (held.transform.position.x > x);
    }

    [Fact]
    public void The_sliders_set_and_show_the_light_time_and_the_traffic_per_minute ()
    {
        Manege_code m = Layout.Build ();
        // Set as the slider callbacks would. At 60 per minute each junction has a car by t = 1.2,
        // and with a light time of 4 horizental1 is on by t = 4.3.
        m.lt_slider.value = 4;
        m.set_light_time ();
        m.tpm_slider.value = 60;
        m.set_traffic_per_minute ();
        Assert.Equal ("4", m.lt_number.text);
        Assert.Equal ("60", m.tpm_number.text);
        Engine.Run (1.2f);
        Assert.Equal (2, Cars ().Length);
        Engine.Run (3.1f);
        Assert.True (m.stop_trigger_horizental1.GetComponent<BoxCollider2D> ().enabled);
    }

    [Fact]
    public void The_camera_button_switches_between_the_junctions_and_back ()
    {
        Manege_code m = Layout.Build ();
        m.Camera_Cange ();
        Assert.True (!m.Ccamera.enabled && m.Rcamera.enabled);
        m.Camera_Cange ();
        Assert.True (m.Ccamera.enabled && !m.Rcamera.enabled);
    }

    [Fact]
    public void Reset_removes_every_car_restarts_the_Counters_and_then_clears_the_passes ()
    {
        Manege_code m = Layout.Build ();
        Engine.Run (30);
        Assert.NotEmpty (Cars ());
        Assert.True (m.Ccar_pass > 0 && m.Rcar_pass > 0);
        reset button = GameObject.Find ("car").GetComponent<reset> ();
        // Called between frames, so the cars' Destroy takes effect at once. The passes are still
        // nonzero and clear only during the next frame.
        button.Reset ();
        Assert.Empty (Cars ());
        Assert.True (m.Ccar_pass > 0);
        Engine.Step ();
        Assert.Equal (0, m.Ccar_pass + m.Rcar_pass);
        Assert.Equal (0, m.CAll_car_time + m.RAll_car_time);
        foreach (GameObject area in new[] { button.Ccounter, button.Rcounter })
        {
            Counter counter = area.GetComponent<Counter> ();
            Assert.Equal (0, counter.InCarCount);
            // Both counts are back at zero, and both areas show "0".
            Assert.Equal ("0", counter.text.text);
        }
    }
}
