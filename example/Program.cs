// The start: does Unity's part for the game's scripts. It loads the scenes, runs the frame loop and reads
// keyboard and mouse from typed commands, one a line; after each it prints the view.
using System;
using System.Linq;
using TMPro;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

Play.Start();
Play.Show();
string line;
while (!Engine.quit && (line = Console.ReadLine()) != null)
{
    if (Play.Run(line)) Play.Show();
}

public static class Play
{
    public static void Start(int scene = 0)
    {
        Engine.Scenes = Scenes.All;
        SceneManager.LoadScene(scene);
        // LoadScene only marks the index as pending, and the builder runs at the start of the next
        // frame, so Show has objects to print only after this Frame.
        Engine.Frame();
    }

    /// <summary>Runs one command: `N [NAME ...]`, `mouse X Y`, `click OBJECT METHOD [NUMBER]` or `gizmos`.</summary>
    public static bool Run(string line)
    {
        // Text after a '#' is a remark and repeated spaces collapse, so "  5  Fire1 # shoot" gives
        // the words 5 and Fire1.
        string[] words = line.Split('#')[0].Split(' ', StringSplitOptions.RemoveEmptyEntries);
        // A blank or remark-only line returns false, so no view is printed.
        if (words.Length == 0) return false;
        if (words[0] == "mouse")
        {
            Input.mousePosition = new Vector3(float.Parse(words[1]), float.Parse(words[2]), 0);
        }
        else if (words[0] == "click")
        {
            // Looks through active objects in creation order for the first MonoBehaviour with a
            // public method of that name; objects under an inactive panel can't be clicked.
            var (target, method) = Engine.Objects.Where(o => o.activeInHierarchy && o.name == words[1])
                .SelectMany(o => o.GetComponents<MonoBehaviour>()).Select(b => (b, b.GetType().GetMethod(words[2])))
                .FirstOrDefault(c => c.Item2 != null);
            // A method that takes parameters gets one int: the fourth word, or 0 when it is
            // absent.
            if (method == null) Console.WriteLine("nothing to click");
            else method.Invoke(target, method.GetParameters().Length == 0 ? null : new object[] { words.Length > 3 ? int.Parse(words[3]) : 0 });
        }
        else if (words[0] == "gizmos")
        {
            Engine.Broadcast("OnDrawGizmos");
            Engine.Broadcast("OnDrawGizmosSelected");
            Gizmos.drawn.ForEach(Console.WriteLine);
            // Clearing keeps the next gizmos command from repeating these lines.
            Gizmos.drawn.Clear();
        }
        else
        {
            // With held cleared, the first frame's keys count as new presses: for "3 Fire1",
            // GetButtonDown("Fire1") is true only in frame one, while GetButton is true in all
            // three.
            Input.Release();
            // Each frame adds 0.02 × timeScale to Time.time, so "50" is one second at normal
            // speed; a quit ends the count early.
            for (int i = int.Parse(words[0]); i > 0 && !Engine.quit; i--) Engine.Frame(words[1..]);
        }
        return true;
    }

    public static void Show()
    {
        Console.WriteLine($"scene {SceneManager.GetActiveScene().buildIndex} time {Time.time:F2} timeScale {Time.timeScale}");
        foreach (GameObject o in Engine.Objects.Where(o => o.activeInHierarchy))
        {
            var text = o.GetComponent<TextMeshProUGUI>();
            var image = o.GetComponent<Image>();
            var fog = o.GetComponent<RawImage>()?.texture;
            var line = o.GetComponent<LineRenderer>();
            var sprite = o.GetComponent<SpriteRenderer>();
            var animator = o.GetComponent<Animator>();
            Console.WriteLine($"  {o.name} {o.transform.position}"
                + (text != null ? $" text \"{text.text}\"" : "")
                + (image != null ? $" sprite {image.sprite?.name}" : "")
                + (fog != null ? $" clear pixels {fog.GetPixels32().Count(p => p.a == 0)}" : "")
                + (line != null && line.enabled ? $" line {line.positions[0]} {line.positions[1]}" : "")
                + (sprite != null ? $" flipX {sprite.flipX}" : "")
                + string.Concat(animator?.parameters.Select(p => $" {p.Key} {p.Value}") ?? new string[0]));
        }
    }
}
