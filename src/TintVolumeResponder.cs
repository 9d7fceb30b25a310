/*
 * Fades a sprite's colour toward the tint of the volume it entered most recently, or back to its
 * start colour when it is inside no volume. Volumes call OnVolumeEnter and OnVolumeExit, which
 * rebuild the target colour. Update then moves the colour toward that target at a fixed rate.
 */
using System.Collections.Generic;
using UnityEngine;

public class TintVolumeResponder : MonoBehaviour
{

[SerializeField]

SpriteRenderer m_TintSprite;

Color m_StartColor;

Color m_TargetColor;

bool m_IsInShadow;

List<TintVolume> m_VolumeList = new List<TintVolume>();

void Start()
{
m_StartColor = m_TintSprite.color;
m_TargetColor = m_StartColor;
}

void Update()
{
Vector4 current = m_TintSprite.color;
Vector4 target = m_TargetColor;
Vector4 diff = target - current;
float dt = Time.deltaTime;
const float speed = 5f;
float delta = speed * dt;
float sqr_mag = diff.sqrMagnitude;
// The colour moves in a straight line through RGBA space, at most 5 units per second. Once the
// remaining distance fits within one step, it snaps to the target, so it never overshoots.
if (sqr_mag <= delta * delta) {
m_TintSprite.color = m_TargetColor;
} else {
Vector4 add = diff * (delta / Mathf.Sqrt(sqr_mag));
Vector4 sum = current + add;
m_TintSprite.color = sum;
}
}

void RefreshTargetColor()
{
// Destroyed volumes compare equal to null in Unity and are dropped here.
m_VolumeList.RemoveAll(x => x == null);
if (m_VolumeList.Count == 0) {
m_TargetColor = m_StartColor;
m_IsInShadow = false;
} else {
TintVolume volume = m_VolumeList[m_VolumeList.Count - 1];
m_TargetColor = volume.GetTargetColor(m_StartColor);
// Alpha always comes from the start colour, so a tint changes only the RGB channels.
m_TargetColor.a = m_StartColor.a;
m_IsInShadow = volume.GetEffectType() == TintVolume.EffectType.Multiply;
}
}

public bool IsInShadow()
{
return m_IsInShadow;
}

public void OnVolumeEnter(TintVolume _volume)
{
m_VolumeList.Add(_volume);
RefreshTargetColor();
}

public void OnVolumeExit(TintVolume _volume)
{
m_VolumeList.Remove(_volume);
RefreshTargetColor();
}
}
