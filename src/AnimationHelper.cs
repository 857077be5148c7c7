using System;
using System.Collections;
using UnityEngine;
 
// Animation Helper is our override for the unity play animation, this is helpful for pausing and high resolution time as pause
// snap to 0 which causes the animation to sputter
public static class AnimationHelper
{
    public static IEnumerator Play(this Animation animation, string clipName, bool useTimeScale, Action onComplete)
    {
        Debug.Log(" Overwritten Play animation, useTimeScale ? " + useTimeScale);

        // its easier to recreate unity's basic tech for animation rather than use a lower fiderlity timescale
        // animation is still tide to normal speed
        if (!useTimeScale)
        {
            Debug.Log(" Started this animation!(" + clipName + " ) ");

            AnimationState _currState = animation[clipName];
            bool isPlaying = true;
            float _startTime = 0.0f;
            float _progressTime = 0.0f;
            float _timeAtLastFrame = 0.0f;
            float _timeAtCurrentFrame = 0.0f;
            float deltaTime = 0.0f;

            animation.Play(clipName);
            _timeAtLastFrame = Time.realtimeSinceStartup;
            
            while (isPlaying)
            {
                _timeAtCurrentFrame = Time.realtimeSinceStartup;
                deltaTime = _timeAtCurrentFrame - _timeAtLastFrame;
                _timeAtLastFrame = _timeAtCurrentFrame;
				
                _progressTime += deltaTime;
                _currState.normalizedTime = _progressTime / _currState.length;
                animation.Sample();
                
                if (_progressTime >= _currState.length)
                {
                    if (_currState.wrapMode != WrapMode.Loop)
                    {
                        isPlaying = false;
                    }
                    else
                    {
                        _progressTime = 0.0f;
                    }
                }

                yield return new WaitForEndOfFrame();


            }
            


            yield return null;

            if (onComplete != null)
            {
                Debug.Log(" Start onComplete"); 
                onComplete();
            }
        }
        else
        {
            // animation plays as normal
                animation.Play(clipName);
        }
    }
}
