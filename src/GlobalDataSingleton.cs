/*
 * Holds player key codes, names and colors across scene loads. The first instance persists and
 * registers itself, and any later copy destroys its own object.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;

public class GlobalDataSingleton : MonoBehaviour
{
    public static GlobalDataSingleton Instance;
    public List<KeyCode> PlayerKeyCodes = new List<KeyCode>();
    public List<string> PlayerNames = new List<string>();
    public List<Color> PlayerColors = new List<Color>();

    [HideInInspector]
    public List<Color> ColorsToChoose;
    [HideInInspector]
    public List<KeyCode> KeyCodesToChoose;

    public ColorScriptableObject CurrentColorPicker;
    public KeyCodeScriptableObject CurrentKeyCodePicker;

    private void Awake()
    {
        if (Instance != null  && Instance != this)
        {
            Destroy(gameObject);
        }
        else
        {
            Instance = this;
            DontDestroyOnLoad(gameObject);
            
            // ToList creates new lists, so changes to these working lists leave the scriptable
            // objects' own collections untouched.
            ColorsToChoose = CurrentColorPicker.AllPossibleColors.ToList();
            KeyCodesToChoose = CurrentKeyCodePicker.DefaultKeyCodes.ToList();
        }
    }
}
