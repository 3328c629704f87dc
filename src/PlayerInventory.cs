/*
 * A weapon slot whose sprite is hidden at start, with the string weapon naming what it holds. A
 * click passes a chain of checks (slot owner, turn, skipped turn, empty slot) and then maps the
 * weapon name to arguments for UseWeapon. Aiming weapons look for other players' pieces within
 * range on the "Board" tiles and mark each one. The other weapons put a bomb marker on every tile
 * in range. The slot is emptied through CarGameManager.RemoveWeapon, and Target calls
 * DestroyAllTargets by SendMessage once a marker is clicked.
 */
using System.Collections.Generic;
using UnityEngine;


public class PlayerInventory : MonoBehaviour
{
   
    // Start is called before the first frame update

    public bool hasPistol = false;
  
    public bool hasRocket = false;

    public bool hasTNT = false;
    public bool hasNitro = false;

    public bool hasRedChemical = false;
    public bool hasGreenChemical = false;

    public bool hasUltimate = false;
  

    public int indexNo;

    private bool weaponRestrictedToYourTurn = true;

    private GameObject carGameManagerObject;
    private GameObject board;
    private CarGameManager carGameManagerScript;
    public int playerId;
    public string weapon;
    private bool targetExists = false;

    public List<GameObject> playerList = new List<GameObject>();
    public List<GameObject> withInRangeTilesList = new List<GameObject>();
    private GameObject[] targetArray = new GameObject[5];
    public bool hasAnyWeapon = false;

  
    void Start()
    {
        GetComponent<SpriteRenderer>().enabled = false;
        carGameManagerObject = GameObject.Find("GameManager");
        board = GameObject.Find("Board");
        carGameManagerScript = carGameManagerObject.gameObject.GetComponent<CarGameManager>();

        // The sibling index is the slot number passed to RemoveWeapon, so slot order in the
        // hierarchy matters.
        indexNo = transform.GetSiblingIndex();

    }

  

    public void OnMouseUpAsButton()
    {
        // The checks run in order and only the first failure's message is shown. playerCarID is
        // static on CarGameManager.
        if(CarGameManager.playerCarID != playerId)
        {
            carGameManagerScript.diceResult.text = "Wrong player weapon ";
        }
        else if (carGameManagerScript.turnNumber != carGameManagerScript.myPlayerID && weaponRestrictedToYourTurn)
        {
            carGameManagerScript.diceResult.text = "Not Your Turn To Use Weapon";
        }
        else if(carGameManagerScript.localPlayerturnskipped)
        {
            carGameManagerScript.diceResult.text = "Cant use weapon because your turn was skipped";
        }
        else if (weapon == "")
        {
            carGameManagerScript.diceResult.text = "no weapon in selected slot";
        }
        else
        {
            

            // The arguments are range, effect, fault, missTurn and scanBeforeFire. Range is the
            // number of tiles covered on each side, and scanBeforeFire chooses between marking
            // pieces and marking tiles for bombs.
            if (weapon == "Pistol")     UseWeapon(1, 1, 0, false, true);
            if (weapon == "Nitro")      UseWeapon(0, 0, 0, true, false);
            if (weapon == "GreenChemical") UseWeapon(0, 2, 0, false, false);

            if (weapon == "Rocket")    UseWeapon(3, 4, 5, false, true);
            if (weapon == "RedChemical") UseWeapon(1, 2, 0, false, false);
            if (weapon == "TNT")        UseWeapon(0, 0, 5, true, false);

            if(weapon == "Ultimate")    UseWeapon(6, 0, 6, true, true);

        }


    }

