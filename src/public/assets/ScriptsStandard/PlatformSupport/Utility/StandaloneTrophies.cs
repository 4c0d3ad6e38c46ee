/*
 * Trophies that are never initialized or awarded; awarding a trophy only logs it.
 */
using UnityEngine;
using System.Collections;

public class StandaloneTrophies : MonoBehaviour, TrophiesImpl {
    public bool IsInitialized { get { return false;} }

    public IEnumerator Initialize() {
        yield return null;
    }

    public void RemoveAllUsers() {
    }

    public void AddUser(ISWBPlayer slot) {
    }

    public void AwardTrophy(Trophy trophy) {
        Debug.Log("Awarded trophy: " + trophy);
    }

    /// <summary>
    /// This always returns false, because AwardTrophy records nothing.
    /// </summary>
    public bool IsTrophyAwarded(Trophy trophy) {
        return false;
    }
}
