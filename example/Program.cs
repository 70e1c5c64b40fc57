// Does Unity's part for Script: builds the scene, calls Awake, Start and then Update once a frame,
// passes typed lines on as the user's clicks, and prints what the screen shows. Ctrl+C stops it.
using System.Collections.Concurrent;
using UnityEngine;

const string usage = "Type: s N picks schedule N (0-6), d N drags the delay slider to N seconds, t N clicks bell toggle N (0-19), f clicks the forced-bell toggle.";
// Awake goes before Start, as in Unity; each SendMessage reaches both components of the display
// object, Script and AudioSource, and only those that have the method run it.
Script script = new Scene().script;
script.gameObject.SendMessage("Awake");
script.gameObject.SendMessage("Start");
Console.WriteLine(usage);

ConcurrentQueue<string> typed = new ConcurrentQueue<string>();
// ReadLine blocks, so lines are read on a background thread, which does not keep the process
// alive, and handed to the frame loop through a thread-safe queue.
new Thread(() => { for (string line; (line = Console.ReadLine()) != null;) typed.Enqueue(line); }) { IsBackground = true }.Start();

string rows = "", clock = "";
// Set by a drag so that the button, held in one frame, is released in the next.
bool releaseNext = false;
while (true)
{
    Input.mouseHeld = false;
    Input.mouseReleased = releaseNext;
    releaseNext = false;
    if (typed.TryDequeue(out string command))
    {
        string[] words = command.Split(' ', StringSplitOptions.RemoveEmptyEntries);
        // n is -1 unless there are exactly two words and the second is an integer, so "t 3" gives
        // 3 while "t", "t x" or "t 3 4" fall to the usage line.
        int n = words.Length == 2 && int.TryParse(words[1], out int number) ? number : -1;
        switch (words.FirstOrDefault())
        {
            case "s" when n is >= 0 and <= 6:
                script.scheduleType.value = n;
                Input.mouseReleased = true;
                break;
            case "d" when n >= 0:
                script.Sliderdelay.value = n;
                Input.mouseHeld = true;
                releaseNext = true;
                break;
            case "t" when n is >= 0 and < 20:
                script.toggles[n].isOn = !script.toggles[n].isOn;
                Input.mouseReleased = true;
                Console.WriteLine("bell toggle " + n + ": " + (script.toggles[n].isOn ? "on" : "off"));
                break;
            case "f" when words.Length == 1:
                script.toggleForce.isOn = !script.toggleForce.isOn;
                Input.mouseReleased = true;
                Console.WriteLine("forced bell: " + (script.toggleForce.isOn ? "on" : "off"));
                break;
            default:
                Console.WriteLine(usage);
                break;
        }
    }

    script.gameObject.SendMessage("Update");

    string shownRows = string.Join("\n", script.text.Select((row, i) => "row " + (i + 1) + ": " + row.text));
    // Rows and the status line print only when their text differs from what was last printed, not
    // once a frame.
    if (shownRows != rows)
    {
        Console.WriteLine(rows = shownRows);
    }
    if (script.SystemTime.text != clock)
    {
        clock = script.SystemTime.text;
        Console.WriteLine(clock + " | " + script.sliderText.text + " | highlight " + Show(script.highlight.position) + " | highlight2 " + Show(script.highlight2.position) + " | debug: " + script.debugText.text.Replace('\n', ' '));
    }
    // Start sets targetFrameRate to 30, as the tests check, so each frame sleeps 1000 / 30 = 33 ms
    // by integer division.
    Thread.Sleep(1000 / Application.targetFrameRate);
}

static string Show(Vector3 position)
{
    return "(" + position.x + ", " + position.y + ", " + position.z + ")";
}
