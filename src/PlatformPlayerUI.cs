/*
 * Shows the signed-in user's name next to a button. With no user, the label stays hidden and the
 * button uses the sign-in term; otherwise it uses the change term. Pressing the button passes the
 * stored user back to the caller.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;
using Utility.Localization;
using InControl;
using GALNOTIA.Session;

public class PlatformPlayerUI : MonoBehaviour
{
  public Text playerLabel;
  public InControlButton changeButton;

  private IUser user;
  private UnityAction<IUser> changeCallback;

  // ---------------------------------------------------------------------------------------

  void Awake()
  {
    // Hidden until Enable is given a user.
    playerLabel.gameObject.SetActive(false);
  }

  // ---------------------------------------------------------------------------------------

  public void Enable(IUser user, ILocalizationTerm signin_term, ILocalizationTerm change_term, PlayerAction change_action, UnityAction<IUser> change_callback)
  {
    this.user = user;
    this.changeCallback = change_callback;

    if (user == null)
    {
      playerLabel.gameObject.SetActive(false);
      changeButton.Enable(change_action, signin_term, OnChange);
    }
    else
    {
      playerLabel.gameObject.SetActive(true);
      playerLabel.text = user.Name;
      changeButton.Enable(change_action, change_term, OnChange);
    }
  }

  // ---------------------------------------------------------------------------------------

  public void Disable()
  {
    playerLabel.gameObject.SetActive(false);
    changeButton.Disable();
  }

  // ---------------------------------------------------------------------------------------

  private void OnChange(InControlButton change_button)
  {
    // The stored user goes to the callback as it is, so it is null when Enable was called without
    // one.
    if (changeCallback != null)
    {
      changeCallback(user);
    }
  }
}
