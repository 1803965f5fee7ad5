/*
 * Loads a scene after a delay, by name or from PlayerPrefs; WaitAds can postpone the load or
 * trigger it early.
 */
using RALNEDEX;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

public class LevelLoader : MonoBehaviour
{
    public bool readLevelFromPrefs;
    public string levelName;
    public float delay;

    float time = 0;

    private float emergencyTime=30f;

    private void Start()
    {
        Invoke("LoadLevel", delay);
    }

    private void LoadLevel()
    {
        if (readLevelFromPrefs)
        {
            levelName = PlayerPrefs.GetString(Constants.SCENE_TO_LOAD_PREF);
        }

        SceneManager.LoadScene(levelName);
    }

    public void WaitAds(bool wait)
    {
        if (wait)
        {
            CancelInvoke("LoadLevel");
        }else
        {
            LoadLevel();
        }
    }

    private void Update()
    {
        time += Time.deltaTime;
        // After 30 seconds of scaled time, LoadLevel runs even while WaitAds(true) holds; with
        // Time.timeScale at 0 this never fires.
        if (time > emergencyTime)
            LoadLevel();
    }
}
