/*
 * At Start, hides every listed star object and shows one at random. It then loads a random
 * background material from Resources under Endless/Backgrounds and enables the renderer.
 */
using UnityEngine;

public class RandomBackgroundOnLoad : MonoBehaviour
{
    public MeshRenderer background;
    public string[] bgMatList;
    public GameObject[] starList;

    void Start()
    {
        for (int i = 0; i < starList.Length; i++)
        {
            starList[i].SetActive(false);
        }

        starList[Random.Range(0, starList.Length)].SetActive(true);
        background.material = Resources.Load("Endless/Backgrounds/" + bgMatList[Random.Range(0, bgMatList.Length)]) as Material;
        background.enabled = true;
    }
}
