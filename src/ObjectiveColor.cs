/*
 * Cycles a material's _Color through red, green and blue by shifting colorSpeed each frame from
 * one channel to the next.
 */
using UnityEngine;

public class ObjectiveColor : MonoBehaviour {
    public Material material;
    public float colorSpeed = 0.05f;
    string color = "Red";
    float R = 1;
    float G;
    float B;

    // Update is called once per frame
    void Update () {
        RainBow();
    }
    
    void RainBow () {
        material.SetColor("_Color", new Vector4(R, G, B, 1));
        if (color == "Red") {
            R -= colorSpeed;
            G += colorSpeed;
        } if (R <= 0) {
            color = "Green";
        } if (color == "Green") {
            G -= colorSpeed;
            B += colorSpeed;
        } if (G <= 0) {
            color = "Blue";
        } if (color == "Blue") {
            B -= colorSpeed;
            R += colorSpeed;
        } if (B <= 0) {
            color = "Red";
        }
	}
}
