/*
 * On start, shows one child screen chosen by Persistant.sMenuScreenToDisplay: empty selects
 * Splash, End and PhotoFail select their namesakes, and null or any other value activates nothing.
 */
using UnityEngine;

public class MenuScreen : MonoBehaviour {

	void Start() {
		string menuScreenToDisplay = Persistant.sMenuScreenToDisplay;
		if(menuScreenToDisplay != null) {
			switch(menuScreenToDisplay) {
			case "":
				transform.Find("Splash").gameObject.SetActive(true);
				break;
			case "End":
				transform.Find("End").gameObject.SetActive(true);
				break;
			case "PhotoFail":
				transform.Find("PhotoFail").gameObject.SetActive(true);
				break;
			}
		}
	}
}
