// Stand-ins for outside services the scripts call: the analytics service (GoogleAnalytics), the
// billing plug-in (IAB_Manager) and the AI traffic system (TrafficLaneManager).
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>Analytics service: prints each event as one line instead of sending it.</summary>
public class GoogleAnalytics : MonoBehaviour
{
    public static GoogleAnalytics Instance;

    void Awake()
    {
        Instance = Instance == null ? this : Instance;
    }

    public void LogEvent(string Category, string Action, string Label, long Value)
    {
        Console.WriteLine("Analytics: " + Category + " | " + Action + " | " + Label + " | " + Value);
    }
}

/// <summary>
/// Billing plug-in: the store's items with their prices, which the scene fills and which it hands
/// on to the price labels at its start. It has no way to make a purchase, so the player is always unpaid.
/// </summary>
public class IAB_Manager : MonoBehaviour
{
    [Serializable]
    public class StoreItem
    {
        public string FormattedPrices;
    }

    public static IAB_Manager Instance;
    public List<StoreItem> ItemList = new List<StoreItem>();

    void Awake()
    {
        Instance = Instance == null ? this : Instance;
    }

    // As a store does once it knows the prices.
    void Start()
    {
        foreach (IAB_PriceHandler Handler in FindObjectsOfType<IAB_PriceHandler>())
        {
            Handler.UpdateIABPrices();
        }
    }
}

/// <summary>AI traffic: keeps the vehicle the traffic drives around; no traffic is simulated.</summary>
public class TrafficLaneManager : MonoBehaviour
{
    public static TrafficLaneManager Instance;

    public Transform ActiveVehicle { get; private set; }

    void Awake()
    {
        Instance = Instance == null ? this : Instance;
    }

    public void SetActiveVehicle(Transform Vehicle)
    {
        ActiveVehicle = Vehicle;
    }
}
