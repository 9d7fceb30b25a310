using UnityEngine;
using System.Collections.Generic;
/// <summary>
/// Holds the tags of current contacts; duplicates are kept, and each exit removes one matching
/// entry.
/// </summary>
public class DalekSpace : MonoBehaviour {
    //this is currently keeping track of the walls that the DALEK runs into. 

    //getting list of anything that collides with the DALEK's geometry
    public List<string> casts = new List<string>();
    void OnCollisionEnter(Collision c)
    {
        casts.Add(c.gameObject.tag);
    }

    void OnCollisionExit(Collision c)
    {
        casts.Remove(c.gameObject.tag);
    }
}
