using UnityEngine;
using UnityEngine.UI;
using System;
using System.Collections.Generic;
using System.Linq;
using SVGImporter.Rendering;
using SVGImporter.Utils;
using Debug = UnityEngine.Debug;

namespace SVGImporter {
	/// <summary>
	/// Holds the serialized output of an imported vector file; runtime meshes and materials are
	/// built lazily from it and from the global atlas on first access.
	/// </summary>
	public class VrSVGAsset : ScriptableObject {

		#region member
		/// <summary>
		/// The FormerlySerializedAs attributes keep data saved under the old unprefixed field names
		/// loading into these fields; removing them would drop those values.
		/// </summary>
		[UnityEngine.Serialization.FormerlySerializedAs("lastTimeModified")]
		[SerializeField] protected long _lastTimeModified;

		[UnityEngine.Serialization.FormerlySerializedAs("documentAsset")]
		[SerializeField]
		protected SVGDocumentAsset _documentAsset;

		// the shared mesh created by asset
		[UnityEngine.Serialization.FormerlySerializedAs("sharedMesh")]
		[SerializeField]
		protected Mesh _sharedMesh;

		// the runtime mesh with the right gradient UV coords
		protected Mesh _runtimeMesh;
		protected UIVertex[] _runtimeUIMesh;

		// the runtime materials used
		protected Material _sharedUIMaterial;
		protected Material _sharedUIMaskMaterial;
		protected Material[] _sharedMaterials;
		protected Material[] _runtimeMaterials;
		protected Texture2D[] _atlasTextures;

		[UnityEngine.Serialization.FormerlySerializedAs("antialiasing")]
		[SerializeField]
		protected bool _antialiasing;

		[SerializeField]
		[UnityEngine.Serialization.FormerlySerializedAs("antialiasingWidth")]
		protected float _antialiasingWidth;

		[UnityEngine.Serialization.FormerlySerializedAs("generateCollider")]
		[SerializeField]
		protected bool _generateCollider;

		[SerializeField]
		[UnityEngine.Serialization.FormerlySerializedAs("colliderShape")]
		protected SVGPath[] _colliderShape;

		[UnityEngine.Serialization.FormerlySerializedAs("useGradients")]
		[SerializeField]
		protected SVGUseGradients _useGradients;

		[UnityEngine.Serialization.FormerlySerializedAs("meshCompression")]
		[SerializeField]
		protected SVGMeshCompression _meshCompression;

		[UnityEngine.Serialization.FormerlySerializedAs("generateNormals")]
		[SerializeField]
		protected bool _generateNormals;

		[UnityEngine.Serialization.FormerlySerializedAs("generateTangents")]
		[SerializeField]
		protected bool _generateTangents;

		[SerializeField]
		[UnityEngine.Serialization.FormerlySerializedAs("customPivotPoint")]
		protected bool _customPivotPoint;

		[UnityEngine.Serialization.FormerlySerializedAs("sliceMesh")]
		[SerializeField]
		protected bool _sliceMesh;

		/// <summary>
		/// Not serialized, so it is empty after loading and svgFile falls back to the document
		/// asset.
		/// </summary>
		protected string _svgFile;

		[UnityEngine.Serialization.FormerlySerializedAs("sharedGradients")]
		[SerializeField]
		protected CCGradient[] _sharedGradients;
		const string _GradientColorKey = "_GradientColor";
		const string _GradientShapeKey = "_GradientShape";
		const string _ParamsKey = "_Params";

		[UnityEngine.Serialization.FormerlySerializedAs("sharedShaders")]
		[SerializeField]
		protected string[] _sharedShaders;

		[UnityEngine.Serialization.FormerlySerializedAs("keepSVGFile")]
		[SerializeField]
		protected bool _keepSVGFile = true;

		[SerializeField]
		[UnityEngine.Serialization.FormerlySerializedAs("format")]
		protected SVGAssetFormat _format = SVGAssetFormat.Transparent;

		// how to construct the mesh from the svg paths
		[UnityEngine.Serialization.FormerlySerializedAs("optimizeMesh")]
		[SerializeField]
		protected bool _optimizeMesh = true;

		[SerializeField]
		[UnityEngine.Serialization.FormerlySerializedAs("scale")]
		protected float _scale = 0.01f;

		[SerializeField]
		[UnityEngine.Serialization.FormerlySerializedAs("vpm")]
		protected float _vpm = 1000f;

		[SerializeField]
		[UnityEngine.Serialization.FormerlySerializedAs("depthOffset")]
		protected float _depthOffset = 0.01f;

		[UnityEngine.Serialization.FormerlySerializedAs("compressDepth")]
		[SerializeField]
		protected bool _compressDepth = true;

