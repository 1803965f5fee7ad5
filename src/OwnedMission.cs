/*
 * Toggles the mission object from MissionOwner events: spawning of the matching owner id shows it,
 * spawning of another id hides it, and destroy events do the opposite.
 */
using UnityEngine;

public class OwnedMission : MonoBehaviour
{
    [Space]
    public GameObject mission;
    public string ownerId = "owner";

    void OnEnable()
    {
        MissionOwner.onSpawned += MissionOwner_onSpawned;
        MissionOwner.onDestroyed += MissionOwner_onDestroyed;
    }

    void OnDisable()
    {
        MissionOwner.onSpawned -= MissionOwner_onSpawned;
        MissionOwner.onDestroyed -= MissionOwner_onDestroyed;
    }

    void MissionOwner_onDestroyed(string id)
    {
        // Skips when the matching owner's destroy would only repeat the current hidden state.
        if (ownerId.Equals(id) && !mission.activeSelf)
            return;

        if(mission)
            mission.SetActive(!ownerId.Equals(id));
    }

    void MissionOwner_onSpawned(string id)
    {
        if (ownerId.Equals(id) && mission.activeSelf)
            return;

        if(mission)
            mission.SetActive(ownerId.Equals(id));
    }
}
