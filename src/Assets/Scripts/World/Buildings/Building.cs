using System;
using UnityEngine;
using UnityEngine.UI;
using TMPro;

/// <summary>
///  Tracks the building you are attached to and when it should activate, show the Gui and when it should stop
/// </summary>

public class Building : MonoBehaviour
{
    //Tools
    [Header("Identification")]
    public string buildingTag = "LevelOneFarm";
    public bool nanoFarm;
    //the visible model
    public Animator animator;
    //the gameobjects that are activated when the building is activated
    public GameObject[] activateGOs;
    public AudioSource activateSound; //this plays when a platform becomes activated
    public AudioSource deactivateSound; //this plays when the platform deactivates
    public ParticleSystem activeGUIEffect;

    [Header("Activation")]
    //when the main ship comes within X units we activate the types gui piece
    public float activateRangeMax = 50.0f;
    //when the main ship comes closer than X units we deactivate the gui piece again
    public float activateRangeMin = 10f;
    //when the main ship comes within X units everything starts to spin
    public float activateSpinRange = 50f;
    //this is the trigger for it's deactivation animation
    public string deactivateAnimTrig = "Exit";

    [Header("GUI pieces")]
    //this is the title box
    public TextMeshProUGUI title;
    //the status of the building
    public TextMeshProUGUI statusText;
    //the amount the building pays out
    public GameObject ruBox;
    public TextMeshProUGUI ruText;
    //the remaining time on the timer
    public GameObject timeBox;
    public TextMeshProUGUI timeText;
    //this is for buttons for activate and for collecting the goods when it is done building
    public GameObject buttonBox;
    public GameObject collectButton;
    public GameObject activateButton;
    //this is for the progress bar
    public GameObject progressBox;
    public Slider progressSlider;
    public TextMeshProUGUI progressText;

    //text templates for this building
    [Header("GUI text templates")]
    public string titleTemplate = "RU FARM";
    public string statusTemplate = "<color =#ffffff80>STATUS:  </color>*progress*";
    public string ruTemplate = "*amount* RU";
    public string timeTemplate = "*hours*hrs *minutes*mins";
    public string timeLowTemplate = "*minutes*mins *seconds*s";

    //all the pieces for the effects to play
    [Header("Effects")]
    public ParticleSystem[] collectPSList;
    public string collectEffectString;
    private EffectsItem collectEffect;
    public Transform collectEffectLocation;
    public string activateEffectString;
    private EffectsItem activateEffect;
    public Transform activateEffectLocation;
    public RotateY[] rotateScripts;

    //Caches
    private Transform transformcache;
    private int frameCheckCounter;
    private int frameCheckCount = 11;
    private float rangeCache;
    private bool guiActivated;


    void Start()
    {
        transformcache = this.transform;
        //Base text
        statusTemplate = statusText.text;
        //get the correct effects
        if (collectEffectString != null)
        {
            collectEffect =  EffectsController.effectscontroller.GetParticleByID(collectEffectString);
        }
        if (activateEffectString != null)
        {
            activateEffect = EffectsController.effectscontroller.GetParticleByID(activateEffectString);
        }
    }

    void Update()
    {
        //every set amount of frames - we do the check
        if (frameCheckCounter < frameCheckCount)
        {
            frameCheckCounter++;
        }
        else
        {
            frameCheckCounter = 0;
            rangeCache = Vector3.Distance(SetStaticShipObject.shipTransformCache.position, transformcache.position);
            //if we are     NOT      in the range, deactivate.
            if (rangeCache > activateRangeMax || rangeCache < activateRangeMin)
            {
                if (guiActivated)
                {
                    Deactivate();
                }
                //if we are         in the range and we are  not  activated, activate.
            }
            else
            {
                if (!guiActivated)
                {
                    Activate();
                }
                UpdateGUI();
            }
            if (rangeCache < activateSpinRange)
            {
                ActivateSpinners();
            }
            else
            {
                DeactivateSpinners();
            }
        }
    }

    void ActivateSpinners()
    {
        if(BuildingController.instance.GetStatusByTag(buildingTag) != "DORMANT")
        {
            for (int i = 0; i < rotateScripts.Length; i++)
            {
                rotateScripts[i].enabled = true;
            }
        }
    }

    void DeactivateSpinners()
    {
        for (int i = 0; i < rotateScripts.Length; i++)
        {
            rotateScripts[i].enabled = false;
        }
    }

    //when deactivating
    void Deactivate()
    {
        guiActivated = false;
        //run the deactivation animation
        animator.SetTrigger(deactivateAnimTrig);
        deactivateSound.Play();
        activeGUIEffect.Stop();
        //toggle off all rotation
        for (int i = 0; i < rotateScripts.Length; i++)
        {
            rotateScripts[i].enabled = false;
        }
    }

