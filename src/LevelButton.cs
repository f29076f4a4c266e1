using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// A level's icon in the level menu's drum; a click tells which slot it stands for.
/// </summary>
public class LevelButton : MonoBehaviour
{
    public delegate void LevelButtonDelegate(int index);
    public event LevelButtonDelegate onClick;

    public Button button;
    public SVGImporter.VrSVGImage levelImg;
    public GameObject crown;
    public int index;

    private void Awake()
    {
        button.onClick.AddListener(() => {
            if (onClick != null)
            {
                onClick(index);
            }
        });
    }

    public void setAlpha(float alpha)
    {
        Color color = levelImg.color;
        color.a = alpha;
        levelImg.color = color;
    }

    public void setCrown(bool visible)
    {
        crown.SetActive(visible);
    }
}
