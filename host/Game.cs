// Unity's part at run time: starts the game from the loading scene, runs the frames (30 a second
// of game time) and turns typed commands into taps, drags and waits.
using System;
using System.Globalization;
using System.IO;
using StandIn;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public static class Game
{
    // Loads the loading scene and runs frames until MainScene has come in and its clock has ticked.
    public static void Start(string prefsFile)
    {
        // Register fills Engine.scenes and Engine.prefabs with the builders in Scenes, so it has
        // to run before the first scene is loaded by name.
        Engine.Reset(prefsFile);
        Scenes.Register();
        Engine.LoadScene("LoadingScene");
        // The count caps the wait at 3000 frames, which at 30 frames a second of game time is 100
        // seconds; if MainScene never becomes active the loop just ends and Start goes on.
        for (int i = 0; i < 3000 && Engine.activeScene != "MainScene"; i++)
            Engine.Frame();
        // 0.2 s becomes a whole number of frames in Wait, for example 6 frames when a frame is
        // 1/30 s.
        Wait(0.2f);
    }

    public static void Stop()
    {
        PlayerPrefs.Save();
    }

    public static void Wait(float seconds)
    {
        // The count is rounded, not cut off: 0.2 / (1/30) = 6, and 0.01 s rounds to 0, so no frame
        // runs; a negative time gives a negative count and the loop is skipped.
        int frames = (int)Math.Round(seconds / Engine.frameTime);
        // A quit request stops the wait at once, even when frames are still owed.
        for (int i = 0; i < frames && !Engine.quitRequested; i++)
            Engine.Frame();
    }

    // PATH starts with a root object's name, e.g. Canvas/ArmyScene/Barrack0
    public static GameObject Find(string path)
    {
        // A count of 2 keeps everything after the first slash together:
        // "Canvas/ArmyScene/Barrack0" gives "Canvas" and "ArmyScene/Barrack0", and Transform.Find
        // walks the second part itself.
        string[] parts = path.Split('/', 2);
        foreach (GameObject root in Engine.Roots)
        {
            // Several roots can share a name, so every root with that name is tried, and the first
            // one under which the rest of the path resolves wins.
            if (root.name != parts[0]) continue;
            if (parts.Length == 1) return root;
            Transform t = root.transform.Find(parts[1]);
            if (t) return t.gameObject;
        }
        // Null means that no root has the name, or that the rest of the path is missing under
        // every root that has it.
        return null;
    }

    // One command, then one frame (wait runs its own frames).
    public static void Run(string line, TextWriter output)
    {
        // Empty entries are dropped, so repeated spaces add no words, and a blank line returns
        // with no frame run.
        string[] words = line.Trim().Split(' ', StringSplitOptions.RemoveEmptyEntries);
        if (words.Length == 0) return;
        GameObject target = words.Length > 1 ? Find(words[1]) : null;
        // Only wait and key may name something that is not an object: wait takes a number as its
        // second word, and key ignores its second word. An unknown path stops any other command
        // before the switch, with no frame run.
        if (words.Length > 1 && target == null && words[0] != "wait" && words[0] != "key")
        {
            output.WriteLine("no object " + words[1]);
            return;
        }
        switch (words[0])
        {
            case "click":
                Button button = target.GetComponent<Button>();
                // A disabled Button, or an object that is inactive itself or under an inactive
                // parent, is reported instead of clicked, and no frame runs.
                if (button == null || !button.enabled || !target.activeInHierarchy)
                {
                    output.WriteLine("cannot click " + words[1]);
                    return;
                }
                // The onClick listeners run in the order they were added, which in
                // Scenes.AddButton is the order of its arguments.
                Engine.Run(button.onClick.Invoke);
                break;
            case "press":
                // The pointer goes to the object's world position and button 0 is held; only the
                // target's own IPointerDownHandler components are called, not those of its
                // parents.
                Engine.SetPointer(target.transform.position);
                Engine.SetMouseButton(0, true);
                foreach (IPointerDownHandler h in target.GetComponents<IPointerDownHandler>())
                    Engine.Run(() => h.OnPointerDown(new PointerEventData()));
                break;
            case "move":
                Engine.SetPointer(target.transform.position);
                break;
            case "release":
                // Release calls no pointer-up or drop handler; it only clears button 0 before the
                // frame at the end.
                Engine.SetMouseButton(0, false);
                break;
            case "swipe":
                foreach (IBeginDragHandler h in target.GetComponents<IBeginDragHandler>())
                    Engine.Run(() => h.OnBeginDrag(new PointerEventData()));
                // The third word is parsed in the invariant culture, so "0.5" works under any
                // locale; in a ScrollRect, 1 is the top and 0 the bottom. The position is set
                // between the begin-drag and end-drag calls.
                target.GetComponent<ScrollRect>().verticalNormalizedPosition = float.Parse(words[2], CultureInfo.InvariantCulture);
                foreach (IEndDragHandler h in target.GetComponents<IEndDragHandler>())
                    Engine.Run(() => h.OnEndDrag(new PointerEventData()));
                break;
            case "key":
                // Whatever follows the word, key always sends Escape.
                Engine.PressKey(KeyCode.Escape);
                break;
            case "rightclick":
                Engine.SetMouseButton(1, true);
                // Button 1 is held for exactly one frame; the return then skips the frame at the
                // end.
                Engine.Frame();
                Engine.SetMouseButton(1, false);
                return;
            case "wait":
                // The return keeps wait from adding a frame of its own after the ones Wait ran.
                Wait(float.Parse(words[1], CultureInfo.InvariantCulture));
                return;
            case "show":
                // A given path prints only that subtree, with the path as prefix; with no path,
                // every root is printed under its own name.
                if (target != null) Show(target, words[1], output);
                else foreach (GameObject root in Engine.Roots) Show(root, root.name, output);
                return;
            default:
                output.WriteLine("unknown command " + words[0]);
                return;
        }
        // Each command that leaves the switch with break gets exactly one frame, so its effects
        // take hold before the next command is read.
        Engine.Frame();
    }

    // a line for each active object with a Text (its text) or a Button (its sprite, "off" when disabled)
    private static void Show(GameObject go, string path, TextWriter output)
    {
        // activeSelf is checked at each level, and returning here skips the whole subtree, so
        // nothing under an inactive parent is printed either.
        if (!go.activeSelf) return;
        Text text = go.GetComponent<Text>();
        if (text != null) output.WriteLine(path + " " + text.text);
        Button button = go.GetComponent<Button>();
        if (button != null)
        {
            Image image = go.GetComponent<Image>();
            // A button prints as, for example, "Canvas/BG/CloseButton [button]", with " off" added
            // when the Button component is disabled; a missing image or sprite gives "[]".
            output.WriteLine(path + " [" + (image != null && image.sprite ? image.sprite.name : "") + "]" + (button.enabled ? "" : " off"));
        }
        for (int i = 0; i < go.transform.childCount; i++)
        {
            Transform child = go.transform.GetChild(i);
            // Paths are built from names, so siblings with the same name print the same path, and
            // Find only ever reaches the first of them.
            Show(child.gameObject, path + "/" + child.name, output);
        }
    }
}