		[SerializeField]
		[UnityEngine.Serialization.FormerlySerializedAs("pivotPoint")]
		protected Vector2 _pivotPoint = new Vector2(0.5f, 0.5f);

		[UnityEngine.Serialization.FormerlySerializedAs("border")]
		[SerializeField]
		protected Vector4 _border = new Vector4(0, 0, 0, 0);
		#endregion

		#region properties
		// the runtime mesh
		public Mesh sharedMesh {
			// Returns the runtime mesh, not _sharedMesh, so callers get gradient UVs remapped to
			// the global atlas.
			get { return runtimeMesh; }
		}

		// is the output asset containing opaque graphics?
		public bool isOpaque {
			get {
				// atlas sprites are always transparent
				if (_format == SVGAssetFormat.Transparent || _format == SVGAssetFormat.uGUI)
					return false;
				if (_sharedShaders == null || _sharedShaders.Length == 0)
					return true;
				for (int i = 0; i < _sharedShaders.Length; i++) {
					if (string.IsNullOrEmpty(_sharedShaders[i]))
						continue;
					if (_sharedShaders[i].ToLower().Contains("opaque"))
						return true;
				}
				return false;
			}
		}

		// a mesh instance that we can use in runtime
		public Mesh mesh {
			get {
				var sharedMesh = this.sharedMesh;
				if (sharedMesh == null)
					return null;
				// Each access returns a new clone, so callers own it and should cache the result
				// rather than read this per frame.
				var instance = SVGMeshUtils.Clone(sharedMesh);
				if (instance != null)
					instance.name += " Instance " + instance.GetInstanceID();
				return instance;
			}
		}
			
		// the runtime mesh with the right gradient UVs
		protected Mesh runtimeMesh {
			get {
				// Built once per asset; later reads reuse it even if the atlas changes.
				if (_runtimeMesh == null) {
					if (_sharedGradients == null || _sharedGradients.Length == 0)
						_runtimeMesh = _sharedMesh;
					else {
						// we add all gradients in this asset to global pool
						Dictionary<int, int> gradientIndices = new Dictionary<int, int>();
						CCGradient[] sharedGradients = new CCGradient[_sharedGradients.Length];
						for (int i = 0; i < _sharedGradients.Length; i++) {
							if (_sharedGradients[i] == null)
								continue;
							// The atlas assigns its own index to each gradient; the map translates
							// this asset's local indices to those global ones.
							sharedGradients[i] = SVGAtlas.Instance.AddGradient(_sharedGradients[i].Clone(), true);
							gradientIndices.Add(_sharedGradients[i].index, sharedGradients[i].index);
						}

						// we clone the mesh and change the UV coordinates
						_runtimeMesh = SVGMeshUtils.Clone(_sharedMesh);
						if (hasGradients && _runtimeMesh.uv2 != null && _runtimeMesh.uv2.Length > 0) {
							Vector2[] newGradCoords = _runtimeMesh.uv2;
							for (int i = 0; i < newGradCoords.Length; i++) {
								// uv2.x holds a local gradient index; every value must exist in
								// the map, otherwise the lookup throws. For example, local index 2
								// that the atlas stored at 7 becomes 7.
								newGradCoords[i].x = gradientIndices[(int)newGradCoords[i].x]; 
							}
							_runtimeMesh.uv2 = newGradCoords;	
						}
					}

						// create any new material?
						if (SVGAtlas.Instance.atlasTextures != null && SVGAtlas.Instance.atlasTextures.Count > 0) {
							SVGAtlas.Instance.InitMaterials();
						}

						// material setup
						if (_sharedShaders != null && _sharedShaders.Length > 0) {
							_runtimeMaterials = new Material[_sharedShaders.Length];
							// Shader names that match none of the four known shaders leave a null
							// material slot.
							for (int j = 0; j < _sharedShaders.Length; j++) {		
								if (_sharedShaders[j] == null)
									continue;
								var s = _sharedShaders[j];
						
								// solid
								if (s == SVGShader.SolidColorOpaque.name)
									_runtimeMaterials[j] = SVGAtlas.Instance.opaqueSolid;
								else if (s == SVGShader.SolidColorAlphaBlended.name)
									_runtimeMaterials[j] = SVGAtlas.Instance.transparentSolid;

								// gradient
								else if (s == SVGShader.GradientColorOpaque.name)
									_runtimeMaterials[j] = SVGAtlas.Instance.opaqueGradient;
								else if (s == SVGShader.GradientColorAlphaBlended.name)
									_runtimeMaterials[j] = SVGAtlas.Instance.transparentGradient;
							}
						}
				}
				return _runtimeMesh;
			}
		}

