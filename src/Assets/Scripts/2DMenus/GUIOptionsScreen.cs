/*
 * Options screen that copies settings from ShipController.control into toggles, sliders and two
 * dropdowns, and writes each change back and saves it. Load must run first: it copies the saved
 * values, selects the control scheme in its dropdown, and builds the subsystem layout dropdown
 * from controlLayoutData and layoutData. The layoutloaded flag is set only after that build, and
 * until then the dropdown change handlers do nothing. Choosing a scheme rebuilds the layout list
 * and falls back to the scheme's first layout. Choosing a layout maps the dropdown index back
 * through the scheme's validLayouts.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class GUIOptionsScreen : MonoBehaviour {

    [System.Serializable]
    public struct ControlLayoutData{
        public string text;
        public ControlScheme scheme;
        public SubsystemLayout[] validLayouts;
    }

    [System.Serializable]
    public struct SubsystemLayoutData{
        public string text;
        public SubsystemLayout layout;
    }

    public Color disabledColour;
    public Color enabledColor;

    public Toggle musicToggle;
    public Toggle zoomToggle;
    public Slider textSpeedSlider;
    public Slider audioVolume;
    public int maxTextSpeedSlider = 3;
    public SubsystemLayoutData[] layoutData;
    public ControlLayoutData[] controlLayoutData;
    /// <summary>
    /// Maps control scheme dropdown indices to schemes: entry i is the scheme shown at index i.
    /// </summary>
    public ControlScheme[] dropdownControlSchemeIndex;
    public Dropdown controlSchemeDropdown;
    public Dropdown subSystemDropdown;
    public GameObject confirmResetScreen;

    private int layoutID;
    private int controlschemeID;
    private bool layoutloaded;

    public void Load(){

        if(ShipController.control.musicEnabled){
            musicToggle.isOn = true;
        }else{
            musicToggle.isOn = false;
        }
        if(ShipController.control.allowZoom){
            zoomToggle.isOn = true;
        }else{
            zoomToggle.isOn = false;
        }
        textSpeedSlider.value = ShipController.control.textSpeed;
        layoutID = (int)ShipController.control.subSystemLayout;
        controlschemeID = (int)ShipController.control.controlscheme;
        // Cleared so that ControlSchemeChanged and SubsystemLayoutChanged return early while the
        // dropdown values below are being set.
        layoutloaded = false;

        // Finds the dropdown index whose scheme matches the saved one; if none matches, the
        // dropdown keeps its current value.
        for(int i = 0; i < dropdownControlSchemeIndex.Length; i++){
            if((int)dropdownControlSchemeIndex[i] == controlschemeID){
                controlSchemeDropdown.value = i;
                controlSchemeDropdown.RefreshShownValue();
                break;
            }
        }

        audioVolume.value = ShipController.control.gameVolume;
        SetSubsystemLayoutText();
    }

    public void disableMe(){
        gameObject.SetActive(false);
    }

    public void ToggleMusic(){
        ShipController.control.musicEnabled = musicToggle.isOn;
        if(ShipController.control.musicEnabled){
            // The menu music found in the scene is paused or resumed, not stopped, so it carries
            // on from where it left off.
            FindObjectOfType<MainMenuGui>().mainMenuMusic.UnPause();
        }else{
            FindObjectOfType<MainMenuGui>().mainMenuMusic.Pause();
        }
        ShipController.control.Save();
    }

    public void ToggleZoom(){
        ShipController.control.allowZoom = zoomToggle.isOn;
        ShipController.control.Save();
    }

    public void ChangeTextSpeed(){
        ShipController.control.textSpeed = (int)textSpeedSlider.value;
        ShipController.control.Save();
    }

    public void OpenConfirmResetScreen(){
        confirmResetScreen.SetActive(true);
    }

    public void CloseConfirmResetScreen(){
        confirmResetScreen.SetActive(false);
    }

    public void ChangeAudioVolume()
    {
        ShipController.control.gameVolume = audioVolume.value;
        AudioListener.volume = ShipController.control.gameVolume;
        // The volume is applied and stored in PlayerPrefs at once, while the ShipController save
        // is delayed.
        PlayerPrefs.SetFloat("GameVolume", ShipController.control.gameVolume);
        PlayerPrefs.Save();
        // Each slider move cancels the pending save and schedules a new one 0.05 seconds later, so
        // a drag saves once, after it stops.
        CancelInvoke("SaveShipController");
        Invoke("SaveShipController", 0.05f);
    }

    void SaveShipController()
    {
        ShipController.control.Save();
    }

    public void ChangeSubSystemLayout()
    {
        

        ControlLayoutData data = new ControlLayoutData();

        for(int i = 0; i < controlLayoutData.Length; i++){
            if((int)controlLayoutData[i].scheme == controlschemeID){
                data = controlLayoutData[i];
                break;
            }
        }

        // Steps to the next layout the current scheme allows, wrapping round: with [A, B, C], B
        // becomes C and C becomes A. With one layout, or when the current layout is not in the
        // list, layoutID is unchanged.
        if(data.validLayouts.Length > 1){
            for(int i=0; i < data.validLayouts.Length; i++){
                if((int)data.validLayouts[i] == layoutID){
                    if(i+1 < data.validLayouts.Length){
                        layoutID = (int)data.validLayouts[i+1];
                    }else{
                        layoutID = (int)data.validLayouts[0];
                    }
                    break;
                }
            }
        }
        ShipController.control.subSystemLayout = (SubsystemLayout)layoutID;
        ShipController.control.Save();
    }

    void SetSubsystemLayoutText(){

        // If the list was built before, this call is a scheme change, and the first layout listed
        // replaces layoutID. On the first build, from Load, the saved layout is kept.
        bool newlyInitialised = false;
        if(layoutloaded){
            newlyInitialised = true;
            layoutloaded = false;
        }
        
        // Options follow validLayouts order and take their text from layoutData. Dropdown index j
        // matches validLayouts[j] only when every valid layout has a layoutData entry.
        subSystemDropdown.options.Clear();
        for(int i = 0; i < controlLayoutData.Length; i++){
            if((int)controlLayoutData[i].scheme == controlschemeID){
                for(int j=0; j < controlLayoutData[i].validLayouts.Length; j++){
                    for(int k=0; k < layoutData.Length; k++){
                        if(layoutData[k].layout == controlLayoutData[i].validLayouts[j]){
                            if(newlyInitialised){
                                layoutID = (int)layoutData[k].layout;
                                newlyInitialised = false;
                            }
                            subSystemDropdown.options.Add(new Dropdown.OptionData(layoutData[k].text));
                            break;
                        }
                    }
                }
                break;
            }
        }

        SetSelectedSubsystemLayout();        
        // Only from this point on do ControlSchemeChanged and SubsystemLayoutChanged act.
        layoutloaded = true;
    }

    void SetSelectedSubsystemLayout(){
        for(int i = 0; i < controlLayoutData.Length; i++){
            if((int)controlLayoutData[i].scheme == controlschemeID){
                for(int j=0; j < controlLayoutData[i].validLayouts.Length; j++){
                    if((int)controlLayoutData[i].validLayouts[j] == layoutID){
                        // If layoutID is not in the scheme's list, the dropdown value is left as
                        // it was.
                        subSystemDropdown.value = j;
                        subSystemDropdown.RefreshShownValue();
                        break;
                    }
                }
                break;
            }
        }
    }

    public void ControlSchemeChanged(){
        if(!layoutloaded){
            return;
        }
        ShipController.control.controlscheme = dropdownControlSchemeIndex[controlSchemeDropdown.value];
        controlschemeID = (int)ShipController.control.controlscheme;
        
        // Rebuilding the list resets layoutID to the new scheme's first layout, which is then
        // saved.
        SetSubsystemLayoutText();
        ShipController.control.subSystemLayout = (SubsystemLayout)layoutID;
        ShipController.control.Save();
    }

    public void SubsystemLayoutChanged(){
        if(!layoutloaded){
            return;
        }
        for(int i = 0; i < controlLayoutData.Length; i++){
            if((int)controlLayoutData[i].scheme == controlschemeID){
                // The dropdown index is mapped back through the same validLayouts order that was
                // used to build the options.
                ShipController.control.subSystemLayout = controlLayoutData[i].validLayouts[subSystemDropdown.value];
                break;
            }
        }
        ShipController.control.Save();
    }

    void SetControlSchemeText()
    {
        for (int i = 0; i < controlLayoutData.Length; i++)
        {
            if ((int)controlLayoutData[i].scheme == controlschemeID)
            {
                break;
            }
        }
    }

    public void ChangeQuality(){
        PlayerPrefs.DeleteKey("QualitySet");
        // The key removal is saved before the reload, so scene 0 starts without it.
        PlayerPrefs.Save();
        SceneManager.LoadScene(0);
    }

    public void ChangeControlLayout()
    {
        
        if(System.Enum.GetValues(typeof(ControlScheme)).Length-1 < controlschemeID){
            controlschemeID = 0;
        }else{
            controlschemeID++;
        }
        ShipController.control.controlscheme = (ControlScheme)controlschemeID;

        for(int i = 0; i < controlLayoutData.Length; i++){
            if((int)controlLayoutData[i].scheme == controlschemeID){
                // Switching scheme here also resets the layout to the first one the new scheme
                // allows.
                layoutID = (int)controlLayoutData[i].validLayouts[0];
                break;
            }
        }

        ShipController.control.subSystemLayout = (SubsystemLayout)layoutID;

        SetControlSchemeText();
        ShipController.control.Save();
    }
}
