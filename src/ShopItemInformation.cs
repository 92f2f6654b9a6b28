/*
 * A shop label that checks whether the player holds enough gold or keys. It shows the matching
 * available or unavailable object and fills in the price and name texts for gold items. While
 * available, pressing Interact1 runs the stored action and destroys this object.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;

public class ShopItemInformation : MonoBehaviour
{
    public bool IsAvailable { get; private set; }

    public GameObject available;
    public GameObject unavailable;

    private UnityAction useAction;

    public enum Resource
    {
        Gold,
        Key,
    }

    private void Awake()
    {
        // Both states stay hidden until initialize chooses one.
        available.SetActive(false);
        unavailable.SetActive(false);
    }

    private void Update()
    {
        // The axis is polled every frame. A press runs the purchase action once and then destroys
        // the label.
        if (IsAvailable && Input.GetAxis("Interact1") > 0.0f)
        {
            useAction.Invoke();
            Destroy(this.gameObject);
        }
    }

    public void initialize(Resource required_resource, UnityEngine.Events.UnityAction use_action, int required_amount = 1, string label = null)
    {
        switch (required_resource)
        {
            case Resource.Gold:
                {
                    IsAvailable = AdventureData.Instance.Gold.Value >= required_amount;
                    break;
                }

            case Resource.Key:
                {
                    IsAvailable = AdventureData.Instance.Keys.Value >= required_amount;
                    break;
                }

            default:
                {
                    IsAvailable = false;
                    break;
                }
        }

        available.SetActive(IsAvailable);
        unavailable.SetActive(!IsAvailable);

        // The action is stored only when affordable, which Update's availability check relies on.
        if (IsAvailable)
        {
            useAction = use_action;
        }


        Text[] texts = GetComponentsInChildren<Text>();
        // Only gold prices are written to the texts, which are found by the child names
        // "ItemPrice" and "ItemName".
        if (required_resource == Resource.Gold)
        {
            for (int i = 0; i < texts.Length; i++)
            {
                if (texts[i].name == "ItemPrice")
                    texts[i].text = required_amount.ToString();
                if (texts[i].name == "ItemName" && label != null)
                    texts[i].text = label.ToString();
            }
        }

    }
}
