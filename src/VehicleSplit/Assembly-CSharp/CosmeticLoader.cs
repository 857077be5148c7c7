/// <summary>
/// Dresses a ship model with cosmetics and, for leaderboard views, weapon models.
/// LoadCosmeticLoadout runs at Start. It builds a map from cosmetic type to item tag, either from
/// CosmeticController's equipped items or from strings parsed out of LeaderboardController. It then
/// empties every hardpoint and drone point in the scene, applies defaults for a missing antenna,
/// trail or skin, and loads each tagged item from Resources onto its attachment point or onto the
/// skin meshes. PreviewCosmetic and RevertPreview swap one category in and out and record it in
/// currentPreview. The loadpoint field is shared state: SetLoadPoint sets it, and ClearCategory and
/// LoadCosmeticPoint read it straight afterwards.
/// </summary>
public class CosmeticLoader : UnityEngine.MonoBehaviour
{
	/// <summary>
	/// When true, RebindEngine does nothing, and a loaded rocket trail gets its preview particles
	/// turned on and its layer reset instead.
	/// </summary>
	public bool previewManager;

	public UnityEngine.GameObject antennaPoint;

	public UnityEngine.GameObject antennaObject;

	public UnityEngine.Transform antennaBasePosition;

	public UnityEngine.GameObject trailPoint;

	public UnityEngine.GameObject topperPoint;

	public UnityEngine.MeshRenderer[] skinMesh;

	public UnityEngine.GameObject defaultTrail;

	public UnityEngine.Material defaultMaterial;

	public string AntennaHeadsResourceFolder = "AntennaHeads/";

	public string RocketTrailResourceFolder = "RocketTrail/";

	public string TopperResourceFolder = "Topper/";

	public string ShipSkinResourceFolder = "ShipSkin/";

	/// <summary>
	/// Used only by ResetLayer; LoadData uses the layer named "Player" instead.
	/// </summary>
	public int playerLayer = 16;

	/// <summary>
	/// Attachment object for the category handled last; it is null for Skin and for any category
	/// without a point.
	/// </summary>
	private UnityEngine.GameObject loadpoint;

	/// <summary>
	/// Category of the item currently previewed, or Nothing when no preview is active.
	/// </summary>
	private CosmeticType currentPreview = CosmeticType.Nothing;

	public CosmeticLoader()
	{
	}

	private void Start()
	{
		this.LoadCosmeticLoadout(false);
	}

	/// <summary>
	/// Points the MoveTowards in the children at the active trail. It uses the default trail, or
	/// else the first trail under trailPoint that differs from the current one. That check matters
	/// because ClearPointChildren uses Destroy, which Unity defers until the end of the frame, so
	/// the old trail is still a child when this runs.
	/// </summary>
	private void RebindEngine(bool baseTrail)
	{
		if (this.previewManager)
		{
			return;
		}
		// The search includes inactive children; a MoveTowards must exist here whenever
		// previewManager is false.
		MoveTowards componentInChildren = base.GetComponentInChildren<MoveTowards>(true);
		if (baseTrail)
		{
			componentInChildren.engineTrail = this.defaultTrail.GetComponent<BaseEngineTrail>();
		}
		else
		{
			BaseEngineTrail[] componentsInChildren = this.trailPoint.GetComponentsInChildren<BaseEngineTrail>(true);
			for (int i = 0; i < componentsInChildren.Length; i++)
			{
				if (componentsInChildren[i] != componentInChildren.engineTrail)
				{
					componentInChildren.engineTrail = componentsInChildren[i];
					break;
				}
			}
		}
	}

