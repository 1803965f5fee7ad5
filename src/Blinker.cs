/*
 * Flashes a light and swaps the renderer between two materials every interval seconds while
 * enabled, and loops a siren clip on an AudioSource that is added on first use. Enabling starts
 * the sound; disabling stops it and leaves the off material and zero light intensity.
 */
using UnityEngine;

public class Blinker : MonoBehaviour
{
	public Material blinkOn;
	public Material blinkOff;
	public Light light;
	public AudioClip sirenClip;

	public float interval;
	public float lightIntensity;
	bool enable;

	float time;
	bool blink;
	Renderer rend;

	AudioSource audioSource;

	// Use this for initialization
	void Awake ()
	{
		rend = GetComponent<Renderer> ();
		time = interval;
		light.enabled = false;
	}

	void OnEnable()
	{
		if (light) {
			light.enabled = true;
		}
		Play ();
	}
	void OnDisable()
	{
		if (light) {
			light.enabled = false;
		}
		Stop ();
	}
	void Update ()
	{
		// Toggles once per interval: with interval 0.5, the on phase and the off phase each last
		// about half a second.
		time -= Time.deltaTime;
		if (time <= 0) {
			time = interval;
			blink = !blink;
			rend.material = blink ? blinkOn : blinkOff;
			light.intensity = blink ? lightIntensity : 0;
		}
	}

	public void OnOff()
	{
		enable = !enable;
		if (enable) {
			Play ();
		} else {
			Stop ();
		}
	}

	public void SetActive(bool enabled)
	{
		this.enabled = enabled;
		if (enable) {
			Play ();
		} else {
			Stop ();
		}
	}

	void Play()
	{
		if (!audioSource) {
			audioSource = gameObject.AddComponent<AudioSource> ();
		}
		audioSource.clip = sirenClip;
		audioSource.loop = true;
		audioSource.Play ();
	}

	public void Stop()
	{
		// The AudioSource is created lazily and then reused; Stop creates one too if Play never
		// ran.
		if (!audioSource) {
			audioSource = gameObject.AddComponent<AudioSource> ();
		}
		audioSource.Stop ();
		rend.material = blinkOff;
		light.intensity = 0;
	}
}
