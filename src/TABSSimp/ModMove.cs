/*
 * Holds a combat-move object so ModMoves.Add can append it to a unit.
 */
using UnityEngine;

namespace ObraVel.TABSSimp
{
    public class ModMove
    {
        public GameObject internalObject;

        public ModMove(GameObject move)
        {
            internalObject = move;
        }
    }
}