		// a runtime UI mesh
		protected UIVertex[] runtimeUIMesh {
			get {
				if (_runtimeUIMesh == null) {
					_runtimeUIMesh = CreateUIMesh(this.sharedMesh);
				}
				return _runtimeUIMesh;
			}
		}

		// the shared uGUI vertex buffer of this asset
		public UIVertex[] sharedUIMesh {
			get {
				// Forces the runtime mesh and atlas materials to be built before the UI mesh is
				// read.
				_runtimeMesh = this.runtimeMesh;
				return this.runtimeUIMesh;
			}
		}

		// the shared UI material 
		public Material sharedUIMaterial {
			get {
				_runtimeMesh = this.runtimeMesh;
				return SVGAtlas.Instance.ui;
			}
		}
		public Material uiMaterial {
			get {
				_runtimeMesh = this.runtimeMesh;
				// The clone is owned by the caller; the shared atlas material stays untouched.
				return CloneMaterial(SVGAtlas.Instance.ui);
			}
		}
		// the shared UI mask material 
		public Material sharedUIMaskMaterial {
			get {
				_runtimeMesh = this.runtimeMesh;
				return SVGAtlas.Instance.uiMask;
			}
		}
		public Material uiMaskMaterial {
			get {
				_runtimeMesh = this.runtimeMesh;
				return CloneMaterial(SVGAtlas.Instance.uiMask);
			}
		}

		// the shared materials
		public Material[] sharedMaterials {
			get {
				_runtimeMesh = this.runtimeMesh;
				return _runtimeMaterials;
			}
		}
		// get material clones
		public Material[] materials {
			get {
				var shared = sharedMaterials;
				if (shared == null)
					return null;
				int length = shared.Length;
				Material[] mats = new Material[length];
				for (int i = 0; i < length; i++)
					mats[i] = CloneMaterial(shared[i]);
				return mats;
			}
		}

		// assign gradient textures to shaders
		public static void AssignMaterialGradients(Material material, Texture2D gradientAtlas, Texture2D gradientShape, int gradientWidth, int gradientHeight) {
			if (material == null)
				return;
			if (material.HasProperty(_GradientColorKey))
				material.SetTexture(_GradientColorKey, gradientAtlas);
			if (material.HasProperty(_GradientShapeKey))
				material.SetTexture(_GradientShapeKey, gradientShape);
			if (material.HasProperty(_ParamsKey) && gradientAtlas != null) {
				// we need width & height of the atlas and the dimension of the gradients in the atlas
				var gradientParams = new Vector4(gradientAtlas.width, gradientAtlas.height, gradientWidth, gradientHeight);
				material.SetVector(_ParamsKey, gradientParams);
			}
		}

		// assign gradient textures to shaders
		public static void AssignMaterialGradients(Material[] materials, Texture2D gradientAtlas, Texture2D gradientShape, int gradientWidth, int gradientHeight) {
			if (materials == null || materials.Length == 0)
				return;
			for (int i = 0; i < materials.Length; i++)
				AssignMaterialGradients(materials[i], gradientAtlas, gradientShape, gradientWidth, gradientHeight);
		}

		// when format is set to uGUI we get the generated atlas textures
		public Texture2D[] atlasTextures {
			get {
				// Builds a new array on every read and caches it in _atlasTextures.
				return _atlasTextures = SVGAtlas.Instance.atlasTextures.ToArray();
			}
		}

		// do we want to render vector graphic with antialiasing when possible?
		public bool antialiasing {
			get { return _antialiasing; }
		}

		// used to alter feathering features
		public float antialiasingWidth {
			get { return _antialiasingWidth; }
		}

		// do we want to generate a PolygonCollider based on our vector graphic
		public bool generateCollider {
			get { return _generateCollider; }
		}

		public bool keepSVGFile {
			get { return _keepSVGFile; }
		}

		// the outlines of the generated collider for this vector image
		public SVGPath[] colliderShape {
			get { return _colliderShape; }
		}

		// the output format of this asset
		public SVGAssetFormat format {
			get { return _format; }
		}

		// do the vector graphic contain gradients?
		public SVGUseGradients useGradients {
			get { return _useGradients; }
		}
	
		// do we want to compress the output mesh?
		public SVGMeshCompression meshCompression {
			get { return _meshCompression; }
		}

		// should we optimize the mesh (removing duplicate based on distance)?
		public bool optimizeMesh {
			get { return _optimizeMesh; }
		}

		// should we recalc the normals of this mesh?
		public bool generateNormals {
			get { return _generateNormals; }
		}

		// should we recalc the tangents when regenerating normals of this mesh?
		public bool generateTangents {
			get { return _generateTangents; }
		}

