/*
 * Drives a boss that moves its mainObject to a free spawn location every teleportTime seconds and
 * slows global time as the player ship comes near. Every ninth frame it measures the distance from
 * mainObject to the ship, sets Time.timeScale, and makes the action music pitch match it. When
 * mainIHM reports the boss dead, it puts both back to 1. Either pause flag stops teleports and
 * time changes, and disabling the component restores normal time unless the endless GUI is paused.
 */
using UnityEngine;
//the controller for one boss
public class TemporalFortress : MonoBehaviour
{
    //objectives
    //move it's entire mass to a differnet location on the map occasionally
    //distort local time
    private EffectsItem teleportEffect;
    public string teleportEffectTag = "temporalFortressTeleport";
    public float teleportTime = 20;
    public float teleportMinRad = 40;
    public float teleportMaxRad = 180;
    public float itemRadius = 20;
    private float teleportTimer;
    private Vector3 teleportLocation;
    //effects
    public RotateY mainSpinner;
    //main gameobject holding it all
    public GameObject mainObject;
    public ItemHealthManager mainIHM;
    public float timeAdjustDistanceMax = 40;
    public float timeAdjustDistanceMin = 10;
    public float timeAdjustMinimum = 0.5f;
    //the distance envelope
    public float distanceCache;
    //frame check
    private int frameCheck = 8;
    private int frameChecker;
    private bool slowAudioPlayed;
    public AudioSource slowAudio;

    void Start()
    {
        if (teleportEffectTag != string.Empty)
        {
            if(EffectsController.effectscontroller.GetParticleByID(teleportEffectTag) != null)
            {
                teleportEffect = EffectsController.effectscontroller.GetParticleByID(teleportEffectTag);
            }
        }
    }

    void Update()
    {
        //handle teleports
        teleportTimer += Time.deltaTime;
        // These two lines run before the pause check, so the spinner keeps speeding up and the
        // timer keeps counting while paused. For example, 10 seconds into a cycle the spinner
        // speed is 5, and a timer already past teleportTime teleports on the first frame after
        // unpausing.
        mainSpinner.speed = (teleportTimer / 2f);

        // && binds tighter than ||, so this returns when the endless GUI exists and is paused, or
        // when the pause menu is paused.
        if (EndlessGUIController.instance != null && EndlessGUIController.instance.paused || PauseMenu.pause.paused)
        {
            return;
        }

        if (teleportTimer > teleportTime)
        {
            teleportTimer = 0f;
            Teleport();
        }

        frameChecker++;
        //we need to set the time scale - bigger worries than missing a frame here.
        if (frameChecker > frameCheck)
        {
            // The counter reaches 9 before it passes frameCheck, so the distance and time scale
            // update every ninth frame.
            frameChecker = 0;
            //calculate distance in nearrealtime
            distanceCache = Vector3.Distance(mainObject.transform.position, SetStaticShipObject.shipTransformCache.position);
            // A dead boss restores normal time and pitch and rearms the slow sound before any
            // distance rule runs.
            if (mainIHM.dead)
            {
                slowAudioPlayed = false;
                Time.timeScale = 1f;
                AudioController.music.actionSource.pitch = Time.timeScale;
                return;
            }

            if (distanceCache < timeAdjustDistanceMax && distanceCache > timeAdjustDistanceMin)
            {
                // The scale falls toward timeAdjustMinimum as the ship comes closer. With min 10
                // and minimum 0.5, a distance of 20 gives 1 - 0.25 = 0.75, 40 gives 0.875, and
                // just over 10 gives about 0.5.
                Time.timeScale = 1f - ((timeAdjustDistanceMin / distanceCache) * timeAdjustMinimum);
                // The slow sound plays once per approach; the flag clears only when the ship
                // leaves the outer range or the boss dies.
                if (!slowAudioPlayed)
                {
                    slowAudioPlayed = true;
                    slowAudio.Play();
                }
            }
            else if (distanceCache < timeAdjustDistanceMin)
            {
                Time.timeScale = timeAdjustMinimum;
                if (!slowAudioPlayed)
                {
                    slowAudioPlayed = true;
                    slowAudio.Play();
                }
            }
            else
            {
                Time.timeScale = 1f;
                slowAudioPlayed = false;
            }
            //adjust music
            AudioController.music.actionSource.pitch = Time.timeScale;
        }
    }

    void Teleport()
    {
        // Picks a spot between teleportMinRad and teleportMaxRad, keeping itemRadius clear. The
        // effect is emitted at the old position before the move.
        teleportLocation = EndlessController.instance.GetFreeSpawnLocation(teleportMinRad, teleportMaxRad, itemRadius);
        if (teleportEffect != null)
        {
            teleportEffect.Emit(mainObject.transform.position, Vector3.up, 1, true);
        }
        mainObject.transform.position = teleportLocation;
    }

    private void OnDisable()
    {
        // The reset is skipped while the endless GUI is paused. Otherwise timeScale returns to 1,
        // so the slowdown does not outlast this component.
        if (EndlessGUIController.instance != null)
        {
            if (EndlessGUIController.instance.paused)
            {
                return;
            }
        }
        Time.timeScale = 1f;
    }
}
