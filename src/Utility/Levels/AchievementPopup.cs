using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace Utility.Levels
{
    /// <summary>
    /// Shows each unlocked achievement, its icon, name and description, for a few seconds, one after
    /// the other.
    /// </summary>
    public class AchievementPopup : MonoBehaviour
    {
        /// <summary>
        /// A child holding the visible parts, so the popup itself stays active while hidden.
        /// </summary>
        public GameObject container;
        public Image icon;
        public Text title;
        public Text description;
        /// <summary>
        /// In real time seconds, so a paused game still hides the popup.
        /// </summary>
        public float duration = 3f;

        private Queue<AchievementBase> pendingAchievements = new Queue<AchievementBase>();
        private bool itIsShowing;

        void Awake()
        {
            container.SetActive(false);
        }

        public void Show(AchievementBase achievement)
        {
            pendingAchievements.Enqueue(achievement);

            if (!itIsShowing)
            {
                StartCoroutine(ShowRoutine());
            }
        }

        private IEnumerator ShowRoutine()
        {
            itIsShowing = true;

            while (pendingAchievements.Count > 0)
            {
                var achievement = pendingAchievements.Dequeue();

                icon.sprite = achievement.Icon;
                achievement.Name.ApplyToText(title);
                achievement.Description.ApplyToText(description);
                container.SetActive(true);

                yield return new WaitForSecondsRealtime(duration);

                container.SetActive(false);
            }

            itIsShowing = false;
        }
    }
}
