/*
 * Replaces a placeholder sprite with a spawned bone-animation prefab. It hides the sprite, parents
 * the prefab to this object and gives its BoneAnimation to m_AnimController, which starts idle.
 * The new renderer takes the sprite's sorting layer and order, and materials can be swapped if
 * both are set. This runs from Awake or earlier through AwakeAnimation, and the editor methods
 * show or remove a preview.
 */
using UnityEngine;
using SmoothMoves;

public class SMAnimSpawner : MonoBehaviour 
{
    [SerializeField] GameObject m_AnimPrefab;
    
    [SerializeField] SpriteRenderer m_PlaceholderSprite;
    
    [SerializeField] SMAnimController m_AnimController;
    
    [SerializeField] Material m_OldMaterial;
    [SerializeField] Material m_SwapMaterial;

    /// <summary>
    /// Makes AwakeAnimation run only once when called both early and from Awake.
    /// </summary>
    bool spawnedAnim = false;

	void Awake()
	{
        AwakeAnimation();
	}
    
    public void AwakeAnimation()
    {
        if(spawnedAnim == true)
            return;
        
		// Disable renderers
        m_PlaceholderSprite.enabled = false;
        
		// Spawn the anim
        SpawnAnim();
        
        // All done, now kill us...
        Destroy(this);
        
        spawnedAnim = true;
    }
    
    void SetSpriteVisible(bool _visible)
    {
        m_PlaceholderSprite.enabled = _visible;
    }

    void SpawnAnim()
    {
        // Create the Anim SM
        GameObject anim = (GameObject)Instantiate(m_AnimPrefab);
        // Resetting the local transform puts the prefab exactly at the spawner's origin, with unit
        // scale.
        anim.transform.parent = transform;
        anim.transform.localPosition = Vector3.zero;
        anim.transform.localScale = Vector3.one;
        anim.transform.localRotation = Quaternion.identity;
        
        BoneAnimation bone_anim = anim.GetComponent<BoneAnimation>();
        m_AnimController.SetBoneAnimation(bone_anim);
        m_AnimController.PlayIdle();
        
        SkinnedMeshRenderer renderer = anim.GetComponent<SkinnedMeshRenderer>();
        // The spawned mesh draws at the same depth as the hidden placeholder.
        renderer.sortingLayerID = m_PlaceholderSprite.sortingLayerID;
        renderer.sortingOrder = m_PlaceholderSprite.sortingOrder;
        
        // Optional material swap
        if ( m_OldMaterial != null && m_SwapMaterial != null )
        {
            bone_anim.SwapMaterial(m_OldMaterial, m_SwapMaterial);
        }
    }
    
    public void EditorShowAnim()
    {
        SetSpriteVisible(false);
        
        SpawnAnim();
    }
    
    public void EditorHideAnim()
    {
        // Destroys every child, not only spawned previews.
        while ( transform.childCount > 0 )
        {
            DestroyImmediate(transform.GetChild(0).gameObject);
        }
        
        SetSpriteVisible(true);
    }
}
