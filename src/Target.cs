/*
 * A clickable marker spawned by PlayerInventory. Clicking a bomb marker asks CarGameManager to
 * place a bomb at its tile index. Any other marker applies the weapon to the targeted piece by its
 * PhotonView ID, with the local player as attacker. Either way, the inventory's markers are
 * removed afterwards.
 */
using UnityEngine;

public class Target : MonoBehaviour
{
    public string targetedPlayer;
    public int effect;
    public int fault;
    public int range;
    public bool missTurn = false;
    public GameObject carGameManager;
    public PlayerInventory playerInventory;
    public Photon.Pun.PhotonView photonView;
    private int photonViewId;
    public string weapon;
    public bool targetIsBomb;

    public int position;
    public string spawnedByPlayerString;

    

    void Start()
    {
       
    }

    // Update is called once per frame
    void Update()
    {
        
    }

 

    /// <summary>
    /// Unity sends OnMouseDown only to objects that have a collider.
    /// </summary>
    private void OnMouseDown()
    {
        if(targetIsBomb)
        {
            carGameManager.GetComponent<CarGameManager>().InstantiateBomb(fault, effect, missTurn, position, weapon, spawnedByPlayerString
                , carGameManager.GetComponent<CarGameManager>().myPlayerID);

        }
        else
        {
           
            photonViewId = photonView.ViewID;
            carGameManager.GetComponent<CarGameManager>().TargetMethod( photonViewId, weapon, carGameManager.GetComponent<CarGameManager>().myPlayerID);         
        }

        playerInventory.gameObject.SendMessage("DestroyAllTargets");    
    }
}