    void UseWeapon(int range , int effect , int fault , bool missTurn , bool scanBeforeFire)
    {
        // Cleared so that pieces found by an earlier use don't get markers again.
        playerList.Clear();

        // Wraps the absolute position onto a board index: with totalTiles at 68, position 70
        // becomes 2.
        int playerPosition = carGameManagerScript.myPosition % carGameManagerScript.totalTiles;

        // The window spans range tiles on each side of the player, so range 3 covers 7 tiles.
        int endPosition = playerPosition + range;
        int startPosition = playerPosition - range;

        if(scanBeforeFire)
        {
            for (int a = startPosition; a <= endPosition; a++)
            {
                int tempPosition = a;
                // From position 1 with range 3 the window runs from -2 to 4, and -2 becomes 66
                // when totalTiles is 68.
                if (tempPosition < 0)
                    tempPosition += carGameManagerScript.totalTiles;
                if (tempPosition >= carGameManagerScript.totalTiles)
                    tempPosition -= carGameManagerScript.totalTiles;



                if (board.transform.GetChild(tempPosition).childCount > 0)
                {
                    int totalChildren = board.transform.GetChild(tempPosition).childCount;
                    for (int b = 0; b < totalChildren; b++)
                    {
                        // Collects children whose name contains "Player" but not "Player" followed
                        // by this client's ID, so the player's own piece is skipped.
                        if (!board.transform.GetChild(tempPosition).GetChild(b).name.Contains("Player" + carGameManagerScript.myPlayerID.ToString()) && board.transform.GetChild(tempPosition).GetChild(b).name.Contains("Player"))
                        {
                            playerList.Add(board.transform.GetChild(tempPosition).GetChild(b).gameObject);
                            targetExists = true;

                        }
                    }

                }

            }

            if (targetExists)
            {
                carGameManagerScript.diceResult.text = "Target Exists , pick player";

                for(int d=0; d<playerList.Count ; d++)
                {
                    // Each marker gets the piece's PhotonView and targetIsBomb false, so clicking
                    // it hits that piece through TargetMethod.
                    targetArray[d] = Instantiate(carGameManagerScript.targetlock, playerList[d].transform.position, carGameManagerScript.targetlock.transform.rotation);
                    targetArray[d].GetComponent<Target>().carGameManager = carGameManagerObject;
                    targetArray[d].GetComponent<Target>().targetedPlayer = playerList[d].name;
                    targetArray[d].GetComponent<Target>().photonView = playerList[d].GetComponent<Photon.Pun.PhotonView>();
                    targetArray[d].GetComponent<Target>().playerInventory = GetComponent<PlayerInventory>();
                    targetArray[d].GetComponent<Target>().weapon = weapon;
                    targetArray[d].GetComponent<Target>().targetIsBomb = false;


                }
               

                // The weapon is spent as soon as markers appear, before any target is clicked.
                carGameManagerScript.RemoveWeapon(CarGameManager.playerCarID, indexNo);
           
                 // Reset so the next use starts with no target.
                 targetExists = false;

            }
            else
            {
                // With no target the slot keeps its weapon, because RemoveWeapon is called only in
                // the branch above.
                carGameManagerScript.diceResult.text = "No Available Target";
            }



        }
        else
        {

            // One marker per tile in the window. Nitro's range 0 gives a single marker on the
            // player's own tile.
            int x = 0;

            for (int a = startPosition; a <= endPosition; a++)
            {
                int tempPosition = a;
           
                if (tempPosition < 0)
                    tempPosition += carGameManagerScript.totalTiles;
                if (tempPosition >= carGameManagerScript.totalTiles)
                    tempPosition -= carGameManagerScript.totalTiles;
                Debug.Log("x is " + x.ToString());
                targetArray[x] = Instantiate(carGameManagerScript.targetlock, board.transform.GetChild(tempPosition).transform.position, carGameManagerScript.targetlock.transform.rotation);
                targetArray[x].GetComponent<Target>().carGameManager = carGameManagerObject;
                targetArray[x].GetComponent<Target>().playerInventory = GetComponent<PlayerInventory>();
                targetArray[x].GetComponent<Target>().weapon = weapon;
                // Bomb markers carry the manager's PhotonView rather than a piece's.
                targetArray[x].GetComponent<Target>().photonView = carGameManagerObject.GetComponent<Photon.Pun.PhotonView>();
                // targetIsBomb true makes Target call InstantiateBomb with this tile index instead
                // of hitting a piece.
                targetArray[x].GetComponent<Target>().targetIsBomb = true;
                targetArray[x].GetComponent<Target>().missTurn = missTurn;
                targetArray[x].GetComponent<Target>().range = range;
                targetArray[x].GetComponent<Target>().effect = effect;
                targetArray[x].GetComponent<Target>().position = tempPosition;
                // Passed on to InstantiateBomb together with the tile index.
                targetArray[x].GetComponent<Target>().spawnedByPlayerString = carGameManagerScript.myPiece.name;


                x++;
            }

            carGameManagerScript.RemoveWeapon(CarGameManager.playerCarID, indexNo);

            targetExists = false;




        }


       

      
    }


    private void Update()
    {
     
    }

    /// <summary>
    /// Called by name from Target through SendMessage after a marker is clicked. It removes every
    /// marker still held in the five slots.
    /// </summary>
    private void DestroyAllTargets()
    {
        for (int a = 0; a < 5; a++)
            Destroy(targetArray[a]);
    }


}
