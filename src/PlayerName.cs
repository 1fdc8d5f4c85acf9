/*
 * Returns the typed name or, when the field is empty, "Player" plus the parent name's character at
 * index 14, or 10 if that name contains 10.
 */
using UnityEngine;
using TMPro;

public class PlayerName : MonoBehaviour
{
    public TMP_InputField T;

    public string ReturnValue()
    {
        if (string.IsNullOrEmpty(T.text))
        {
            if (transform.parent.name.Contains("10"))
            {
                return "Player 10";
            }
            else
            {
                return "Player " + transform.parent.name[14];
            }
        }
        else
        {
            return T.text;
        }

    }

}
