/*
 * Drives the character's visible body: each frame its rotation eases toward the Rigidbody2D
 * rotation, and the skin changes whenever SaveManager reports a new selected skin. Awake caches
 * the skeleton's shared material and its first texture. ChangeSkin replaces the skeleton object
 * and points the animation controller at the new one. OnDestroy puts the first texture back,
 * because the texture was set on a shared material rather than on a per-renderer copy.
 */
using UnityEngine;

public class CALDAZARenderer : MonoBehaviour {

	public CALDAZACharacterController characterController;
	public CALDAZAAnimationController animationController;

	Quaternion rotation;
	Vector3 position;

	/// <summary>
	/// Set only by Init, so it stays at its default until Init is called.
	/// </summary>
	protected Vector3 _originalLocalScale;
	public Vector3 originalLocalScale {
		get {
			return _originalLocalScale;
		}
	}

	protected Material _sharedMaterial;
	public Material sharedMaterial{ 
		get{ 
			// Loads the material lazily from the current skeleton's Renderer the first time it is
			// read.
			if (_sharedMaterial == null && animationController != null && animationController.skeletonAnimator != null)
			{
				_sharedMaterial = animationController.skeletonAnimator.GetComponent<Renderer> ().sharedMaterial;
			}
			return _sharedMaterial;
		} 
	}

	public void Init()
	{
		_originalLocalScale = transform.localScale;
	}

	protected Texture defaultTexture;
	void Awake () {
		_sharedMaterial = animationController.skeletonAnimator.GetComponent<Renderer> ().sharedMaterial;
		defaultTexture = _sharedMaterial.mainTexture;
	}

	void OnEnable()
	{
		// Snaps rotation to the body first so LateUpdate does not ease in from a stale angle.
		UpdateAll ();
		OnSelectedSkinChanged (SaveManager.selectedSkin);
		// Subscribes on enable and unsubscribes in OnDisable, so a disabled renderer ignores skin
		// changes.
		SaveManager.OnSelectedSkinChanged += OnSelectedSkinChanged;
	}

	void OnDisable()
	{
		SaveManager.OnSelectedSkinChanged -= OnSelectedSkinChanged;
	}

	void UpdateAll()
	{
		rotation = Quaternion.Euler (0, 0, characterController.rigidBody2D.rotation);
	}

	void OnSelectedSkinChanged(string skinGUID)
	{
		// Reads SaveManager.selectedSkin directly; skinGUID is not used.
		SkinAsset skin = GameAsset.Instance.GetSkin(SaveManager.selectedSkin);
		ChangeSkin(skin);
	}

	void LateUpdate () {
		// The lerp factor depends on the frame time: at 60 fps it is about 0.17, so the rotation
		// covers roughly a sixth of the remaining angle each frame.
		float speed = Time.deltaTime * 10;
		rotation = Quaternion.Lerp (rotation, Quaternion.Euler (0, 0, characterController.rigidBody2D.rotation), speed);
		transform.rotation = rotation;
	}

	public void ChangeSkin(SkinAsset skinAsset = null)
	{
		if(skinAsset == null)
		{
			skinAsset = GameAsset.Instance.defaultSkin;
		}

		// Resources.Load takes a path relative to a Resources folder with no extension. For
		// example, "Assets/Resources/Skins/Dog.prefab" becomes "Skins/Dog".
		int prefabStartIndex = skinAsset.prefab.IndexOf ("Resources/") + "Resources/".Length;
		string prefabPath = skinAsset.prefab.Substring (prefabStartIndex, skinAsset.prefab.Length - prefabStartIndex - ".prefab".Length);

		int textureStartIndex = skinAsset.texture.IndexOf ("Resources/") + "Resources/".Length;
		string texturePath = skinAsset.texture.Substring (textureStartIndex, skinAsset.texture.Length - textureStartIndex - ".png".Length);

		GameObject skinPrefab = Resources.Load (prefabPath, typeof(GameObject)) as GameObject;
		GameObject instantiatedSkinPrefab = Instantiate (skinPrefab);

		// The old skeleton has to be saved before skeletonAnimator is reassigned, so the new one
		// can take its local position and the old one can then be destroyed.
		GameObject lastSkeletonGameObject = animationController.skeletonAnimator.gameObject;

		Texture skinTexture = Resources.Load (texturePath, typeof(Texture)) as Texture;

		// Setting the texture on the shared material changes it for every renderer that uses this
		// material.
		_sharedMaterial.mainTexture = skinTexture;

		instantiatedSkinPrefab.transform.SetParent(transform, false);
		instantiatedSkinPrefab.transform.localPosition = lastSkeletonGameObject.transform.localPosition;

		animationController.animator = instantiatedSkinPrefab.GetComponent<Animator>();
		animationController.skeletonAnimator = instantiatedSkinPrefab.GetComponent<SkeletonAnimator>();

		DestroyObject(lastSkeletonGameObject);
	}

	void OnDestroy()
	{
		_sharedMaterial.mainTexture = defaultTexture;
	}
}
