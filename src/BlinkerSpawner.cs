/*
 * Each time it is enabled, copies the pose of one random entry in positions onto this object.
 */
using UnityEngine;

public class BlinkerSpawner : MonoBehaviour {

    public Transform[] positions = new Transform[0];

    private void OnEnable() {
        Transform t = positions[Random.Range(0, positions.Length)];
        transform.position = t.position;
        transform.rotation = t.rotation;
    }
}
