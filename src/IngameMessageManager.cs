using UnityEngine;

public class IngameMessageManager : MonoBehaviour
{
    public static IngameMessageManager Instance;

    public UILabel MessageLabel;

    private float TimeLeftToShow = 0f;
    private float FadeTime = 0f;
    private float FadeTimeLeft = 0f;
    private bool IsShowingImportant = false;

    private void Awake()
    {
        Instance = Instance == null ? this : Instance;
    }

    /// <summary>
    /// Shows the text for TimeToShow seconds, then fades it out over FadeTime and clears it. A message
    /// that is not important does not replace an important one still showing.
    /// </summary>
    public void ShowMessage(string Message, float TimeToShow = 2f, float FadeTime = 0.5f, bool IsImportant = false)
    {
        if (IsShowingImportant && !IsImportant)
        {
            return;
        }

        MessageLabel.text = Message;
        MessageLabel.alpha = 1f;
        TimeLeftToShow = TimeToShow;
        this.FadeTime = FadeTime;
        FadeTimeLeft = FadeTime;
        IsShowingImportant = IsImportant;
    }

    private void Update()
    {
        // Unscaled time, so messages also show and fade while the game is paused.
        if (TimeLeftToShow > 0f)
        {
            TimeLeftToShow -= Time.unscaledDeltaTime;
        }
        else if (FadeTimeLeft > 0f)
        {
            FadeTimeLeft -= Time.unscaledDeltaTime;
            MessageLabel.alpha = Mathf.Clamp01(FadeTimeLeft / FadeTime);
        }
        else if (MessageLabel.text != string.Empty)
        {
            MessageLabel.text = string.Empty;
            IsShowingImportant = false;
        }
    }
}
