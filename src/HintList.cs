/*
 * Holds a scene's hint strings, which HintButton copies at Start.
 */
using UnityEngine;
using System.Collections.Generic;

public class HintList : MonoBehaviour
{
    public List<string> hints = new List<string>();
}
