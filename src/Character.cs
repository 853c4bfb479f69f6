/*
 * Builds a character as child sprite objects, one per body part, each driven by its own Animator
 * whose clip comes from an asset bundle chosen by character number and material type. Init stores
 * the data, picks a random sorting band and start frame, and collects the body part list. In tifo
 * view it then adds material layers and drops hidden parts, and objects are made only when
 * CreateBodyParts is called later; the other view makes them at once with a shadow. Notify starts
 * the flare or smoke effect, which finds its objects by the child names given when they were
 * created. All renderers share the row's sorting layer and a 25-slot order band per character.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class Character : MonoBehaviour
{
	private CharacterData characterData;
	private MaterialData materialData;
	public float animationSpeed = 15f;
	/// <summary>
	/// Replaced in SetFrameParameters by GetMaxFrame for the material.
	/// </summary>
	private int maxFrame = 14;
	/// <summary>
	/// Start offset used by StartAtRandomFrame; in tifo view it is a random frame from 0 to
	/// maxFrame inclusive.
	/// </summary>
	private int currentFrame;
	private int bounceFrame;
	private bool isTifoView;
	/// <summary>
	/// Rebuilt by each CreateAllBodyPartGOs call, with AddAnimator appending one per body part
	/// object; AnimateOnce and PlayAnimators walk it.
	/// </summary>
	private List<Animator> animators = new List<Animator>();
	/// <summary>
	/// Order matters: a part's position in this list sets its sorting order, so later parts draw on
	/// top.
	/// </summary>
	private List<BodyPart> bodyParts = new List<BodyPart>();
	private int rowNumber;
	/// <summary>
	/// Random band picked per material in GetSortingOrderIndex; GetSortingOrder multiplies it by 25
	/// so each character's parts stay together in draw order.
	/// </summary>
	private int sortingOrderIndex;


	/// <summary>
	/// Prefixes tried in order by GetCharacterSpritePath; MaterialTwo must come before Material, or
	/// a name such as MaterialTwo1 would match Material first and land in the Materials folder.
	/// </summary>
	public static BodyPartType[] bodyPartSets = new BodyPartType[] {
		BodyPartType.Scarf,
		BodyPartType.Shirt,
		BodyPartType.Jacket,
		BodyPartType.Hat,
		BodyPartType.MaterialTwo,
		BodyPartType.Material,
		BodyPartType.Trouser
	};


	/// <summary>
	/// The order of steps matters: materialData must be set before GetSortingOrderIndex reads its
	/// type, and isTifoView before SetFrameParameters branches on it. In tifo view no objects are
	/// made here, so CreateBodyParts must follow.
	/// </summary>
	public void Init(CharacterData characterData, MaterialData materialData, int rowNumber = 0, bool isTifoView = true)
	{
		this.characterData = characterData;
		this.materialData = materialData;
		this.rowNumber = rowNumber;

		this.sortingOrderIndex = GetSortingOrderIndex();

		this.isTifoView = isTifoView;

		SetFrameParameters();
		SetBodyParts();

		if (isTifoView) {
			SetMaterialParts();
			RemoveBodyPartsForOptimization();
		}
		else
		{
			// Outside tifo view only the character's own parts are built, with no material layers
			// or removals, plus a shadow.
			CreateAllBodyPartGOs();
		}
	}

	/// <summary>
	/// Objects come first so their animators exist, and the flare is parented before AdjustPosition
	/// moves the character. PlayAnimators runs last to start the animators that AddAnimator left at
	/// speed 0.
	/// </summary>
	public void CreateBodyParts()
	{
		CreateAllBodyPartGOs();

		if (materialData.GetMaterialType() == MaterialType.FlareOrange || materialData.GetMaterialType() == MaterialType.FlareColor || materialData.GetMaterialType() == MaterialType.PyroBanner)
		{
			CreateFlare();
		}

		AdjustPosition();

		PlayAnimators();
	}

	public int GetCharacterNumber()
	{
		return characterData.GetCharacterNumber();
	}

	public MaterialType GetMaterialType()
	{
		return materialData.GetMaterialType();
	}

	/// <summary>
	/// LightUpFlare and OpenSmokeCan look up the FlareOrange and Smoke Can children by name, so
	/// Notify must come after those exist: after CreateBodyParts for flares, after a tifo-view Init
	/// for the smoke can. Other material types do nothing.
	/// </summary>
	public void Notify()
	{
		switch (GetMaterialType())
		{
		case MaterialType.FlareOrange:
		case MaterialType.FlareColor:
		case MaterialType.PyroBanner:
			StartCoroutine(LightUpFlare());
			break;
		case MaterialType.SmokeCan:
			StartCoroutine(OpenSmokeCan());
			break;
		default:
			break;
		}
	}

	/// <summary>
	/// Rebuilds from the new data's parts alone: SetMaterialParts and
	/// RemoveBodyPartsForOptimization are not run again, and the frame and sorting values from Init
	/// are kept.
	/// </summary>
	public void UpdateCharacterData(CharacterData characterData)
	{	
		this.characterData = characterData;
		SetBodyParts();
		StandEditor.ClearTransformChildren(transform, 0, true);
		CreateAllBodyPartGOs(); 
	}

	/// <summary>
	/// Restarts from the Default state at normal speed each animator that is paused (speed 0) or
	/// past its first pass (normalized time above 1). Animators still mid-play are left alone, so
	/// repeated calls don't cut an animation short.
	/// </summary>
	public void AnimateOnce()
	{
		for (int i = 0; i < animators.Count; i++)
		{
			Animator animator = animators[i];
			if (animator.speed == 0 || animator.GetCurrentAnimatorStateInfo(0).normalizedTime > 1f)
			{
				animator.speed = 1f;
				animator.PlayInFixedTime("Default");
			}
		}
	}

	/// <summary>
	/// Maps the material to a band and picks a random int in it; Random.Range excludes max, so
	/// Scarf yields 10 to 19. Types not listed, such as PyroBanner or the flags, leave both bounds
	/// at 0 and get 0. Higher bands draw over lower ones in the same row, so smoke cans (100 to
	/// 109) draw over hand banners (60 to 99).
	/// </summary>
	int GetSortingOrderIndex()
	{
		int min = 0;
		int max = 0;
		switch (GetMaterialType())
		{
		case MaterialType.None:
			min = 0;
			max = 10;
			break;
		case MaterialType.Scarf:
		case MaterialType.PlasticScarf:
			min = 10;
			max = 20;
			break;
		case MaterialType.Cardboard:
			min = 20;
			max = 30;
			break;
		case MaterialType.SmallFlag:
			min = 30;
			max = 40;
			break;
		case MaterialType.FlareOrange:
		case MaterialType.FlareColor:
			min = 40;
			max = 50;
			break;
		case MaterialType.SmokeCan:
			min = 100;
			max = 110;
			break;
		case MaterialType.HandBanner:
			min = 60;
			max = 100;
			break;
		}

		return Random.Range(min, max);
	}

	/// <summary>
	/// Example: character 4 with FlareOrange moves 0.1 left, with the flare shift skipped by the
	/// else, and 0.3 up; character 2 with FlareColor moves only 0.1 right. The flare is already a
	/// child by then, so it moves with the character.
	/// </summary>
	void AdjustPosition()
	{
		Vector3 position = transform.position;
		int characterNumber = GetCharacterNumber();
		MaterialType materialType = GetMaterialType();


		if (characterNumber == 4)
		{
			position.x -= 0.1f;
		}
		else if (materialType == MaterialType.FlareOrange || materialType == MaterialType.FlareColor)
		{
			position.x += 0.1f;
		}

		if (characterNumber >= 3 && materialType != MaterialType.Cardboard)
		{
			position.y += 0.3f;
		}

		transform.position = position;
	}

	/// <summary>
	/// Highest frame number per material; types not listed, such as PyroBanner, get 0.
	/// </summary>
	public static int GetMaxFrame(MaterialType materialType)
	{
		switch (materialType)
		{
		case MaterialType.None:
		case MaterialType.SmokeCan:
			return 14;
		case MaterialType.Cardboard:
		case MaterialType.Scarf:
		case MaterialType.PlasticScarf:
		case MaterialType.FlareOrange:
		case MaterialType.FlareColor:
			return 6;
		case MaterialType.MediumFlag:
		case MaterialType.LargeFlag:
			return 23;
		case MaterialType.SmallFlag:
			return 11;
		case MaterialType.HandBanner:
			return 4;
		default:
			return 0;
		}
	}

	/// <summary>
	/// In tifo view the start frame is random from bounceFrame to maxFrame inclusive, because the
	/// int Random.Range excludes its upper bound: for Scarf (6) it is 0 to 6. Outside tifo view
	/// only None gets a fixed start, 2 for character 2 and 0 otherwise; other types keep
	/// currentFrame as it was.
	/// </summary>
	void SetFrameParameters()
	{
		this.maxFrame = GetMaxFrame(GetMaterialType());
		bounceFrame = 0;

		if (isTifoView)
		{
			currentFrame = Random.Range(bounceFrame, maxFrame + 1);
		}
		else
		{
			if (GetMaterialType() == MaterialType.None)
			{
				maxFrame = 14;
				currentFrame = GetCharacterNumber() == 2 ? 2 : 0;
			}
		}
	}

	/// <summary>
	/// Removes only the first part of the given type; a type not in the list is ignored.
	/// </summary>
	void RemoveBodyPart(BodyPartType bodyPartType)
	{
		for (int i = 0; i < bodyParts.Count; i++)
		{
			if (bodyParts[i].GetPartType() == bodyPartType)
			{
				bodyParts.Remove(bodyParts[i]);
				break;
			}
		}
	}

	/// <summary>
	/// In tifo view, drops parts the material covers, by character number. For Cardboard, character
	/// 1 loses hat, hat shadow and hair, and characters 3 and up lose hat, hat shadow and glasses.
	/// For scarves, character 1 loses hair. For HandBanner, Hands entries are removed.
	/// </summary>
	void RemoveBodyPartsForOptimization()
	{
		int characterNumber = GetCharacterNumber();
		MaterialType materialType = GetMaterialType();

		switch (materialType)
		{
		case MaterialType.Cardboard:
			
			if (characterNumber == 1)
			{
				RemoveBodyPart(BodyPartType.Hat);
				RemoveBodyPart(BodyPartType.HatShadow);
				RemoveBodyPart(BodyPartType.Hair);
			}
			else if (characterNumber >= 3)
			{
				RemoveBodyPart(BodyPartType.Hat);
				RemoveBodyPart(BodyPartType.HatShadow);
				RemoveBodyPart(BodyPartType.Glasses);
			}
			break;
		
		case MaterialType.Scarf:
		case MaterialType.PlasticScarf:
			if (characterNumber == 1)
			{
				RemoveBodyPart(BodyPartType.Hair);
			}
			break;

		case MaterialType.HandBanner:
			for (int i = 0; i < bodyParts.Count; i++)
			{
				if (bodyParts[i].GetPartType() == BodyPartType.Hands)
				{
					bodyParts.RemoveAt(i);
				}
			}
			break;
		default:
			break;
		}

		// For character 3 a jacket replaces the shirt, so once a Jacket is found the five shirt
		// layer types are removed.
		if (characterNumber == 3)
		{
			for (int i = 0; i < bodyParts.Count; i++)
			{
				if (bodyParts[i].GetPartType() == BodyPartType.Jacket)
				{
					RemoveBodyPart(BodyPartType.Shirt);
					RemoveBodyPart(BodyPartType.ShirtDetail);
					RemoveBodyPart(BodyPartType.ShirtHorizontal);
					RemoveBodyPart(BodyPartType.ShirtShadow);
					RemoveBodyPart(BodyPartType.ShirtVertical);
					break;
				}
			}
		}
	}

	void SetBodyParts()
	{
		bodyParts = characterData.GetAllBodyParts();
	}

	/// <summary>
	/// Per-character flare offset; it becomes local to the character once CreateFlare parents the
	/// flare with worldPositionStays false. Other numbers get the origin.
	/// </summary>
	Vector3 GetFlarePosition()
	{
		int characterNumber = GetCharacterNumber();
		switch (characterNumber)
		{
		case 1:
			return new Vector3(-1.57f, 1.7f);
		case 2:
			return new Vector3(-1.225f, 1.735f);
		case 3:
			return new Vector3(-1.4f, 2.4f);
		case 4:
			return new Vector3(-1.55f, 2.22f);
		default:
			return Vector3.zero;
		}
	}

	/// <summary>
	/// Multiplies the prefab's scale; a number outside 1 to 4 gives 0, which shrinks the flare to
	/// nothing.
	/// </summary>
	float GetFlareScale()
	{
		int characterNumber = GetCharacterNumber();
		switch (characterNumber)
		{
		case 1:
			return 9.5f;
		case 2:
			return 8f;
		case 3:
		case 4:
			return 10f;
		default:
			return 0;
		}
	}

	/// <summary>
	/// Tilt about z per character; other numbers get no tilt.
	/// </summary>
	Quaternion GetFlareRotation()
	{
		int characterNumber = GetCharacterNumber();
		float z = 0;
		switch (characterNumber)
		{
		case 1:
			z = 340f;
			break;
		case 2:
			z = 335f;
			break;
		case 3:
			z = 330f;
			break;
		case 4:
			z = 345f;
			break;
		default:
			break;
		}

		Vector3 angles = new Vector3(0, 0, z);
		return Quaternion.Euler(angles);
	}

	/// <summary>
	/// All three flare types use the Flare Orange prefab. The flames start hidden until
	/// LightUpFlare shows them. Flame and smoke take orders 21 and 20 in this character's band, so
	/// the flame draws over the smoke. The name FlareOrange is what LightUpFlare searches for.
	/// </summary>
	void CreateFlare()
	{
		AssetBundle assetBundle = AssetBundleCache.GetAssetBundle("flare");
		GameObject asset = assetBundle.LoadAsset<GameObject>("Flare Orange");

		Vector3 position = GetFlarePosition();
		Quaternion rotation = GetFlareRotation();

		GameObject flare = Instantiate(asset, position, rotation) as GameObject;
		flare.transform.localScale *= GetFlareScale();
		flare.name = "FlareOrange";

		Transform flareTransform = flare.transform.GetChild(0);
		Animator animator = flareTransform.GetComponent<Animator>();
		animator.cullingMode = AnimatorCullingMode.CullUpdateTransforms;

		string triggerName = "Character " + GetCharacterNumber();
		animator.SetTrigger(triggerName);
		animator.speed = TifoView.GetAnimSpeed();

		Transform flameTransform = flareTransform.FindChild("Flame");
		for (int i = 0; i < flameTransform.childCount; i++)
		{
			Transform flameChildTransform = flameTransform.GetChild(i);
			Renderer flameRenderer = flameChildTransform.GetComponent<Renderer>();
			flameRenderer.sortingLayerName = GetSortingLayerName();
			flameRenderer.sortingOrder = GetSortingOrder(21);
			flameRenderer.enabled = false;
		}

		Transform smokeTransform = flareTransform.FindChild("Smoke");
		Renderer smokeRenderer = smokeTransform.GetComponent<Renderer>();
		smokeRenderer.sortingLayerName = GetSortingLayerName();
		smokeRenderer.sortingOrder = GetSortingOrder(20);

		// Parenting with worldPositionStays false turns the position and rotation given to
		// Instantiate into values local to the character.
		flare.transform.SetParent(transform, false);
	}

	/// <summary>
	/// Waits a random 2 to 6 seconds so characters don't all light at once, then shows the flames,
	/// waits 2 more seconds and starts the smoke.
	/// </summary>
	IEnumerator LightUpFlare()
	{
		Transform flareTransform = transform.FindChild("FlareOrange").transform.GetChild(0);
		Transform flameTransform = flareTransform.FindChild("Flame");
		Transform smokeTransform = flareTransform.FindChild("Smoke");
		ParticleSystem smokeParticles = smokeTransform.GetComponent<ParticleSystem>();

		float seconds = Random.Range(2f, 6f);
		yield return new WaitForSeconds(seconds);

		for (int i = 0; i < flameTransform.childCount; i++)
		{
			flameTransform.GetChild(i).GetComponent<Renderer>().enabled = true;
		}

		yield return new WaitForSeconds(2);

		// FlareOrange smoke is red. PyroBanner copies gravity, particle cap, shape, force, size
		// and colour-over-lifetime settings from the Pyro Banner Flare Smoke resource. FlareColor
		// uses the material's second colour, so its colour list needs at least two entries.
		if (GetMaterialType() == MaterialType.FlareOrange)
		{
			smokeParticles.startColor = ColorDataManager.RED;
		}
		else if (GetMaterialType() == MaterialType.PyroBanner)
		{
			GameObject pyroBannerSmokePrefab = Resources.Load("Pyro Banner Flare Smoke") as GameObject;
			ParticleSystem pyroBannerSmoke = pyroBannerSmokePrefab.GetComponent<ParticleSystem>();
			smokeParticles.gravityModifier = pyroBannerSmoke.gravityModifier;
			smokeParticles.maxParticles = pyroBannerSmoke.maxParticles;

			// Unity's particle module structs write through to the particle system, so setting
			// fields on these local copies takes effect.
			ParticleSystem.ShapeModule shapeModule = smokeParticles.shape;
			shapeModule.angle = pyroBannerSmoke.shape.angle;
			shapeModule.radius = pyroBannerSmoke.shape.radius;

			ParticleSystem.ForceOverLifetimeModule forceOverLifetimeModule = smokeParticles.forceOverLifetime;
			forceOverLifetimeModule.randomized = pyroBannerSmoke.forceOverLifetime.randomized;
			forceOverLifetimeModule.x = pyroBannerSmoke.forceOverLifetime.x;
			forceOverLifetimeModule.y = pyroBannerSmoke.forceOverLifetime.y;
			forceOverLifetimeModule.z = pyroBannerSmoke.forceOverLifetime.z;

			ParticleSystem.SizeOverLifetimeModule sizeOverLifetimeModule = smokeParticles.sizeOverLifetime;
			sizeOverLifetimeModule.size = pyroBannerSmoke.sizeOverLifetime.size;
			sizeOverLifetimeModule.x = pyroBannerSmoke.sizeOverLifetime.x;
			sizeOverLifetimeModule.y = pyroBannerSmoke.sizeOverLifetime.y;
			sizeOverLifetimeModule.z = pyroBannerSmoke.sizeOverLifetime.z;

			ParticleSystem.ColorOverLifetimeModule colorOverLifetimeModule = smokeParticles.colorOverLifetime;
			colorOverLifetimeModule.color = pyroBannerSmoke.colorOverLifetime.color;
		}
		else
		{
			smokeParticles.startColor = materialData.GetColors()[1];
		}

		smokeParticles.Play();
	}

	/// <summary>
	/// Uses the same random delay as the flare; the smoke takes the material's first colour.
	/// </summary>
	IEnumerator OpenSmokeCan()
	{
		float seconds = Random.Range(2f, 6f);
		yield return new WaitForSeconds(seconds);

		Transform smokeCan = transform.FindChild("Smoke Can");

		ParticleSystem smokeParticles = smokeCan.GetComponent<ParticleSystem>();
		smokeParticles.startColor = materialData.GetColors()[0];
		smokeParticles.Play();
	}

	/// <summary>
	/// Every 1.95 to 2.05 seconds, flips the first child named Material1 between BLUE and RED; any
	/// colour that isn't exactly BLUE becomes BLUE. Loops until the coroutine is stopped or the
	/// object is destroyed.
	/// </summary>
	IEnumerator SwitchCardboardColor()
	{
		while (true)
		{
			float time = Random.Range(1.95f, 2.05f);
			yield return new WaitForSeconds(time);

			for (int i = 0; i < transform.childCount; i++)
			{
				if (transform.GetChild(i).name == "Material1")
				{
					GameObject cardboard = transform.GetChild(i).gameObject;
					SpriteRenderer spriteRenderer = cardboard.GetComponent<SpriteRenderer>();
					spriteRenderer.color = (spriteRenderer.color == ColorDataManager.BLUE) ? ColorDataManager.RED : ColorDataManager.BLUE;
					break;
				}
			}
		}
	}

	/// <summary>
	/// Picks a random index and removes that colour by value; List.Remove drops the first equal
	/// entry, which has the same value. An empty list makes index 0 out of range and throws.
	/// </summary>
	Color PopRandomColor(ref List<Color> colors)
	{
		int index = Random.Range(0, colors.Count);
		Color color = colors[index];
		colors.Remove(color);
		return color;
	}

	/// <summary>
	/// Appends material layers after the body parts, so they get higher sorting orders and draw
	/// over the body; within each type the plain Material3 or MaterialTwo3 part goes last. The
	/// sub-index sets how many colours are read, so Scarf sub 3 needs three and HandBanner sub 2
	/// needs four. Sub-indices not listed add only the base layers.
	/// </summary>
	void SetMaterialParts()
	{
		List<Color> colors = materialData.GetColors();
		switch (GetMaterialType())
		{
		case MaterialType.Cardboard:
			bodyParts.Add(new BodyPart(BodyPartType.Material1, colors[0]));
			if (materialData.GetSubIndex() == 1)
			{
				bodyParts.Add(new BodyPart(BodyPartType.Material2, colors[1]));
			}
			bodyParts.Add(new BodyPart(BodyPartType.Material3));
			break;

		case MaterialType.Scarf:
			switch (materialData.GetSubIndex())
			{
			case 0:
				bodyParts.Add(new BodyPart(BodyPartType.Material1, colors[0]));
				break;
			case 1:
				bodyParts.Add(new BodyPart(BodyPartType.Material1, colors[1]));
				bodyParts.Add(new BodyPart(BodyPartType.Material2, colors[0]));
				break;
			case 2:
				bodyParts.Add(new BodyPart(BodyPartType.Material1, colors[0]));
				bodyParts.Add(new BodyPart(BodyPartType.MaterialSquares, colors[1]));
				break;
			case 3:
				bodyParts.Add(new BodyPart(BodyPartType.Material1, colors[0]));
				bodyParts.Add(new BodyPart(BodyPartType.MaterialTop, colors[1]));
				bodyParts.Add(new BodyPart(BodyPartType.MaterialBottom, colors[2]));
				break;
			}
			bodyParts.Add(new BodyPart(BodyPartType.Material3));
			break;

		case MaterialType.PlasticScarf:
			bodyParts.Add(new BodyPart(BodyPartType.MaterialTwo1, colors[0]));
			switch (materialData.GetSubIndex())
			{
			case 1:
				bodyParts.Add(new BodyPart(BodyPartType.MaterialTwo2, colors[1]));
				break;
			case 2:
				bodyParts.Add(new BodyPart(BodyPartType.MaterialTwoSquares, colors[1]));
				break;
			case 3:
				bodyParts.Add(new BodyPart(BodyPartType.MaterialTwoTop, colors[1]));
				bodyParts.Add(new BodyPart(BodyPartType.MaterialTwoBottom, colors[2]));
				break;
			}
			bodyParts.Add(new BodyPart(BodyPartType.MaterialTwo3));
			break;

		// Orange flares and pyro banners use fixed colours; only FlareColor reads the list.
		case MaterialType.FlareOrange:
			bodyParts.Add(new BodyPart(BodyPartType.Material1, ColorDataManager.ORANGE));
			bodyParts.Add(new BodyPart(BodyPartType.Material2));
			break;

		case MaterialType.FlareColor:
			bodyParts.Add(new BodyPart(BodyPartType.Material1, colors[0]));
			bodyParts.Add(new BodyPart(BodyPartType.Material2));
			break;

		case MaterialType.PyroBanner:
			bodyParts.Add(new BodyPart(BodyPartType.Material1, ColorDataManager.RED));
			bodyParts.Add(new BodyPart(BodyPartType.Material2));
			break;

		case MaterialType.SmallFlag:
			bodyParts.Add(new BodyPart(BodyPartType.Material1));
			bodyParts.Add(new BodyPart(BodyPartType.Material2, colors[0]));
			switch (materialData.GetSubIndex())
			{
			case 1:
				bodyParts.Add(new BodyPart(BodyPartType.MaterialLeft, colors[1]));
				bodyParts.Add(new BodyPart(BodyPartType.MaterialRight, colors[1]));
				break;
			case 2:
				bodyParts.Add(new BodyPart(BodyPartType.MaterialTop, colors[1]));
				bodyParts.Add(new BodyPart(BodyPartType.MaterialBottom, colors[1]));
				break;
			case 3:
				bodyParts.Add(new BodyPart(BodyPartType.MaterialSquares, colors[1]));
				break;
			case 4:
				bodyParts.Add(new BodyPart(BodyPartType.MaterialLeft, colors[1]));
				bodyParts.Add(new BodyPart(BodyPartType.MaterialRight, colors[2]));
				break;
			case 5:
				bodyParts.Add(new BodyPart(BodyPartType.MaterialTop, colors[1]));
				bodyParts.Add(new BodyPart(BodyPartType.MaterialBottom, colors[2]));
				break;
			}
			bodyParts.Add(new BodyPart(BodyPartType.Material3));
			break;

		// Adds no body part; the smoke can is its own child object.
		case MaterialType.SmokeCan:
			InitSmokeCan();
			break;

		case MaterialType.HandBanner:
			bodyParts.Add(new BodyPart(BodyPartType.Material1, colors[0]));
			switch (materialData.GetSubIndex())
			{
			case 1:
				bodyParts.Add(new BodyPart(BodyPartType.Material2, colors[1]));
				break;
			case 2:
				bodyParts.Add(new BodyPart(BodyPartType.MaterialTop, colors[1]));
				bodyParts.Add(new BodyPart(BodyPartType.MaterialRight, colors[2]));
				bodyParts.Add(new BodyPart(BodyPartType.MaterialBottom, colors[3]));
				break;
			}
			bodyParts.Add(new BodyPart(BodyPartType.Material3));
			break;
		}
	}

	/// <summary>
	/// The smoke takes local order 0 and the can 1, so the smoke draws under the can and both draw
	/// under the body parts. The y value becomes local after parenting: -1.2 for characters 1 and
	/// 2, and -1.5 for all others.
	/// </summary>
	void InitSmokeCan()
	{
		GameObject smokeCan = Resources.Load<GameObject>("Smoke Can");
		GameObject smokeCanInstance = Instantiate(smokeCan);
		smokeCanInstance.name = "Smoke Can";

		Renderer smokeCanRenderer = smokeCanInstance.GetComponent<Renderer>();
		smokeCanRenderer.sortingLayerName = GetSortingLayerName();
		smokeCanRenderer.sortingOrder = GetSortingOrder(1);

		Renderer smokeRenderer = smokeCanInstance.transform.GetChild(0).GetComponent<Renderer>();
		smokeRenderer.sortingLayerName = GetSortingLayerName();
		smokeRenderer.sortingOrder = GetSortingOrder(0);

		float smokeCanY = -1.5f;
		if (GetCharacterNumber() <= 2)
		{
			smokeCanY = -1.2f;
		}

		Vector3 position = smokeCanInstance.transform.position;
		position.y = smokeCanY;
		smokeCanInstance.transform.position = position;
		smokeCanInstance.transform.SetParent(transform, false);
	}

	/// <summary>
	/// Returns a new list, so callers can change it without touching bodyParts.
	/// </summary>
	public List<BodyPartType> GetBodyPartTypes()
	{
		List<BodyPartType> bodyPartTypes = new List<BodyPartType>();
		for (int i = 0; i < bodyParts.Count; i++)
		{
			bodyPartTypes.Add(bodyParts[i].GetPartType());
		}
		return bodyPartTypes;
	}

	/// <summary>
	/// A fresh list, so it holds only the animators of the objects built in this pass.
	/// </summary>
	void CreateAllBodyPartGOs()
	{
		animators = new List<Animator>();

		if (!isTifoView)
		{
			CreateShadow();
		}

		for (int i = 0; i < bodyParts.Count; i++)
		{
			// Indices start at 2, leaving local order 0 and 1 free for the smoke can's smoke and
			// can.
			CreateBodyPartGO(bodyParts[i], i + 2);
		}
	}

	/// <summary>
	/// Position and scale come from BodyPartPositions per character and become local after
	/// parenting.
	/// </summary>
	void CreateShadow()
	{
		AssetBundle assetBundle = AssetBundleCache.GetAssetBundle("shadow");
		GameObject asset = assetBundle.LoadAsset<GameObject>("Shadow");

		GameObject shadow = Instantiate(asset) as GameObject;
		shadow.name = "Shadow";

		int characterNumber = GetCharacterNumber();
		shadow.transform.position = BodyPartPositions.GetShadowPosition(characterNumber);
		shadow.transform.localScale = BodyPartPositions.GetShadowScale(characterNumber);
		shadow.transform.SetParent(transform, false);
	}

	/// <summary>
	/// Each character owns 25 orders: with band 12 and part index 2, the order is 12 * 25 + 2 + 1 =
	/// 303. Part indices up to 24 stay inside the band.
	/// </summary>
	int GetSortingOrder(int bodyPartIndex)
	{
		return sortingOrderIndex * 25 + bodyPartIndex + 1;
	}

	/// <summary>
	/// Characters in the same row share a layer, and the sorting order separates them within it.
	/// </summary>
	string GetSortingLayerName()
	{
		return "Row " + rowNumber;
	}

	SpriteRenderer CreateSpriteRenderer(GameObject gameObject, Color color, int bodyPartIndex)
	{
		SpriteRenderer spriteRenderer = gameObject.AddComponent<SpriteRenderer>();
		spriteRenderer.color = color;
		spriteRenderer.sortingLayerName = GetSortingLayerName();
		spriteRenderer.sortingOrder = GetSortingOrder(bodyPartIndex);
		return spriteRenderer;
	}

	/// <summary>
	/// Flares are skipped because AddAnimator already set them running; the rest stay at speed 0
	/// until StartAtRandomFrame.
	/// </summary>
	void PlayAnimators()
	{
		if (GetMaterialType() == MaterialType.FlareOrange || GetMaterialType() == MaterialType.FlareColor)
		{
			return;
		}

		for (int i = 0; i < animators.Count; i++)
		{
			Animator animator = animators[i];
			StartCoroutine(StartAtRandomFrame(animator));
		}
	}

	/// <summary>
	/// Runs the animator at currentFrame * 2000 for about 0.1 seconds to push it forward, so
	/// characters start out of step; frame 3 gives speed 6000 for the wait. Frame 0 leaves it at
	/// speed 0 for that time. Then the normal speed is set, 1.4 times faster for SmallFlag.
	/// </summary>
	IEnumerator StartAtRandomFrame(Animator animator)
	{
		animator.speed = currentFrame * 2000;
		yield return new WaitForSeconds(0.1f);

		animator.speed = TifoView.GetAnimSpeed();
		if (GetMaterialType() == MaterialType.SmallFlag)
		{
			animator.speed *= 1.4f;
		}
	}

	/// <summary>
	/// Variants share bundles: PlasticScarf uses Scarf, FlareColor and PyroBanner use FlareOrange,
	/// and SmokeCan uses None. Outside tifo view every type maps to None Full. Example: (2,
	/// PyroBanner, true) gives "character 2 animation flareorange".
	/// </summary>
	public static string GetAssetBundleName(int characterNumber, MaterialType materialType, bool isTifoView)
	{
		if (materialType == MaterialType.PlasticScarf)
		{
			materialType = MaterialType.Scarf;
		}
		else if (materialType == MaterialType.FlareColor || materialType == MaterialType.PyroBanner)
		{
			materialType = MaterialType.FlareOrange;
		}
		else if (materialType == MaterialType.SmokeCan)
		{
			materialType = MaterialType.None;
		}

		string groupType = isTifoView ? materialType.ToString() : "None Full";
		return "character " + characterNumber + " animation " + groupType.ToLower();
	}

	RuntimeAnimatorController GetGenericAnimatorController()
	{
		AssetBundle assetBundle = AssetBundleCache.GetAssetBundle("generic animator");
		return assetBundle.LoadAsset<RuntimeAnimatorController>("Animator Controller");
	}

	/// <summary>
	/// True when BodyPartPositions groups the type under Material.
	/// </summary>
	bool IsMaterialBodyPart(BodyPartType bodyPartType)
	{
		BodyPartType bodyPartGroupType = BodyPartPositions.GetBodyPartGroupType(bodyPartType);
		return bodyPartGroupType == BodyPartType.Material;
	}

	/// <summary>
	/// The clip is found by the body part type's name in the bundle chosen by character and
	/// material. It fills the Animation slot of an override of the shared generic controller. For
	/// HandBanner, parts that aren't material layers use the None bundle. Flares run at once; other
	/// materials start at speed 0 for PlayAnimators.
	/// </summary>
	void AddAnimator(GameObject bodyPartGO, BodyPartType bodyPartType)
	{
		Animator animator = bodyPartGO.AddComponent<Animator>();
		animator.cullingMode = AnimatorCullingMode.CullUpdateTransforms;

		MaterialType materialType = GetMaterialType();
		if (materialType == MaterialType.HandBanner && !IsMaterialBodyPart(bodyPartType))
		{
			materialType = MaterialType.None;
		}

		string animationName = GetAssetBundleName(GetCharacterNumber(), materialType, isTifoView);
		AssetBundle assetBundle = AssetBundleCache.GetAssetBundle(animationName);
		AnimationClip animationClip = assetBundle.LoadAsset<AnimationClip>(bodyPartType.ToString());

		RuntimeAnimatorController genericAnimatorController = GetGenericAnimatorController();
		AnimatorOverrideController overrideController = new AnimatorOverrideController();
		overrideController.runtimeAnimatorController = genericAnimatorController;

		overrideController["Animation"] = animationClip;
		animator.runtimeAnimatorController = overrideController;

		if (GetMaterialType() == MaterialType.FlareOrange || GetMaterialType() == MaterialType.FlareColor)
		{
			animator.speed = TifoView.GetAnimSpeed();
		}
		else
		{
			animator.speed = 0f;
		}

		animators.Add(animator);
	}

	/// <summary>
	/// Position is set before parenting with worldPositionStays false, so it becomes the local
	/// offset from the character.
	/// </summary>
	void CreateBodyPartGO(BodyPart bodyPart, int bodyPartIndex)
	{
		BodyPartType bodyPartType = bodyPart.GetPartType();
		GameObject bodyPartGO = new GameObject(bodyPartType.ToString());

		Vector3 position = BodyPartPositions.GetBodyPartGroupPosition(
			GetCharacterNumber(), GetMaterialType(), bodyPartType);
		bodyPartGO.transform.position = position;
		bodyPartGO.transform.SetParent(transform, false);

		CreateSpriteRenderer(bodyPartGO, bodyPart.GetColor(), bodyPartIndex);
		AddAnimator(bodyPartGO, bodyPartType);
	}

	/// <summary>
	/// Maps 1 to A, 2 to B and so on; 0 gives an empty string.
	/// </summary>
	public static string GetCharacterLetter(int characterNumber)
	{
		if (characterNumber == 0)
		{
			return string.Empty;
		}

		int index = characterNumber - 1;
		return ((char)('A' + index)).ToString();
	}

	/// <summary>
	/// Puts the name in a plural folder for the first prefix it matches, then optionally adds a
	/// two-digit frame. Example: (1, Scarf, "Material1", true, 7) gives Characters/Character
	/// 1/Animation Scarf/Materials/Material1/Frame 07. Frames of 100 and up keep all their digits.
	/// </summary>
	public static string GetCharacterSpritePath(int characterNumber, MaterialType materialType, string bodyPartName, bool includeFrame = false, int frameNumber = 0)
	{
		for (int i = 0; i < bodyPartSets.Length; i++)
		{
			BodyPartType bodyPartSet = bodyPartSets[i];
			if (bodyPartName.StartsWith(bodyPartSet.ToString()))
			{
				bodyPartName = bodyPartSets[i] + "s/" + bodyPartName;
				break;
			}
		}

		string path = "Characters/Character " + characterNumber + "/Animation " + materialType + "/" + bodyPartName;
		if (includeFrame)
		{
			path += "/Frame ";
			if (frameNumber < 10)
				path += "0";
			path += frameNumber;
		}
		return path;
	}
}
