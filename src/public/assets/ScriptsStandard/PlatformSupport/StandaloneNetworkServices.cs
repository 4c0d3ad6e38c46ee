/*
 * Network services whose initialization finishes after one frame and does nothing.
 */
using System.Collections;
using UnityEngine;

public class StandaloneNetworkServices : MonoBehaviour, NetworkServicesImpl {

    public IEnumerator Initialize() {
        yield return null;
    }
}
