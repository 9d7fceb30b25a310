using UnityEngine;

public class ProjectileController : MonoBehaviour {

	private float speed;				// The speed the bullet hoes
	private Vector3 direction;			// Direction the bullet 
	private int power;					// The damage of the bullet
	public GameObject sparkles;			// The sparkles to spawn at the hitPoint
	public float backlength;			// Castlength behind the bullet
	public float length;				// Castlength infront of the bullet
	private float distanceTravelled;	// The travelled distance
	private Transform myTransform;		// Local transform cache
	public float distance = 20f;     	// Max distance of bullet

	// Setup the speed and direction of the projectile
	public void Setup( Vector3 _direction, float _speed, float _distance, int _power ) {

		myTransform = transform;

		// Speed is given per frame at 60 fps and scaled to units per second, so Update can
		// multiply by deltaTime; a speed of 0.5 moves 30 units per second.
		speed			= _speed * 60f;
		direction 		= _direction;
		power			= _power;
		distance		= _distance;
		distanceTravelled = 0f;
		// The sprite points along +X, so turning it by the direction's angle about Z lines it up
		// with its flight path.
		float angle		= Mathf.Atan2(direction.y, direction.x)*Mathf.Rad2Deg;
		transform.rotation = Quaternion.AngleAxis (angle, Vector3.forward);

		// Added here rather than in Start, so every Setup call adds one more listener.
		Messenger.AddListener("RESET", OnReset);
		
	}
	
	public void OnDestroy() {
		Messenger.RemoveListener("RESET", OnReset);
	}
	
	private void OnReset() {
		// The object will probably report as equal to null so just destroy it.
		Destroy(gameObject);
	}

	// Use this for initialization
	void Start () {

	}

	
	// Update is called once per frame
	void Update () {

		// Calculate the distance travelled in a given frame ( make it independent from frame rate )
		float deltaTime = Time.deltaTime;
		// distanceTravelled drives both the linecast cutoff and the fade, so it must grow by the
		// same step the bullet moves.
		float distanceInFrame = speed * deltaTime;
		distanceTravelled += distanceInFrame;
		
		// Move the bullet
		Vector3 lastPos = myTransform.position;
		Vector3 newPos = myTransform.position + (direction * distanceInFrame);
		myTransform.position = newPos;

		// Calculate layerMask
		int layerMask		= 1 << LayerMask.NameToLayer("Ground");
		// Ground and Objects always stop a bullet; the tag decides whether enemies or the player
		// can be hit as well.
		layerMask  			|= 1 << (LayerMask.NameToLayer("Objects"));

		if( gameObject.CompareTag("PlayerProjectile") ) {
			layerMask 			|= 1 << LayerMask.NameToLayer("Enemy");
		}
		if( gameObject.CompareTag("EnemyProjectile") ) {
			layerMask			|= 1 << LayerMask.NameToLayer("Player");
		}
		
		// Do Linecasts
		if( distanceTravelled < distance ) {
			
			// Calculate Raycast
			Vector3 start	= lastPos - direction * backlength;
			// The cast covers the whole path moved this frame plus the margins behind and in
			// front, so a fast bullet cannot pass through a thin collider between frames.
			Vector3 end		= newPos + direction * length;
			RaycastHit2D hit = Physics2D.Linecast(start, end, layerMask);
			
			// One hit object may carry several of these components, and every one found is
			// notified before the bullet is destroyed.
			if (hit.collider != null) {
				
				// Test if hit object is an enemy
				GameObject hitGameObject = hit.collider.gameObject;
				EnemyCollisionWithProjectiles enemy = hitGameObject.GetComponent<EnemyCollisionWithProjectiles>();
				if( enemy != null ) {
					enemy.OnProjectileHit();
				}
				
				// Test if hit object is an enemy shield
				EnemyShield enemyShield = hitGameObject.GetComponent<EnemyShield>();
				if( enemyShield != null ) {
					enemyShield.OnProjectileHit( power );
				}
				
				// Test if hit object is a dalek Shield
				DalekShield dalekShield = hitGameObject.GetComponent<DalekShield>();
				if( dalekShield != null ) {
					dalekShield.OnProjectileHit( gameObject );
				}
				
				
				// Test if hit object is a dalek
				DalekCollisionsWithEnemies dalek = hitGameObject.GetComponent<DalekCollisionsWithEnemies>();
				if( dalek != null ) {
					dalek.OnProjectileHit();
				}

				
				// Test if hit object is a platform switch
				PlatformProjectileSwitch platformProjectileSwitch = hitGameObject.GetComponent<PlatformProjectileSwitch>();
				if( platformProjectileSwitch != null ) {
					platformProjectileSwitch.OnProjectileHit(hit.point);
				}
				
				// Instatiate the sparkles
				InstatiateSparklesAtPosition( hit.point );
				
				// Destroy yourself
				Destroy( gameObject );
			}

		} else {
			// Fade out the sprite
			float fadeTime = 2;
			// Past the max distance, no more hits are tested and alpha falls over two further
			// units, not seconds; 1 unit past gives alpha 0.5, and past 2 units the bullet is
			// destroyed.
			float value = (distanceTravelled - distance)/fadeTime;
			if(value > 1) {
				// Destroy yourself
				Destroy( gameObject );
			} else {
				// This assumes a SpriteRenderer on the bullet or one of its children.
				SpriteRenderer spriteRenderer = GetComponentInChildren<SpriteRenderer>();
				Color c = spriteRenderer.color;
				c.a = 1f-value;
				spriteRenderer.color = c;
			}

		}
	}
	

	private void InstatiateSparklesAtPosition( Vector2 hitPosition ) {
		
		if( sparkles != null ) {
			// The prefab may be saved inactive, so the copy is switched on before it is placed.
			GameObject sparks = (GameObject)Instantiate( sparkles );
			sparks.SetActive(true);
			sparks.transform.position = hitPosition;
		}
	}
	
	// Returns damage value of the bullet
	public int GetPower() {
		return power;
	}

}