    //when first approaching
    void Activate()
    {
        if (activateGOs[0].activeSelf)
        {
            return;
        }

        if(BuildingController.instance != null)
        {
            BuildingController.instance.RecalcBuilding(buildingTag);
        }
        guiActivated = true;
        activateSound.Play();
        activeGUIEffect.Play();
        //activate all associated gameobjects - should just be one - the hexgrid container
        for (int i = 0; i < activateGOs.Length; i++)
        {
            if (!activateGOs[i].activeSelf)
            {
                activateGOs[i].SetActive(true);
            }
        }
    }

    void UpdateGUI(bool full = false)
    {
        //reset to base on the first turn
        if (full)
        {
            title.text = titleTemplate;
        }
        //update the status line in the building GUI
        statusText.SetText(statusTemplate.Replace("*progress*", BuildingController.instance.GetStatusByTag(buildingTag)));
        //update the amount line in the building GUI - nano core farm
        if (nanoFarm)
        {
            ruText.text = ruTemplate.Replace("*amount*", string.Format("{0:N0}", BuildingController.instance.GetNanocoreAmountByTag(buildingTag)));
        }
        //update the amount line in the building GUI - RU farm
        else
        {
            ruText.text = ruTemplate.Replace("*amount*", string.Format("{0:N0}", BuildingController.instance.GetRUAmountByTag(buildingTag)));
        }

        if (BuildingController.instance.GetHoursLeftByTag(buildingTag) == 0)
        {
            timeText.text = timeLowTemplate.Replace("*minutes*", BuildingController.instance.GetMinutesLeftByTag(buildingTag).ToString()).Replace("*seconds*", BuildingController.instance.GetSecondsLeftByTag(buildingTag).ToString());
        }
        else
        {
            timeText.text = timeTemplate.Replace("*hours*", BuildingController.instance.GetHoursLeftByTag(buildingTag).ToString()).Replace("*minutes*", BuildingController.instance.GetMinutesLeftByTag(buildingTag).ToString());
        }
        //the progress bar on the building gui
        progressSlider.value = BuildingController.instance.GetProgressFloatByTag(buildingTag);
        progressText.text = string.Format("{0:N}", BuildingController.instance.GetProgressFloatByTag(buildingTag) * 100) + "%";
        //check what the state of the building is and then update the relavent gui pieces
        switch (BuildingController.instance.GetStatusByTag(buildingTag))
        {
            //nothing has happened in this building yet
            case "DORMANT":
                if (!activateButton.activeSelf)
                {
                    activateButton.SetActive(true);
                }
                if (collectButton.activeSelf)
                {
                    collectButton.SetActive(false);
                }
                if (progressBox.activeSelf)
                {
                    progressBox.SetActive(false);
                }
                if (!buttonBox.activeSelf) {
                    buttonBox.SetActive(true);
                }
                if (!timeBox.activeSelf)
                {
                    timeBox.SetActive(true);
                }
                break;
            //the building is in progress
            case "IN PROGRESS":
                if (activateButton.activeSelf)
                {
                    activateButton.SetActive(false);
                }
                if (collectButton.activeSelf)
                {
                    collectButton.SetActive(false);
                }
                if (!progressBox.activeSelf)
                {
                    progressBox.SetActive(true);
                }
                if (buttonBox.activeSelf) {
                    buttonBox.SetActive(false);
                }
                if (!timeBox.activeSelf)
                {
                    timeBox.SetActive(true);
                }
                break;
            //the building is ready to collect from
            case "READY":
                if (activateButton.activeSelf)
                {
                    activateButton.SetActive(false);
                }
                if (!collectButton.activeSelf)
                {
                    collectButton.SetActive(true);
                }
                if (progressBox.activeSelf)
                {
                    progressBox.SetActive(false);
                }
                if (!buttonBox.activeSelf) {
                    buttonBox.SetActive(true);
                }
                if (timeBox.activeSelf) {
                    timeBox.SetActive(false);
                }
                break;
            default:
                break;
        }
    }
    //called when the collect button on this particular building is clicked
    public void CollectRU()
    {
        AudioController.music.PlayGuiItem("ButtonPress");
        //play the effects
        for (int i = 0; i < collectPSList.Length; i++)
        {
            collectPSList[i].Play();
        }
        if (collectEffect != null)
        {
            collectEffect.Emit(collectEffectLocation.position, collectEffectLocation.forward, 1, true);
        }
        //collect the right amount of RU or Nanocore
        if (nanoFarm)
        {
            BuildingController.instance.CollectNanocoreByTag(buildingTag);
        }
        else
        {
            BuildingController.instance.CollectRUByTag(buildingTag);
        }
    }
    //tell the controller the building was activated.
    public void ActivateTimer()
    {
        AudioController.music.PlayGuiItem("ButtonPress");
        //rotate stuff baybeh
        for (int i = 0; i < rotateScripts.Length; i++)
        {
            rotateScripts[i].enabled = true;
        }
        //play activation effects
        if (activateEffect != null)
        {
            activateEffect.Emit(activateEffectLocation.position, activateEffectLocation.forward, 1, true);
        }
        //activate stuff
        BuildingController.instance.ActivateByTag(buildingTag);
    }
}
