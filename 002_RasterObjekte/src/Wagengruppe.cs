/*
 * Unity component that holds a reference to one Block, with no behaviour.
 */
using UnityEngine;

public class Wagengruppe : MonoBehaviour{

    public Block myBlock;
}
