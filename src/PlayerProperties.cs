using UnityEngine;

/// <summary>
/// Per-piece state shared across the board scripts.
/// </summary>
public class PlayerProperties : MonoBehaviour
{
    // Start is called before the first frame update
    public bool isPlayerMoving = false;   
    void Start()
    {
        
    }

    // Update is called once per frame
    void Update()
    {
        
    }
}