	public void LoadCosmeticLoadout(bool Leaderboard = false)
	{
		System.Collections.Generic.Dictionary<CosmeticType, string> dictionary = new System.Collections.Generic.Dictionary<CosmeticType, string>();
		// If leaderboard data is missing, the dictionary stays empty, so the antenna, trail and
		// skin all fall back to their defaults.
		if (!Leaderboard)
		{
			dictionary = CosmeticController.instance.equipped;
		}
		else if (LeaderboardController.instance != null && LeaderboardController.instance.playerCosmetics != null)
		{
			UnityEngine.Debug.Log("Inside leaderboard cos loader.");
			for (int i = 0; i < LeaderboardController.instance.playerCosmetics.Count; i++)
			{
				try
				{
					// The label is parsed as the integer cosmetic type and the content is the item
					// tag. A non-numeric label or a second entry for the same type throws, is
					// logged and is skipped, so the first entry for each type wins.
					dictionary.Add((CosmeticType)int.Parse(LeaderboardController.instance.playerCosmetics[i].label), LeaderboardController.instance.playerCosmetics[i].content);
				}
				catch (System.Exception)
				{
					UnityEngine.Debug.Log("Failed loading: " + LeaderboardController.instance.playerCosmetics[i].content);
				}
			}
		}
		// These searches cover the whole scene, not just this object's hierarchy; their children
		// are destroyed immediately so that old weapon models are gone before new ones are added.
		CosmeticHardpoint[] array = UnityEngine.Object.FindObjectsOfType<CosmeticHardpoint>();
		CosmeticDronePoint[] array2 = UnityEngine.Object.FindObjectsOfType<CosmeticDronePoint>();
		for (int j = 0; j < array.Length; j++)
		{
			System.Collections.IEnumerator enumerator = array[j].transform.GetEnumerator();
			try
			{
				while (enumerator.MoveNext())
				{
					object obj = enumerator.Current;
					UnityEngine.Transform transform = (UnityEngine.Transform)obj;
					UnityEngine.Object.DestroyImmediate(transform.gameObject);
				}
			}
			finally
			{
				System.IDisposable disposable;
				if ((disposable = (enumerator as System.IDisposable)) != null)
				{
					disposable.Dispose();
				}
			}
		}
		for (int k = 0; k < array2.Length; k++)
		{
			System.Collections.IEnumerator enumerator2 = array2[k].transform.GetEnumerator();
			try
			{
				while (enumerator2.MoveNext())
				{
					object obj2 = enumerator2.Current;
					UnityEngine.Transform transform2 = (UnityEngine.Transform)obj2;
					UnityEngine.Object.DestroyImmediate(transform2.gameObject);
				}
			}
			finally
			{
				System.IDisposable disposable2;
				if ((disposable2 = (enumerator2 as System.IDisposable)) != null)
				{
					disposable2.Dispose();
				}
			}
		}
		// Topper has no default, so an unequipped topper is neither cleared nor replaced here.
		if (!dictionary.ContainsKey(CosmeticType.Antenna))
		{
			this.SetDefaultItem(CosmeticType.Antenna);
		}
		if (!dictionary.ContainsKey(CosmeticType.RocketTrail))
		{
			this.SetDefaultItem(CosmeticType.RocketTrail);
		}
		if (!dictionary.ContainsKey(CosmeticType.Skin))
		{
			this.SetDefaultItem(CosmeticType.Skin);
		}
		// Each tag is resolved through findByTag, and tags that match no item are skipped without
		// a message.
		System.Collections.Generic.List<CosmeticType> list = new System.Collections.Generic.List<CosmeticType>(dictionary.Keys);
		for (int l = 0; l < list.Count; l++)
		{
			CosmeticItem cosmeticItem = CosmeticController.instance.findByTag(dictionary[list[l]]);
			if (cosmeticItem != null)
			{
				UnityEngine.Debug.Log("Point found, loading " + cosmeticItem.tag);
				this.LoadCosmeticPoint(cosmeticItem);
			}
		}
		if (Leaderboard)
		{
			// The label is a hardpoint location as an integer and the content is a weapon type as
			// an integer, where 0 means empty. Hardpoints are searched first, and drone points
			// only when no hardpoint matches. For example, label "3" with content "5" puts weapon
			// type 5 on the first hardpoint whose location is 3. Parse errors are swallowed.
			foreach (LeaderboardController.LabeledInfo labeledInfo in LeaderboardController.instance.playerLoadout)
			{
				try
				{
					if (int.Parse(labeledInfo.content) != 0)
					{
						bool flag = false;
						for (int m = 0; m < array.Length; m++)
						{
							if (int.Parse(labeledInfo.label) == (int)array[m].location)
							{
								flag = true;
								this.LoadData((WeaponType)int.Parse(labeledInfo.content), array[m].transform, false);
								break;
							}
						}
						if (!flag)
						{
							for (int n = 0; n < array2.Length; n++)
							{
								if (int.Parse(labeledInfo.label) == (int)array2[n].location)
								{
									this.LoadData((WeaponType)int.Parse(labeledInfo.content), array2[n].transform, true);
									break;
								}
							}
						}
					}
				}
				catch (System.Exception)
				{
				}
			}
		}
	}

