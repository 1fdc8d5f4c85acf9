/*
 * Reads commands from standard input one line at a time and turns each into engine calls, until
 * input ends or a quit is requested. Execute splits off the first word and dispatches on it: waits
 * run whole frames, key commands queue presses, clicks imitate a pointer on an object, and show
 * prints the active hierarchy. Objects are named by slash-separated paths that Find resolves. Find
 * reports a miss itself, so its callers only return on null.
 */
using System;
using System.Globalization;
using System.Linq;
using System.Text;
using TMPro;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

/// <summary>
/// The start: does the engine's part for the game's scripts. It registers the scenes, loads
/// MenuScene, then runs frames of 1/60 s driven by typed commands (see README.md).
/// </summary>
public static class Host
{
    public const float FrameTime = 1f / 60;

    public static void Main()
    {
        // Reset comes first because it clears the scenes and resources that Boot registers. The
        // tick-count seed makes each run's random numbers differ.
        Engine.Reset(Environment.TickCount);
        Boot();
        string line;
        while (!Engine.QuitRequested && (line = Console.ReadLine()) != null)
        {
            Execute(line);
        }
    }

    public static void Boot()
    {
        Scenes.Register();
        Engine.LoadScene("MenuScene");
    }

    public static void Wait(float seconds)
    {
        // The frame count is rounded: "wait 0.5" runs 30 frames, "wait 0.01" (0.6 of a frame) runs
        // one, and "wait 0.005" (0.3 of a frame) runs none.
        for (int i = 0; i < Math.Round(seconds / FrameTime) && !Engine.QuitRequested; i++)
        {
            Engine.RunFrame(FrameTime);
        }
    }

    public static void Execute(string line)
    {
        // Only the first space splits, so the rest keeps its inner spaces. A blank line becomes
        // the empty command and does nothing.
        string[] words = line.Trim().Split(' ', 2);
        string rest = words.Length > 1 ? words[1] : "";
        switch (words[0])
        {
            // When a guard fails, as for "wait soon", no case matches and the line falls through
            // to "can't read". The invariant culture reads "0.5" the same in any locale.
            case "wait" when float.TryParse(rest, NumberStyles.Float, CultureInfo.InvariantCulture, out float seconds):
                Wait(seconds);
                return;
            case "down":
            case "up":
                Key(words[0] == "down", rest);
                return;
            case "click":
                Click(rest);
                return;
            case "type" when rest.Contains('='):
                int equals = rest.IndexOf('=');
                // The text is everything after the first '=', trimmed, so "type Box = a=b" sets
                // "a=b".
                GameObject field = Find(rest.Substring(0, equals).Trim());
                if (field != null)
                {
                    field.GetComponent<TMP_InputField>().text = rest.Substring(equals + 1).Trim();
                }
                return;
            // The pattern only names the array. Exactly two parts are needed, so "screen 800  600"
            // with a double space gives three parts and is rejected.
            case "screen" when rest.Split(' ') is string[] size && size.Length == 2 && int.TryParse(size[0], out int width) && int.TryParse(size[1], out int height):
                Engine.SetScreen(width, height);
                return;
            case "show":
                Show(rest);
                return;
            case "":
                return;
        }
        Engine.Output("can't read: " + line);
    }

    // A KeyCode name, or one character: the key that types it, or only the character.
    static void Key(bool down, string name)
    {
        KeyCode key;
        // Unity's KeyCode values for letters, digits and plain punctuation equal their ASCII
        // codes. So "A" lowercases to 'a', which is 97, KeyCode.A, and "5" gives Alpha5. A
        // character with no KeyCode is only typed as text, and only on "down".
        if (name.Length == 1)
        {
            key = (KeyCode)char.ToLowerInvariant(name[0]);
            if (!Enum.IsDefined(typeof(KeyCode), key))
            {
                if (down)
                {
                    Engine.Type(name[0]);
                }
                return;
            }
        }
        else if (!Enum.TryParse(name, out key) || !Enum.IsDefined(typeof(KeyCode), key) || char.IsDigit(name[0]))
        {
            // Enum.TryParse here is case-sensitive and also accepts numbers. The digit test
            // rejects "97", IsDefined rejects "-3", and "space" fails where "Space" works.
            Engine.Output("no such key: " + name);
            return;
        }
        if (down)
        {
            Engine.Press(key);
        }
        else
        {
            Engine.Release(key);
        }
    }

