/*
 * A placed bomb on the board tile at index position. Start caches the manager, the "Board" object
 * and that tile. Each frame the bomb scans the tile's children for another player's piece that has
 * stopped and isn't the spawner. Only on the spawner's client does it apply the weapon to that
 * piece through TargetMethod, then destroy itself and ask CarGameManager to remove the bomb by
 * name.
 */
using Photon.Pun;
using UnityEngine;

public class WeaponInformation : MonoBehaviour
{
    // Start is called before the first frame update
    public string weapon;
    public int fault;
    public int effect;
    public bool causesMissTurn;
    public string spawnedByPlayerName;
    private bool bombUsed = false;
    public int position;
    private int photonViewId;
    public int attackerID;

    private GameObject carGameManagerObject;
    private CarGameManager carGameManagerScript;

    private GameObject board;

    private Transform tile;


    private void Start()
    {
        carGameManagerObject= GameObject.Find("GameManager");
        board = GameObject.Find("Board");
        tile = board.transform.GetChild(position);
        carGameManagerScript = carGameManagerObject.GetComponent<CarGameManager>();

    



    }

    private void Update()
    {
        if(board.transform.GetChild(position).childCount > 0)
        {
            int totalChildren = board.transform.GetChild(position).childCount;
            for (int i = 0; i < totalChildren; i++)
            {
                if (!board.transform.GetChild(position).GetChild(i).name.Contains("Player" + carGameManagerScript.myPlayerID.ToString())
                    && board.transform.GetChild(position).GetChild(i).name.Contains("Player"))
                {
                    GameObject temp = board.transform.GetChild(position).GetChild(i).gameObject;

                    // A piece still moving across the tile isn't hit, and neither is the spawner's
                    // own piece.
                    if(!temp.GetComponent<PlayerProperties>().isPlayerMoving && temp.name != spawnedByPlayerName)
                    {

                     photonViewId = temp.GetComponent<PhotonView>().ViewID;
                        // Only the client whose piece spawned the bomb sends the hit; other
                        // clients just set bombUsed.
                        if(spawnedByPlayerName == carGameManagerScript.myPiece.name)
                        carGameManagerScript.TargetMethod(photonViewId , weapon , attackerID);


                        bombUsed = true;

                    }
                }
            }

            if(bombUsed && spawnedByPlayerName == carGameManagerScript.myPiece.name)
            {
                
                Debug.Log(spawnedByPlayerName + carGameManagerScript.myPiece.name);
                Destroy(gameObject);
                // Destroy takes effect at the end of the frame, so the name is still readable
                // here.
                carGameManagerScript.DestroyBomb(gameObject.name);
            }
        }


        
    }





   
   
}
