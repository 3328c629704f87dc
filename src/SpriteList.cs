using UnityEngine;

/// <summary>
/// Sprites for the four piece colours, assigned in the inspector.
/// </summary>
public class SpriteList : MonoBehaviour
{
    // Start is called before the first frame update
    public Sprite red;
    public Sprite orange;
    public Sprite blue;
    public Sprite green;
  

    void Start()
    {
        
    }

    // Update is called once per frame
    void Update()
    {
        
    }
}
