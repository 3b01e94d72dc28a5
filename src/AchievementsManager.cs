/*
 * Keeps the achievement list that the game shows and rewards. Each record holds an id, name,
 * threshold, stars, progress, prize flag and sprite path. The records are persisted as JSON in a
 * save file, while a subclass that also carries a loaded Sprite is what lives in memory. Awake
 * parses bundled defaults from a Resources text asset, loads the save or falls back to those
 * defaults, and attaches one EggsAchievement per entry whose ReceivedData events are fed back
 * through SetAchievements. SetAchievements copies open state and progress onto entries matched by
 * id, and the list is written back on quit or through SaveAchievements.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class AchievementsManager : MonoBehaviour
{
    /// <summary>
    /// Assigned in Awake to the instance being woken; it stays null until some instance has run
    /// Awake.
    /// </summary>
    public static AchievementsManager Instance;

    /// <summary>
    /// In this class it is only ever set to true: by SetAchievements, the first time an achievement
    /// is reported open while its local copy was still closed.
    /// </summary>
    public bool IsHaveNewAchievement;

    /// <summary>
    /// The live list with sprites; GetAchievements hands out this same list object, so callers see
    /// and can change entries in place.
    /// </summary>
    [SerializeField]
    private AchievementsContainer AchContainer;

    /// <summary>
    /// Overwritten in Awake with the defaults parsed from the bundled "AchievementsItems" asset,
    /// and read only when no usable save exists.
    /// </summary>
    [SerializeField]
    private AchievementsBinaryContainer _achBinaryContainer;

    [System.Serializable]
    public class AchievementStorageData : AchievementStorageBibaryData
    {
        public Sprite AchSprite;

        /// <summary>
        /// Builds a live entry from a persisted record by copying every persisted field and
        /// attaching the sprite, which the save does not hold.
        /// </summary>
        public AchievementStorageData(AchievementStorageBibaryData achievement, Sprite achSprite)
        {
            this.Id = achievement.Id;
            this.Name = achievement.Name;
            this.NeedToOpenAmmount = achievement.NeedToOpenAmmount;
            this.Stars = achievement.Stars;
            this.DescriptionForOpen = achievement.DescriptionForOpen;
            this.IsOpen = achievement.IsOpen;
            this.AchOpenPercents = achievement.AchOpenPercents;
            this.IsTakePrize = achievement.IsTakePrize;
            this.ResourcesPath = achievement.ResourcesPath;
            this.AchSprite = achSprite;
        }
    }

    [System.Serializable]
    public class AchievementStorageBibaryData
    {
        public string Id;

        public string Name;

        public int NeedToOpenAmmount;

        public enum AchStars
        {
            One,
            Two,
            Three
        }

        public AchStars Stars;

        [TextArea]
        public string DescriptionForOpen;

        public bool IsOpen;

        [Range(0f, 1f)]
        public float AchOpenPercents;

        public bool IsTakePrize;

        public string ResourcesPath;

        /// <summary>
        /// Turns a live entry back into a persisted record by copying the same fields minus the
        /// sprite, so JsonUtility writes no Sprite reference.
        /// </summary>
        public AchievementStorageBibaryData(AchievementStorageData achievement)
        {
            this.Id = achievement.Id;
            this.Name = achievement.Name;
            this.NeedToOpenAmmount = achievement.NeedToOpenAmmount;
            this.Stars = achievement.Stars;
            this.DescriptionForOpen = achievement.DescriptionForOpen;
            this.IsOpen = achievement.IsOpen;
            this.AchOpenPercents = achievement.AchOpenPercents;
            this.IsTakePrize = achievement.IsTakePrize;
            this.ResourcesPath = achievement.ResourcesPath;
        }

        /// <summary>
        /// Lets the subclass constructor chain to the base without a source record, since it fills
        /// the fields itself.
        /// </summary>
        protected AchievementStorageBibaryData()
        {
        }

        //NOTE: Открыть ачивку!!!!
        public void Open()
        {
            // Unlocks and forces progress to full, so a value of 0.4 becomes 1 regardless of what
            // it was.
            IsOpen = true;
            AchOpenPercents = 1f;
        }
    }

    [System.Serializable]
    public class AchievementsContainer
    {
        public List<AchievementStorageData> Achievements;
    }

    [System.Serializable]
    public class AchievementsBinaryContainer
    {
        public List<AchievementStorageBibaryData> Achievements;
    }

    public bool ExistNotTakingPrize()
    {
        // True when at least one entry is unlocked but its prize is still untaken; an empty list
        // gives false.
        return AchContainer.Achievements.Any(n => n.IsOpen && !n.IsTakePrize);
    }

    public List<AchievementStorageData> GetAchievements()
    {
        return AchContainer.Achievements;
    }

    public void SetAchievements(List<IAchievement> achievements)
    {
        foreach (IAchievement achievement1 in achievements)
        {
            IAchievement achievement = achievement1;

            // Find returns the first entry with the same Id; reports whose id has no local entry
            // are skipped by both checks below.
            AchievementStorageData achievementLocal =
                AchContainer.Achievements.Find(delegate (AchievementStorageData x) { return x.Id.Equals(achievement.GetID()); });


            // Must run before the copy below, because afterwards the local IsOpen already equals
            // the reported one. Example: local closed and reported open sets the flag, then the
            // local copy becomes open, and a repeat of the same report changes nothing.
            if (!IsHaveNewAchievement && achievement.IsOpen() && achievementLocal != null && !achievementLocal.IsOpen)
            {
                IsHaveNewAchievement = true;
            }

            if (achievementLocal != null)
            {
                // Both values are overwritten, so a report can also close an entry or lower its
                // progress.
                achievementLocal.IsOpen = achievement.IsOpen();
                achievementLocal.AchOpenPercents = achievement.GetOpenPercents();
            }
        }
    }

    private void Awake()
    {
        Instance = this;
        TextAsset TextCasinoItems = Resources.Load("AchievementsItems") as TextAsset;
        // Defaults are parsed once here, before LoadAchievements needs them as the fallback.
        _achBinaryContainer =
            JsonUtility.FromJson<AchievementsBinaryContainer>(TextCasinoItems.text);
        // StartCoroutine runs the body up to its first yield at once, and the load's only yield is
        // at its end, so the list is filled before the loop below attaches sources.
        LoadAchievements();
        // One egg-counting source per achievement; its changes are copied in before other listeners read them.
        foreach (AchievementStorageData achievement in AchContainer.Achievements)
        {
            EggsAchievement source = gameObject.AddComponent<EggsAchievement>();
            source.Init(achievement);
            source.ReceivedData += (sender, e) => SetAchievements(new List<IAchievement> { e.Achievement });
        }
    }


    private void Start()
    {
        // Keeps the manager and its attached sources alive across scene loads.
        DontDestroyOnLoad(gameObject);
    }

    public void SaveAchievements()
    {
        StartCoroutine(SaveAchievementsCoroutine());
    }

    public void LoadAchievements()
    {
        StartCoroutine(LoadAchievementsCoroutine());
    }

    IEnumerator SaveAchievementsCoroutine()
    {
        // The same path LoadAchievementsCoroutine reads.
        string path = Application.persistentDataPath + "/Ach.sav";

        if (System.IO.File.Exists(path))
        {
            AchievementsBinaryContainer savedData = new AchievementsBinaryContainer();
            savedData.Achievements = new List<AchievementStorageBibaryData>();
            foreach (AchievementStorageData achievement in AchContainer.Achievements)
            {
                savedData.Achievements.Add(new AchievementStorageBibaryData(achievement));
            }

            // FileMode.Truncate requires an existing file, which is why the branch below opens
            // with Create when there is none.
            using (System.IO.FileStream fileStream = new System.IO.FileStream(path, System.IO.FileMode.Truncate))
            {
                using (System.IO.StreamWriter streamWriter = new System.IO.StreamWriter(fileStream))
                {
                    streamWriter.Write(JsonUtility.ToJson(savedData));
                }
            }
        }
        else
        {
            AchievementsBinaryContainer savedData = new AchievementsBinaryContainer();
            savedData.Achievements = new List<AchievementStorageBibaryData>();
            foreach (AchievementStorageData achievement in AchContainer.Achievements)
            {
                savedData.Achievements.Add(new AchievementStorageBibaryData(achievement));
            }

            using (System.IO.FileStream fileStream = new System.IO.FileStream(path,
                System.IO.FileMode.Create))
            {
                using (System.IO.StreamWriter streamWriter = new System.IO.StreamWriter(fileStream))
                {
                    streamWriter.Write(JsonUtility.ToJson(savedData));
                }
            }
        }

        // The only yield comes after all the writing, so the save finishes within the
        // StartCoroutine call.
        yield return null;
    }

    /// <summary>
    /// Save data replaces the whole list; without a readable save the bundled defaults are appended
    /// to the serialized list.
    /// </summary>
    IEnumerator LoadAchievementsCoroutine()
    {
        string path = Application.persistentDataPath + "/Ach.sav";
        // Stays null to mean no usable save, which sends control to the defaults branch.
        AchievementsBinaryContainer loadedData = null;

        if (System.IO.File.Exists(path))
        {
            using (System.IO.FileStream fileStream = new System.IO.FileStream(path,
                System.IO.FileMode.Open))
            {
                using (System.IO.StreamReader streamReader = new System.IO.StreamReader(fileStream))
                {
                    try
                    {
                        loadedData = JsonUtility.FromJson<AchievementsBinaryContainer>(streamReader.ReadToEnd());
                    }
                    catch (System.ArgumentException)
                    {
                        loadedData = null;
                    }
                }
            }

            // An unreadable save, or one without a list, falls back to the defaults below.
            if (loadedData != null && loadedData.Achievements != null)
            {
                // The serialized list is replaced, and each sprite is reloaded from its
                // ResourcesPath because sprites are not saved.
                AchContainer.Achievements = new List<AchievementStorageData>();
                foreach (AchievementStorageBibaryData achievement in loadedData.Achievements)
                {
                    Sprite itemSprite = null;
                    // An empty or null path leaves the entry without a sprite.
                    if (!string.IsNullOrEmpty(achievement.ResourcesPath))
                    {
                        itemSprite = Resources.Load<Sprite>(achievement.ResourcesPath);
                    }

                    AchievementStorageData item = new AchievementStorageData(achievement, itemSprite);
                    AchContainer.Achievements.Add(item);
                }
            }
        }
        // Also true when no save file exists, because loadedData was never assigned.
        if (loadedData == null || loadedData.Achievements == null)
        {
            Debug.Log("Load From _achBinaryContainer.Achievements");
            foreach (AchievementStorageBibaryData achievement in _achBinaryContainer.Achievements)
            {
                Sprite itemSprite = null;
                if (!string.IsNullOrEmpty(achievement.ResourcesPath))
                {
                    itemSprite = Resources.Load<Sprite>(achievement.ResourcesPath);
                }

                AchievementStorageData item = new AchievementStorageData(achievement, itemSprite);
                AchContainer.Achievements.Add(item);
            }
        }


        yield return null;
    }

    void OnApplicationQuit()
    {
        // The save coroutine has no yield before its write, so the file is written during this
        // call.
        StartCoroutine(SaveAchievementsCoroutine());
    }
}
