/*
 * Copies the inspector's build details into the static Build properties on Awake, so other code
 * can read them without a scene reference; they stay unset until that Awake runs.
 */
using UnityEngine;

public class BuildBehaviour : MonoBehaviour
{
	public string bundleName = "com.example.game";
	public string buildVersion = "1.0";
	public int code = 1;
	// Use this for initialization
	void Awake ()
	{
		Build.BundleName = bundleName;
		Build.Version = buildVersion;
		Build.Code = code;
		print (Build.Version);
	}
}

public abstract class Build
{
	protected Build()
	{
		
	}

	public static string BundleName { get; internal set; }
	public static string Version { get; internal set; }
	public static int Code { get; internal set; }
}