    // The pointer enters and presses the object; an interactable button's action runs; one frame.
    public static void Click(string path)
    {
        GameObject target = Find(path);
        if (target == null)
        {
            return;
        }
        // A disabled Canvas on the object or on any ancestor counts as hidden, as with the menu's
        // CreditsCanvas.
        if (!target.activeInHierarchy || Hidden(target.transform))
        {
            Engine.Output("not shown: " + path);
            return;
        }
        foreach (IPointerEnterHandler handler in target.GetComponents<IPointerEnterHandler>())
        {
            // Each handler gets a fresh event with no position. No up, exit or click event is
            // sent, and a Button's onClick stands for the click itself.
            handler.OnPointerEnter(new PointerEventData());
        }
        foreach (IPointerDownHandler handler in target.GetComponents<IPointerDownHandler>())
        {
            handler.OnPointerDown(new PointerEventData());
        }
        Button button = target.GetComponent<Button>();
        // A non-interactable Button still gets the enter and down handlers, but its onClick
        // doesn't run.
        if (button != null && button.interactable)
        {
            button.onClick.Invoke();
        }
        // The frame lets the click's effects land before the next command, such as a scene load
        // that the button requested.
        Engine.RunFrame(FrameTime);
    }

    static bool Hidden(Transform t)
    {
        for (; t != null; t = t.parent)
        {
            Canvas canvas = t.GetComponent<Canvas>();
            if (canvas != null && !canvas.enabled)
            {
                return true;
            }
        }
        return false;
    }

    // Names from a root down, joined by '/'.
    public static GameObject Find(string path)
    {
        // The first name is matched among the scene roots, and each next name among the direct
        // children of the last match. With duplicate names, the first match in order wins.
        string[] names = path.Split('/');
        Transform found = Engine.SceneRoots.FirstOrDefault(r => r.name == names[0])?.transform;
        for (int i = 1; i < names.Length && found != null; i++)
        {
            Transform parent = found;
            found = null;
            for (int c = 0; c < parent.childCount && found == null; c++)
            {
                if (parent.GetChild(c).name == names[i])
                {
                    found = parent.GetChild(c);
                }
            }
        }
        if (found == null)
        {
            Engine.Output("nothing at: " + path);
        }
        return found?.gameObject;
    }

    static void Show(string path)
    {
        Engine.Output($"{UnityEngine.SceneManagement.SceneManager.GetActiveScene().name} time {Time.time:F2} timeScale {Time.timeScale:F2}");
        if (path.Length > 0)
        {
            GameObject go = Find(path);
            if (go != null)
            {
                Show(go.transform, 0);
            }
            return;
        }
        foreach (GameObject root in Engine.SceneRoots)
        {
            Show(root.transform, 0);
        }
    }

    static void Show(Transform t, int depth)
    {
        // Inactive objects are left out along with all their children. An object under a disabled
        // Canvas is still listed.
        if (!t.gameObject.activeInHierarchy)
        {
            return;
        }
        StringBuilder line = new StringBuilder();
        line.Append(' ', depth * 2).Append(t.name).Append(' ').Append(t.position).Append($" {t.eulerAngles.z:F0}°");
        foreach (string part in t.gameObject.GetComponents<Component>().Select(Describe))
        {
            if (part != null)
            {
                line.Append(", ").Append(part);
            }
        }
        Engine.Output(line.ToString());
        for (int i = 0; i < t.childCount; i++)
        {
            Show(t.GetChild(i), depth + 1);
        }
    }

    static string Describe(Component c)
    {
        // The first matching case wins, so a disabled Image prints its color rather than "Image
        // off". Components that match no case give null and are skipped, so a Transform appears
        // only when its scale isn't one.
        switch (c)
        {
            case TextMeshProUGUI text:
                return $"text \"{text.text}\"";
            case TMP_InputField field:
                return $"input \"{field.text}\"";
            case Image image:
                return "image " + image.color;
            case SpriteRenderer sprite:
                return $"sprite {sprite.sprite?.name} {sprite.color}";
            case Light light:
                return "light " + light.color;
            case LineRenderer laser when laser.positionCount > 0:
                return "line " + string.Join(" -> ", Enumerable.Range(0, laser.positionCount).Select(i => (Vector2)laser.GetPosition(i)));
            case AudioSource audio when audio.isPlaying:
                return $"plays {audio.clip.name} volume {audio.volume:F2}";
            case ParticleSystem particles when particles.isPlaying:
                return "particles " + particles.main.startColor;
            case Animator animator when animator.lastTrigger != null || animator.lastState != null:
                return $"animator trigger {animator.lastTrigger} state {animator.lastState}";
            case Camera camera:
                return $"camera size {camera.orthographicSize:F1}";
            case Button button when !button.interactable:
                return "button not interactable";
            case Behaviour behaviour when !behaviour.enabled:
                return behaviour.GetType().Name + " off";
            case Transform transform when transform.localScale.x != 1 || transform.localScale.y != 1 || transform.localScale.z != 1:
                return "scale " + transform.localScale;
        }
        return null;
    }
}
