/*
 * Shows an item info bubble. DisplayItemInformation plays the open animation, fills in the text
 * and resets a countdown of displayTime seconds. Update counts it down while the bubble is open
 * and plays the close animation when it reaches zero.
 */
using UnityEngine;
using UnityEngine.UI;
using Utility.Localization;

public class UIPickupinformation : MonoBehaviour {

    public Text itemName;
    public Text itemDescription;
    public Image itemImage;

    private SimpleAnimatorController animator;

    private bool isOpen;
    public float displayTime;
    private float display_time;

    private void Start()
    {
        // Skipped when DisplayItemInformation has already run, so its countdown isn't reset.
        if (!isOpen)
        {
            display_time = displayTime;
        }
        animator = GetComponent<SimpleAnimatorController>();
    }

    // Update is called once per frame
    void Update () 
    {
        if (isOpen)
        {
            display_time -= Time.deltaTime;
            if (display_time <= 0)
            {
                CloseDisplay();
            }
        }
    }

    private void CloseDisplay()
    {
        // The animator is fetched lazily because this can run before Start has cached it.
        if (animator == null)
        {
            animator = GetComponent<SimpleAnimatorController>();
        }
        animator.Play("ItemInfoBubbleClose");
        display_time = displayTime;
        isOpen = false;
    }

    public void DisplayItemInformation(ILocalizationTerm name, ILocalizationTerm description, Sprite icon )
    {
        if (animator == null)
        {
            animator = GetComponent<SimpleAnimatorController>();
        }
        display_time = displayTime;
        isOpen = true;
        animator.Play("ItemInfoBubbleOpen", 0, 0);

        itemImage.sprite = icon;

        // Either of these sections are optional and might be localized as null
        if (!name.Apply(itemName.gameObject))
            itemName.text = name.Term;

        if (!description.Apply(itemDescription.gameObject))
            itemDescription.text = description.Term;
    }
}
