using RALNEDEX;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;

public class MarketObject : MonoBehaviour
{
    public List<Market> targetMarkets = new List<Market>();

    private void OnEnable()
    {
        // The object hides itself when the current market is not in the list, and it stays
        // inactive afterwards.
        if(!targetMarkets.Contains(AdsSettingsV2.Instance.market))
        {
            gameObject.SetActive(false);
        }
    }
}
