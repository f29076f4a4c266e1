/*
 * One achievement row whose properties forward straight to child components: two text fields, a
 * vector icon and a background colour. A CanvasGroup alpha fades the whole row, icon and text
 * together. achievementGUID is a plain field holding the id the row was made for.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.Events;
using UnityEngine.UI;
using I2.Loc;
using SVGImporter;

public class StatsUIItemAchievement : UIBehaviour {
  public Text nameText;
  public Text descriptionText;
  public VrSVGImage iconImage;
  public VrSVGImage backgroundImage;
  public string achievementGUID;
  public CanvasGroup canvasGroup;

  public float alpha {
    get { return canvasGroup.alpha; }
    set { canvasGroup.alpha = value; }
  }
    
  public VrSVGAsset icon {
    get { return iconImage.vectorGraphics; }
    set { iconImage.vectorGraphics = value; }
  }

  public string nameLabel {
    get { return nameText.text; }
    set { nameText.text = value; }
  }

  public string descriptionLabel {
    get { return descriptionText.text; }
    set { descriptionText.text = value; }
  }

  public Color bgColor {
    get { return backgroundImage.color; }
    set { backgroundImage.color = value; }
  }
}
