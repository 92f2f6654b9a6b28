/*
 * Moves a cloud sideways toward the opposite side from where it starts, at a random speed. It
 * wraps the cloud back once it passes a random distance between 1300 and 2300 units.
 */
using UnityEngine;

public class IntroClouds : MonoBehaviour
{
    private float speed;
    private RectTransform rect;
    private float initialDestination;
    private float direction;

    void Start()
    {
        rect = GetComponent<RectTransform>();
        initialDestination = Random.Range(1300f, 2300f);
        speed = Random.Range(0f, 10f);
        // A cloud left of centre moves right, and one right of centre moves left. At x = 0,
        // Mathf.Sign returns 1, so the cloud moves left.
        speed *= -Mathf.Sign(rect.anchoredPosition.x);
        direction = Mathf.Sign(speed);
    }

    void Update()
    {
        Vector3 anchored_position = rect.anchoredPosition;
        anchored_position.x += speed*Time.deltaTime;
        rect.anchoredPosition = anchored_position;

        if (direction == 1)
        {
            if (rect.anchoredPosition.x > initialDestination*direction)
            {
                Reposition();
            }
        }
        else
        {
            if (rect.anchoredPosition.x < initialDestination*direction)
            {
                Reposition();
            }
        }
    }

    private void Reposition()
    {
        // Puts the cloud at the destination distance on the side it moves away from. For example,
        // moving right past 1500 sends it to -1500.
        rect.anchoredPosition = new Vector2(initialDestination * -Mathf.Sign(speed), rect.anchoredPosition.y);
    }
}
