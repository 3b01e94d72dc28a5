/*
 * Picks random pooled eggs weighted by spawn chance. Start expands EggItems into a list holding
 * each pool ID SpawnChance times. GetRandomEgg draws uniformly from that list.
 */
using System.Collections.Generic;
using UnityEngine;

public class EggsGenerator : MonoBehaviour {

    public static EggsGenerator Instance;

    [System.Serializable]
    public class EggItem
    {
        public string EggPoolIndex;
        public int SpawnChance;
    }

    public EggItem[] EggItems;

    /// <summary>
    /// Example: chances 3 for one ID and 1 for another give four entries, so the picks come out 75%
    /// and 25%.
    /// </summary>
    private List<string> _randomIndexesList = new List<string>();

    void Awake ()
    {
        Instance = this;
    }
    // Use this for initialization
	void Start () {
        foreach (EggItem item in EggItems)
        {
            // A SpawnChance of zero or less adds no entries, so that egg is never picked.
            for (int i = 0; i < item.SpawnChance; i++)
            {
                _randomIndexesList.Add(item.EggPoolIndex);
            }
        }
	}
	
	// Update is called once per frame
	void Update () {
        // Pressing T draws an egg and logs its name.
        if (Input.GetKeyDown(KeyCode.T))
        {
            Debug.Log("get egg:" + GetRandomEgg().name);
        }
    }

    /// <summary>
    /// Needs Start to have filled the list with at least one entry; it returns null when the pool
    /// has no free item for the drawn ID.
    /// </summary>
    public EggClass GetRandomEgg ()
    {
        string id = _randomIndexesList[Random.Range(0, _randomIndexesList.Count)];

        Transform egg = PoolManager.Instance.GetFreePoolItem (id);
        if (egg != null)
        {
            return egg.GetComponent<EggClass>();
        }
        return null;
    }
}
