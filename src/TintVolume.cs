/*
 * A trigger area that tints objects carrying a TintVolumeResponder. It counts colliders separately
 * from responders, so an object with several colliders gets OnVolumeEnter when its first collider
 * enters and OnVolumeExit only after its last one leaves. Responders call GetTargetColor to get
 * their tinted colour.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class TintVolume : MonoBehaviour
{

public enum EffectType
{
Multiply,
Add,
}

[SerializeField]

EffectType m_EffectType;

[SerializeField]

Color m_TintColor = Color.grey;

List<Collider2D> m_ColliderList = new List<Collider2D>();

List<TintVolumeResponder> m_ResponderList = new List<TintVolumeResponder>();

public Color GetTargetColor(Color _base_color)
{
switch (m_EffectType) {
case EffectType.Multiply:
// Multiply with the default grey scales each channel of the base colour down; Add raises each
// channel instead.
return _base_color * m_TintColor;

case EffectType.Add:
return _base_color + m_TintColor;

default:
return _base_color;
}
}

public EffectType GetEffectType()
{
return m_EffectType;
}

void OnTriggerEnter2D(Collider2D _other)
{
TintVolumeResponder responder = _other.GetComponent<TintVolumeResponder>();
// The collider list ignores a second enter event from the same collider.
if (responder != null && !m_ColliderList.Contains(_other)) {
m_ColliderList.Add(_other);
if (!m_ResponderList.Contains(responder)) {
m_ResponderList.Add(responder);
responder.OnVolumeEnter(this);
}
}
}

void OnTriggerExit2D(Collider2D _other)
{
TintVolumeResponder responder = _other.GetComponent<TintVolumeResponder>();
if (responder != null) {
int collider_index = m_ColliderList.IndexOf(_other);
if (collider_index >= 0) {
m_ColliderList.RemoveAt(collider_index);

				// If no colliders with the same responder component remain, then remove the responder
bool present = false;
// The responder stays registered while any other collider carrying the same component is still
// inside.
foreach (Collider2D collider in m_ColliderList) {
TintVolumeResponder r = collider.GetComponent<TintVolumeResponder>();
if (r == responder) {
present = true;
break;
}
}

if (!present) {
int responder_index = m_ResponderList.IndexOf(responder);
m_ResponderList.RemoveAt(responder_index);
responder.OnVolumeExit(this);
}
}
}
}
}
