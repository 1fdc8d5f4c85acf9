/*
 * Gives each player row a colour from the shared pool GlobalDataSingleton.ColorsToChoose: Start
 * claims the front colour, OnColorChanged swaps the current colour for the front one, and
 * ButtonRemoved returns it.
 */
using UnityEngine;
using UnityEngine.UI;

public class ColorChecker : MonoBehaviour
{
    public Image CharacterImage;

    public Color CurrentColor;

    void Start()
    {
        CharacterImage.color = GlobalDataSingleton.Instance.ColorsToChoose[0];
        CurrentColor = GlobalDataSingleton.Instance.ColorsToChoose[0];
        GlobalDataSingleton.Instance.ColorsToChoose.RemoveAt(0);
    }


    public void OnColorChanged()
    {
        if (GlobalDataSingleton.Instance.ColorsToChoose.Count != 0)
        {
            // Example: pool [A, B] with current C becomes pool [B, C] with current A.
            Color c = GlobalDataSingleton.Instance.ColorsToChoose[0];
            GlobalDataSingleton.Instance.ColorsToChoose.Add(CharacterImage.color);
            GlobalDataSingleton.Instance.ColorsToChoose.RemoveAt(0);

            CharacterImage.color = c;
            CurrentColor = c;

        }
    }

    public void ButtonRemoved()
    {
        GlobalDataSingleton.Instance.ColorsToChoose.Add(CharacterImage.color);
    }

}
