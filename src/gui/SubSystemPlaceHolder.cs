/*
 * Picks the subsystem layout matching ShipController.control.subSystemLayout, activating that
 * layout's objects and deactivating every other layout's. It then asks each SubSystemPlaceHolder
 * under the chosen objects to Load, except in challenge levels. Both steps run in Awake, and
 * LoadSubsystems depends on SetSubsystemView having stored layoutset first.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class SubsystemLoader : MonoBehaviour
{
    [System.Serializable]
    public struct SubSystemLayoutData {
        public string name;
        public SubsystemLayout layout;
        public GameObject[] layoutObjects;
    }

    public static SubsystemLoader instance;

    public SubSystemLayoutData[] layouts;

    GameObject[] layoutset;

    SubSystemPlaceHolder[] placeholders;

    private void Awake()
    {
        if (instance == null)
        {
            instance = this;
        }

        if (instance != this)
        {
            Destroy(gameObject);
        }

        SetSubsystemView();
        if (ShipController.control.customLevel != "challenge")
        {
            LoadSubsystems();
        }
    }

    void SetSubsystemView()
    {
        for (int i = 0; i < layouts.Length; i++)
        {
            // If several entries share the layout, all of them are activated, but the last one
            // decides layoutset.
            if (layouts[i].layout == ShipController.control.subSystemLayout)
            {
                layoutset = layouts[i].layoutObjects;
            }

            for (int j = 0; j < layouts[i].layoutObjects.Length; j++)
            {
                if (layouts[i].layout == ShipController.control.subSystemLayout)
                {
                    layouts[i].layoutObjects[j].SetActive(true);
                }
                else
                {
                    layouts[i].layoutObjects[j].SetActive(false);
                }
            }
        }
    }

    public void LoadSubsystems()
    {
        for (int i = 0; i < layoutset.Length; i++)
        {
            // GetComponentsInChildren includes the object itself and by default skips inactive
            // children, so Load reaches only the placeholders that are active after
            // SetSubsystemView.
            placeholders = layoutset[i].GetComponentsInChildren<SubSystemPlaceHolder>();

            for (int j = 0; j < placeholders.Length; j++)
            {
                placeholders[j].Load();
            }
        }
    }
}
