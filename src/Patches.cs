/*
 * On start, reads the stored version code, 0 if absent, runs patches for that old code, then
 * stores newVersionCode last so patching still sees the old value.
 */
using UnityEngine;

public class Patches : MonoBehaviour
{
	public int newVersionCode;
	private int oldVersionCode;
	
	private void Start()
	{
		LoadVersionCode();
		Patch();		
		SaveVersionCode();		
	}
	
	private void LoadVersionCode()
	{
		if(PlayerPrefs.HasKey(Constants.VERSION_CODE_PREF))
		{
			oldVersionCode = PlayerPrefs.GetInt(Constants.VERSION_CODE_PREF);
		}	
	}
	
	private void Patch()
	{		
		if(oldVersionCode >= 1 && oldVersionCode < 5)
		{
		}
	}

	private void SaveVersionCode()
	{
		PlayerPrefs.SetInt(Constants.VERSION_CODE_PREF, newVersionCode);
	}
}
