/*
 * Deactivates its object on enable unless AdsManager's current market is in targetMarkets; an
 * empty list always hides it.
 */
using RALNEDEX;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;

public class MarketObject : MonoBehaviour
{
    public List<AdsManager.Market> targetMarkets = new List<AdsManager.Market>();

    private void OnEnable()
    {
        if(!targetMarkets.Contains(AdsManager.Instance.market))
        {
            gameObject.SetActive(false);
        }
    }
}
