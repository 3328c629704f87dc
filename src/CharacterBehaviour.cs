using UnityEngine;
using Photon.Pun;

public class CharacterBehaviour : MonoBehaviour
{
    public Color inHeritedColor;
    PhotonView myPV;

    // Start is called before the first frame update
    void Start()
    {
        myPV = GetComponent<PhotonView>();

        if (myPV.IsMine)
        {
            // Photon serialises Vector3 but not Color, so the colour travels as r, g, b. Alpha is
            // dropped. Buffered, so late joiners see it. Only the owner sends.
            myPV.RPC("RPC_SendColor", RpcTarget.AllBuffered, new Vector3(inHeritedColor.r, inHeritedColor.g, inHeritedColor.b));
        }
        
    }

    // Update is called once per frame
    void Update()
    {
        
    }

    [PunRPC]
    public void RPC_SendColor(Vector3 seperatedColor)
    {
        // Alpha becomes 1.
        Color col = new Color(seperatedColor.x, seperatedColor.y, seperatedColor.z);
        GetComponent<SpriteRenderer>().color = col;
    }
}
