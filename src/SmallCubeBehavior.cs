/*
 * Cycles the referenced material's color through red, green and blue each frame, so every renderer
 * sharing that Material changes together.
 */
using UnityEngine;

public class SmallCubeBehavior : MonoBehaviour
{
    float R = 1F;
    float G;
    float B;

    public Material material;
    public float colorSpeed = 0.05f;

    string color = "Red";


    private void Update()
    {
        RainBow();
        
    }

    private void RainBow()
    {
        material.SetColor("_Color", new Vector4(R, G, B, 1));

        // Each phase moves colorSpeed from one channel to the next; at 0.05 a phase takes about 20
        // frames and ends when the falling channel reaches zero.
        if (color == "Red")
        {
            R -= colorSpeed;
            G += colorSpeed;
        }
        if (R <= 0)
        {
            color = "Green";
        }
        if (color == "Green")
        {
            G -= colorSpeed;
            B += colorSpeed;
        }
        if (G <= 0)
        {
            color = "Blue";
        }
        if (color == "Blue")
        {
            B -= colorSpeed;
            R += colorSpeed;
        }
        if (B <= 0)
        {
            color = "Red";
        }
    }
}
