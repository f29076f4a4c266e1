using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Shows the bones found in a level out of all of them.
/// </summary>
public class MenuBoneCounter : MonoBehaviour
{
    public Text label;

    public void setAmmounts(int bones, int allBones)
    {
        label.text = bones + "/" + allBones;
    }
}
