/*
 * Component holding one public integer field, iType, with no behaviour.
 */
using UnityEngine;

public class FakePropSequence : MonoBehaviour {

    public int iType;

}
