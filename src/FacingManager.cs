/*
 * Keeps a sprite facing its direction of travel. The facing is the sign of m_FlipNode's x scale,
 * and Update flips it when horizontal velocity opposes that facing by more than m_FlipVelocity.
 */
using UnityEngine;

public class FacingManager : MonoBehaviour 
{
	#region LOCALS
	[SerializeField]
	protected GameObject m_FlipNode;
	
	float m_CurrentFacing;
	float m_originalFacing;
	
	public bool m_cameraFlipped;
	
	[SerializeField]
	protected float m_FlipVelocity = 1.0f;
	#endregion
	
	#region MONOBEHAVIOUR_METHODS
	
	
	protected void Start () 
	{
		//Set up the initial state of the Dalek.
		m_CurrentFacing = GetFacingSign();
		m_originalFacing = m_CurrentFacing;
	}
	
	// Update is called once per frame
	protected void Update () 
	{
		UpdateFacing();
	}
	
	#endregion
	
	#region FACING_CONTROLS
	
	protected void UpdateFacing()
	{
		if( ShouldFlip() )
		{
			Flip();
		}
	}
	
	protected bool ShouldFlip()
	{
		Vector2 velocity = rigidbody2D.velocity;
		float velX = velocity.x;
		float cameraFlippedSign = this.m_cameraFlipped ? -1 : 1;
		// With facing 1, m_FlipVelocity 1 and a velocity x of -1.5, the product is -1.5, so the
		// node flips. A flipped camera inverts this test.
		bool shouldFlip = ( m_CurrentFacing * velX * cameraFlippedSign ) < -m_FlipVelocity;
		return shouldFlip;
	}
	
	protected void Flip()
	{
		m_CurrentFacing = -m_CurrentFacing;
		Vector3 flippedScale = m_FlipNode.transform.localScale;
		// The x scale is set to exactly 1 or -1, so GetFacingSign always reads back
		// m_CurrentFacing.
		flippedScale.x = m_CurrentFacing;
		m_FlipNode.transform.localScale = flippedScale;
	}
	
	public void SetFacingManual( float _facing )
	{
		//Flip if facing is different.
		if( m_CurrentFacing * _facing < 0.0f )
		{
			Flip();
		}
	}
	
	public GameObject GetFlipNode()
	{
		return m_FlipNode;
	}
	
	//Returns 1.0f or -1.0f depending on facing.
	public float GetFacingSign()
	{
		float sign = Mathf.Sign( m_FlipNode.transform.localScale.x );
		return sign;
	}
	#endregion
	
	#region RESET_METHOD
	private void Awake()
	{
		Messenger.AddListener("RESET", OnReset);
	}
	
	protected void OnDestroy()
	{
		Messenger.RemoveListener("RESET", OnReset);
	}

	private void OnReset()
	{
		rigidbody2D.velocity = Vector2.zero;
		// Reset stops the body and restores the facing read in Start.
		if (m_CurrentFacing != m_originalFacing)
		{
			Flip();
		}
	}
	#endregion		
}
