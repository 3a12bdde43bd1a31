using UnityEngine;

public class IngameLabelManager : MonoBehaviour
{
    public static IngameLabelManager Instance;

    public enum LabelType
    {
        Siren
    }

    /// <summary>
    /// One label for each LabelType, in the enum's order.
    /// </summary>
    public UILabel[] Labels = new UILabel[1];

    private void Awake()
    {
        Instance = Instance == null ? this : Instance;
    }

    public void UpdateLabel(LabelType Type, string Text)
    {
        Labels[(int)Type].text = Text;
    }
}
