using UnityEngine;

namespace Store
{
    /// <summary>
    /// Marks a store tab button with the item category it shows.
    /// </summary>
    public class StoreTabCategory : MonoBehaviour
    {
        public int m_Category;
    }
}
