/*
 * Flies a bullet forward from its parent and plays what happens to the object it hit.
 * StartBulletAnimation stores the new hit object and distance. BulletAnimation then flies the
 * bullet for one second, tidies the previous target, makes the new one col and starts
 * DieAnimation. DieAnimation stuns and topples enemies or lights switches, then puts the bullet
 * back. OnCollisionEnter ends a flight early by clearing bullet and handles hits on the player.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Bugsplat;

/*  Purpose:    To provide control of gameobject bullets
*/
public class BulletControl : MonoBehaviour {
    #region Fields
    //so that we can assign each dalek their own bullet
    [SerializeField]
    private GameObject target;

    //default values for where we want the bullet to start and what count we want the bullet to be
    public int bulletCount;
	public GameObject col;

    //so we can apply a play and play when shot
    private PlayButton pB;

    //object to store the text to tell player the count of the bullet
    public TextMesh counter;
	/// <summary>
	/// Shared by every bullet: enemies whose colliders a stun disabled are added here, except the
	/// Sontaran main collider.
	/// </summary>
	public static List<GameObject> turnOn = new List<GameObject> ();
	/// <summary>
	/// Shared by every bullet: switch objects whose material a hit turned green are added here.
	/// </summary>
	public static List<GameObject> resetColor = new List<GameObject> ();
	
	/// <summary>
	/// SetPosition can move startPos, while startPos1 keeps the spawn position that collisions snap
	/// back to.
	/// </summary>
	public Vector3 startPos;
	public Vector3 startPos1;
	public Vector3 startSize;
	public bool bullet;

    //Sound played when shooting the bullet
    [SerializeField]
    public AudioClip bulletShootSound;

    //Sound played when the bullet hits a switch
    [SerializeField]
    public AudioClip hitSwitch;
    public AudioClip dalekBeingShot;

    private Quaternion startRot;
    private float distance;
    private GameObject tempCol;
    [SerializeField]
    private Winning win;
    public static float speed = 1f;
    #endregion
    /// <summary>
    /// The static lists outlive this object, so they are emptied when any bullet is destroyed.
    /// </summary>
    private void OnDestroy()
    {
        turnOn.Clear();
        resetColor.Clear();
    }

    // Use this for initialization
    void Start () {
		startSize = transform.localScale;
		startPos = transform.localPosition;
		startPos1 = transform.localPosition;
	}

    public void SetPosition(Vector3 pos)
    {
        startPos = pos;
    }

    public void StartDieAnimation()
    {
        StartCoroutine("DieAnimation");
    }

    public void StopDieAnimation()
    {
        StopCoroutine("DieAnimation");
    }

    public void StartBulletAnimation(GameObject c, float d)
    {
        tempCol = c;
        distance = d;
        StartCoroutine("BulletAnimation");
    }

    public void StopBulletAnimation()
    {
        StopCoroutine("BulletAnimation");
    }

    IEnumerator BulletAnimation()
    {
        bullet = true;
        float elapsedTime = 0.0f;
        // Covers the distance in one second of flight; for example, distance 6 moves 6 units per
        // second along the parent's forward axis.
        float speed = this.distance/1.0f;
        // This local copy hides the field, so the final reset puts the bullet back where this
        // flight began.
        Vector3 startPos = this.transform.localPosition;
        this.collider.enabled = true;
        // The flight ends after one second, or sooner when a collision sets bullet to false.
        while (elapsedTime < 1.0f&&bullet)
        {
            transform.Translate(transform.parent.forward * Time.deltaTime * speed, Space.World);
            elapsedTime += Time.deltaTime;
            yield return null;
        }

        // Stops a DieAnimation still running from the previous shot before its target is tidied.
        StopCoroutine("DieAnimation");
        if (col)
        {
			// A non-sandbox enemy cut off mid-topple is hidden and given back the rotation saved
			// in startRot. Any previous target gets its collider back.
			if (col.tag == "Enemy" && !col.GetComponent<Enemy3D>().sandBox)
			{
				col.SetActive (false);
				col.transform.localRotation = startRot;
			}
			col.collider.enabled = true;
        }
        // The hit object passed to StartBulletAnimation becomes col only here, so DieAnimation
        // works on it.
        col = tempCol;

        // StartCoroutine runs DieAnimation up to its first yield at once; the scale and position
        // reset below runs after that.
        StartCoroutine("DieAnimation");
        transform.localScale = startSize;
        transform.localPosition = startPos;
     }
    