	/// <summary>
	/// The search includes inactive objects and the root itself, so the whole hierarchy gets the
	/// layer.
	/// </summary>
	public static void SetLayerRecursively(UnityEngine.GameObject go, int layerNumber)
	{
		foreach (UnityEngine.Transform transform in go.GetComponentsInChildren<UnityEngine.Transform>(true))
		{
			transform.gameObject.layer = layerNumber;
		}
	}

	/// <summary>
	/// Loads the prefab at "Weapon/" plus the enum name of w and mounts it at t with zero local
	/// position and rotation. The prefab's own local scale is kept by capturing it before SetParent
	/// and restoring it afterwards. For a drone point, only the drone model the weapon references
	/// is kept. Otherwise the BaseWeapon component is removed so the model is for display only.
	/// </summary>
	private void LoadData(WeaponType w, UnityEngine.Transform t, bool drone)
	{
		UnityEngine.GameObject gameObject = (UnityEngine.GameObject)UnityEngine.Object.Instantiate(UnityEngine.Resources.Load("Weapon/" + System.Enum.GetName(typeof(WeaponType), w), typeof(UnityEngine.GameObject)));
		UnityEngine.Vector3 localScale = gameObject.transform.localScale;
		gameObject.transform.SetParent(t);
		gameObject.transform.position = new UnityEngine.Vector3(0f, 0f, 0f);
		gameObject.transform.localPosition = new UnityEngine.Vector3(0f, 0f, 0f);
		gameObject.transform.localRotation = UnityEngine.Quaternion.Euler(new UnityEngine.Vector3(0f, 0f, 0f));
		gameObject.transform.localScale = localScale;
		BaseWeapon componentInChildren = gameObject.GetComponentInChildren<BaseWeapon>(true);
		CosmeticLoader.SetLayerRecursively(gameObject, UnityEngine.LayerMask.NameToLayer("Player"));
		if (drone && componentInChildren != null)
		{
			// The field is looked up by name at run time, so the weapon's concrete type must have
			// a public field named drone.
			object value = componentInChildren.GetType().GetField("drone").GetValue(componentInChildren);
			if (value != null)
			{
				UnityEngine.GameObject gameObject2 = UnityEngine.Object.Instantiate<UnityEngine.GameObject>((UnityEngine.GameObject)value);
				localScale = gameObject2.transform.localScale;
				gameObject2.transform.SetParent(t);
				gameObject2.transform.position = new UnityEngine.Vector3(0f, 0f, 0f);
				gameObject2.transform.localPosition = new UnityEngine.Vector3(0f, 0f, 0f);
				gameObject2.transform.localRotation = UnityEngine.Quaternion.Euler(new UnityEngine.Vector3(0f, 0f, 0f));
				gameObject2.transform.localScale = localScale;
				CosmeticLoader.SetLayerRecursively(gameObject2, UnityEngine.LayerMask.NameToLayer("Player"));
				BaseDrone componentInChildren2 = gameObject2.GetComponentInChildren<BaseDrone>(true);
				// The icon is hidden through BaseDrone before that component is destroyed, and the
				// movement component is removed too, so the drone stays still as a model.
				componentInChildren2.icon.SetActive(false);
				DroneMovement componentInChildren3 = gameObject2.GetComponentInChildren<DroneMovement>(true);
				UnityEngine.Object.DestroyImmediate(componentInChildren2);
				UnityEngine.Object.DestroyImmediate(componentInChildren3);
			}
			// The weapon object is removed on a drone point even when it has no drone, leaving
			// only the drone model, if any.
			UnityEngine.Object.DestroyImmediate(gameObject);
		}
		if (componentInChildren != null && !drone)
		{
			UnityEngine.Object.DestroyImmediate(componentInChildren);
		}
	}

	public void LoadProjectileLoadout()
	{
	}

