// The start: does the engine player's part. It builds the three scenes as blank objects, runs
// frames of 0.02 s and turns typed commands into taps, trigger hits, car moves and drags.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using Cinemachine;
using UnityEngine;
using UnityEngine.UI;

public static partial class Host
{
    /// <summary>
    /// Seconds per frame; "wait 1" runs Math.Round(1 / 0.02) = 50 frames, and any wait under 0.01 s
    /// runs none.
    /// </summary>
    public const float Step = 0.02f;

    public static void Main(string[] args)
    {
        // The menu is built and has run one frame before the first command is read.
        Open(args.Contains("--android"));
        string line;
        // The loop ends when a script has called Application.Quit, when input runs out, or on a
        // line that trims to "quit".
        while (!Application.hasQuit && (line = Console.ReadLine()) != null && line.Trim() != "quit")
        {
            try
            {
                Run(line);
            }
            catch (Exception e)
            {
                // A failing command is reported and the loop goes on with the next line.
                Console.WriteLine("Cannot do \"" + line.Trim() + "\": " + e.Message);
            }
        }
    }

    /// <summary>
    /// Registers the scenes and the "track" layer, opens the menu and runs its first frame.
    /// </summary>
    public static void Open(bool android)
    {
        // Invariant culture makes float.Parse in the commands and the numbers that show prints use
        // a point for decimals, whatever the system locale is.
        CultureInfo.DefaultThreadCurrentCulture = CultureInfo.CurrentCulture = CultureInfo.InvariantCulture;
        Application.platform = android ? RuntimePlatform.Android : RuntimePlatform.LinuxPlayer;
        Application.hasQuit = false;
        // Naming layer 8 "track" lets LayerMask.NameToLayer("track") return 8, the layer that the
        // race track's collider gets.
        LayerMask.layers[Track] = "track";
        UnityEngine.SceneManagement.SceneManager.scenes["menu"] = MenuScene;
        UnityEngine.SceneManagement.SceneManager.scenes["CarSelection"] = ShowroomScene;
        UnityEngine.SceneManagement.SceneManager.scenes["Game"] = GameScene;
        UnityEngine.SceneManagement.SceneManager.LoadScene("menu");
        Frame();
    }

    public static void Run(string line)
    {
        // Words are split on single spaces with empty ones dropped, and rest joins the words after
        // the first with one space, so "enter nos" and "show player car 0" match names that
        // contain spaces.
        string[] w = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
        string rest = string.Join(" ", w.Skip(1));
        switch (w.FirstOrDefault())
        {
            case null:
                break;
            case "click":
                // The first active, enabled script in component order whose type has a public
                // method of that name is chosen; a missing second word throws
                // IndexOutOfRangeException, which Main reports.
                MonoBehaviour b = Engine.components.OfType<MonoBehaviour>().FirstOrDefault(c => c.isActiveAndEnabled && c.GetType().GetMethod(w[1]) != null);
                if (!b)
                    throw new ArgumentException("nothing on screen answers " + w[1]);
                // The message goes to every script on the chosen object, not only the one found.
                // An optional third word is passed as an int, so "click SelectColor 2" picks
                // palette colour 2.
                b.SendMessage(w[1], w.Length > 2 ? int.Parse(w[2]) : null);
                break;
            case "wait":
                for (int i = (int)Math.Round(float.Parse(w[1]) / Step); i > 0; i--)
                    Frame();
                break;
            case "enter":
                // First throws if no active object has exactly this name, so a hidden trigger
                // cannot be entered.
                Collider trigger = Engine.components.OfType<Collider>().First(c => c.gameObject.name == rest && c.gameObject.activeInHierarchy);
                // Nothing collides here: the car's scripts get OnTriggerEnter with that collider
                // at once, as if the car had driven into it.
                Car().SendMessage("OnTriggerEnter", trigger);
                break;
            case "move":
                // The car jumps to the position at once; no frame runs until the next command that
                // runs one.
                Car().transform.position = new Vector3(float.Parse(w[1]), float.Parse(w[2]), float.Parse(w[3]));
                break;
            case "drag":
                // The button is held and the delta applied for exactly one frame, because Frame
                // clears both afterwards.
                Input.mouseButton = true;
                Input.mouseDelta = new Vector2(float.Parse(w[1]), float.Parse(w[2]));
                Frame();
                break;
            case "touch":
                // One finger at x from the first number and y 300 moves by the other two numbers.
                // It is Ended on the next frame and gone on the one after.
                Input.touches = new[] { new Touch { phase = TouchPhase.Moved, position = new Vector2(float.Parse(w[1]), 300), deltaPosition = new Vector2(float.Parse(w[2]), float.Parse(w[3])) } };
                Frame();
                break;
            case "show":
                // Every object with exactly this name prints one line, so the same name under
                // several parents lists each of them.
                foreach (GameObject g in Engine.objects.Where(g => g.name == rest))
                    Console.WriteLine(Describe(g));
                break;
            default:
                throw new ArgumentException("commands: click, wait, enter, move, drag, touch, show, quit");
        }
    }

