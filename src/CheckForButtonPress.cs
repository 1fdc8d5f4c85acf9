/*
 * Captures one key or mouse button as a player's control binding and shows its name on a child
 * text label. Start loads the default key from GlobalDataSingleton and disables the component.
 * While the component is enabled from elsewhere, Update blinks the label between -- and == and
 * takes the first pressed input. Disabling it by any path makes OnDisable turn the key into
 * readable text. Escape ends capture and keeps the previous key, which OnDisable then relabels.
 */
using UnityEngine;
using TMPro;

public class CheckForButtonPress : MonoBehaviour
{
    TextMeshProUGUI text;

    public KeyCode keyCode;

    /// <summary>
    /// Counts Update frames for AnimateLines.
    /// </summary>
    int LineSpeed;
    string lines = "--";



    void Start()
    {
        // Indexes the default key list by the parent's position among its siblings, so each player
        // row gets the key at its own position.
        keyCode = GlobalDataSingleton.Instance.KeyCodesToChoose[transform.parent.GetSiblingIndex()];
        // OnEnable runs before Start and sets the placeholder, so disabling here makes OnDisable
        // write the default key's name over it.
        enabled = false;
    }
    void Update()
    {
        // Binds KC if it went down this frame and ends capture; its return leaves only this
        // helper, so Update still runs the checks after it.
        void Check(KeyCode KC)
        {
            if (Input.GetKeyDown(KC))
            {
                keyCode = KC;
                enabled = false;
                return;
            }
        }




        // The label blinks every frame while capturing, even on frames with no new press.
        AnimateLines();



        if (Input.anyKeyDown)
        {

            if (Input.GetKeyDown(KeyCode.Escape))
            {
                enabled = false;
                return;
            }


            // Mouse buttons 0 to 6 map to KeyCode.Mouse0 to Mouse6 by offset; for example i = 4
            // gives Mouse4.
            for (int i = 0; i < 7; i++)
            {
                if (Input.GetMouseButtonDown(i))
                {
                    keyCode = KeyCode.Mouse0 + i;
                    // Buttons above 2 get their label here; since it is no longer the placeholder,
                    // OnDisable keeps it, while buttons 0 to 2 are named there.
                    if (i > 2)
                    {
                        text.text = string.Format("Mouse{0}", i);
                    }
                    enabled = false;
                    return;
                }
            }


            // Keys that put no character into Input.inputString, such as modifiers, navigation and
            // function keys, have to be polled one by one.
            Check(KeyCode.LeftShift);
            Check(KeyCode.LeftAlt);
            Check(KeyCode.LeftCommand);
            Check(KeyCode.LeftControl);
            Check(KeyCode.LeftWindows);
            Check(KeyCode.LeftApple);

            Check(KeyCode.RightShift);
            Check(KeyCode.RightAlt);
            Check(KeyCode.RightCommand);
            Check(KeyCode.RightControl);
            Check(KeyCode.RightWindows);
            Check(KeyCode.RightApple);




            Check(KeyCode.KeypadEnter);
            Check(KeyCode.Return);
            Check(KeyCode.Delete);
            Check(KeyCode.Backspace);
            Check(KeyCode.End);
            Check(KeyCode.PageDown);
            Check(KeyCode.PageUp);
            Check(KeyCode.Home);
            Check(KeyCode.Insert);
            Check(KeyCode.DownArrow);
            Check(KeyCode.UpArrow);
            Check(KeyCode.LeftArrow);
            Check(KeyCode.RightArrow);
            Check(KeyCode.F1);
            Check(KeyCode.F2);
            Check(KeyCode.F3);
            Check(KeyCode.F4);
            Check(KeyCode.F5);
            Check(KeyCode.F6);
            Check(KeyCode.F7);
            Check(KeyCode.F8);
            Check(KeyCode.F9);
            Check(KeyCode.F10);
            Check(KeyCode.F11);
            Check(KeyCode.F12);
            Check(KeyCode.F13);
            Check(KeyCode.F14);
            Check(KeyCode.F15);


            // this one is for every other keycode not listed above 

            if (Input.inputString != string.Empty && enabled)
            {
                // Unity's letter and digit key codes equal their lowercase ASCII values, so typing
                // Q gives 'q' = 113 = KeyCode.Q; the enabled test above skips this when a listed
                // key already matched.
                KeyCode k = (KeyCode)char.ToLowerInvariant(Input.inputString[0]);
                // If Input.GetKey throws for the cast value, capture stays on and the old key is
                // kept.
                try
                {
                    Input.GetKey(k);
                }
                catch
                {
                    Debug.Log("Failed");
                    return;
                }
                keyCode = k;
                enabled = false;

            }


        }



    }
    void OnEnable()
    {
        if (text == null)
        {
            // The label is looked up once, on the first child; the placeholder shown is whichever
            // of -- and == AnimateLines last left in lines.
            text = transform.GetChild(0).GetComponent<TextMeshProUGUI>();
        }

        text.text = lines;
    }
    void OnDisable()
    {
        // Only a label still showing the placeholder is replaced, so a MouseN label written in
        // Update survives.
        if (text.text == "--" || text.text == "==")
        {
            // The default label is the key code read as a character, which gives the letter or
            // digit for those keys; a matching Rename below replaces it.
            string letter = ((char)keyCode).ToString();


            void Rename(KeyCode KC, string name)
            {
                if (keyCode == KC)
                {
                    letter = name;
                }
            }
            Rename(KeyCode.None, "None");

            Rename(KeyCode.Mouse0, "L. Mouse");
            Rename(KeyCode.Mouse1, "R. Mouse");
            Rename(KeyCode.Mouse2, "M. Mouse");
            Rename(KeyCode.Space, "Space");
            Rename(KeyCode.KeypadEnter, "Enter");
            Rename(KeyCode.Return, "Return");
            Rename(KeyCode.Tab, "Tab");
            Rename(KeyCode.Delete, "Delete");
            Rename(KeyCode.Backspace, "Backspace");
            Rename(KeyCode.End, "End");
            Rename(KeyCode.PageDown, "Page Down");
            Rename(KeyCode.PageUp, "Page Up");
            Rename(KeyCode.Home, "Home");
            Rename(KeyCode.Insert, "Insert");
            Rename(KeyCode.LeftShift, "L. Shift");
            Rename(KeyCode.LeftAlt, "L. Alt");
            Rename(KeyCode.LeftCommand, "L. Command");
            Rename(KeyCode.LeftControl, "L. Control");
            Rename(KeyCode.LeftWindows, "L. Windows");
            Rename(KeyCode.LeftApple, "L. Command");
            Rename(KeyCode.RightShift, "R. Shift");
            Rename(KeyCode.RightAlt, "R. Alt");
            Rename(KeyCode.RightCommand, "R. Command");
            Rename(KeyCode.RightControl, "R. Control");
            Rename(KeyCode.RightWindows, "R. Windows");
            Rename(KeyCode.RightApple, "R. Command");
            Rename(KeyCode.DownArrow, "D. Arrow");
            Rename(KeyCode.UpArrow, "U. Arrow");
            Rename(KeyCode.LeftArrow, "L. Arrow");
            Rename(KeyCode.RightArrow, "R. Arrow");
            Rename(KeyCode.F1, "F1");
            Rename(KeyCode.F2, "F2");
            Rename(KeyCode.F3, "F3");
            Rename(KeyCode.F4, "F4");
            Rename(KeyCode.F5, "F5");
            Rename(KeyCode.F6, "F6");
            Rename(KeyCode.F7, "F7");
            Rename(KeyCode.F8, "F8");
            Rename(KeyCode.F9, "F9");
            Rename(KeyCode.F10, "F10");
            Rename(KeyCode.F11, "F11");
            Rename(KeyCode.F12, "F12");
            Rename(KeyCode.F13, "F13");
            Rename(KeyCode.F14, "F14");
            Rename(KeyCode.F15, "F15");

            text.text = letter;
        }


    }
    void AnimateLines()
    {
        LineSpeed++;
        // At 20 frames the pattern toggles and the counter restarts, so a full blink cycle lasts
        // 40 frames.
        if (LineSpeed == 20)
        {
            lines = lines == "--" ? "==" : "--";
            text.text = lines;
            LineSpeed = 0;
        }
    }
}
