using System;
using System.Collections.Generic;
using UnityEngine;


    [System.Serializable]
    public class PoolItem
    {
        public GameObject PoolGameObject;  //который будет в пуле. префаб

        public Transform ParentTransform;  //родитель 
        
        public int NumsOfCopies;           //сколько копий

        public string ItemName = string.Empty;  //для тэгирования

        public List<GameObject> CreatedItemsList = new List<GameObject>(); 
    }

/// <summary>
/// Pool of inactive prefab copies, built in Awake so other scripts can request copies from Start
/// on. Instance points at the last PoolManager to run Awake.
/// </summary>
public class PoolManager : MonoBehaviour
{
	
	//сначало создаются родители для каждого итема
	//в awake создаем объекты с разных листов
	
    public static PoolManager Instance;
	
    public  List<PoolItem> AllPoolItemsList = new List<PoolItem>();  //список всех имеющихся 

    // Use this for initialization
    private void Awake()
    {
        Instance = this;
        
        //có thể ko cần tạo parent
		foreach (PoolItem item in AllPoolItemsList)
		{
  			// Items without an assigned parent get a new scene object named ItemName + "_parent",
  			// which holds their copies.
  			if (item.ParentTransform == null)
			{
			    var go = new GameObject( item.ItemName + "_parent");
				item.ParentTransform = go.transform;
			}
		}
            CreateObjects();
    }
    
    
	
    // Use this for initialization
    void Start () 
    {
	
    }
	
    // Update is called once per frame
    void Update () 
    {
	
    }
	
    /// <summary>
    /// Makes NumsOfCopies copies of each item's prefab. A count of zero or less makes none. Copies
    /// are placed at the parent's position with the prefab's rotation.
    /// </summary>
    public void CreateObjects()
    {
	    foreach (PoolItem item in AllPoolItemsList)
	    {
		    for(int i=0; i < item.NumsOfCopies; i++)
		    {
			    var ins = Instantiate(item.PoolGameObject, item.ParentTransform.position, item.PoolGameObject.transform.rotation) as GameObject;
			    ins.name = item.ItemName;
			    
			    ins.transform.parent = item.ParentTransform;
			    // Inactive means free. GetFreePoolItem hands out only inactive copies, so callers
			    // claim a copy by activating it and release it by deactivating it.
			    ins.SetActive(false);
			    
			    item.CreatedItemsList.Add(ins); 
		    }
	    }
    }

	/// <summary>
	/// Adds copies to every item whose ItemName matches, not just the first one.
	/// </summary>
	private void CreateExtraObjects(string itemName, int numsOfCopies)
	{
		foreach (PoolItem item in AllPoolItemsList)
		{
			if(item.ItemName == itemName)
			{

			    for(int i=0; i < numsOfCopies; i++)
			    {
				    var ins = Instantiate(item.PoolGameObject, item.ParentTransform.position, item.PoolGameObject.transform.rotation) as GameObject;
				    ins.name = item.ItemName;
			    
				    ins.transform.parent = item.ParentTransform;
				    ins.SetActive(false);
			    
				    item.CreatedItemsList.Add(ins); 
			    }
			}
			
		}
	}
	
	//если все использованы,то возвращает пустой
    public Transform GetFreePoolItem(string itemName)
    {
	    // Returns null when no item has this name or every copy is active. Only the first item
	    // with a matching name is searched.
	    Transform freePoolItemTransform = null;
	    
	    List<GameObject> goList = new List<GameObject>();
	    foreach (PoolItem item in AllPoolItemsList)
	    {
		    if(item.ItemName == itemName)
		    {
			    goList.AddRange(item.CreatedItemsList);
			    break;
		    }
	    }

	    //проверка на активность, т.к. у спрайта нет поля активности
	    foreach (GameObject go in goList)
	    {
			    if (!go.activeInHierarchy)
			    {
				    freePoolItemTransform = go.transform;
				    break;
			    }
	    }

	    return freePoolItemTransform;
    }

    
    //вернуть родителя в ночале выстрела
    public Transform GetPoolItemParent(string itemName)
    {
	    // Returns null when no item has this name.
	    Transform transform = null;
	    if (AllPoolItemsList.Count == 0)
	    {
		    CreateExtraObjects(itemName, 3);
	    }
	    
	    foreach (PoolItem item in AllPoolItemsList)
	    {
		    if(item.ItemName == itemName)
		    {
			 transform = item.ParentTransform;

			    break;
		    }
			    
	    }
	    
	    return transform;
    }
    
}
