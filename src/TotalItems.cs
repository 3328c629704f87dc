using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Weapons held by a player; the default capacity is six.
/// </summary>
public class TotalItems : MonoBehaviour
{
    // Start is called before the first frame update
    public int itemsCapacity = 6;
    public List<GameObject> Weapons= new List<GameObject>();

    void Start()
    {
        
    }

    // Update is called once per frame
    void Update()
    {
        
    }
}
