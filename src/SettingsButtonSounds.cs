/*
 * Plays the hover sound on pointer enter and the click sound on pointer down, through
 * AudioController.Instance.
 */
using UnityEngine;
using UnityEngine.EventSystems;

public class SettingsButtonSounds : MonoBehaviour, IPointerEnterHandler, IPointerDownHandler
{
    public void OnPointerEnter(PointerEventData ped)
    {
        AudioController.Instance.PlaySound(Sounds.Hover);
    }

    public void OnPointerDown(PointerEventData ped)
    {
        AudioController.Instance.PlaySound(Sounds.Click);
    }

}
