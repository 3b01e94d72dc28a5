using System.Collections.Generic;
using UnityEngine;

namespace NS_Systems.Analytic
{
    /// <summary>
    /// Counts the items the player picks up, per item id.
    /// </summary>
    public class AnalyticsManager
    {
        private static AnalyticsManager _instance;

        public static AnalyticsManager Instance
        {
            get { return _instance ?? (_instance = new AnalyticsManager()); }
        }

        private readonly Dictionary<string, int> _items = new Dictionary<string, int>();

        public void AddItem(string id, int count)
        {
            int current;
            _items.TryGetValue(id, out current);
            _items[id] = current + count;
            Debug.Log("Analytics item " + id + ": " + _items[id]);
        }
    }
}
