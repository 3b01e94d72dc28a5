using UnityEngine;
using UnityEngine.UI;

public class InviteButton : MonoBehaviour {

	// Use this for initialization
	void Start () {
		// FacebookManager.Instance must already exist when this Start runs.
		GetComponent<Button>().onClick.AddListener(FacebookManager.Instance.Invite);
	}
}
