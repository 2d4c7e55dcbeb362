/*
 * Empty MonoBehaviour with no members. Attaching it adds no behaviour.
 */
using UnityEngine;

public class WiiUPointer : MonoBehaviour {
}
