/*
 * Instantiates the gameManager prefab on Awake when no GameManager instance exists.
 */
using UnityEngine;

public class Loader : MonoBehaviour
{
    public GameObject gameManager;

    void Awake ()
    {
        if (GameManager.instance == null)
        {
            Instantiate (gameManager);
        }
    }
}
