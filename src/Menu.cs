using System.Collections;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Selects firstSelected one frame after Start and after each OnEnable; firstSelected must be
/// assigned.
/// </summary>
public class Menu : MonoBehaviour
{
    public Selectable firstSelected;

    public void Start()
    {
        StartCoroutine(Select());
    }

    public void OnEnable()
    {
        StartCoroutine(Select());
    }

    // this handles the case if you have pre-selected a button,
    // but after hitting Escape and coming back, your button isn't highlighted
    private IEnumerator Select()
    {
        yield return null;
        firstSelected.Select();
    }
}
