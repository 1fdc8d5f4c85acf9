/*
 * Counts awakes in the TimesSeen preference, which reads 0 when unset, and deactivates the object
 * once the count reaches the threshold, which defaults to 2.
 */
using UnityEngine;

public class AutoDisable : MonoBehaviour
{
    [SerializeField]
    private int NumberOfAwakesBeforeAutoDisable = 2;
    private void Awake()
    {
        if(PlayerPrefs.GetInt("TimesSeen") >= NumberOfAwakesBeforeAutoDisable)
        {
            gameObject.SetActive(false);
        }
        else
        {
            PlayerPrefs.SetInt("TimesSeen", PlayerPrefs.GetInt("TimesSeen") + 1);
            PlayerPrefs.Save();
        }
    }
}
