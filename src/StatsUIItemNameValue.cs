/*
 * A label-and-value row: nameLabel, valueLabel and bgColor read and write the child Text
 * components and background image directly, so assigning them updates the display at once.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.Events;
using UnityEngine.UI;
using I2.Loc;
using SVGImporter;

public class StatsUIItemNameValue : UIBehaviour {
  public Text nameText;
  public Text valueText;
  public VrSVGImage background;

  public string nameLabel {
    get { return nameText.text; }
    set { nameText.text = value; }
  }

  public string valueLabel {
    get { return valueText.text; }
    set { valueText.text = value; }
  }

  public Color bgColor {
    get { return background.color; }
    set { background.color = value; }
  }
}
