using System;
using UnityEngine;

public class SaveDataManager : MonoBehaviour
{
    public static SaveDataManager Instance;

    public enum SaveDataTypes
    {
        SavedData_Analytics
    }

    [Serializable]
    public class AnalyticsData
    {
        public int LastSelectedVehicleID;

        /// <summary>
        /// Set only by a purchase; never loaded or saved here.
        /// </summary>
        public bool HasPurchasedAnything;
    }

    public AnalyticsData PlayerAnalytics = new AnalyticsData();

    private void Awake()
    {
        Instance = Instance == null ? this : Instance;
        // Falls back to vehicle 0 when the key was never saved. It is read in Awake so it is ready
        // before any Start.
        PlayerAnalytics.LastSelectedVehicleID = PlayerPrefs.GetInt("LastSelectedVehicleID", 0);
    }

    public void SaveSingle(SaveDataTypes Type)
    {
        switch (Type)
        {
            case SaveDataTypes.SavedData_Analytics:
                PlayerPrefs.SetInt("LastSelectedVehicleID", PlayerAnalytics.LastSelectedVehicleID);
                break;
        }
        // Writes to disk now instead of waiting for the application to quit.
        PlayerPrefs.Save();
    }
}
