using UnityEngine;
using UnityEngine.EventSystems;

namespace Utility.Setting
{
    /// <summary>
    /// A menu selector for one SettingManager setting, named by settingName. Moving left on it
    /// calls Decrement and moving right calls Increment.
    /// </summary>
    public abstract class SettingBehaviourBase : MonoBehaviour, IMoveHandler
    {
        public string settingName;

        protected Setting setting;

        protected virtual void Start()
        {
            setting = SettingManager.Instance.GetSetting(settingName);
        }

        public abstract void Increment();

        public abstract void Decrement();

        public void OnMove(AxisEventData event_data)
        {
            if (event_data.moveDir == MoveDirection.Left)
            {
                Decrement();
            }
            else if (event_data.moveDir == MoveDirection.Right)
            {
                Increment();
            }
        }
    }
}
