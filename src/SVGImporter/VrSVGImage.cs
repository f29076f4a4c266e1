using UnityEngine;
using UnityEngine.UI;

namespace SVGImporter {
	/// <summary>
	/// The project's fork of SVG Importer's SVGImage: a UI graphic that shows a VrSVGAsset
	/// (state only, nothing drawn).
	/// </summary>
	public class VrSVGImage : MaskableGraphic {

		[SerializeField]
		protected VrSVGAsset _vectorGraphics;

		public VrSVGAsset vectorGraphics {
			get { return _vectorGraphics; }
			set { _vectorGraphics = value; }
		}
	}
}