	/// <summary>
	/// Turns the category's default off, then clears its point's old children and sets loadpoint.
	/// Antenna, Topper and RocketTrail items load from "Cosmetic/" plus the folder plus the tag;
	/// for example, an antenna tagged "abc" loads "Cosmetic/AntennaHeads/abc". Skin items load a
	/// Material instead. Any other category loads nothing.
	/// </summary>
	public void LoadCosmeticPoint(CosmeticItem item)
	{
		this.DisableDefaultItem(item.typeOfCosmetic);
		if (item.typeOfCosmetic == CosmeticType.Antenna || item.typeOfCosmetic == CosmeticType.Topper || item.typeOfCosmetic == CosmeticType.RocketTrail)
		{
			this.ClearCategory(item.typeOfCosmetic);
			this.SetLoadPoint(item.typeOfCosmetic);
			string text = string.Empty;
			switch (item.typeOfCosmetic)
			{
			case CosmeticType.RocketTrail:
				text = this.RocketTrailResourceFolder;
				break;
			case CosmeticType.Antenna:
				text = this.AntennaHeadsResourceFolder;
				// The antenna is snapped back to its base pose before a new head is attached.
				this.antennaObject.transform.position = this.antennaBasePosition.position;
				this.antennaObject.transform.rotation = this.antennaBasePosition.rotation;
				break;
			case CosmeticType.Topper:
				text = this.TopperResourceFolder;
				break;
			}
			UnityEngine.GameObject gameObject = (UnityEngine.GameObject)UnityEngine.Object.Instantiate(UnityEngine.Resources.Load("Cosmetic/" + text + item.tag, typeof(UnityEngine.GameObject)));
			if (gameObject != null)
			{
				gameObject.transform.SetParent(this.loadpoint.transform);
				gameObject.transform.localPosition = UnityEngine.Vector3.zero;
				gameObject.transform.rotation = UnityEngine.Quaternion.identity;
				// The end result is the load point's world rotation, which is identity in local
				// space.
				gameObject.transform.rotation = this.loadpoint.transform.rotation;
				gameObject.transform.localScale = new UnityEngine.Vector3(1f, 1f, 1f);
			}
			// Outside preview, the engine is bound to the new trail. In preview, the trail's
			// particles are turned on directly and its layer is reset.
			if (item.typeOfCosmetic == CosmeticType.RocketTrail && !this.previewManager)
			{
				this.RebindEngine(false);
			}
			else if (item.typeOfCosmetic == CosmeticType.RocketTrail)
			{
				gameObject.GetComponent<BaseEngineTrail>().TurnOnMainEngineParticlesPreview();
				this.ResetLayer(gameObject);
			}
		}
		else if (item.typeOfCosmetic == CosmeticType.Skin)
		{
			UnityEngine.Material material = (UnityEngine.Material)UnityEngine.Resources.Load("Cosmetic/" + this.ShipSkinResourceFolder + item.tag, typeof(UnityEngine.Material));
			// If no material is found, the current skin stays unchanged.
			if (material != null)
			{
				this.SetMaterial(material);
			}
		}
	}

	/// <summary>
	/// Covers only the object and its direct children, unlike SetLayerRecursively, and uses the
	/// playerLayer field.
	/// </summary>
	private void ResetLayer(UnityEngine.GameObject g)
	{
		g.layer = this.playerLayer;
		System.Collections.IEnumerator enumerator = g.transform.GetEnumerator();
		try
		{
			while (enumerator.MoveNext())
			{
				object obj = enumerator.Current;
				UnityEngine.Transform transform = (UnityEngine.Transform)obj;
				transform.gameObject.layer = this.playerLayer;
			}
		}
		finally
		{
			System.IDisposable disposable;
			if ((disposable = (enumerator as System.IDisposable)) != null)
			{
				disposable.Dispose();
			}
		}
	}

	public void PreviewCosmetic(string tag)
	{
		CosmeticItem cosmeticItem = CosmeticController.instance.findByTag(tag);
		// Short-circuiting prevents a null access: with no active preview, the second test stops
		// before reading the item. An unknown tag or a different category reverts the old preview
		// first. For example, previewing an antenna and then a trail restores the equipped
		// antenna. The same category is simply replaced, because LoadCosmeticPoint clears that
		// category.
		if ((cosmeticItem == null && this.currentPreview != CosmeticType.Nothing) || (this.currentPreview != CosmeticType.Nothing && cosmeticItem.typeOfCosmetic != this.currentPreview))
		{
			this.RevertPreview();
		}
		if (cosmeticItem != null && cosmeticItem.typeOfCosmetic != CosmeticType.Nothing)
		{
			this.currentPreview = cosmeticItem.typeOfCosmetic;
			this.LoadCosmeticPoint(cosmeticItem);
		}
	}

