using UnityEngine;
using System.Collections;
using System.Collections.Generic;

//Purpose of class: the Dalek of the coding puzzle (tag Player); it carries out the blocks of a run one at a time
//and tells the run, through completeingAction, when it is busy
public class Dalek : MonoBehaviour
{
	[HideInInspector]
	public PlayButton pb;
	[HideInInspector]
	public bool completeingAction;

	//materials the colour block changes
	public Material upperBodyMaterial;
	public Material bodyMaterial;
	public Material ballsMaterial;
	public Material plateMaterial;
	public Material beltMaterial;

	//colours of the colour block
	public Color redCol;
	public Color yellowCol;
	public Color yellowBallCol;
	public Color yellowBallSpecCol;
	public Color yellowPlateCol;
	public Color yellowPlateSpecCol;
	public Color yellowBeltCol;
	public Color yellowBeltSpecCol;
	public Color blackCol;
	public Color blackBallCol;
	public Color blackPlateCol;
	public Color blackBeltCol;
	public Color greenCol;
	public Color greenBallCol;
	public Color greenBallSpecCol;
	public Color greenPlateCol;
	public Color greenPlateSpecCol;
	public Color greenBeltCol;
	public Color greenBeltSpecCol;
	public Color blueCol;
	public Color blueBallCol;
	public Color blueBallSpecCol;
	public Color bluePlateCol;
	public Color bluePlateSpecCol;
	public Color blueBeltCol;
	public Color blueBeltSpecCol;
	public Color whiteCol;
	public Color whiteBallCol;
	public Color whiteBallSpecCol;
	public Color whitePlateCol;
	public Color whitePlateSpecCol;
	public Color whiteBeltCol;
	public Color whiteBeltSpecCol;

	//the Dalek's own colours, put back by a reset
	public Color bodyOriginalColor;
	public Color ballsOriginalColor;
	public Color ballsSpecOriginalColor;
	public Color plateOriginalColor;
	public Color plateSpecOriginalColor;
	public Color beltOriginalColor;
	public Color beltSpecOriginalColor;

	//one tile of the floor grid and the time the Dalek takes over each move
	[SerializeField]
	private float tileSize = 1.0f;
	[SerializeField]
	private float moveTime = 1.0f;
	[SerializeField]
	private float turnTime = 0.5f;
	[SerializeField]
	private float hoverHeight = 1.0f;
	[SerializeField]
	private float hoverTime = 0.5f;

	private bool hovering;
	private bool dying;

	//the colour each switch shows before a shot turns it green, put back by a reset
	private Dictionary<GameObject, Color> switchColors = new Dictionary<GameObject, Color>();

	void Start()
	{
		foreach (GameObject hitSwitch in GameObject.FindGameObjectsWithTag("Switch"))
		{
			switchColors[hitSwitch] = hitSwitch.renderer.materials[4].color;
		}
	}

	public void Move()
	{
		StartCoroutine(MoveForward());
	}

	public void Turn(int degrees)
	{
		StartCoroutine(TurnBy(degrees));
	}

	public void Wait()
	{
		StartCoroutine(WaitASecond());
	}

	public void Shoot()
	{
		StartCoroutine(ShootBullet());
	}

	public void Hover(GameObject effect)
	{
		StartCoroutine(ChangeLevel(effect, true));
	}

	public void Drop(GameObject effect)
	{
		StartCoroutine(ChangeLevel(effect, false));
	}

	public void Speak(AudioClip phrase)
	{
		StartCoroutine(SpeakPhrase(phrase));
	}

	/// <summary>
	/// Puts the burn object's material on the floor tile under the Dalek and returns that tile, with the
	/// material it had, so the burn can be undone; null when there is no tile under the Dalek.
	/// </summary>
	public Renderer Burn(GameObject burnObject, out Material originalMaterial)
	{
		originalMaterial = null;
		RaycastHit hit;
		if (burnObject == null || !FloorBelow(out hit) || hit.collider.renderer == null)
			return null;

		Renderer tile = hit.collider.renderer;
		originalMaterial = tile.material;
		tile.material = burnObject.renderer.material;
		return tile;
	}