    /// <summary>
    /// One frame; then the mouse button is released, and a finger that moved lifts (and is gone
    /// the frame after).
    /// </summary>
    static void Frame()
    {
        Engine.Frame(Step);
        Input.mouseButton = false;
        Input.mouseDelta = default;
        // Moved fingers become Ended at the same position with no delta. Fingers that were already
        // Ended are dropped, because only Moved ones are kept.
        Input.touches = Input.touches.Where(t => t.phase == TouchPhase.Moved).Select(t => new Touch { phase = TouchPhase.Ended, position = t.position }).ToArray();
    }

    /// <summary>
    /// The player's active car.
    /// </summary>
    static CarConditioner Car()
    {
        // Only a CarConditioner whose object is active in the hierarchy counts, so the hidden
        // player cars are skipped and the first shown one is returned.
        return UnityEngine.Object.FindObjectOfType<CarConditioner>() ?? throw new InvalidOperationException("no car is racing");
    }

    static string Describe(GameObject g)
    {
        // Arm order matters: Light, AudioSource, Animator, RotateSky and RCC_Camera are all
        // Behaviours, so they must come before the Behaviour arm, which would otherwise report
        // them only as enabled or disabled.
        IEnumerable<string> states = Engine.components.Where(c => c.gameObject == g).Select(c => c switch
        {
            Text t => "text \"" + t.text + "\"",
            Image i => "fill " + i.fillAmount,
            Slider s => "slider " + s.value,
            Button b => "interactable " + b.interactable,
            Renderer r => r.GetType().Name + " " + string.Join(" ", r.material.values.Select(v => v.Key + " " + v.Value)),
            Light l => "light " + l.intensity,
            AudioSource a => "pitch " + a.pitch + (a.isPlaying ? " playing" : ""),
            Animator a => "clip " + a.clip,
            Rigidbody r => "kinematic " + r.isKinematic,
            ParticleSystem p => "particles " + (p.isPlaying ? "playing" : "stopped"),
            CinemachineFreeLook f => "axis inputs " + f.m_XAxis.m_InputAxisValue + ", " + f.m_YAxis.m_InputAxisValue,
            RotateSky => "skybox _Rotation " + RenderSettings.skybox.GetFloat("_Rotation"),
            RCC_Camera v => "vehicle camera: distance " + v.TPSDistance + ", height " + v.TPSHeight + ", target " + (v.playerCar ? v.playerCar.gameObject.name : "none"),
            Behaviour b => c.GetType().Name + (b.enabled ? " enabled" : " disabled"),
            _ => c.GetType().Name
        });
        // The object's own state (active, world position, rotation) comes first, then one phrase
        // per component in the order they were added, all joined by "; ".
        return string.Join("; ", new[] { g.name + ": " + (g.activeInHierarchy ? "active" : "inactive"), "at " + g.transform.position, "rotation " + g.transform.rotation }.Concat(states));
    }
}