	public void RevertPreview()
	{
		// With no active preview this does nothing visible. Skin is not cleared here, because
		// loading a material simply replaces the old one.
		this.ClearCategory(this.currentPreview);
		if (CosmeticController.instance.equipped.ContainsKey(this.currentPreview))
		{
			this.LoadCosmeticPoint(CosmeticController.instance.findByTag(CosmeticController.instance.equipped[this.currentPreview]));
		}
		else
		{
			this.SetDefaultItem(this.currentPreview);
		}
		this.currentPreview = CosmeticType.Nothing;
	}

	/// <summary>
	/// Reverses a custom cosmetic. A trail gets its custom children removed, the default trail
	/// shown and the engine rebound. A skin gets the default material. An antenna gets its head
	/// removed and the antenna object hidden. Other categories are unchanged.
	/// </summary>
	private void SetDefaultItem(CosmeticType cat)
	{
		switch (cat)
		{
		case CosmeticType.RocketTrail:
			this.ClearCategory(CosmeticType.RocketTrail);
			this.defaultTrail.SetActive(true);
			this.RebindEngine(true);
			break;
		case CosmeticType.Skin:
			this.SetMaterial(this.defaultMaterial);
			break;
		case CosmeticType.Antenna:
			this.ClearCategory(CosmeticType.Antenna);
			this.antennaObject.SetActive(false);
			break;
		}
	}

	private void SetMaterial(UnityEngine.Material mat)
	{
		for (int i = 0; i < this.skinMesh.Length; i++)
		{
			this.skinMesh[i].material = mat;
		}
	}

	/// <summary>
	/// The counterpart of SetDefaultItem, run before a custom item loads: it hides the default
	/// trail, or shows the antenna object so a head can sit on it.
	/// </summary>
	private void DisableDefaultItem(CosmeticType cat)
	{
		switch (cat)
		{
		case CosmeticType.RocketTrail:
			this.defaultTrail.SetActive(false);
			break;
		case CosmeticType.Antenna:
			this.antennaObject.SetActive(true);
			break;
		}
	}

	private void SetLoadPoint(CosmeticType cat)
	{
		switch (cat)
		{
		case CosmeticType.RocketTrail:
			this.loadpoint = this.trailPoint;
			break;
		case CosmeticType.Topper:
			this.loadpoint = this.topperPoint;
			break;
		case CosmeticType.Antenna:
			this.loadpoint = this.antennaPoint;
			break;
		default:
			this.loadpoint = null;
			break;
		}
	}

	/// <summary>
	/// Children are cleared only for the three categories that have points. For the rest, loadpoint
	/// is null, so the flag stops it from being read.
	/// </summary>
	private void ClearCategory(CosmeticType cat)
	{
		bool flag = false;
		this.SetLoadPoint(cat);
		switch (cat)
		{
		case CosmeticType.RocketTrail:
			flag = true;
			break;
		case CosmeticType.Topper:
			flag = true;
			break;
		case CosmeticType.Antenna:
			flag = true;
			break;
		}
		if (flag)
		{
			this.ClearPointChildren(this.loadpoint.transform);
		}
	}

	private void ClearPointChildren(UnityEngine.Transform t)
	{
		System.Collections.Generic.List<UnityEngine.GameObject> list = new System.Collections.Generic.List<UnityEngine.GameObject>();
		System.Collections.IEnumerator enumerator = t.transform.GetEnumerator();
		try
		{
			while (enumerator.MoveNext())
			{
				object obj = enumerator.Current;
				UnityEngine.Transform transform = (UnityEngine.Transform)obj;
				list.Add(transform.gameObject);
			}
		}
		finally
		{
			System.IDisposable disposable;
			if ((disposable = (enumerator as System.IDisposable)) != null)
			{
				disposable.Dispose();
			}
		}
		// Children are gathered first so that the hierarchy is not changed while it is enumerated.
		// Destroy is deferred, so these objects stay until the end of the frame.
		for (int i = list.Count - 1; i > -1; i--)
		{
			UnityEngine.Object.Destroy(list[i]);
		}
	}
}
