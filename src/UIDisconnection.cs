/*
 * Keeps one disconnect marker per seat, found under "Disconnect/Player" plus the seat number in
 * Start and hidden there. SetDisconnect toggles one seat's marker and HideAll clears them all.
 */
using UnityEngine;

public class UIDisconnection : MonoBehaviour
{
	public static UIDisconnection Self;
	GameObject[] objDisconnect = new GameObject[Desk.maxPlayerCount];

	private UIDisconnection () {
		Self = this;
	}
	
	void Start () {
		for (int i = 0; i < objDisconnect.Length; i++) {
			objDisconnect[i] = transform.Find ("Disconnect/Player" + i).gameObject;
			objDisconnect[i].SetActive(false);
		}
	}

	public void HideAll(){
		for (int i = 0; i < objDisconnect.Length; i++) {
			objDisconnect[i].SetActive(false);
		}
	}
	
	public void SetDisconnect(byte playerIndex, bool isShow)
	{
		print ("SetDisconnect playerIndex:" + playerIndex + " isShow:" + isShow);
		// playerIndex is used directly as the array index, so it must be below
		// Desk.maxPlayerCount.
		if (isShow) {
			objDisconnect[playerIndex].SetActive (true);
		} else {
			objDisconnect[playerIndex].SetActive (false);
		}
	}
}
