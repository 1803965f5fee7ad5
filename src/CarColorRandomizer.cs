/*
 * On enable, each CarColorChanger on this object or its children gets its own random pick from
 * randomColors; an empty array changes nothing.
 */
using UnityEngine;

public class CarColorRandomizer : MonoBehaviour {
  public Color[] randomColors = new Color[0];

  private void OnEnable() {
    if (randomColors.Length > 0) {
      foreach (var p in GetComponentsInChildren<CarColorChanger>()) {
        p.SetColor(randomColors[Random.Range(0, randomColors.Length)]);
      }
    }
  }
}
