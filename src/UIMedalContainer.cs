/*
 * Lays out medal images in a grid. Init creates one image for each saved medal entry, and AddMedal
 * also records the medal with SocialDataManager. The grid's horizontal spacing is reduced as
 * images are added, and at most nine images are created.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Random = System.Random;

public class UIMedalContainer : MonoBehaviour
{

	#region Enums and Classes

	/// <summary>
	/// The numeric order is the sort key and the index into MedalSprites, so MedalSprites needs its
	/// entries in bronze, silver, gold order.
	/// </summary>
	public enum MedalType
    {
        BronzePaw,
        SilverPaw,
        GoldPaw
    }

    [Serializable]
    public class MedalItem
    {
        public MedalType MType;
        public Sprite MSprite;
        public Image MImage;

        public MedalItem(MedalType mType, Sprite mSprite, Image mImage)
        {
            MType = mType;
            MSprite = mSprite;

            mImage.sprite = mSprite;
        }
    }
	#endregion

	#region Variables

	[Space(10)]
	[SerializeField] private Sprite[] MedalSprites;
	[SerializeField]private Image MedalPrefab;
    [SerializeField] private List<MedalItem> MedalItems = new List<MedalItem>();

    [SerializeField] private float MaxSpacing = 17.5f;
	private float _offcetVal;

    [SerializeField] private GridLayoutGroup _gridLayoutGroup;
	#endregion

	private void Start ()
    {
    }

    /// <summary>
    /// The GridLayoutGroup is looked up here if it isn't assigned, so CreateMedals depends on Init
    /// having run first.
    /// </summary>
    public void Init(List<AWSCognitoSyncManager.UserSavedMedal> medals, AWSCognitoSyncManager.UserSavedData usersSavedData)
    {
        if(_gridLayoutGroup == null)
            _gridLayoutGroup = GetComponent<GridLayoutGroup>();

        if (medals != null)
        {
            foreach (var medal in medals)
            {
                CreateMedals(medal.medalType, medal.medalCounts);
            }
        }

        SortMedals();
    }

    private void CreateMedals(MedalType medalType, int count = 1)
    {
		// Past nine items, calls create nothing, although AddMedal has still recorded the medal
		// with SocialDataManager.
		if (MedalItems.Count >= 9)
			return;

		var image = Instantiate(MedalPrefab);
        image.transform.SetParent(transform,false);

        var medalItem = new MedalItem(medalType, MedalSprites[(int)medalType], image);
        MedalItems.Add(medalItem);
        image.gameObject.SetActive(true);

        // Example with spacing x at 0 and MaxSpacing 17.5: the first medal gives an offset of 17.5
        // and a spacing of -17.5. The second gives (-17.5 + 17.5) / 2 = 0, so the spacing stays at
        // -17.5.
        _offcetVal = (_gridLayoutGroup.spacing.x + MaxSpacing) / MedalItems.Count;
        _gridLayoutGroup.spacing -= new Vector2(_offcetVal,0);
    }

	public void AddMedal(MedalType medalType, int count = 1)
	{
		Singleton<SocialDataManager>.Instance.AddUserMedal(medalType, count);
        CreateMedals(medalType, count);
	}

    private void SortMedals()
    {
        // OrderBy is stable, so medals of the same type keep their creation order.
        MedalItems = new List<MedalItem>(MedalItems.OrderBy(item => (int)item.MType));

        for (int i = 0; i < MedalItems.Count; i++)
        {
            
        }
    }

    private int MedalsComparison(MedalItem medalItem, MedalItem item)
    {
        if (medalItem.MType > item.MType)
        {
            item.MImage.gameObject.SetActive(true);
            item.MImage.sprite = medalItem.MSprite;

            return 1;
        }
        return 0;
    }

    private void OnDestroy()
    {
    }
}
