/*
 * Sets a level button's locked state from PlayerPrefs and reports presses to the object tagged
 * MAIN.
 */
using UnityEngine;

public class Level : MonoBehaviour
{
    public string levelName;
    public bool isLocked;
    public string openingLevelName;

    void Start()
    {
        if (isLocked)
        {
            int isCompeteFirstMission = PlayerPrefs.GetInt(openingLevelName + "Complete", 0);//если вторая уровень заблокирован, то проверяем пройдена ли первая
            // A level locked in the inspector unlocks when the key openingLevelName + "Complete"
            // holds 1; any other value keeps it locked.
            isLocked = isCompeteFirstMission == 1 ? false : true;
        }
        foreach (Transform child in this.transform)
        {
            if (child.gameObject.name == "Lock")
            {
                child.gameObject.SetActive(isLocked);
            }
        }

        GetComponent<UnityEngine.UI.Button>().interactable = !isLocked;
    }

    public void OnBtnLevel()
    {
        // FindGameObjectWithTag returns null when no object has the tag, and the next call then
        // throws.
        GameObject main = GameObject.FindGameObjectWithTag("MAIN");
        
        main.SendMessage("OnBtnLevelPressed", gameObject);
    }
}
