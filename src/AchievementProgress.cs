/*
 * Tracks progress toward an achievement as a count kept between zero and a target. It formats the
 * count either as "current / target" or as a floored percentage.
 */
using UnityEngine;
using Utility.Localization;

public class AchievementProgress {
    public enum Type {
        None,
        xOffY,
        Percentage
    }

    public Type type;
    public int target;

    public int current;

    public AchievementProgress(Type type, int target) {
        this.type = type;
        this.target = target;

        current = 0;
    }

    public bool IsCompleted { get { return current == target; } }

    public void SetCurrent(int current) {
        // Clamps the count to the range 0 to target, so IsCompleted is reached exactly at the
        // target. For example, with target 7, an input of 9 stores 7.
        this.current = Mathf.Max(0, Mathf.Min(target, current));
    }
    
    public override string ToString() {
        switch (type) {
            case Type.xOffY:
                return current + " / " + target;
            case Type.Percentage:
                // The ratio times 100 is floored, so 2 of 7 gives 28.57, which is shown as 28.
                return Mathf.Floor((((float)current) / ((float)target)) * 100).ToString();
            default:
                return string.Empty;
        }
    }
}
