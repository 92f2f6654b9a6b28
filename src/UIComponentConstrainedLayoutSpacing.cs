/*
 * Keeps a row of fixed-width children inside a horizontal layout group from overflowing its
 * rectangle. Without parentLayoutSpacing it shrinks the group's spacing each frame until the row
 * fits; with one it copies the parent's spacing and gives every child the width of the parent's
 * second child.
 */
using UnityEngine;
using UnityEngine.UI;

public class UIComponentConstrainedLayoutSpacing : MonoBehaviour {

    HorizontalLayoutGroup layoutGroup;
    public UIComponentConstrainedLayoutSpacing parentLayoutSpacing;
    
    HorizontalLayoutGroup parentHorizontalLayoutGroup;

    float starWidth;
    float parentStarWidth;

    RectTransform rectTransform;

    float initialSpacing;

        
	// Use this for initialization
	void Start () {
        layoutGroup = GetComponent<HorizontalLayoutGroup>();
        // GetComponentInChildren also searches this object, so the first LayoutElement found sets
        // the width used for every child.
        starWidth = GetComponentInChildren<LayoutElement>().minWidth;

        rectTransform = GetComponent<RectTransform>();
        initialSpacing = layoutGroup.spacing;
	}

    void Update()
    {
        int num_children = transform.childCount;
       
        if(parentLayoutSpacing == null)
        {
            // Spacing is counted between children: 5 children of 40 with spacing 10 give 240; in a
            // 200-wide rect the spacing becomes 10 + (200 - 240) / 4 = 0.
            float total_width = num_children * starWidth + layoutGroup.spacing * (num_children - 1);

            if (num_children > 0)
            {
                if (rectTransform == null)
                {
                    rectTransform = GetComponent<RectTransform>();
                }
                // Spacing is only ever reduced, and it can become negative so children overlap;
                // with a single child there is no gap to shrink and the division by zero is
                // avoided.
                if (total_width > rectTransform.rect.width && num_children > 1)
                {
                    layoutGroup.spacing += (rectTransform.rect.width - total_width) / (num_children - 1);
                }
            }
        }
        else
        {
            if (parentHorizontalLayoutGroup == null)
            {
                parentHorizontalLayoutGroup = parentLayoutSpacing.GetComponent<HorizontalLayoutGroup>();
            }
            // Index 1 requires the parent group to have at least two children.
            parentStarWidth = parentHorizontalLayoutGroup.transform.GetChild(1).GetComponent<RectTransform>().rect.width;
            layoutGroup.spacing = parentHorizontalLayoutGroup.spacing;

            for (int i = 0; i < num_children; i++)
            {
                var layout =  transform.GetChild(i).GetComponent<LayoutElement>();
                // Setting preferredWidth makes this layout group size each child to the parent's
                // item width.
                layout.preferredWidth = parentStarWidth;

                var rect = layoutGroup.transform.GetChild(i).GetComponent<RectTransform>().rect;
                rect.width = parentStarWidth;
            }
        }
    }
}
