/*
 * Drives the game from text commands. The constructor clears the world, builds the prefabs once,
 * registers the scenes and loads scene 0. Execute turns each line into a verb and numeric
 * arguments, which step frames, set virtual stick axes or act on UI components found by name. Show
 * walks every live component and prints one line per recognised kind. Main reads standard input to
 * its end and prints the screen last.
 */
using System;
using System.Globalization;
using System.Linq;
using System.Text;
using CnControls;
using TMPro;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

namespace Example
{
    /// <summary>
    /// Plays the host's part: gives the scenes and prefabs, runs frames and hands the player's
    /// input to the stand-ins. Reads one command a line; prints the screen when the input ends.
    /// </summary>
    public class Host
    {
        public Host(bool echo = true)
        {
            // Parsing and printing both use invariant rules, so "0.5" is read and positions are
            // written with a dot whatever the machine's locale.
            CultureInfo.CurrentCulture = CultureInfo.InvariantCulture;
            // Reset comes before Build, so a second Host starts from an empty world. Build runs
            // before the scenes load because scene code reads the Prefabs fields.
            World.Reset();
            World.Echo = echo;
            World.Build(Prefabs.Create);
            Scenes.Register();
            // Index 0 is the first scene Scenes.Register adds, "Loader".
            World.LoadNow(0);
        }

        public static void Main()
        {
            var host = new Host();
            string line;
            while ((line = Console.ReadLine()) != null)
            {
                var output = host.Execute(line);
                if (output.Length > 0) Console.Write(output);
            }
            Console.Write(host.Show());
        }

        /// <summary>Runs each line as a command and returns what they printed.</summary>
        public string Run(string commands) => string.Concat(commands.Split('\n').Select(Execute));

        public string Execute(string line)
        {
            int hash = line.IndexOf('#');
            // A null separator splits on any whitespace, and RemoveEmptyEntries drops the blanks
            // that runs of spaces leave. A line that is blank or only a comment therefore yields
            // no words.
            var words = (hash >= 0 ? line.Substring(0, hash) : line).Split((char[])null, StringSplitOptions.RemoveEmptyEntries);
            if (words.Length == 0) return "";
            // A missing argument throws IndexOutOfRangeException and a non-number throws
            // FormatException; both are caught below and reported as unreadable.
            float Number(int i) => float.Parse(words[i], CultureInfo.InvariantCulture);
            try
            {
                switch (words[0])
                {
                    case "wait":
                        // Seconds become frames at 30 steps per second: "wait 1.5" runs 45 steps,
                        // and "wait 0.01" rounds to 0 and runs none. A negative time also runs
                        // none.
                        for (int i = (int)Math.Round(Number(1) * 30); i > 0; i--) World.Step();
                        return "";
                    case "move":
                        CnInputManager.SetAxis("HorizontalLeft", Number(1));
                        CnInputManager.SetAxis("VerticalLeft", Number(2));
                        return "";
                    case "aim":
                        CnInputManager.SetAxis("HorizontalRight", Number(1));
                        CnInputManager.SetAxis("VerticalRight", Number(2));
                        return "";
                    case "click":
                        return Click(words[1]);
                    case "pick":
                        var dropdown = Named<Dropdown>(words[1]);
                        if (dropdown == null) return "No Dropdown named " + words[1] + "\n";
                        // The cast truncates, so "pick Difficulty 1.9" selects index 1.
                        dropdown.value = (int)Number(2);
                        return "";
                    case "show":
                        return Show();
                }
            }
            catch (Exception e) when (e is FormatException || e is IndexOutOfRangeException)
            {
                return "Can't read: " + line + "\n";
            }
            // Every matched verb returns inside the switch, so only an unrecognised first word
            // reaches this line.
            return "Unknown command: " + line + "\n";
        }

        /// <summary>
        /// Gives the first component of type T whose object name matches exactly, or null. When
        /// several objects share a name, only that first one is used.
        /// </summary>
        static T Named<T>(string name) where T : Component => UnityEngine.Object.FindObjectsOfType<T>().FirstOrDefault(c => c.name == name);

        static string Click(string name)
        {
            var button = Named<Button>(name);
            var toggle = Named<Toggle>(name);
            // A Button wins over a Toggle of the same name. A non-interactable target is ignored
            // silently and gives no message.
            if (button != null) { if (button.interactable) button.onClick.Invoke(); }
            else if (toggle != null) { if (toggle.interactable) toggle.isOn = !toggle.isOn; }
            else return "No Button or Toggle named " + name + "\n";
            return "";
        }

        /// <summary>The scene's name, then a line for each thing on the screen.</summary>
        public string Show()
        {
            var sb = new StringBuilder();
            // The time scale is added only when it differs from 1, as in "Scene MainScene (time
            // scale 0)".
            sb.AppendLine("Scene " + SceneManager.GetActiveScene().name + (Time.timeScale == 1 ? "" : " (time scale " + Time.timeScale + ")"));
            foreach (var c in UnityEngine.Object.FindObjectsOfType<Component>())
            {
                // The first matching arm wins, so order matters. Disabled texts, unfilled images,
                // dead enemies and non-root DynamicObjects fall through to null and print nothing.
                string v = c switch
                {
                    Text t when t.enabled => "Text " + c.name + ": " + t.text,
                    TextMeshProUGUI t when t.enabled => "TMP " + c.name + ": " + t.text,
                    Image i when i.enabled && i.type == Image.Type.Filled => "Bar " + c.name + ": " + i.fillAmount.ToString("0.00"),
                    Toggle t => "Toggle " + c.name + ": " + (t.isOn ? "on" : "off"),
                    Dropdown d => "Dropdown " + c.name + ": " + (d.options.Count > 0 ? d.options[d.value].text : "") + " (options: " + string.Join(", ", d.options.Select(o => o.text)) + ")",
                    PlayerController p => "Player " + c.name + ": " + p.transform.position + " health " + p.Health + "/" + p.MaxHealth,
                    Enemy e when !e.IsDead => e.GetType().Name + (e.GetComponent<Elite>() ? " (elite) " : " ") + c.name + ": " + e.transform.position + " health " + e.Health + "/" + e.MaxHealth,
                    Building b => "Building " + c.name + ": health " + b.Health + "/" + b.MaxHealth + (b.IsDestroyed ? " destroyed" : ""),
                    LastSanta s => "LastSanta " + c.name + ": " + s.transform.position + " health " + s.Health + "/" + s.MaxHealth,
                    IPickupable _ => "Pickup " + c.name + ": " + c.transform.position,
                    DynamicObject _ when c.transform.parent == null => "Body " + c.name + ": " + c.transform.position,
                    _ => null,
                };
                if (v != null) sb.AppendLine(v);
            }
            return sb.ToString();
        }
    }
}
