/*
 * Gives its object an icon on the scene's GPSNavigator while enabled, and removes that icon when
 * disabled.
 */
using UnityEngine;
using UnityEngine.UI;

[RequireComponent(typeof(Transform))]
public class MapProjectable : MonoBehaviour
{
    public Sprite icon;
    public Gradient color = new Gradient();
    [Space]
    public float scale =1;
    protected Image image;
    protected GPSNavigator navigator;

    protected virtual void OnEnable()
    {
        navigator = FindObjectOfType<GPSNavigator>();
        if (navigator)
        {
            GameObject go = navigator.ProjectTransform(transform);
            image = go.GetComponent<Image>();
            // The icon gets a uniform scale, an Image if the template lacks one, the gradient's
            // end color and the icon sprite.
            go.transform.localScale = new Vector3(scale, scale, scale);

            if (!image)
            {
                image = go.gameObject.AddComponent<Image>();
            }
            image.color = color.Evaluate(1f);
            image.sprite = icon;
        }
    }

    protected virtual void OnDisable()
    {
        // If no navigator was found at enable, nothing was projected and nothing is removed.
        if (navigator)
        {
            navigator.StopTransformProjection(transform);
        }

        image = null;
    }
}
