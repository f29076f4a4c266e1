/*
 * Each frame shows the icon for SaveManager.CurrentUser, indexing profileIcons by user number. A
 * user outside the array leaves the icon as it is, and the icon is only reassigned when it
 * differs.
 */
using SVGImporter;
using UnityEngine;

public class MenuProfileButton : MonoBehaviour {
    public VrSVGAsset[] profileIcons;
    public VrSVGImage profileIconRenderer;

    void Update() {
        var currentUser = SaveManager.CurrentUser;
        if(currentUser < 0 || currentUser >= profileIcons.Length) {
            return;
        }
        if(profileIconRenderer.vectorGraphics != profileIcons[currentUser]) {
            profileIconRenderer.vectorGraphics = profileIcons[currentUser];
        }
    }
}