	/// <summary>
	/// Shot, or fallen out of the level: the Dalek topples and, like the stop button, the run is reset. Asked
	/// for every frame while the Dalek is below the level, so it starts once.
	/// </summary>
	public void StartDalekDeathAnimation()
	{
		if (!dying)
		{
			dying = true;
			StopAllCoroutines();
			StartCoroutine(DeathAnimation());
		}
	}

	public void ResetDalekAnimations()
	{
		StopAllCoroutines();
		completeingAction = false;
		dying = false;
		hovering = false;
		Transform effect = transform.FindChild("HoverEffect");
		if (effect != null)
		{
			effect.gameObject.SetActive(false);
		}
	}

	/// <summary>
	/// Puts the bullet back in the gun with its count at zero, stands up the enemies it knocked over and raises
	/// the bridges of the switches it hit, which show their colour again.
	/// </summary>
	public void ResetDalekBullet()
	{
		BulletControl bulletControl = GetComponentInChildren<BulletControl>();
		bulletControl.StopBulletAnimation();
		bulletControl.StopDieAnimation();
		bulletControl.bullet = false;
		bulletControl.bulletCount = 0;
		bulletControl.col = null;
		bulletControl.transform.localPosition = bulletControl.startPos1;
		bulletControl.transform.localScale = bulletControl.startSize;
		bulletControl.GetComponent<MeshRenderer>().enabled = false;
		bulletControl.collider.enabled = false;

		foreach (GameObject knockedOver in BulletControl.turnOn)
		{
			if (knockedOver != null)
			{
				knockedOver.SetActive(true);
			}
		}
		BulletControl.turnOn.Clear();

		foreach (GameObject hitSwitch in BulletControl.resetColor)
		{
			if (hitSwitch != null && hitSwitch.GetComponent<SwitchControls>() != null)
			{
				hitSwitch.GetComponent<SwitchControls>().Reset();
			}
			if (hitSwitch != null && switchColors.ContainsKey(hitSwitch))
			{
				hitSwitch.renderer.materials[4].color = switchColors[hitSwitch];
			}
		}
		BulletControl.resetColor.Clear();
	}

	public void ResetDalekColor()
	{
		upperBodyMaterial.color = bodyOriginalColor;
		bodyMaterial.color = bodyOriginalColor;
		ballsMaterial.color = ballsOriginalColor;
		ballsMaterial.SetColor("_SpecColor", ballsSpecOriginalColor);
		plateMaterial.color = plateOriginalColor;
		plateMaterial.SetColor("_SpecColor", plateSpecOriginalColor);
		beltMaterial.color = beltOriginalColor;
		beltMaterial.SetColor("_SpecColor", beltSpecOriginalColor);
	}

	IEnumerator MoveForward()
	{
		completeingAction = true;
		yield return StartCoroutine(Slide(transform.position + transform.forward * tileSize, moveTime));

		// Off the edge of the floor a Dalek that is not hovering falls.
		RaycastHit hit;
		if (!hovering && !FloorBelow(out hit))
		{
			yield return StartCoroutine(Fall());
		}
		completeingAction = false;
	}

	IEnumerator Slide(Vector3 endPos, float time)
	{
		Vector3 startPos = transform.position;
		for (float elapsedTime = 0.0f; elapsedTime < time; elapsedTime += Time.deltaTime)
		{
			transform.position = Vector3.Lerp(startPos, endPos, elapsedTime / time);
			yield return null;
		}
		transform.position = endPos;
	}

	IEnumerator TurnBy(int degrees)
	{
		completeingAction = true;
		Vector3 startRot = transform.localRotation.eulerAngles;
		// Rounded so that turn after turn the Dalek stays square to the grid.
		yield return StartCoroutine(Rotate(new Vector3(startRot.x, Mathf.RoundToInt(startRot.y + degrees), startRot.z), turnTime));
		completeingAction = false;
	}

	IEnumerator Rotate(Vector3 endRot, float time)
	{
		Vector3 startRot = transform.localRotation.eulerAngles;
		for (float elapsedTime = 0.0f; elapsedTime < time; elapsedTime += Time.deltaTime)
		{
			transform.localRotation = Quaternion.Euler(Vector3.Lerp(startRot, endRot, elapsedTime / time));
			yield return null;
		}
		transform.localRotation = Quaternion.Euler(endRot);
	}

