/*
 * A slot counts as filled exactly when its filled_icon object is active.
 */
using UnityEngine;

public class HealthBarSlot : MonoBehaviour
{
    public GameObject filled_icon;

    public bool IsFilled
    {
        get { return filled_icon.activeSelf; }
    }

    public void SetFilled(bool is_filled)
    {
        filled_icon.SetActive(is_filled);
    }
}
