/*
 * Creatable asset holding an editable list of default key codes; the class adds no behaviour.
 */
using System.Collections.Generic;
using UnityEngine;

[CreateAssetMenu(fileName = "NewKeyCodeScriptableObject", menuName = "ScriptableObjects/KeyCodesScriptableObjects")]
public class KeyCodeScriptableObject : ScriptableObject
{
    public List<KeyCode> DefaultKeyCodes = new List<KeyCode>();

}
