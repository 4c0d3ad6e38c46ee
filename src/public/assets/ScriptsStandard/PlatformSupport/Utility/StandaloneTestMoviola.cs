/*
 * Simulates a replay on a timer. ReplayStart enables the camera and this component and sets an end
 * time three seconds later. Update then fires the finish callback once.
 */
using System;
using UnityEngine;

public class StandaloneTestMoviola : MonoBehaviour, MoviolaImpl {
    private long simulatedEndTime;
    private Action OnReplayFinished;

    private void Awake() {
        enabled = false;
        // MaxValue keeps Update from firing anything before ReplayStart sets a real end time.
        simulatedEndTime = long.MaxValue;
    }

    private void OnDestroy () {
        Terminate();
    }
    
    // determines the maximum number of seconds the Helios library will use. Not actually used here ---
    public void Initialize (int ringSec, bool paused) {
        enabled = true;   
    }
    
    public void RecPause () {
    }

    public void RecResume () {
    }

    public void Terminate () {
    }
    
    private void Update() {
        if (DateTime.UtcNow.Ticks > simulatedEndTime)
            if (OnReplayFinished != null) {
                OnReplayFinished();
                OnReplayFinished = null;
                // Nulling the callback and disabling stop repeat calls, even though the end time
                // stays in the past.
                enabled = false;
            }
    }

    public bool ReplayStart(Action whenFinished) {
        // will simulate a 3 seconds replay
        enabled = true;
        GetComponent<Camera>().enabled = true;
        OnReplayFinished = whenFinished;
        // A tick is 100 ns, so 10,000,000 ticks make a second; 3000000 × 10 is 30,000,000 ticks,
        // which is three seconds.
        simulatedEndTime = DateTime.UtcNow.Ticks + (3000000L * 10);
      
        return true;
    }    
    public void ReplayFastForward() {
    }
    
    public void ReplaySkip() {
        GetComponent<Camera>().enabled = false;
    }
}
