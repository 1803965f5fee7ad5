using UnityEngine;

/// <summary>
/// On the level-select scene's MAIN-tagged object: a Level button sends OnBtnLevelPressed with
/// itself, and its level loads through the loading scene.
/// </summary>
public class LevelSelectController : MonoBehaviour
{
    void OnBtnLevelPressed(GameObject levelButton)
    {
        SceneLoader.LoadScene(levelButton.GetComponent<Level>().levelName, true, true);
    }
}
