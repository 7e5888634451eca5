// The scene, laid out in code in the engine's place: the objects that the scripts look up or react
// to, with the inspector values that they read. The light-controlled crossing lies around (0, 0) and
// the roundabout around (40, 0); each approach lane is 0.28 from its road's centre line.
using UnityEngine;
using UnityEngine.UI;
using TMPro;

public static class Layout
{
    /// <summary>
    /// Clears the scene, then builds both junctions and the controls around one Manege_code, and
    /// returns it so that callers can reach the rest. Every test calls it first.
    /// </summary>
    public static Manege_code Build ()
    {
        // Engine keeps its objects and pending Invokes in static lists. Without this, the objects
        // from an earlier Build would keep getting frames and triggers.
        Engine.Clear ();
        // The object is active, so AddComponent runs the script's Awake at once. That happens
        // before any of the values below are set.
        Manege_code mcode = Make ("ProgramManeger").AddComponent<Manege_code> ();
        mcode.wating_time = 2;
        mcode.light_time = 10;
        mcode.traffic_per_minute = 30;
        mcode.speed = 4;
        mcode.accel = 4;
        mcode.round_gap = 6;
        mcode.can_in_car = 3;

        // The prefab is inactive, so Step, Find and the trigger pass all skip it, and its
        // car_movement never wakes. Instantiate copies its components, including gap = 40, and
        // activates only the clone.
        GameObject prefab = new GameObject ("Car");
        prefab.SetActive (false);
        prefab.tag = "car";
        Box (prefab, 0.4f, 0.4f);
        prefab.AddComponent<car_movement> ().gap = 40;
        mcode.car = prefab;

        // Each stop line is a 0.4 by 1 box on its lane, 2 from the crossing's centre. For example,
        // vertical1 at (0.28, -2) sits on approach 1's lane, whose cars start at (0.28, -17).
        mcode.stop_trigger_vertical1 = Make ("stop_trigger_vertical1", "stop_trigger", 0.28f, -2, 0.4f, 1);
        mcode.stop_trigger_vertical2 = Make ("stop_trigger_vertical2", "stop_trigger", -0.28f, 2, 0.4f, 1);
        mcode.stop_trigger_horizental1 = Make ("stop_trigger_horizental1", "stop_trigger", -2, -0.28f, 1, 0.4f);
        mcode.stop_trigger_horizental2 = Make ("stop_trigger_horizental2", "stop_trigger", 2, 0.28f, 1, 0.4f);
        GameObject Ccounter = Area ("Ccounter", 0, 4);
        // Reaches 18 each way from the centre, so every spawn point, at 17, lies inside it.
        Make ("render_zone", "render_zone", 0, 0, 36, 36);

        // Three boxes share the centre (40, 0). The 6 by 6 "turn_left" box lies inside the 8 by 8
        // "turn_right" box, and the four Rflag boxes sit 4.2 out, across the edge of turn_right.
        Make ("island", "turn_left", 40, 0, 6, 6);
        Make ("turn_right", "turn_right", 40, 0, 8, 8);
        Make ("Rflag_south", "Rflag", 40, -4.2f, 2, 2.4f);
        Make ("Rflag_east", "Rflag", 44.2f, 0, 2.4f, 2);
        Make ("Rflag_north", "Rflag", 40, 4.2f, 2, 2.4f);
        Make ("Rflag_west", "Rflag", 35.8f, 0, 2.4f, 2);
        // Ordered south, north, west, east, which gives the lanes of approaches 1 to 4. Each entry
        // is 8 from the centre with the crossing's 0.28 lane offsets: approach 1's lane is x =
        // 40.28.
        mcode.Round_st = new GameObject[]
        {
            Make ("Round_st_south", "stop_trigger", 40.28f, -8, 0.4f, 1),
            Make ("Round_st_north", "stop_trigger", 39.72f, 8, 0.4f, 1),
            Make ("Round_st_west", "stop_trigger", 32, -0.28f, 1, 0.4f),
            Make ("Round_st_east", "stop_trigger", 48, 0.28f, 1, 0.4f),
        };
        // Being 12 wide, it reaches 6 from the centre: past turn_right's 4 but short of the entry
        // lines at 8.
        mcode.Counter = Area ("Rcounter", 40, 12);
        Make ("render_zone", "render_zone", 40, 0, 36, 36);

        // Runs twice, with round = 0 and then 40, so that each junction gets the same four checks
        // shifted by 40 in x.
        for (int round = 0; round <= 40; round += 40)
        {
            // The spawn points of approaches 1 to 4, as car_movement places its cars.
            Check (1, round, 0.28f, -17, 0.4f, 1);
            Check (2, round, -0.28f, 17, 0.4f, 1);
            Check (3, round, -17, -0.28f, 1, 0.4f);
            Check (4, round, 17, 0.28f, 1, 0.4f);
        }

        mcode.lt_slider = Make ("lt_slider").AddComponent<Slider> ();
        mcode.lt_number = Text ("lt_number");
        mcode.tpm_slider = Make ("tpm_slider").AddComponent<Slider> ();
        mcode.tpm_number = Text ("tpm_number");
        mcode.Ccamera = Make ("Ccamera").AddComponent<Camera> ();
        mcode.Rcamera = Make ("Rcamera").AddComponent<Camera> ();
        // Only Ccamera is on at the start.
        mcode.Rcamera.enabled = false;
        mcode.Ccarcounter = Text ("Ccarcounter");
        mcode.Rcarcounter = Text ("Rcarcounter");

        // The tests and Program find this object by the name "car" and count the cars as the
        // transforms below it.
        reset button = Make ("car").AddComponent<reset> ();
        button.Ccounter = Ccounter;
        button.Rcounter = mcode.Counter;
        button.mcode = mcode;
        return mcode;
    }

    /// <summary>
    /// A width of 0, the default, leaves the object without a collider. A positive width gives a
    /// box of width by height around (x, y).
    /// </summary>
    static GameObject Make (string name, string tag = "Untagged", float x = 0, float y = 0, float width = 0, float height = 0)
    {
        GameObject o = new GameObject (name);
        o.tag = tag;
        o.transform.position = new Vector2 (x, y);
        if (width > 0)
        {
            Box (o, width, height);
        }
        return o;
    }

    static void Box (GameObject o, float width, float height)
    {
        o.AddComponent<BoxCollider2D> ().size = new Vector2 (width, height);
    }

    static TMP_Text Text (string name)
    {
        return Make (name).AddComponent<TMP_Text> ();
    }

    // A Counter's area, a square around the junction's middle, with its text.
    static GameObject Area (string name, float x, float side)
    {
        // The text sits on its own object, named after the area, for example "Rcounter_text".
        GameObject o = Make (name, "Untagged", x, 0, side, side);
        o.AddComponent<Counter> ().text = Text (name + "_text");
        return o;
    }

    static void Check (int index, float round, float x, float y, float width, float height)
    {
        spawn_checking check = Make ("spawn_checking", "Untagged", x + round, y, width, height).AddComponent<spawn_checking> ();
        check.index = index;
        // Only the checks shifted by 40 are marked as the roundabout's.
        check.is_Round = round > 0;
    }
}
