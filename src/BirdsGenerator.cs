/*
 * Runs a pool of birds. CreateBirds builds inactive copies of each prefab at Start. A repeating
 * StartSpawn timer then picks a random inactive bird and a random inactive branch, activates both
 * and parents the bird to the branch. A bird or branch counts as free only while it is inactive,
 * so it returns to the pool only when deactivated. SettingBird is a timed script that changes the
 * sit times and the spawn interval, restarts the timer through InvokerCreateBird, and finally
 * unlocks the last two branches.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class BirdsGenerator : MonoBehaviour 
{
    public static BirdsGenerator Instance;

    [HideInInspector]
    public GameObject BirdsContainer;

    [Space(10)]
    public int WaitSecondsBeforeStartSpawn;

    [Space(5)]
    public float MinSitTime;
    public float MaxSitTime;
    /// <summary>
    /// While false, GetFreeBranche leaves the last two Branches out of the pool; SettingBird sets
    /// it about 80 seconds after Start.
    /// </summary>
    private bool isMaxLevel;


    [Space(10)]
    public AudioClip Chain;

    public List<Bird> OriginalBirds = new List<Bird>();
    public List<Transform> SpawnPoints = new List<Transform>();

    [HideInInspector]
	public List<Bird> CreatedBirds = new List<Bird>();

	public List<Transform> Branches = new List<Transform>();

	public float BirdMoveSpeed = 20f;

    public int MinRandSpawnTime = 2;
    public int MaxRandSpawnTime = 4;

    public Bird FreeBird
    {
        get
        {
            return this.GetFreeBird();
        }
       
    }

    public Transform FreeBranche
    {
        get
        {
            return this.GetFreeBranche();
        }
      
    }

    public Transform RandSpawnpoint
    {
        get
        {
            return GetRandSpawnPos();
        }
    }

    void Awake()
    {
        Instance = this;
    }

	// Use this for initialization
	void Start () 
	{
        CreateBirds();

        StartCoroutine(SettingBird());

        InvokerCreateBird();
    }

    void InvokerCreateBird()
    {
        CancelInvoke("StartSpawn");

        // CancelInvoke first so each call leaves a single repeating timer. The interval is drawn
        // once per call, and the int Random.Range excludes its maximum: 2 and 4 give 2 or 3
        // seconds, while equal bounds give that value. Each restart waits
        // WaitSecondsBeforeStartSpawn again.
        InvokeRepeating("StartSpawn", WaitSecondsBeforeStartSpawn, UnityEngine.Random.Range(MinRandSpawnTime, MaxRandSpawnTime));
    }

    IEnumerator SettingBird()
    {
        // Timeline from Start: at 15 s the sit range widens by one at each end and spawns come
        // every 3 s; at 35 s MaxSitTime grows again and spawns come every 2 s; at 80 s all
        // branches open and spawns return to every 3 s.
        yield return new WaitForSeconds(15f);

        MinSitTime--;
        MaxSitTime++;

        MinRandSpawnTime = 3;
        MaxRandSpawnTime = 3;
        InvokerCreateBird();

        yield return new WaitForSeconds(20f);

        MaxSitTime++;
        MinRandSpawnTime = 2;
        MaxRandSpawnTime = 2;
        InvokerCreateBird();

        yield return new WaitForSeconds(45f);

        isMaxLevel = true;
        MinRandSpawnTime = 3;
        MaxRandSpawnTime = 3;
        InvokerCreateBird();
    }

    void StartSpawn()
    {
        Bird freeBird = this.FreeBird;
        Transform freeBranche = this.FreeBranche;

        // If either pool is empty, this tick does nothing, not even the counters.
        if (freeBird != null && freeBranche != null)
        {
            var bird = freeBird;

            bool canShotEggBird = GameManager.Instance.CanSpawnChainBird;
            bool canShotDropCatBird = GameManager.Instance.CanSpawnDropCatsBird;

            // The chained type wins when both GameManager flags are set; its sound plays only with
            // music enabled.
            if (canShotEggBird)
            {
                bird.BirdTypes = Bird.BirdType.Chained;
                if (SFXManager.Instance != null && SFXManager.Instance.MusicEnabled)
                { 
                    SFXManager.Instance.PlaySound(Chain, 1);
                }
            }
            else if (canShotDropCatBird)
            {
                bird.BirdTypes = Bird.BirdType.DropedCat;
            }
            else
            {
                bird.BirdTypes = Bird.BirdType.Normal;
            }

            // Activating the branch removes it from the free set, so later ticks skip it while
            // this bird sits there.
            freeBranche.gameObject.SetActive(true);
            bird.freeBranche = freeBranche;

            bird.spawnpoint = this.RandSpawnpoint;

            freeBird.transform.parent = freeBranche;
			freeBird.gameObject.SetActive(true);

            GameManager.Instance.AddEggsToChainBirdCounter();
            GameManager.Instance.AddBirdsToDropCatsBirdCounter();
          
            GameManager.SpawnedBirds++;
        }
    }

   
    void CreateBirds()
    {
        BirdsContainer = new GameObject("BirdsContainer");
        BirdsContainer.transform.parent = transform;

        foreach (Bird OriginalBird in OriginalBirds)
        {
            // Five copies per prefab, so three prefabs give a pool of fifteen birds.
            for (int i = 0; i < 5; i++)
            {
                Bird bird;
                Transform spawnpoint = SpawnPoints[UnityEngine.Random.Range(0, SpawnPoints.Count)];
                bird = (Bird)Instantiate(OriginalBird, spawnpoint.position, Quaternion.identity);
                bird.gameObject.name = OriginalBird.name;

                bird.transform.parent = BirdsContainer.transform;
                bird.gameObject.SetActive(false);

                bird.CanMove = true;

                CreatedBirds.Add(bird);
            }
        }
    }

    Transform GetFreeBranche()
    {
        List<Transform> freeBranches = new List<Transform>();
        // Convert.ToInt32(true) is 1, so before max level the loop stops two short: with six
        // branches it checks indices 0 to 3, and afterwards all six.
        for (int i = 0; i < Branches.Count - 2*Convert.ToInt32(isMaxLevel == false); i++)
        {
            if (!Branches[i].gameObject.activeInHierarchy)
            {
                freeBranches.Add(Branches[i]);
            }
        }

        if (freeBranches.Count < 1)
            return null;

        int rand = UnityEngine.Random.Range(0, freeBranches.Count);

        return freeBranches[rand];
    }

	Bird GetFreeBird()
	{
        List<Bird> freeBirds = new List<Bird>();
        foreach (Bird bird in CreatedBirds)
        {
            if (!bird.gameObject.activeInHierarchy)
            {
                freeBirds.Add(bird);
            }
        }

        if (freeBirds.Count < 1)
            return null;

        int rand = UnityEngine.Random.Range(0, freeBirds.Count);

        return freeBirds[rand];
    }

    Transform GetRandSpawnPos()
    {
        // Returns null on an empty list; StartSpawn stores that as the bird's spawn point as it
        // is.
        if (SpawnPoints.Count < 1)
            return null;

        int rand = UnityEngine.Random.Range(0, SpawnPoints.Count);

        return SpawnPoints[rand];
    }
}
