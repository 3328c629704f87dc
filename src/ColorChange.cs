/*
 * RPC target that sets this object's sprite color from a Vector3 whose x, y and z are red, green
 * and blue.
 */
using UnityEngine;
using Photon.Pun;

public class colorchange : MonoBehaviour
{
    [PunRPC]
    public void RPC_SendColor(Vector3 randomColor)
    {
        Color color = new Color(randomColor.x, randomColor.y, randomColor.z);
        GetComponent<SpriteRenderer>().color = color;

    }


    void Start()
    {
        
    }

    // Update is called once per frame
    void Update()
    {
        
    }
}
