// Stand-in for NGUI, the user-interface package: widgets with a width and a right anchor, labels
// with text and sprites with a sprite name. Nothing is drawn.
using UnityEngine;

public class UIWidget : MonoBehaviour
{
    public class AnchorPoint
    {
        public Transform target;
        public float relative = 1f;
        public int absolute;

        public void Set(float relative, float absolute)
        {
            this.relative = relative;
            this.absolute = Mathf.RoundToInt(absolute);
        }
    }

    public int width = 100;
    public float alpha = 1f;
    public AnchorPoint rightAnchor = new AnchorPoint();

    /// <summary>
    /// With the left edge at the target's left edge, puts the right edge at the target widget's
    /// width times relative, plus absolute.
    /// </summary>
    public void ResetAndUpdateAnchors()
    {
        if (rightAnchor.target != null)
        {
            width = Mathf.RoundToInt(rightAnchor.target.GetComponent<UIWidget>().width * rightAnchor.relative) + rightAnchor.absolute;
        }
    }
}

public class UILabel : UIWidget
{
    public string text = "";
}

public class UISprite : UIWidget
{
    public string spriteName = "";
}
