/*
 * Loads scene 1 on the frame the Start button is pressed.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class TITLE : MonoBehaviour
{
    void Update()
    {
        if (Input.GetButtonDown("Start"))
        {
            SceneManager.LoadScene(1);
        }
    }
}
