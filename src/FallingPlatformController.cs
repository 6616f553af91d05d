using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class FallingPlatformController : MonoBehaviour
{
    public int durability = 1;
    public Material material;
    private Material mat;
    private int maxDurability;
    private float G;

    void Start()
    {
        maxDurability = durability;
        G = 1f;
        material.SetColor("_Color", new Vector4(0f, G, 0f, 1f));
        mat = new Material(Shader.Find("Standard"));
        mat.SetColor("_Color", new Vector4(0f, G, 0f, 1f));
        MeshRenderer mr = transform.gameObject.GetComponent<MeshRenderer>();
        mr.material = mat;
    }

    /// <summary>
    /// Falling platforms are removed once they reach the end-of-map trigger.
    /// </summary>
    void OnTriggerEnter(Collider other) //Destroy the platform when it reaches the end of the map
    {
        if (other.CompareTag("EndOfMap"))
        {
            Destroy(transform.gameObject);
        }
    }

    void OnTriggerExit(Collider trigger)//Detect the object appear out of the trigger area
    {
        // Matches the object's name, not its tag, and wear counts when the cube leaves the
        // platform, not when it lands.
        if (trigger.name == "PlayerSkin")
        {
            StartCoroutine(RemoveDurability());
        }
    }

    IEnumerator RemoveDurability()
    {
        durability--;
        int left = durability;
        // With durability 3: the first exit leaves 2 and G=1 (yellow), the second leaves 1 and
        // G=0.5, the third leaves 0 and G=0 (red).
        if (durability == maxDurability - 1 && durability != 0)
        {
            G = 1f;
        }
        else
        {
            G -= 1f / (maxDurability - 1);
        }
        mat.SetColor("_Color", new Vector4(1f, G, 0f, 1f));

        yield return new WaitForSeconds(0.2f);

        // Only the exit that took durability to zero adds the Rigidbody, after the 0.2 s colour
        // delay, even when another exit comes within that delay; later exits never add a second.
        if (left == 0)
        {
            transform.gameObject.AddComponent<Rigidbody>();
            Rigidbody rd = transform.gameObject.GetComponent<Rigidbody>();
            rd.mass = 2;
        }
    }
}
