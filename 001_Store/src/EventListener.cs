using UnityEngine;

/// <summary>
/// Names what a click on the UIButton of this object calls: the method callback on target, which
/// gets an EventInfo carrying this listener and its userData.
/// </summary>
public class EventListener : MonoBehaviour
{
    [System.Serializable]
    public class UserData
    {
        public int intData;
    }

    public GameObject target;
    public string callback;
    public UserData userData = new UserData();

    public void Fire()
    {
        target.SendMessage(callback, new EventInfo(this));
    }
}
