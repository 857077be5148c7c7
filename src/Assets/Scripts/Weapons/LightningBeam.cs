/*
 * Draws an electric beam with a LineRenderer between a start and an end point. It can flip through
 * texture frames, scroll the texture, and re-jitter the line into noisy segments on a timer.
 * Update drives three separate timers each frame. Positions arrive through SetPoints, which fans
 * out through SetStart and SetEnd to every beam in ControlledBeams, so a parent beam keeps its
 * children on the same endpoints. Length and jitter amplitude are recomputed only in OnEnable and
 * OnOscillate, so new endpoints get their noise on the next oscillation tick.
 */
using UnityEngine;

public class LightningBeam : MonoBehaviour 
{
    public LightningBeam[] ControlledBeams;

    public Texture[] BeamFrames;
    public float FrameStep;
		private float frameStepTimer;
    public bool RandomizeFrames;

    public int Points;
		public float beamScale;

		public bool AnimateUV;
    public float UVTime;
    public bool Oscillate;

    public float Amplitude;
    public float OscillateTime;
    private float oscillateTimer;

    public Transform beamImpact;
    public Transform beamMuzzle;
    private LineRenderer lineRenderer;
    private int frameNo;
    private int FrameTimerID, OscillateTimerID;
    float beamLength;
    float initialBeamOffset;
    float currentAmplitude;

    Vector3 beamStart, beamEnd;
    Vector3 poscache;
    void Awake()
    {
        lineRenderer = GetComponent<LineRenderer>();
        if( !AnimateUV && BeamFrames.Length > 0 )
        {
            // sharedMaterial is the material asset itself, so this texture change shows on every
            // renderer that uses it.
            lineRenderer.sharedMaterial.SetTexture("_MainTex", BeamFrames[0]);
        }
        // Per-instance phase that Update adds to the UV scroll offset.
        initialBeamOffset = Random.Range(0f,5f);
    }
    void OnEnable()
    {
        // Resets to a default 10-unit beam along +Z. SetLength then gives beamLength 10 and
        // currentAmplitude equal to Amplitude until SetPoints supplies real endpoints.
        SetStart (Vector3.zero);
        SetEnd (new Vector3 (0, 0, 10));

        SetLength();

        if( BeamFrames.Length > 1 )
        {
            Animate();
        }
    }
    void OnDisable()
    {
        frameNo = 0;
        if( FrameTimerID != -1 )
        {
            FrameTimerID = -1;
        }
        if (OscillateTimerID != -1)
        {
            OscillateTimerID = -1;
        }
    }
    float GetRandomNoise()
    {
        return Random.Range(-currentAmplitude, currentAmplitude);
    }
    void OnFrameStep()
    {
        if( RandomizeFrames )
        {
            // With RandomizeFrames the increment and wrap below have no lasting effect, because
            // the next step draws a new frame again.
            frameNo = Random.Range(0,BeamFrames.Length);
        }
        lineRenderer.sharedMaterial.SetTexture("_MainTex", BeamFrames[frameNo]);        

        // Sequential advance with wrap: with 4 frames the textures shown cycle 0, 1, 2, 3, 0 and
        // so on.
        frameNo++;
        if( frameNo == BeamFrames.Length )
        {
            frameNo = 0;            
        }
    }
    void OnOscillate()
    {
        SetLength();
        // Points counts positions per 10 units of length, truncated. Length 25 with Points 8 gives
        // 20 positions. Length 5 with Points 3 gives (int)1.5 = 1, which falls back to a straight
        // two-point line.
        int beamPoints = (int)((beamLength / 10) * Points);

        if( beamPoints < 2 ) // have to have at least 3 points to have a middle but still have start and end points which is why we don't use 3 up above            
        {
            lineRenderer.positionCount = 2;
            lineRenderer.SetPosition(0, beamStart);
            lineRenderer.SetPosition(1, beamEnd);
            return;
        }
        else
        {
            lineRenderer.positionCount = beamPoints;
        }
        lineRenderer.SetPosition(0, beamStart);

        // Even step between positions. With 20 positions the span is cut into 19 steps, so the
        // last position lands exactly on beamEnd.
        poscache = (beamEnd - beamStart);
        poscache /= beamPoints - 1;


        // Only interior points get noise, each axis drawn on its own within ±currentAmplitude, so
        // the ends stay pinned. With exactly 2 positions this loop does not run and the line stays
        // straight.
        for (int i = 1; i < beamPoints - 1; i++)
        {
            lineRenderer.SetPosition(i, beamStart + (poscache) * i + new Vector3(GetRandomNoise(), GetRandomNoise(), GetRandomNoise()));
        }
        lineRenderer.SetPosition(beamPoints - 1, beamEnd);
    }
    void Animate()
    {
        frameNo = 0;
        lineRenderer.sharedMaterial.SetTexture("_MainTex", BeamFrames[frameNo]);
        frameNo = 1;
    }
    
