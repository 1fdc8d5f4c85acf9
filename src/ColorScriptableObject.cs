/*
 * Creatable asset holding an editable list of colours; the class adds no behaviour.
 */
using System.Collections.Generic;
using UnityEngine;

[CreateAssetMenu(fileName = "NewColorScriptableObject", menuName = "ScriptableObjects/ColorScriptableObjects")]
public class ColorScriptableObject : ScriptableObject
{
    public List<Color> AllPossibleColors = new List<Color> ();
}
