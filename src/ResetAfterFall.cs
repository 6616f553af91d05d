/*
 * Reloads the active scene, captured at Start, when a collider named Player hits this object: it
 * starts an async unload of that scene, then loads it again by name.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class ResetAfterFall : MonoBehaviour
{
    private Scene currentScene;

    private void Start()
    {
        currentScene = SceneManager.GetActiveScene();
    }
    private void OnCollisionEnter(Collision col)
    {
        if(col.collider.name == "Player")
        {
            SceneManager.UnloadSceneAsync(currentScene.name);
            SceneManager.LoadScene(currentScene.name);
        }
    }
}
