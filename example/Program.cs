// The start: does the host's part of the engine. Builds the scene, runs the engine's loop, turns typed
// commands into the player's input and button clicks, and prints what the screen shows.
using System;
using System.Globalization;
using System.Linq;
using System.Text;
using UnityEngine;
using UnityEngine.UI;
using static System.FormattableString;

public static class Program
{
    const string Usage = "commands: start | upgrade | restart | wait S | key NAME S | mouse X Y | click X Y [S] | look\n";

    public static void Main()
    {
        // The first screen is printed before any input, then one reply per line until input ends.
        GameScene.Build();
        Console.Write(Screen());
        string line;
        while ((line = Console.ReadLine()) != null)
            Console.Write(Run(line));
    }

    /// <summary>Carries out one command and returns what the screen then shows, or a usage line.</summary>
    public static string Run(string line)
    {
        // Runs of spaces collapse, so a blank line has no first word and falls through to the
        // usage line.
        string[] words = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
        switch (words.FirstOrDefault())
        {
            // The three button words call their handlers directly instead of clicking on screen,
            // and only while the panel is shown.
            case "start":
                return Click(words, "NewGameLayer", () => Script<GameController>("GameController").StartGame());
            case "upgrade":
                return Click(words, "UpgradeBack", () => Script<HeroController>("Hero").SetGun());
            case "restart":
                return Click(words, "EndOfGame", () => Script<GameController>("GameController").RestartGame());
            case "look" when words.Length == 1:
                return Screen();
            // wait 0 still advances one frame, since Frames runs at least one.
            case "wait" when Numbers(words, 1, out var wait) && wait.Length == 1:
                Frames(wait[0]);
                return Screen();
            // Enum.TryParse also accepts numbers, so IsDefined turns away values that name no
            // KeyCode; exactly one duration must follow, and the key stays down for every frame of
            // it.
            case "key" when words.Length == 3 && Enum.TryParse(words[1], out KeyCode key) && Enum.IsDefined(key) && Numbers(words, 2, out var held):
                Input.SetKey(key, true);
                Frames(held[0]);
                Input.SetKey(key, false);
                return Screen();
            case "mouse" when Numbers(words, 1, out var point) && point.Length == 2:
                Input.mousePosition = new Vector3(point[0], point[1]);
                Frames(0);
                return Screen();
            // The button is held for S seconds, or for one frame when S is left out.
            case "click" when Numbers(words, 1, out var click) && click.Length is 2 or 3:
                Input.mousePosition = new Vector3(click[0], click[1]);
                Input.SetMouseButton(true);
                Frames(click.Length == 3 ? click[2] : 0);
                Input.SetMouseButton(false);
                return Screen();
            default:
                return Usage;
        }
    }

    /// <summary>A button is clicked only while its panel is on screen; then one frame runs.</summary>
    static string Click(string[] words, string panel, Action handler)
    {
        if (words.Length != 1)
            return Usage;
        // Find skips inactive objects, so a hidden panel refuses the command without running the
        // handler.
        if (GameObject.Find(panel) == null)
            return "no " + words[0] + " button on screen\n";
        handler();
        Frames(0);
        return Screen();
    }

    static bool Numbers(string[] words, int from, out float[] values)
    {
        // Every word from the index on must be a number; a negative one or no words at all fails
        // too. Invariant culture reads 0.5 with a point in any locale.
        values = new float[words.Length - from];
        for (int i = 0; i < values.Length; i++)
            if (!float.TryParse(words[from + i], NumberStyles.Float, CultureInfo.InvariantCulture, out values[i]) || values[i] < 0)
                return false;
        return values.Length > 0;
    }

    /// <summary>Frames of 1/60 s for the seconds given, one at the least.</summary>
    static void Frames(float seconds)
    {
        // At 1/60 s a frame, 0.5 s gives 30 frames, while 0.004 s rounds to 0 and is raised to 1.
        int count = Math.Max(1, (int)Math.Round(seconds / Time.frameLength));
        for (int i = 0; i < count; i++)
            PlayerLoop.Frame();
    }

    static T Script<T>(string name) where T : Component
    {
        // Find gives null for a missing name, so this then throws rather than returning null.
        return GameObject.Find(name).GetComponent<T>();
    }

