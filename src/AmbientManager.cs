/*
 * Plays a randomly chosen ambient clip on one AudioSource for the current state, restarting
 * playback only when the state changes. Callers set the state through SetState or the public
 * field, Update reacts on the next frame, and PlaySound records the state it played so the clip is
 * not restarted every frame.
 */
using UnityEngine;

public class AmbientManager : MonoBehaviour {
    public AudioSource source;
    public AudioClip[] normal;
    public AudioClip[] darkUnderground;
    public AudioClip[] startBlowout;
    public AudioClip[] blowout;
    public AudioClip[] fight;
    private AmbientState previousState;
    public AmbientState state = AmbientState.normal;

    // Use this for initialization
    void Start()
    {
        // Starting from none makes the first Update see a change and start the normal clip.
        previousState = AmbientState.none;
    }

    public void SetState(AmbientState s)
    {
        // A none request is stored as normal, so the normal clip resumes.
        if (s == AmbientState.none)
        {
            state = AmbientState.normal;
        }
        else {
            state = s;
        }
    }
    
    // Update is called once per frame
    void Update()
    {    
        if (state == AmbientState.normal)
        {
            if (previousState != state)
            {
                PlaySound(normal, true,state);
            }
        }
        else if (state == AmbientState.fight)
        {
            if (previousState != state)
            {
                PlaySound(fight, true, state);
            }
        }
        else if (state == AmbientState.darkUnderground)
        {
            if (previousState != state)
            {
                PlaySound(darkUnderground, true, state);
            }
        }
        else if (state == AmbientState.blowout)
        {
            if (previousState != state)
            {
                // Blowout first plays its intro once without looping; when that clip stops, a
                // looping blowout clip follows.
                PlaySound(startBlowout, false, state);
            }
            else if (!source.isPlaying)
            {
                PlaySound(blowout, true, state);
            }
        }
    }

    void PlaySound(AudioClip[] clips, bool loop, AmbientState currentState)
    {
        // Each array needs at least one clip; Random.Range with ints excludes the upper bound.
        source.clip = clips[Random.Range(0, clips.Length)];
        source.loop = loop;
        source.Play();
        previousState = currentState;
    }
}
