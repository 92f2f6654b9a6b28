/*
 * Show and Hide have empty bodies, so calling either has no visible effect.
 */
using UnityEngine;

public class LoadingUI : MonoBehaviour
{
    public void Show()
    {

    }

    public void Hide()
    {

    }
}
