using UnityEngine;

/// <summary>
/// Switches sections on and off from camera distance.
/// </summary>
public class SectionHiderManager : MonoBehaviour
{
	[SerializeField]
	private SectionHider[]	m_SectionList;

	private PlatformerCamera	m_Camera;


	//	Use this for initialization
	private void Start()
	{
		Camera main_camera = Camera.main;
		m_Camera = main_camera.GetComponent<PlatformerCamera>();
	}


	//	Update is called once per frame
	private void Update()
	{
		Rect camera_rect = m_Camera.GetMaxRect();

		// Unloading uses a wider rect (1.25) than loading (1.10). The gap stops a section at the
		// edge from toggling every frame. Rect.size scales around the min corner, not the centre.
		Rect unload_rect = camera_rect;
		unload_rect.size *= 1.25f;

		Rect load_rect = camera_rect;
		load_rect.size *= 1.10f;

		foreach( SectionHider section in m_SectionList )
		{
			GameObject game_object = section.gameObject;
			bool active = game_object.activeSelf;

			Rect section_rect = section.GetRect();
			section_rect.center += (Vector2)game_object.transform.position;

			if( active )
			{
				// Is inactive?  Only if no overlap any more.
				if( !section_rect.Overlaps( unload_rect ) )
				{
					game_object.SetActive( false );
				}
			}
			else
			{
				// Is active?  Only if there is overlap.
				if( section_rect.Overlaps( load_rect ) )
				{
					game_object.SetActive( true );
				}
			}
		}
	}
}