	IEnumerator WaitASecond()
	{
		completeingAction = true;
		yield return new WaitForSeconds(1.0f);
		completeingAction = false;
	}

	/// <summary>
	/// Fires at whatever is straight ahead from the Dalek's middle; every shot is counted, hit or not.
	/// </summary>
	IEnumerator ShootBullet()
	{
		completeingAction = true;
		BulletControl bulletControl = GetComponentInChildren<BulletControl>();
		bulletControl.bulletCount++;
		AudioManager.PlayOneShot(bulletControl.bulletShootSound);

		RaycastHit hit;
		Vector3 gun = new Vector3(transform.position.x, transform.position.y + collider.bounds.size.y / 2, transform.position.z);
		int layer = gameObject.layer;
		gameObject.layer = 2;
		bool hitSomething = Physics.Raycast(gun, transform.forward, out hit, 5000);
		gameObject.layer = layer;

		if (hitSomething)
		{
			// The bullet flies as far as the near side of what it hits.
			bulletControl.GetComponent<MeshRenderer>().enabled = true;
			bulletControl.StartBulletAnimation(hit.collider.gameObject, Vector3.Distance(gun, hit.collider.ClosestPointOnBounds(gun)));
		}
		// The bullet takes one second to reach what it hits.
		yield return new WaitForSeconds(1.0f);
		completeingAction = false;
	}

	/// <summary>
	/// Hover rises one level, drop comes back down one; the Dalek is at one of the two levels, so asking for
	/// the level it is already at does nothing.
	/// </summary>
	IEnumerator ChangeLevel(GameObject effect, bool up)
	{
		completeingAction = true;
		if (effect == null)
		{
			Transform effectTransform = transform.FindChild("HoverEffect");
			if (effectTransform != null)
				effect = effectTransform.gameObject;
		}

		if (hovering != up)
		{
			hovering = up;
			if (up && effect != null)
			{
				effect.SetActive(true);
			}

			yield return StartCoroutine(Slide(transform.position + (up ? Vector3.up : Vector3.down) * hoverHeight, hoverTime));

			if (!up)
			{
				if (effect != null)
				{
					effect.SetActive(false);
				}
				RaycastHit hit;
				if (!FloorBelow(out hit))
				{
					yield return StartCoroutine(Fall());
				}
			}
		}
		completeingAction = false;
	}

	IEnumerator SpeakPhrase(AudioClip phrase)
	{
		completeingAction = true;
		if (phrase != null)
		{
			AudioManager.PlayImmediateOneShot(phrase, AudioManager.Channel.Player);
			while (AudioManager.IsChannelPlaying(AudioManager.Channel.Player))
			{
				yield return null;
			}
		}
		completeingAction = false;
	}

	/// <summary>
	/// Falls until it is below the level, where it dies; the collider is off meanwhile and is put back on
	/// by PlayButton.SetUpDalek.
	/// </summary>
	IEnumerator Fall()
	{
		GetComponentInChildren<BoxCollider>().enabled = false;
		float speed = 0.0f;
		while (transform.position.y >= -20.0f)
		{
			speed += 9.81f * Time.deltaTime;
			transform.position += Vector3.down * speed * Time.deltaTime;
			yield return null;
		}
		StartDalekDeathAnimation();
	}

	IEnumerator DeathAnimation()
	{
		completeingAction = true;
		Vector3 startRot = transform.localRotation.eulerAngles;
		// Lies on its side, as a shot enemy does.
		yield return StartCoroutine(Rotate(new Vector3(startRot.x, startRot.y, -90.0f), 0.5f));
		yield return new WaitForSeconds(1.0f);

		if (pb != null)
		{
			Time.timeScale = 1;
			pb.Reset();
		}
	}

	/// <summary>
	/// Casts straight down from the Dalek, leaving its own collider out as the condition blocks do.
	/// </summary>
	bool FloorBelow(out RaycastHit hit)
	{
		int layer = gameObject.layer;
		gameObject.layer = 2;
		bool floor = Physics.Raycast(transform.position, Vector3.down, out hit, 5000);
		gameObject.layer = layer;
		return floor;
	}
}
