/*
 * Initialize gets a ring length in seconds and a paused flag; ReplayStart takes a completion
 * callback and returns a bool.
 */
using System;

// The platform's replay recorder.
public interface MoviolaImpl
{
	void Initialize(int ringSec, bool paused);
	void RecPause();
	void RecResume();
	void Terminate();
	bool ReplayStart(Action whenFinished);
	void ReplayFastForward();
	void ReplaySkip();
}
