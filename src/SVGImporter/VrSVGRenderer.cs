using UnityEngine;

namespace SVGImporter {
	/// <summary>
	/// The project's fork of SVG Importer's SVGRenderer: a component showing a VrSVGAsset in a
	/// tint colour (state only, nothing drawn).
	/// </summary>
	public class VrSVGRenderer : MonoBehaviour {

		[SerializeField]
		protected Color _color = Color.white;

		public Color color {
			get { return _color; }
			set { _color = value; }
		}
	}
}
