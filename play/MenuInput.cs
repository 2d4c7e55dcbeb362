// The host's input lines for menus: clicking a UI button or toggle, or an IMGUI button, by its label or name; moving
// the mouse; and listing what is on the screen and the sounds that play.
using System.Globalization;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

public partial class Host
{
    /// <summary>Clicks "TARGET" or "ROW/TARGET": the nearest clickable called so, in the row showing ROW.</summary>
    bool Click(string target)
    {
        string row = null;
        int slash = target.LastIndexOf('/');
        if (slash > 0)
        {
            row = target.Substring(0, slash);
            target = target.Substring(slash + 1);
        }
        var selectable = FindSelectable(row, target);
        if (selectable != null)
        {
            selectable.Press();
            Frame();
            return true;
        }
        var item = GUI.Shown.LastOrDefault(i => (i.text == target || i.style == target) && OnScreen(i.screenRect));
        if (item == null) return false;
        var center = Center(item.screenRect);
        Input.MoveMouse(center.x, Screen.height - center.y);
        Input.TapMouse(0);
        Frame();
        Frame();
        return true;
    }

    // Of the interactable selectables named or labelled target, the one with the closest parent that names or shows row.
    static Selectable FindSelectable(string row, string target)
    {
        Selectable best = null;
        int bestDistance = int.MaxValue;
        foreach (var selectable in Object.FindObjectsOfType<Selectable>())
        {
            if (!selectable.interactable || selectable.GetComponentInParent<Canvas>() == null || !Shows(selectable.transform, target)) continue;
            int distance = 0;
            var t = selectable.transform;
            while (row != null && t != null && !Shows(t, row))
            {
                t = t.parent;
                distance++;
            }
            if (t != null && distance < bestDistance)
            {
                best = selectable;
                bestDistance = distance;
            }
        }
        return best;
    }

    static bool Shows(Transform t, string name)
    {
        return t.name == name || t.GetComponentsInChildren<Text>().Any(text => text.text == name);
    }

    static bool OnScreen(Rect rect)
    {
        return new Rect(0f, 0f, Screen.width, Screen.height).Contains(Center(rect));
    }

    static Vector2 Center(Rect rect)
    {
        return new Vector2(rect.x + rect.width / 2f, rect.y + rect.height / 2f);
    }

    /// <summary>"X Y": moves the mouse to screen pixels from the bottom left, and runs a frame.</summary>
    void MoveMouse(string xy)
    {
        var parts = xy.Split(' ', System.StringSplitOptions.RemoveEmptyEntries);
        Input.MoveMouse(float.Parse(parts[0], CultureInfo.InvariantCulture), float.Parse(parts[1], CultureInfo.InvariantCulture));
        Frame();
    }

    /// <summary>Logs the UI texts and icon buttons, and the IMGUI labels, buttons and textures on the screen.</summary>
    static void Look()
    {
        foreach (var text in Object.FindObjectsOfType<Text>().Where(t => t.text != "" && t.GetComponentInParent<Canvas>() != null))
            Debug.Log("[Screen] " + (text.GetComponentInParent<Selectable>() != null ? "button" : "text") + " \"" + text.text + "\"");
        foreach (var icon in Object.FindObjectsOfType<Selectable>().Where(s => s.GetComponentInParent<Canvas>() != null && s.GetComponentInChildren<Text>() == null))
            Debug.Log("[Screen] icon " + icon.name);
        foreach (var item in GUI.Shown.Where(i => OnScreen(i.screenRect) && (i.image != null || i.text != "" || i.style != "")))
        {
            string what = item.image != null ? "texture " + item.image.name + (item.texCoords.width > 0f ? " " + item.texCoords : "")
                : (item.button ? "button \"" : "label \"") + (item.text != "" ? item.text : item.style) + "\"";
            Debug.Log(string.Format(CultureInfo.InvariantCulture, "[Screen] {0} at {1:F0} {2:F0}", what,
                Center(item.screenRect).x, Screen.height - Center(item.screenRect).y));
        }
    }

    /// <summary>Logs the sounds that are playing, with their volume and pitch.</summary>
    static void Listen()
    {
        foreach (var source in Object.FindObjectsOfType<AudioSource>().Where(a => a.isPlaying))
            Debug.Log(string.Format(CultureInfo.InvariantCulture, "[Sound] {0} on {1}, volume {2:0.##}, pitch {3:0.##}", source.clip.name, source.name, source.volume, source.pitch));
    }
}
