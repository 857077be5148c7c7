/*
 * Each press of the configured key applies the current loadout, moves to the next one with
 * wraparound, plays the jiggle effects and registers every BaseWeapon found in the scene except
 * TractorBeam1 with the weapon controller.
 */
using UnityEngine;

public class WeaponSwapInGame : MonoBehaviour
{
    public KeyCode weaponSwap;
    public int startingLoadOut;

    public LoadoutManager loadoutManager;

    public ParticleSystem jigglyPuff;
    public Animator shipAnimator;
    public string jiggleTrigger;
    // Start is called before the first frame update
    void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {
        if (Input.GetKeyDown(weaponSwap))
        {
            loadoutManager.SetLoadOut(startingLoadOut);
            // With three loadouts, index 2 gives 3 > 2 and wraps to 0, so startingLoadOut always
            // holds the loadout the next press will apply.
            if(startingLoadOut + 1 > loadoutManager.loadouts.Length-1)
            {
                startingLoadOut = 0;
            }
            else
            {
                startingLoadOut++;
            }

            jigglyPuff.Play();
            shipAnimator.SetTrigger("Jiggle");
            BaseWeapon[] rawWeapons = FindObjectsOfType<BaseWeapon>();
            foreach (BaseWeapon weapon in rawWeapons)
            {
                if (weapon.weaponType != WeaponType.TractorBeam1)
                {
                    WeaponControl.weaponcontrol.AddWeapon(weapon);
                }
            }
        }
    }
}