		// the scale of the generated mesh
		public float scale {
			get { return _scale; }
		}

		// virtual pixels per meter unit
		public float vpm {
			get { return _vpm; }
		}

		// the depth offset of path generated
		public float depthOffset {
			get { return _depthOffset; }
		}

		// compress depth of generated paths?
		public bool compressDepth {
			get { return _compressDepth; }
		}

		// the pivot position of the generated mesh
		public Vector2 pivotPoint {
			get { return _pivotPoint; }
		}

		// use a custom pivot point?
		public bool customPivotPoint {
			get { return _customPivotPoint; }
		}

		// when pivot point is set to sliced
		// this will define the border used
		public Vector4 border {
			get { return _border; }
		}

		// allow generation of slices?
		public bool sliceMesh {
			get { return _sliceMesh; }
		}

		// the linked SVG file
		public string svgFile {
			get { 
				if (!string.IsNullOrEmpty(_svgFile))
					return _svgFile;
				if (_documentAsset != null)
					return _documentAsset.svgFile;
				return null;
			}
		}

		// the shared gradient atlas with all gradients used in the asset
		public CCGradient[] sharedGradients {
			get { return _sharedGradients; }
		}

		// the shared shaders used for this asset
		public string[] sharedShaders {
			get { return _sharedShaders; }
		}

		// get bounds of mesh to use for physics (sprite renderer can use this feature)
		public Bounds bounds {
			get {
				if (_sharedMesh == null)
					return new Bounds();
				return _sharedMesh.bounds;
			}
		}
		#endregion

		// is the asset used with gradient shader
		public bool hasGradients {
			get {
				if (_sharedGradients == null || _sharedGradients.Length == 0)
					return false;
				return true;
			}
		}

		// helper to clone a material
		protected Material CloneMaterial(Material original) {
			if (original == null)
				return null;
			var clone = new Material(original.shader);
			clone.CopyPropertiesFromMaterial(original);
			return clone;
		}

		// number of vertices in uGUI vertex buffer
		public int uiVertexCount {
			get {
				if (_sharedMesh == null || _sharedMesh.triangles == null)
					return 0;
				var len = _sharedMesh.triangles.Length;
				// Each triangle becomes a four-vertex quad for uGUI, so 3 indices give 4 vertices;
				// 300 indices give 400.
				return len + len / 3;
			}
		}

		// helper: create a uGUI mesh from the internal mesh
		protected static UIVertex[] CreateUIMesh(Mesh inputMesh) {
			if (inputMesh == null)
				return new UIVertex[0];
			Vector3[] v = inputMesh.vertices;
			Color32[] c = inputMesh.colors32;
			Vector2[] u1 = inputMesh.uv;
			Vector2[] u2 = inputMesh.uv2;
			int lenColor = 0, lenUV1 = 0, lenUV2 = 0;
			if (c != null)
				lenColor = c.Length;
			if (u1 != null)
				lenUV1 = u1.Length;
			if (u2 != null)
				lenUV2 = u2.Length;
			int[] tris = inputMesh.triangles;
			// we need to remap to un-indexed vertices
			var length = tris.Length;
			UIVertex[] uiVertices = new UIVertex[length + length/3];
			UIVertex vertex = new UIVertex();
			int k = 0;
			for (int i = 0; i < length; i+=3) {
				
				// fetch face index specified by triangles
				int index = tris[i];
				vertex.position = v[index];
				// Color is reset only for the first vertex; the others keep the previous vertex's
				// color when the mesh has fewer colors than vertices.
				vertex.color = Color.white;
				if (index < lenColor)
					vertex.color = c[index];
				if (index < lenUV1)
					vertex.uv0 = u1[index];
				if (index < lenUV2)
					vertex.uv1 = u2[index];
				uiVertices[k++] = vertex;

				// second vertex
				index = tris[i+1];
				vertex.position = v[index];
				if (index < lenColor)
					vertex.color = c[index];
				if (index < lenUV1)
					vertex.uv0 = u1[index];
				if (index < lenUV2)
					vertex.uv1 = u2[index];
				uiVertices[k++] = vertex;

				// last vertex
				index = tris[i+2];
				vertex.position = v[index];
				if (index < lenColor)
					vertex.color = c[index];
				if (index < lenUV1)
					vertex.uv0 = u1[index];
				if (index < lenUV2)
					vertex.uv1 = u2[index];
				// The last vertex is written twice so each quad ends with a degenerate repeat of
				// the third corner.
				uiVertices[k++] = uiVertices[k++] = vertex;
			}
			return (UIVertex[])uiVertices.Clone();
		}

		void OnDisable() {
		}

		void OnDestroy() {
		}
	}
}
