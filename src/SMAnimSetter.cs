/*
 * At Start, plays the clip named by m_Anim on this object's BoneAnimation.
 */
using UnityEngine;
using SmoothMoves;

public class SMAnimSetter : MonoBehaviour {
    [SerializeField] string m_Anim;

    void Start()
	{
        BoneAnimation bone_anim = GetComponent<BoneAnimation>();
        bone_anim.Play(m_Anim);
    }
}
