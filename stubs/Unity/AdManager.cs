// Stand-in for the ad SDK: no ad plays; it logs the spot and answers with a settable result.
using System;
using UnityEngine;

namespace MyGameAnalytics
{
    public enum ADSpot
    {
        RebornPanelStart,
        RebornPanelEnd,
        VideoReborn,
        VideoTips
    }

    public class AdManager
    {
        public static AdManager Instance { get; } = new AdManager();

        public bool result = true;

        public void ShowAD(ADSpot spot, Action<bool> callBack, bool showLoading)
        {
            Debug.Log("AD: " + spot);
            callBack?.Invoke(result);
        }
    }
}
