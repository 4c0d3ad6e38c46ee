/*
 * Network services whose initialization logs a message and finishes after one frame.
 */
using System.Collections;
using UnityEngine;

public class XBoxOneNetworkServices : MonoBehaviour, NetworkServicesImpl {

	  public IEnumerator Initialize() {
        Debug.Log("[NETWORK] Initialize (FAKE).");
        yield return null;
    }
	
}
