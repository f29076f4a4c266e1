/*
 * Holds the hint and background images of one hint entry, plus a locked flag set by the hint
 * screen.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using SVGImporter;

public class HintItemControl : UIBehaviour
{
	public VrSVGImage hint;
	public VrSVGImage background;
	protected bool _locked;
	
	public bool locked {
		get {
			return _locked;
		}
		set {
			_locked = value;
		}
	}
}
