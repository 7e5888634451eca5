// The example: plays the engine's part for the scripts in src/. It lays out both junctions (Layout),
// moves the sliders as a user does, runs the frames and prints a line every 10 simulated seconds,
// then presses the camera button and the reset button.
// dotnet run --project example -- [light_time] [traffic_per_minute] [seconds]
using System;
using System.Linq;
using UnityEngine;

public static class Program
{
    public static void Main (string[] args)
    {
        float light_time = args.Length > 0 ? float.Parse (args[0]) : 10;
        float traffic_per_minute = args.Length > 1 ? float.Parse (args[1]) : 30;
        float seconds = args.Length > 2 ? float.Parse (args[2]) : 60;

        Manege_code mcode = Layout.Build ();
        reset button = GameObject.Find ("car").GetComponent<reset> ();
        mcode.lt_slider.value = light_time;
        mcode.set_light_time ();
        mcode.tpm_slider.value = traffic_per_minute;
        mcode.set_traffic_per_minute ();

        int steps = (int) Math.Round (seconds / Engine.FixedStep);
        for (int i = 1; i <= steps; i++)
        {
            Engine.Step ();
            if (i % 500 == 0)
            {
                Print (mcode, button);
            }
        }

        mcode.Camera_Cange ();
        Console.WriteLine ("camera button: " + (mcode.Ccamera.enabled ? "Ccamera" : "Rcamera") + " on");
        button.Reset ();
        Engine.Run (1);
        Console.WriteLine ("reset button, 1 s later:");
        Print (mcode, button);
    }

    static void Print (Manege_code m, reset button)
    {
        Counter C = button.Ccounter.GetComponent<Counter> ();
        Counter R = button.Rcounter.GetComponent<Counter> ();
        Transform[] cars = button.GetComponentsInChildren<Transform> ().Skip (1).ToArray ();
        string lights = string.Join (" ", new[] { m.stop_trigger_horizental1, m.stop_trigger_horizental2, m.stop_trigger_vertical1, m.stop_trigger_vertical2 }
            .Where (o => o.GetComponent<BoxCollider2D> ().enabled).Select (o => o.name.Replace ("stop_trigger_", "")));
        Console.WriteLine ($"t={Time.time:0.0} lights on: [{lights}] cars C={cars.Count (t => t.position.x < 20)} R={cars.Count (t => t.position.x >= 20)}"
            + $" | Counter C={C.text.text} R={R.text.text} R.InCarCount={R.InCarCount} Round_st={(m.Round_st[0].GetComponent<BoxCollider2D> ().enabled ? "on" : "off")}"
            + $" | Ccarcounter={m.Ccarcounter.text} Rcarcounter={m.Rcarcounter.text} pass C={m.Ccar_pass} R={m.Rcar_pass}");
    }
}