    IEnumerator DieAnimation()
    {
        float elapsedTime = 0.0f;
        transform.localPosition = startPos;
        GetComponent<MeshRenderer>().enabled = false;
		pB = GetComponentInParent<Dalek>().pb;
		// Enemies other than the Cybermat get the stun sequence. Everything else, Cybermat
		// included, takes the switch branch.
		if (col.tag == "Enemy" && (col.gameObject).name != "Cybermat_final") {
			
			col.collider.enabled = false;
			if (col.collider.name != "Sontaran_final:Main") {
				turnOn.Add (col.collider.gameObject);
			}
            GameObject stars = col.transform.FindChild("CenterOfSpin").gameObject;
            stars.SetActive(true);

            bool dontTopple = col.GetComponent<Enemy3D>().sandBox;

            // Sandbox enemies spin stars for 1 s and stay put. Others spin for 0.5 s while sliding
            // 0.5 units along the parent's right axis, then topple.
            float starSpinTime = 0.5f;
            if (dontTopple)
                starSpinTime = 1.0f;

			elapsedTime = 0.0f;

            // Taken before the stars spin as well, so a next shot that cuts this short puts back this
            // enemy's own rotation.
            startRot = col.transform.localRotation;
            Vector3 startPosEnemy = col.transform.parent.localPosition;
            Vector3 endPosEnemy = col.transform.parent.localPosition + col.transform.parent.right * 0.5f;
            while (elapsedTime < starSpinTime)
            {
                stars.transform.Rotate(new Vector3(0.0f, 5.0f, 0.0f));
                if(!dontTopple)
                    col.transform.parent.localPosition = Vector3.Lerp(startPosEnemy, endPosEnemy, elapsedTime / starSpinTime);
                    
                elapsedTime += Time.deltaTime;
                yield return null;
            }


            if (!dontTopple)
            {
                elapsedTime = 0.0f;
                startRot = col.transform.localRotation;
                // Keeps the x and y Euler angles and sets z to -90, laying the enemy on its side
                // over 0.5 s while it moves 1.5 right and 1 down.
                Quaternion endRot = Quaternion.Euler(new Vector3(startRot.eulerAngles.x, startRot.eulerAngles.y, -90.0f));
                startPosEnemy = col.transform.parent.localPosition;
                endPosEnemy = col.transform.parent.localPosition + col.transform.parent.right * 1.5f + Vector3.down * 1.0f;
                while (elapsedTime < 0.5f)
                {
                    col.transform.localRotation = Quaternion.Lerp(startRot, endRot, elapsedTime / 0.5f);
                    col.transform.parent.localPosition = Vector3.Lerp(startPosEnemy, endPosEnemy, elapsedTime / 0.5f);
                    elapsedTime += Time.deltaTime;
                    yield return null;
                }
            }

            stars.SetActive(false);
			col.collider.enabled = true;
            // A toppled enemy gets its upright rotation back before it is hidden, so it stands
            // upright if it is shown again.
            if (!dontTopple)
            {
                GetComponent<MeshRenderer>().enabled = false;
                col.transform.localRotation = startRot;
                col.SetActive(false);


            }
		} else {
			// A switch runs ActivateSwitch when it has SwitchControls, and its fifth material
			// turns green.
			if (col.collider.gameObject.tag == "Switch") {
                if (col.GetComponent<SwitchControls>() != null)
                    col.GetComponent<SwitchControls>().ActivateSwitch();
				resetColor.Add(col.collider.gameObject);
				col.collider.gameObject.renderer.materials[4].color = Color.green;
			}
            // Leaves the bullet on the switch for a quarter second before its mesh is hidden.
            yield return new WaitForSeconds(0.25f);
			GetComponent<MeshRenderer>().enabled = false;
		}
		transform.localScale = startSize;
		transform.localPosition = startPos;
		collider.enabled = false;
        // Only when the Winning subclass is Junction9: a 10-unit ray cast forward from target's
        // mid-height makes any Dalek3DEnemy it hits fire its weapon.
        if(win != null && win.GetType().ToString() == "Junction9")
        {
            GameObject temp = null;
            RaycastHit hit;
            if (Physics.Raycast(new Vector3(target.transform.position.x, target.transform.position.y + (target.collider.bounds.size.y) / 2, target.transform.position.z), target.transform.TransformDirection(Vector3.forward), out hit, 10))
            {
                temp = hit.collider.gameObject;
                Dalek3DEnemy d = temp.GetComponent<Dalek3DEnemy>();
                if (d != null)
                {
                    d.FireWeapon();
                }
            }
        }
	}

	/// <summary>
	/// A hit on the player or the player's head plays the being-shot sound and resets the parent
	/// enemy's bullet. It plays a random kill line for a CyberMan or Sontaran parent and starts the
	/// Dalek's death animation. A player-owned bullet stops on any collision; switches, bridges and
	/// walls stop every bullet.
	/// </summary>
	void OnCollisionEnter (Collision col) { 
		if (col.transform.tag == "Player" || col.transform.tag == "PlayerHead")
        {
            AudioManager.PlayOneShot(dalekBeingShot);
            transform.GetComponentInParent<Enemy3D>().ResetBullet();
            CyberMan cyberMan = transform.parent.GetComponent<CyberMan>();
            if (cyberMan != null)
            {
                // Integer Random.Range excludes its maximum, so soundIndex runs from 0 to
                // Length-1.
                int soundIndex = UnityEngine.Random.Range(0, cyberMan.killSound.Length);
                AudioManager.PlayImmediateOneShot(cyberMan.killSound[soundIndex], AudioManager.Channel.PlayerVO);
            }
            Sontaran sontaran = transform.parent.GetComponent<Sontaran>();
            if (sontaran != null)
            {
                int soundIndex = UnityEngine.Random.Range(0, sontaran.killSound.Length);
                AudioManager.PlayImmediateOneShot(sontaran.killSound[soundIndex], AudioManager.Channel.PlayerVO);
            }
            col.transform.GetComponent<Dalek>().StartDalekDeathAnimation();
            this.collider.enabled = false;
        }
        if (transform.parent.gameObject.tag == "Player"){
			if (col.transform.tag == "Enemy" && bullet){
				col.gameObject.GetComponent<Enemy3D> ().PlayPainSound ();
			}
			transform.localPosition = startPos1;
			bullet = false;
		}
		if (col.transform.tag == "Switch" || col.transform.tag == "bridge" || col.transform.tag == "wall") {
			AudioManager.PlayOneShot(hitSwitch);
			transform.localPosition = startPos1;
			bullet = false;
		}
	}
}
