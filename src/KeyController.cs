using UnityEngine;

public class KeyController : MonoBehaviour
{
    private PlayerControllerBase playerControllerBase;
    private CameraController cameraController;
    private CameraControllerMulti cameraControllerMulti;

    private void Start()
    {
        playerControllerBase = GetComponent<PlayerControllerBase>();
        cameraController = GameObject.FindWithTag("MainCamera").GetComponent<CameraController>();
        cameraControllerMulti = GetComponentInChildren<CameraControllerMulti>();
    }
    /* Method to update keys according to camera position
     * (When you will rotat the camera, rotate keys)
     */
    public void UpdateKeys()
    {
        // Fetches the references again so this works even if called before Start has run.
        Start();
        // Z, Q, S, D are forward, left, back and right on an AZERTY layout. Each camera corner
        // turns the mapping a quarter turn; a position matching no case keeps the previous keys.
        // A multiplayer player's own camera gives the quadrant; its enum lists the same corners.
        switch (cameraControllerMulti != null ? (CameraController.CameraRelativePosition)cameraControllerMulti.relative_position : cameraController.relative_position)
        {
            //Camera XP / ZP
            case CameraController.CameraRelativePosition.XPZP:
                playerControllerBase.moveXN = KeyCode.Z;
                playerControllerBase.moveZN = KeyCode.Q;
                playerControllerBase.moveXP = KeyCode.S;
                playerControllerBase.moveZP = KeyCode.D;
                break;
            //Camera XN / ZP
            case CameraController.CameraRelativePosition.XNZP:
                playerControllerBase.moveXN = KeyCode.D;
                playerControllerBase.moveZN = KeyCode.Z;
                playerControllerBase.moveXP = KeyCode.Q;
                playerControllerBase.moveZP = KeyCode.S;
                break;
            //Camera XN / ZN
            case CameraController.CameraRelativePosition.XNZN:
                playerControllerBase.moveXN = KeyCode.S;
                playerControllerBase.moveZN = KeyCode.D;
                playerControllerBase.moveXP = KeyCode.Z;
                playerControllerBase.moveZP = KeyCode.Q;
                break;
            //Camera XP / ZN
            case CameraController.CameraRelativePosition.XPZN:
                playerControllerBase.moveXN = KeyCode.Q;
                playerControllerBase.moveZN = KeyCode.S;
                playerControllerBase.moveXP = KeyCode.D;
                playerControllerBase.moveZP = KeyCode.Z;
                break;
                
        }
    }
}
