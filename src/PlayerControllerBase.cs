/*
 * Shared player state and keys: god-mode and teleport flags, four inspector-editable movement keys
 * and a protected shape-change key.
 */
using UnityEngine;
using UnityEngine.Networking;

public abstract class PlayerControllerBase : NetworkBehaviour {
    public bool god_mode;
    public bool is_being_teleported;
    public KeyCode moveXN = KeyCode.Z;
    public KeyCode moveZN = KeyCode.Q;
    public KeyCode moveXP = KeyCode.S;
    public KeyCode moveZP = KeyCode.D;
    protected KeyCode changeShape = KeyCode.T;
}