    void Update()
    {
      
		    if( AnimateUV )
        {
			      // The offset grows linearly with Time.time: UVTime 2 moves U by 2 per second,
			      // plus the instance phase.
			      lineRenderer.sharedMaterial.SetTextureOffset("_MainTex", new Vector2(Time.time * UVTime + initialBeamOffset, 0));
        }
        // Frame stepping runs only with more than one frame, matching the Animate call in
        // OnEnable.
        if (BeamFrames.Length > 1)
        {
            frameStepTimer += Time.deltaTime;
            if( frameStepTimer >= FrameStep )
            {

                OnFrameStep();
                frameStepTimer = 0f;
            }
        }

        // Points of 0 would yield zero positions, so oscillation is skipped and the line keeps
        // whatever positions it last had.
        if (Oscillate && Points > 0)
        {
            oscillateTimer += Time.deltaTime;
            if (oscillateTimer >= OscillateTime)
            {
                OnOscillate();
                oscillateTimer = 0;
            }
        }
    }
	
	private void SetStart(Vector3 point)
    {
        beamStart = point;
        // Index 0 always holds the start. The guard covers a missing renderer or a line with no
        // positions.
        if( lineRenderer != null && lineRenderer.positionCount > 0)
        {
           
            lineRenderer.SetPosition(0, beamStart);
        }
        if (beamMuzzle != null)
        {
            beamMuzzle.position = beamMuzzle.InverseTransformPoint(point);
        }
        // Each controlled beam repeats this call, so the point propagates through every nested
        // level of ControlledBeams.
        for( int i = 0; i < ControlledBeams.Length; i++ )
        {
            ControlledBeams[i].SetStart(point);
        }
    }
    private void SetEnd(Vector3 point)
    {
        beamEnd = point;
        if( lineRenderer != null && lineRenderer.positionCount > 0)
        {
          
            // The end always goes to the last index, so it stays correct whatever positionCount
            // OnOscillate last set.
            lineRenderer.SetPosition(lineRenderer.positionCount - 1, beamEnd);
        }

        if (beamImpact != null) 
		    {
            beamImpact.position = beamImpact.InverseTransformPoint(point);
        }


        for( int i = 0; i < ControlledBeams.Length; i++ )
        {
            ControlledBeams[i].SetEnd(point);
        }
    }


    void SetLength()

    {
        beamLength = (beamStart - beamEnd).magnitude;
        // Amplitude is per 10 units: Amplitude 0.5 on a 30-unit beam gives noise of ±1.5 on each
        // axis.
        currentAmplitude = (Amplitude / 10) * beamLength;
    }
    /// <summary>
    /// Public way to move the beam. Start is written before end, and the jittered shape is rebuilt
    /// only at the next OnOscillate.
    /// </summary>
    public void SetPoints(Vector3 startpoint, Vector3 endPoint)
    {
            SetStart(startpoint);
            SetEnd(endPoint);
    }

}
