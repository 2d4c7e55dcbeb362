/*
 * Declares an empty Script subclass with no members of its own.
 */
using UnityEngine;

public class FastForward : Script {
}
