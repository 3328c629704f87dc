/*
 * Per-tile settings for board effects: missed turns, loot boxes, forced moves, weapon grants and
 * weapon-related values. It holds only values and runs no logic itself.
 */
using UnityEngine;

public class TileInformation : MonoBehaviour
{

    public bool makesPlayerMissTurn = false;
    public bool givesPlayerLootBox = false;
    public int makesPlayerMove = 0;

    public int givesPlayerRockets = 0;
    public int givesPlayerPistols = 0;
    public int givesPlayerUltimate = 0;

    public bool weaponMakesPlayerMissTurn = false;
    public int weaponMakesPlayerMove = 0;
    public int weaponFault = 0;
    

    void Start()
    {
        
    }

    // Update is called once per frame
    void Update()
    {
        
    }
}