    /// <summary>The HUD, the hero, the truck, the enemies, the popups and the panels, a line each.</summary>
    static string Screen()
    {
        var text = new StringBuilder();
        // The first UIController found is taken as the HUD.
        var hud = UnityEngine.Object.FindObjectsOfType<UIController>().First();
        // Angles come back in 0..360; those over 180 are shown as negative, so 350 prints as -10.
        float needle = hud.Arrow.transform.localRotation.eulerAngles.z;
        text.AppendLine($"time {Label("DistanceInfo")} | HP {hud.HP.text} | fuel {hud.Fuil.text} | car {hud.Damaged.text} | ammo {hud.Ammo1.text} {hud.Ammo2.text} {hud.Ammo3.text} | needle {Math.Round(needle > 180 ? needle - 360 : needle)}");

        var hero = Script<HeroController>("Hero");
        string[] weapons = { "pistol", "ak", "gun" };
        // A negative x scale reads as facing right.
        text.AppendLine(Invariant($"hero x {hero.transform.position.x:F2} y {hero.transform.position.y:F2}, facing {(hero.transform.localScale.x < 0 ? "right" : "left")}, {weapons[hero.GetHeroGun()]}{(hero.isHealing ? ", hiding and healing" : "")}"));

        var car = Script<CarController>("Car");
        text.Append(Invariant($"truck wheels {car.GetWheelHp(0):0.##} {car.GetWheelHp(1):0.##} {car.GetWheelHp(2):0.##}, engine {car.GetEngineHp():0.##}, tank {car.GetFuilHp():0.##}, fuel {car.GetFuiLCount():F1}"));
        text.Append(", body " + Script<SpriteRenderer>("CarSpr").sprite.name);
        text.Append(GameObject.Find("EngineSprAnim").GetComponent<SpriteRenderer>().enabled ? ", engine out" : "");
        text.Append(GameObject.Find("Engine_smoke") != null ? ", smoke" : "");
        text.Append(GameObject.Find("fuel_drops_vfx") != null ? ", leaking" : "");
        text.AppendLine(Invariant($", speed {car.GetCarSpeed():F0}, zoom {Camera.main.orthographicSize:F2}"));

        foreach (var enemy in GameObject.FindGameObjectsWithTag("Enemy"))
        {
            var jeep = enemy.GetComponent<EnemyController>();
            float hp = jeep != null ? jeep.HP : enemy.GetComponent<EnemyControllerMoto>().HP;
            // This pixel is what a click command needs. On an 800 by 600 screen at zoom 4 the view
            // is 10.67 units wide, so an enemy 15 units left of the camera gives x about -725,
            // which Numbers rejects as negative.
            Vector3 pixel = Camera.main.WorldToScreenPoint(enemy.transform.position);
            text.AppendLine(Invariant($"{(jeep != null ? "jeep" : "moto")} x {enemy.transform.position.x:F2} y {enemy.transform.position.y:F2} HP {hp:0.##}, click at {pixel.x:F0} {pixel.y:F0}"));
        }

        foreach (var popup in UnityEngine.Object.FindObjectsOfType<SpawnedUIElement>())
        {
            var label = popup.transform.Find("Frame/Text").GetComponent<Text>();
            var icon = popup.transform.Find("Frame/Image").GetComponent<Image>();
            // Green when green outweighs red, else yellow when green is over 0.5, else red;
            // Color.yellow (1, 0.92) reads as yellow.
            string colour = label.color.g > label.color.r ? "green" : label.color.g > 0.5f ? "yellow" : "red";
            text.AppendLine($"popup \"{label.text}\" {colour}{(icon.enabled ? ", icon " + icon.sprite?.name : "")}");
        }

        // Panels are listed only while active.
        foreach (var panel in new[] { "NewGameLayer", "UpgradeBack", "EndOfGame" })
            if (GameObject.Find(panel) != null)
                text.AppendLine("panel " + panel + (panel == "EndOfGame" ? ": " + Label("Info") : ""));
        if (GameObject.Find("CarGun") != null)
            text.AppendLine("car gun on");
        return text.ToString();
    }

    static string Label(string name)
    {
        return Script<Text>(name).text;
    }
}
